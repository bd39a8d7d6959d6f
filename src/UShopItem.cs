using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// One altar-shop option. Buying pays the current shop price in gold for the option's hp, attack
/// or defense, and raises the price for the next purchase.
/// </summary>
public class UShopItem : MonoBehaviour
{
    public TextMeshProUGUI TextItem;
    public Button BtnBuy;

    private ShopItem _item;
    Hashtable hashtable = new Hashtable();

    void Start()
    {
        BtnBuy.onClick.AddListener(BuyItem);
        hashtable.Add("message", string.Empty);
    }

    /// <summary>
    /// The hp option shows GetShopHp, which grows with each purchase, not its ItemValue.
    /// </summary>
    public void SetItem(ShopItem item)
    {
        _item = item;

        if (item.ItemType == "hp")
            TextItem.text = "生命 +" + GlobalManager.DefaultCenter.GetShopHp();
        else if (item.ItemType == "attack")
            TextItem.text = "攻击 +" + item.ItemValue;
        else if (item.ItemType == "defense")
            TextItem.text = "防御 +" + item.ItemValue;
    }

    private void BuyItem()
    {
        int price = GlobalManager.DefaultCenter.GetShopPrice();
        if (!GlobalManager.DefaultCenter.MoneyEnough(price))
        {
            hashtable["message"] = "没有足够的金币";
            JalvaTia.NotificationDelegateCenter.DefaultCenter.dispatchEvent(MsgEvent.MsgMessage, hashtable);
            return;
        }

        GlobalManager.DefaultCenter.ChangeMoney(-price);

        if (_item.ItemType == "hp")
            GlobalManager.DefaultCenter.ChangeHeroHp(GlobalManager.DefaultCenter.GetShopHp());
        else if (_item.ItemType == "attack")
            GlobalManager.DefaultCenter.ChangeAttack(_item.ItemValue);
        else if (_item.ItemType == "defense")
            GlobalManager.DefaultCenter.ChangeDefense(_item.ItemValue);

        GlobalManager.DefaultCenter.AddShopCount();
        JalvaTia.NotificationDelegateCenter.DefaultCenter.dispatchEvent(MsgEvent.MsgReflashShop);
    }
}
