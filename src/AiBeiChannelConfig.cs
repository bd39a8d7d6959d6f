/*
 * Supplies one payment channel's data as JSON. The serialized AiBeiConfigData becomes the
 * channel's init string. Entries in ListProducts are looked up by PRODUCT_ID and either serialized
 * for payment or copied into a ProductBase. ChannelSDKPlugin reaches these overrides through
 * IChannelConfig once LoadConfig has pushed the charge channel id in.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// JsonUtility writes these fields under their exact names, so renaming one changes the keys in the
/// product JSON.
/// </summary>
[Serializable]
public class AiBeiProduct
{
	[SerializeField]
	public string PRODUCT_ID;
	[SerializeField]
	public string PRODUCT_NAME;
	[SerializeField]
	public string MONEY;
	[SerializeField]
	public string VirtualCurrencyAmount;
}

[Serializable]
public class AiBeiConfig
{
	[SerializeField]
	public string m_appid;
	[SerializeField]
	public string m_privateKey;
	[SerializeField]
	public string m_publicKey;
	[SerializeField]
	public string m_channelId;
}

[Serializable]
public class AiBeiChannelConfig : ChannelConfigBase
{
	[SerializeField]
	public AiBeiConfig AiBeiConfigData;

	[SerializeField]
	public List<AiBeiProduct> ListProducts = new List<AiBeiProduct>();

	private void Start()
	{
	}
	public override string getInitConfig()
	{
		return JsonUtility.ToJson(AiBeiConfigData);
	}

	public override string getProductByJson(string productId)
	{
		string productJson = string.Empty;
		// The match is exact and case-sensitive, and only the first product with that id is used;
		// an unknown id leaves the empty string, which ChannelSDKPlugin.Pay treats as nothing to
		// buy.
		AiBeiProduct product = ListProducts.Find(data => data.PRODUCT_ID == productId);
		if (product != null)
		{
			productJson = JsonUtility.ToJson(product);
		}
		return productJson;
	}

	public override string getProductByJson(string productId, string productName, string money, string virtualCurrencyAmount)
	{
		// This overload never reads ListProducts, so the JSON is built entirely from the caller's
		// values.
		return JsonUtility.ToJson(new AiBeiProduct() { PRODUCT_ID = productId, PRODUCT_NAME= productName,MONEY= money, VirtualCurrencyAmount= virtualCurrencyAmount });
    }

    public override ProductBase getProductById(string productId)
    {
        ProductBase productBase = null;

        AiBeiProduct product = ListProducts.Find(data => data.PRODUCT_ID == productId);
        if (product != null)
        {
            productBase = new ProductBase();
            productBase.ProductId = product.PRODUCT_ID;
            productBase.ProductName = product.PRODUCT_NAME;
            productBase.Money = product.MONEY;
            productBase.VirtualCurrencyAmount = product.VirtualCurrencyAmount;

        }
        return productBase;
    }
    public override void updateChargeChannelId(string channelId)
	{
		base.updateChargeChannelId(channelId);

		// The id is also copied into the init config so that the JSON from getInitConfig carries
		// it; LoadConfig calls this before Start sends that JSON.
		AiBeiConfigData.m_channelId = channelId;
	}
}
