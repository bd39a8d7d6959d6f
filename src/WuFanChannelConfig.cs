/*
 * Product configuration for a channel. It looks up a product by PRODUCT_ID in ListProducts and
 * returns it either as JSON or as a ProductBase. getInitConfig returns an empty string.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
public class WuFanChannelConfig : ChannelConfigBase
{

    [SerializeField]
    public List<WuFanConfig> ListProducts = new List<WuFanConfig>();

    public WuFanChannelConfig()
    {
    }

    void Start()
    {

    }

	public override string getInitConfig()
	{
        return string.Empty;
		
	}

    public override string getProductByJson(string productId)
    {
        string jsonStr = string.Empty;
        // Find returns the first match, so a duplicate ID resolves to the earliest entry. An
        // unknown ID yields an empty string.
        WuFanConfig data = ListProducts.Find(delegate (WuFanConfig p) { return p.PRODUCT_ID == productId; });
        if (data != null)
        {
            jsonStr = JsonUtility.ToJson(data);
        }

        return jsonStr;
    }

    public override ProductBase getProductById(string productId)
    {
        // Returns null for an unknown ID. Otherwise it copies the ID, name, money and currency
        // amount into a new ProductBase.
        ProductBase product = null;
        WuFanConfig data = ListProducts.Find(delegate (WuFanConfig p) { return p.PRODUCT_ID == productId; });
        if (data != null)
        {
            product = new ProductBase();
            product.ProductId = data.PRODUCT_ID;
            product.ProductName = data.PRODUCT_NAME;
            product.Money = data.MONEY;
            product.VirtualCurrencyAmount = data.VirtualCurrencyAmount;
        }

        return product;
    }
}
