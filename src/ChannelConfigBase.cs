/*
 * Base component for a payment channel's settings. It keeps the channel names and id, and its
 * virtual lookups return an empty string or null, which callers read as no data, until a subclass
 * overrides them.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class ChannelConfigBase : MonoBehaviour, IChannelConfig
{
	[SerializeField]
	public string ChargeChannelName;

	[SerializeField]
	public string ChargeChannelId;

	[SerializeField]
	public string ChannelName;

	/// <summary>
	/// Not virtual; ChannelSDKPlugin picks the active config by comparing this value.
	/// </summary>
	public string getchargeChannelName()
	{
		return ChargeChannelName;
	}

	public virtual string getChannelName()
	{
		return ChannelName;
	}

	public virtual string getInitConfig()
	{
		return string.Empty;
	}

	public virtual string getProductByJson(string productId)
	{
		return string.Empty;
	}

	public virtual string getProductByJson(string productId, string productName, string money, string virtualCurrencyAmount)
	{
		return string.Empty;
	}

	public virtual ProductBase getProductById(string productId)
	{
		return null;
	}
	public virtual void updateChannelName(string channelName)
	{
		ChannelName = channelName;
	}

	public virtual void updateChargeChannelId(string channelId)
	{
		ChargeChannelId = channelId;
	}
}
