/*
 * Java class names that ChannelClientAndroid binds to. Each must name a class present in the
 * Android build.
 */
using UnityEngine;

namespace MaxChannelSDK
{
	public class ChannelUtils
	{
		public const string ChannelManagerClassName = "com.max.channel.sdk.ChannelPlugin";
		public const string ChannelListenerClassName = "com.max.channel.sdk.ChannelListener";
		public const string UnityActivityClassName = "com.unity3d.player.UnityPlayer";
	}
}
