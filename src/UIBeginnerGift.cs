/*
 * Defines the beginner gift package as inspector data and shows it. Each gift's count label is
 * written once in Start, and the buy button pulses while the view is enabled. A click hands the
 * whole package to the purchase manager.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using TMPro;
using DG.Tweening;

//BeginnerGift
[System.Serializable]
public class BeginnerGiftContent
{
    [SerializeField]
    public PromotionType Type;
    [SerializeField]
    public int Count;
    [SerializeField]
    public TextMeshProUGUI TMCount;
}

[System.Serializable]
public class BeginnerPackage
{
    [SerializeField]
    public string ProductName;
    [SerializeField]
    public string ProductId;
    [SerializeField]
    public double Money;
    [SerializeField]
    public List<BeginnerGiftContent> ListBeginnerGifts;
}

public class UIBeginnerGift : MonoBehaviour
{

    public static string PurchaseBeginnerGift = "PurchaseBeginnerGift";
    public static string BeginnerGiftPromotion = "BeginnerGiftPromotion";

    public BeginnerPackage BeginnerPackageData;

    public Button GiftBuyBtn;

    void Start()
    {
        UpdateGiftView();
    }

    private void OnEnable() {

        BuyBtnAnimation(true);
    }

    private void OnDisable()
    {
        BuyBtnAnimation(false);
    }

    private void UpdateGiftView()
    {
        List<BeginnerGiftContent> gifts = BeginnerPackageData.ListBeginnerGifts;
        for (int i = gifts.Count - 1; i >= 0; --i)
        {
            BeginnerGiftContent gift = gifts[i];
            // Same rule as the promotion cells: values below 4 get "+", the rest "X".
            if ((int)gift.Type < 4)
            {
                gift.TMCount.text = "+" + gift.Count;
            }
            else
            {
                gift.TMCount.text = "X" + gift.Count;

            }

        }
    }

    public void OnClickBuy()
    {
        // Passes the whole package, including id and price, to the purchase manager.
        IAPManager.DefaultCenter.BuyBeginnerGift(BeginnerPackageData);

    }

    private void BuyBtnAnimation(bool enable)
    {
        // Missing button reference turns both starting and stopping into no-ops.
        if (GiftBuyBtn)
        {
            if (enable)
            {
                // Endless 1.0 → 1.1 → 1.0 pulse lasting 1.5 s per loop. It targets the transform, so
                // OnDisable's kill stops it and OnEnable starts it again.
                Sequence s = DOTween.Sequence();

                Tweener t1 = GiftBuyBtn.gameObject.transform.DOScale(1.1f, 0.8f).SetEase(Ease.Linear);
                Tweener t2 = GiftBuyBtn.gameObject.transform.DOScale(1.0f, 0.7f).SetEase(Ease.Linear);

                s.Append(t1);
                s.Append(t2);

                s.SetLoops(-1);
                s.SetTarget(GiftBuyBtn.gameObject.transform);
            }
            else
            {
                GiftBuyBtn.gameObject.transform.DOKill(false);
            }
        }
    }
}
