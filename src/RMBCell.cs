/*
 * Shows one purchasable currency pack and passes a buy-button click to IAPManager with the stored
 * product ID. A failed purchase posts its context text as a MsgMessage notification.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class RMBCell : MonoBehaviour
{
    public TextMeshProUGUI TextCount;
    public TextMeshProUGUI TextPrice;
    public Button BtnBuy;

    private string GoodsID;
    private int RMBCount;

    /// <summary>
    /// One payload is reused for every message this cell posts; each failure overwrites its
    /// "message" entry.
    /// </summary>
    Hashtable hashtable = new Hashtable();

    // Use this for initialization
    void Start()
    {
        BtnBuy.onClick.AddListener(BuyRMB);
        hashtable.Add("message", string.Empty);
    }

    public void InitCell(string goodsid,int Count, float Price)
    {
        // The stored ID is what BuyRMB sends, so InitCell must run before the button is clicked.
        GoodsID = goodsid;
        RMBCount = Count;

        TextCount.text = Count.ToString();
        TextPrice.text = Price.ToString();
    }

    private void BuyRMB()
    {
        IAPManager.DefaultCenter.BuyProductID(GoodsID, BuySuccess, BuyFailed);
    }


    private void BuySuccess()
    {
    }

    private void BuyFailed(string Context)
    {
        hashtable["message"] = Context;
        JalvaTia.NotificationDelegateCenter.DefaultCenter.dispatchEvent(MsgEvent.MsgMessage, hashtable);
    }
}
