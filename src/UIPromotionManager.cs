/*
 * Connects promotion notifications to the promotion button and window. PromotionReady stores the
 * PromotionData from the notification's "data" entry, sets the button icon and the window title
 * from PromotionManager's sprites, and shows the button. The buy button passes that data to
 * IAPManager, and PromotionBuy hides both views and records the campaign as purchased. Opening the
 * window stops the button's animation, and closing it restarts it.
 */
using UnityEngine;


public class UIPromotionManager : MonoBehaviour {

    public UIPromotionBtn BtnPromotion;
    public UIPromotion uIPromotion;

    private PromotionData promotionData; 

    void Start() {
        JalvaTia.NotificationDelegateCenter.DefaultCenter.addEventListener(PromotionManager.PromotionReady, PromotionReady);
        JalvaTia.NotificationDelegateCenter.DefaultCenter.addEventListener(PromotionManager.PromotionBuy, PromotionBuy);
    }

    private void OnDestroy() {
        JalvaTia.NotificationDelegateCenter.DefaultCenter.removeEventListener(PromotionManager.PromotionReady, PromotionReady);
        JalvaTia.NotificationDelegateCenter.DefaultCenter.removeEventListener(PromotionManager.PromotionBuy, PromotionBuy);
    }

    void PromotionBuy(JalvaTia.Notification data) {
         PurchasedPromotionCallback();
        // Uses the promotionData stored by an earlier PromotionReady; the views are hidden before
        // the purchase is saved.
        PromotionManager.Instance.SavePurchasedPromotion(promotionData.salescampaign);
    }

    void PromotionReady(JalvaTia.Notification data) {
        // The data is stored before the PromotionManager check, so OnClickBuy can still use it
        // even when the views are not set up.
        promotionData = (PromotionData)data.data["data"];
        PromotionManager promotionManager = PromotionManager.Instance;
        if (promotionManager == null) {
            Debug.Log("Get PromotionManager error!!!");
            return;
        }

        // Unity's bool test on an object: each view is optional and is skipped when unassigned or
        // destroyed.
        if (BtnPromotion) {
            Sprite sprite = promotionManager.GetSprite("icon");
            BtnPromotion.SetBtnImage(sprite);
            BtnPromotion.SetVisible(true);
        }

        if (uIPromotion) {
            uIPromotion.InitPromotion(promotionData);
            uIPromotion.SetUITitle(promotionManager.GetSprite("uititle"));
        }

    }

    public void PurchasedPromotionCallback() {
        if (uIPromotion) {
            uIPromotion.SetVisible(false);
        }

        if (BtnPromotion) {
            BtnPromotion.SetVisible(false);
        }
    }

    public void OnClickBtnPromotion() {
        if (uIPromotion) {
            uIPromotion.SetVisible(true);
        }

        if (BtnPromotion) {
            BtnPromotion.SetAnimation(false);
        }

    }

    public void OnClickBuy() {
        // Nothing happens until a PromotionReady notification has supplied data.
        if (promotionData != null) {
            IAPManager.DefaultCenter.BuyPromotionProduct(promotionData);
        }
    }

    public void OnClickClose() {
        if (uIPromotion) {
            uIPromotion.SetVisible(false);
        }

        if (BtnPromotion) {
            BtnPromotion.SetAnimation(true);
        }

    }
}
