/*
 * Carries a product's id, name, price and virtual currency amount as strings, filled from a
 * channel's product list; Dump writes them to the Unity log.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class ProductBase
{
    [SerializeField]
    public string ProductId;
    [SerializeField]
    public string ProductName;
    [SerializeField]
    public string Money;
    [SerializeField]
    public string VirtualCurrencyAmount;


    public void Dump()
    {
        Debug.Log("ProductBase ProductId :" + ProductId + " ProductName: " + ProductName + " Money:" + Money + " VirtualCurrencyAmount:" + VirtualCurrencyAmount);
    }
}
