/*
 * Always returns the Android client, whatever the platform, and never MaxDummyClient.
 */
namespace MaxChannelSDK
{
	/// <summary>
	/// SDK Client Factory.
	/// </summary>
	public class ChannelClientFactory
	{
		public static IChannelClient BuildChannelClient()
		{
            return new ChannelClientAndroid();
		}
	}
}
