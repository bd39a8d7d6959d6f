/// <summary>
/// The ads calls the game makes; every location defaults to "Default".
/// </summary>
public interface IAdsApater
{
    bool IsInitialize();
    void Initialize();
    void RequestBanner(string location = "Default");
    void RequestInterstitial(string location = "Default");
    void RequestRewardedVideo(string location = "Default");
    void HideBanner(string location = "Default");
    void ShowBanner(string location = "Default");
    void ShowInterstitial(string location = "Default");
    /// <summary>
    /// The reward callback is optional and defaults to null.
    /// </summary>
    void ShowRewardedVideo(string location = "Default", RewardedVideoCallback rewardCallback = null);
    /// <summary>
    /// The three readiness checks take the same location keys as the matching Request and Show
    /// calls.
    /// </summary>
    bool IsBannerReady(string location = "Default");
    bool IsInterstitialReady(string location = "Default");
    bool IsRewardedVideoReady(string location = "Default");
}
