using System;
using UnityEngine;

/// <summary>
/// The channel config file read with JsonUtility.
/// </summary>
[Serializable]
public class ChannelConfig
{
	[SerializeField]
	public string ChargeChannelName;

	[SerializeField]
	public string ChannelName;

	[SerializeField]
	public string ChargeChannelId;
}
