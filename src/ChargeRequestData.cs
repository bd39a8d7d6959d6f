/*
 * Holds the fields of one charge request as strings that JsonUtility can read or write; Dump
 * writes all six fields to the Unity log on one line.
 */
using System;
using UnityEngine;

[Serializable]
public class ChargeRequestData
{
    [SerializeField]
    public string OrderId;
    [SerializeField]
    public string ProductId;
    [SerializeField]
    public string CurrencyAmount;
    [SerializeField]
    public string CurrencyType;
    [SerializeField]
    public string VirtualCurrencyAmount;
    [SerializeField]
    public string PaymentType;
    public void Dump()
    {
        Debug.Log("ChargeRequestData OrderId :" + OrderId + " ProductId :" + ProductId + " CurrencyAmount: " + CurrencyAmount + " CurrencyType: " + CurrencyType + " VirtualCurrencyAmount:" + VirtualCurrencyAmount + " PaymentType: " + PaymentType);
    }

}
