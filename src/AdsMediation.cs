/*
 * Chooses among several ad networks for each ad type and placement. Each AdsConfigure groups the
 * networks for one AdsType. Initialize sorts them by weight and starts a cooldown that Update
 * counts down every frame. Request calls load every matching network at once, while Show and
 * IsReady calls walk the list from LastShowIndex and stop at the first network whose ad is loaded.
 * IsShutDownAll turns off the request, show and ready paths.
 */
using System.Collections.Generic;
using UnityEngine;


public class AdsMediation : MonoBehaviour, IAdsApater
{

    /// <summary>
    /// Set in Awake, so Instance is null for any code that runs before this component wakes.
    /// </summary>
    static AdsMediation instance = null;

    public static AdsMediation Instance
    {
        get { return instance; }
    }

    [Tooltip("Ads聚合")]
    [SerializeField]
    public bool IsShutDownAll;

    [SerializeField]
    [SubjectNerd.Utilities.Reorderable]
    public List<AdsConfigure> ListAdsConfig = new List<AdsConfigure>();

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        if (IsShutDownAll) return;

        Initialize();
    }

    /// <summary>
    /// Calls each network's Destroy so its ad object and event handlers are released along with
    /// this component.
    /// </summary>
    void OnDestroy()
    {

        int count = ListAdsConfig.Count;
        for (int i=0; i<count; i++)
        {
            AdsConfigure adsConfigure = ListAdsConfig[i];
            adsConfigure.SortByWeight();
            adsConfigure.CurShowInterval = adsConfigure.ShowInterval;

            int adsCount = adsConfigure.ListAds.Count;
            for (int j = 0; j < adsCount; j++)
            {
                AdsBase adsBase = adsConfigure.ListAds[j];
                adsBase.Destroy();

            }
        }
    }

    /// <summary>
    /// Counts each cooldown down by frame time and clamps it at 0, so IsAdsReady sees exactly 0
    /// once the interval has passed.
    /// </summary>
    void Update()
    {
        int count = ListAdsConfig.Count;
        for (int i = 0; i < count; i++)
        {
            AdsConfigure adsConfigure = ListAdsConfig[i];
            if (adsConfigure.CurShowInterval > 0)
            {
                adsConfigure.CurShowInterval -= Time.deltaTime;
                if (adsConfigure.CurShowInterval < 0)
                    adsConfigure.CurShowInterval = 0;
            }
        }
    }

    /// <summary>
    /// Returns the first configuration for the type, or null when none is set up. Every caller
    /// treats null as nothing to do.
    /// </summary>
    private AdsConfigure GetConfigByType(AdsType type)
    {
        return ListAdsConfig.Find(config => config.AdType == type);
    }

    /// <summary>
    /// Every network for the placement loads at once, so whichever finishes first can be shown.
    /// </summary>
    private void RequestAds(AdsConfigure adsConfigure,string location = "Default")
    {
        if (IsShutDownAll) return;

        if (adsConfigure != null)
        {
            int count = adsConfigure.ListAds.Count;
            for (int i = 0; i < count; i++)
            {
                AdsBase adsBase = adsConfigure.ListAds[i];
                if (adsBase.AdsLocation != location) continue;

                adsBase.RequestAd();
            }
        }
        
        
    }

    /// <summary>
    /// Example: with 3 entries, index 2 steps to 0.
    /// </summary>
    private void VariableAddSelf(ref int index, int count)
    {
        index++;
        if (index >= count) index = 0;
    }


    /// <summary>
    /// The walk tries each entry once, starting at LastShowIndex and wrapping around. With 3
    /// entries and LastShowIndex 2 it checks 2, 0, 1. An empty list skips the loop and shows
    /// nothing.
    /// </summary>
    private void ShowAds(AdsConfigure adsConfigure,string location = "Default", RewardedVideoCallback callback = null)
    {
        if (IsShutDownAll) return;

        if (adsConfigure != null)
        {
            int count = adsConfigure.ListAds.Count;
            int index = adsConfigure.LastShowIndex;
            
            Debug.Log("Count :" + count + " index:" + index);

            int TryN = 0;

            while(TryN++ < count )
            {
                AdsBase adsBase = adsConfigure.ListAds[index];
                VariableAddSelf(ref index, count);

                if (adsBase.AdsLocation != location) continue;

                if (!adsBase.IsAdReady()) continue;


                // Only rewarded videos get the callback. Other types keep whatever videoCallBack
                // they already had.
                if (adsConfigure.AdType == AdsType.RewardedVideo)
                    adsBase.videoCallBack = callback;

                // Showing restarts the cooldown, so IsAdsReady reports false until ShowInterval
                // seconds have passed again.
                adsConfigure.CurShowInterval = adsConfigure.ShowInterval;
                Debug.Log("adsBase AdsLocation:" + adsBase.AdsLocation);
                Debug.Log("adsBase type:" + adsBase.AdapterName);
                adsBase.ShowAd();

                // In Turn mode the starting point moves on by one for the next call, whichever
                // entry was shown. In other modes every show starts from the same entry.
                if (adsConfigure.ShowType == AdsShowType.Turn)
                    VariableAddSelf(ref adsConfigure.LastShowIndex, count);
                break;
            }
        }
    }

    private bool IsAdsReady(AdsConfigure adsConfigure,string location = "Default")
    {
        if (IsShutDownAll) return false;

        if (adsConfigure != null)
        {
            // While a cooldown runs, nothing counts as ready, not even a loaded ad. The first wait
            // starts in Initialize.
            if (adsConfigure.CurShowInterval > 0) return false;

            int count = adsConfigure.ListAds.Count;
            int index = adsConfigure.LastShowIndex;

            int TryN = 0;

            while (TryN++ < count)
            {
                AdsBase adsBase = adsConfigure.ListAds[index];
                VariableAddSelf(ref index, count);

                if (adsBase.AdsLocation != location) continue;

                if (adsBase.IsAdReady()) return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Takes the largest width and the largest height over all banner networks, regardless of
    /// placement. Sizes (320, 50) and (300, 250) give (320, 250).
    /// </summary>
    public Vector2 GetBannerAdsSize()
    {
        Vector2 bannerSize = Vector2.zero;

        if (IsShutDownAll) return bannerSize;

        AdsConfigure adsConfigure = GetConfigByType(AdsType.Banner);
        if(adsConfigure != null)
        {
            int count = adsConfigure.ListAds.Count;
            for (int i = 0; i < count; i++)
            {
                AdsBase adsBase = adsConfigure.ListAds[i];
                Vector2 size = adsBase.GetBannerSize();

                if (size.x > bannerSize.x)
                    bannerSize.x = size.x;

                if (size.y > bannerSize.y)
                    bannerSize.y = size.y;
            }
        }

        return bannerSize;
    }



    #region 外部接口
    /// <summary>
    /// Reflects only IsShutDownAll and does not track whether Initialize has run.
    /// </summary>
    public bool IsInitialize()
    {
        if (IsShutDownAll) return false;
        return true;
    }

    /// <summary>
    /// Start calls this unless IsShutDownAll is set. Sorting happens here, before the show walk
    /// uses LastShowIndex.
    /// </summary>
    public void Initialize()
    {
        int countA = ListAdsConfig.Count;
        for (int i = 0; i < countA; i++)
        {               
            AdsConfigure adsConfigure = ListAdsConfig[i];
            adsConfigure.SortByWeight();
            adsConfigure.CurShowInterval = adsConfigure.ShowInterval;

            int count = adsConfigure.ListAds.Count;
            for (int j = 0; j < count; j++)
            {
                AdsBase adsBase = adsConfigure.ListAds[j];
                adsBase.Initialize();
            }
        }
    }

    public void RequestBanner(string location = "Default")
    {
        AdsConfigure adsConfigure = GetConfigByType(AdsType.Banner);
        RequestAds(adsConfigure, location);

    }

    public void RequestInterstitial(string location = "Default")
    {
        AdsConfigure adsConfigure = GetConfigByType(AdsType.Interstitial);
        RequestAds(adsConfigure, location);
    }

    public void RequestRewardedVideo(string location = "Default")
    {
        AdsConfigure adsConfigure = GetConfigByType(AdsType.RewardedVideo);
        RequestAds(adsConfigure, location);
    }

    /// <summary>
    /// Hides every banner at the placement, not only the one that was shown.
    /// </summary>
    public void HideBanner(string location = "Default")
    {
        AdsConfigure adsConfigure = GetConfigByType(AdsType.Banner);
        if (adsConfigure != null)
        {
            int count = adsConfigure.ListAds.Count;
            for (int i = 0; i < count; i++)
            {
                AdsBase adsBase = adsConfigure.ListAds[i];
                if (adsBase.AdsLocation != location) continue;

                adsBase.HideAd();
            }
        }
    }

    public void ShowBanner(string location = "Default")
    {
        AdsConfigure adsConfigure = GetConfigByType(AdsType.Banner);
        ShowAds(adsConfigure, location);
    }

    public void ShowInterstitial(string location = "Default")
    {
        AdsConfigure adsConfigure = GetConfigByType(AdsType.Interstitial);
        ShowAds(adsConfigure, location);
    }

    public void ShowRewardedVideo(string location = "Default", RewardedVideoCallback rewardCallback = null)
    {
        AdsConfigure adsConfigure = GetConfigByType(AdsType.RewardedVideo);
        ShowAds(adsConfigure, location, rewardCallback);
    }

    public bool IsBannerReady(string location = "Default")
    {
        AdsConfigure adsConfigure = GetConfigByType(AdsType.Banner);
        return IsAdsReady(adsConfigure, location);
    }

    public bool IsInterstitialReady(string location = "Default")
    {
        AdsConfigure adsConfigure = GetConfigByType(AdsType.Interstitial);
        return IsAdsReady(adsConfigure, location);
    }

    public bool IsRewardedVideoReady(string location = "Default")
    {
        AdsConfigure adsConfigure = GetConfigByType(AdsType.RewardedVideo);
        return IsAdsReady(adsConfigure, location);
    }


    #endregion
}
