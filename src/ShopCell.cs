/*
 * Shows one diamond-priced shop item and sells it. InitShopCell finds the goods configuration by
 * ID, and its display data by type, through RMBShopManager.DefaultCenter. A buy click checks the
 * diamond balance, reports the purchase and its use to TalkingGASDK, deducts the price, applies
 * the goods through ShopConfigure.GetShop and posts the returned text as a MsgMessage.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ShopCell : MonoBehaviour
{
    public Image GoodsIcon;
    public TextMeshProUGUI TextCount;
    public TextMeshProUGUI GoodsName;
    public TextMeshProUGUI Price;
    public Button BtnBuy;

    private string goodsID;
    private ShopConfigure configure;
    private ShopGoodsView goodsView;
    Hashtable hashtable = new Hashtable();

    // Use this for initialization
    void Start()
    {
        BtnBuy.onClick.AddListener(BuyItem);
        hashtable.Add("message", string.Empty);
    }

    public void InitShopCell(string GoodsID)
    {
        goodsID = GoodsID;
        // The display lookup uses the configuration's type, so one ShopGoodsView serves every
        // goods ID of that type.
        configure = RMBShopManager.DefaultCenter.GetShopConfigure(GoodsID);
        goodsView = RMBShopManager.DefaultCenter.GetShopGoodsViewConfigure(configure.GoodsType);

        TextCount.text = "X" + configure.Count.ToString();
        Price.text = configure.DiamondPrice.ToString();

        GoodsIcon.sprite = goodsView.GoodsIcon;
        Debug.Log("GoodsIcon:" + goodsView.GoodsIcon.name);
        GoodsName.text = goodsView.GoodsName;
    }

    private void BuyItem()
    {
        // When the balance is too low, only a message is posted; nothing is charged or granted.
        if (!GlobalManager.DefaultCenter.IsEnoughRMB(configure.DiamondPrice))
        {
            hashtable["message"] = "没有足够的钱币";
            JalvaTia.NotificationDelegateCenter.DefaultCenter.dispatchEvent(MsgEvent.MsgMessage, hashtable);
            return;
        }

        TalkingGASDK.Instance.OnPurchase(configure.ShopGoodsID, 1, configure.DiamondPrice);
        TalkingGASDK.Instance.OnUse(configure.ShopGoodsID, 1);

        // The price is deducted before GetShop grants the goods and builds the message.
        GlobalManager.DefaultCenter.ChangeRMB(-configure.DiamondPrice);

        string message = configure.GetShop();

        hashtable["message"] = message;
        JalvaTia.NotificationDelegateCenter.DefaultCenter.dispatchEvent(MsgEvent.MsgMessage, hashtable);
    }
}
