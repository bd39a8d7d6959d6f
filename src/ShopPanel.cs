/*
 * Shows a shop offer. SetShop opens the panel with a ShopData, and ShowPrice writes
 * GlobalManager's current shop price into the label and gives each option to the UShopItem at the
 * same index. A MsgReflashShop notification reruns ShowPrice so the price and items update while
 * the panel is open.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ShopPanel : MonoBehaviour
{
    public TextMeshProUGUI TextPrice;

    private ShopData _data;
    public List<UShopItem> ListShopItem = new List<UShopItem>();

    // Use this for initialization
    void Start()
    {
        JalvaTia.NotificationDelegateCenter.DefaultCenter.addEventListener(MsgEvent.MsgReflashShop, doEventReflashShop);
    }

    void OnDestroy()
    {
        JalvaTia.NotificationDelegateCenter.DefaultCenter.removeEventListener(MsgEvent.MsgReflashShop, doEventReflashShop);
    }

    private void doEventReflashShop(JalvaTia.Notification notification)
    {
        ShowPrice();
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    public void SetShop(ShopData shopData) {
        gameObject.SetActive(true);
        _data = shopData;

        ShowPrice();
    }

    private void ShowPrice() { 
        int Price =GlobalManager.DefaultCenter.GetShopPrice();

        TextPrice.text = "使用" + Price.ToString() + "金币可以获得";

        // Options are paired with ListShopItem by index, so the list needs at least as many items
        // as there are options. ShowPrice also reads _data, which SetShop sets.
        for (int i = 0; i < _data.options.Count; i++)
        {
            ShopItem item = _data.options[i];
            UShopItem uItem = ListShopItem[i];

            uItem.SetItem(item);
        }
    }
}
