/// <summary>
/// One charge channel's settings, chosen by its charge channel name from the channel config file.
/// </summary>
public interface IChannelConfig
{
    string getchargeChannelName();
    string getChannelName();
    string getInitConfig();
    string getProductByJson(string productId);
    string getProductByJson(string productId, string productName, string money, string virtualCurrencyAmount);
    ProductBase getProductById(string productId);
    void updateChannelName(string channelName);
    void updateChargeChannelId(string channelId);
}
