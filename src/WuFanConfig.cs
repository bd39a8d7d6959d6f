/*
 * Plain serializable record of string product and app settings, readable by JsonUtility and
 * editable in the Unity inspector; it has no behavior.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class WuFanConfig
{
    [SerializeField]
    public string PRODUCT_ID;

    [SerializeField]
    public string APP_NAME;

    [SerializeField]
    public string NOTIFY_URI;

    [SerializeField]
    public string PRODUCT_NAME;

    [SerializeField]
    public string MONEY;

    [SerializeField]
    public string VirtualCurrencyAmount;
}
