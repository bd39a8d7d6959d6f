/*
 * Serializable data holders for in-app purchases. IAPPurchaser describes one product: its in-game
 * product name, a default price, a gold count and its identifier on each store. ServerData carries
 * a code, a money amount and a sign from a server reply, and Dump writes each of the three to the
 * log.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using JalvaTia;
using Common.Cryptography;
using Common;

[Serializable]
public class IAPPurchaser
{
    [Tooltip("是否打印物品信息(Product.Id.)")]
    public string productId;         // (Product.Id.) 游戏内的商品名称
    public float DefaultPrice;
    public int GoldCount;

    [Tooltip("(AppStore物品ID)AppleStore product indentifier.")]
    public string AppStoreIdentifier;          // (AppStore物品ID)AppleStore product indentifier.

    [Tooltip("(GooglePlay物品ID)GooglePlay product indentifier.")]
    public string GooglePlayIdentifier;          // (GooglePlay物品ID)GooglePlay product indentifier.

    [Tooltip("Other product indentifier.")]
    public string OtherIdentifier;

}

[Serializable]
public class ServerData
{
    [SerializeField]
    public int code;
    [SerializeField]
    public float money;
    [SerializeField]
    public string sign;

    public void Dump()
    {
        Debug.Log("code:" + code);
        Debug.Log("money:" + money);
        Debug.Log("sign:" + sign);
    }
}
