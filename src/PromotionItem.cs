/*
 * Data shapes for the promotion server reply, which JsonUtility fills in PromotionManager.
 * PromotionServerData holds a status code and a PromotionData. PromotionData holds the campaign
 * name, prices, image URLs, a server time, an end time and a signature. JsonUtility maps by field
 * name, so each field name must match its JSON key exactly.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class PromotionPackage
{
    [SerializeField]
    public int count = 0;
    [SerializeField]
    public string item = string.Empty;
    [SerializeField]
    public string name = string.Empty;

    public PromotionPackage()
    {

    }

    public PromotionPackage(string item, string name, int count)
    {
        this.item = item;
        this.name = name;
        this.count = count;
    }
}

[System.Serializable]
public class PromotionServerData
{
    [SerializeField]
    public int code = 0;
    [SerializeField]
    public PromotionData data = null;

    public PromotionServerData()
    {
    }
}

[System.Serializable]
public class PromotionData
{
    [SerializeField]
    public int version = 0;
    [SerializeField]
    public string channelname;
    [SerializeField]
    public long begintime = 0L;
    [SerializeField]
    public long endtime = 0L;
    [SerializeField]
    public long servertime;
    [SerializeField]
    public float allsale = 0f;
    [SerializeField]
    public string icon;
    [SerializeField]
    public string uititle;
    [SerializeField]
    public string salescampaign;
    [SerializeField]
    public double originalprice = 0D;
    [SerializeField]
    public double nowprice = 0D;
    [SerializeField]
    public string productid;
    [SerializeField]
    public string productname;
    [SerializeField]
    public int virtualcurrencyamount = 0;
    /// <summary>
    /// This field has no SerializeField attribute, but JsonUtility still fills it because it is a
    /// public list of a Serializable class.
    /// </summary>
    public List<PromotionPackage> package = new List<PromotionPackage>();
    [SerializeField]
    public string sign;

    public PromotionData()
    {
    }
}
