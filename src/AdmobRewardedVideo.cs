/*
 * Loads and shows AdMob rewarded videos through the shared RewardBasedVideoAd instance, and
 * reports the reward to videoCallBack when the video closes. RequestAd rebinds the event handlers
 * and starts a load. OnAdReward records the reward, and OnAdClose hands it on and schedules the
 * next load five seconds later, as a failed load does.
 */
using System;
using GoogleMobileAds; //must include
using GoogleMobileAds.Api;
using UnityEngine;

[Serializable]
public class AdmobRewardedVideo : AdsBase
{
	[Header("Android")]
	public string AndroidRewardedVideoID;
	
	[Header("IOS")]
	public string IORewardedVideoID;
	
	private RewardBasedVideoAd rewardBasedVideo;
	private string RewardedVideoID = "unexpected_platform";

	/// <summary>
	/// Holds the current video's reward. RequestAd sets Amount to -1, so a video closed without a
	/// reward event reports no reward.
	/// </summary>
	private GoogleMobileAds.Api.Reward curReward = new Reward();

	public override void Initialize()
	{
		RewardedVideoID = AndroidRewardedVideoID;

		base.Initialize();

		AdapterName = "Admob RewardedVideo";
	}

	/// <summary>
	/// Only unhooks the handlers and drops the reference. The shared instance stays alive, and the
	/// next RequestAd fetches it again, so handlers are never attached twice.
	/// </summary>
	public override void Destroy()
	{
		if (rewardBasedVideo != null)
		{
			rewardBasedVideo.OnAdLoaded -= OnAdLoaded ;
			rewardBasedVideo.OnAdFailedToLoad -= OnAdFailedToLoad;
			rewardBasedVideo.OnAdClosed -= OnAdClose ;
			rewardBasedVideo.OnAdRewarded -= OnAdReward;

			rewardBasedVideo = null;
		}
	}

    public override void RequestAd()
    {
		if (isLoadingAd)
			return;

		isLoadingAd = true;
		isLoadedAd = false;

		curReward.Amount = -1;
		
		if (rewardBasedVideo != null)
			Destroy();

		if(rewardBasedVideo == null)
		{
			rewardBasedVideo = RewardBasedVideoAd.Instance;
			rewardBasedVideo.OnAdLoaded += OnAdLoaded;
			rewardBasedVideo.OnAdFailedToLoad += OnAdFailedToLoad;
			rewardBasedVideo.OnAdClosed += OnAdClose;
			rewardBasedVideo.OnAdRewarded += OnAdReward;
		}

		AdRequest request = new AdRequest.Builder().Build();
		rewardBasedVideo.LoadAd(request, RewardedVideoID);
    }     

    public override void ShowAd()
    {
		if (IsAdReady())
        {
			Debug.Log("Show Admob rewarded");
			
			rewardBasedVideo.Show();

		}
    }
    public override bool IsAdReady()
    {
		Debug.Log("rewardBasedVideo IsAdReady:" + (rewardBasedVideo != null && rewardBasedVideo.IsLoaded()));
		return rewardBasedVideo != null && rewardBasedVideo.IsLoaded();
	}


	/// <summary>
	/// Clears the loading flag so the delayed RequestAd is not turned away, and cancels any pending
	/// call so at most one retry waits.
	/// </summary>
	void RetryRequest()
	{
		isLoadingAd = false;
		CancelInvoke("RequestAd");
		Invoke("RequestAd", 5);
	}

	public void OnAdLoaded(object sender, EventArgs args)
	{
		isLoadedAd = true;
		isLoadingAd = false;

		Debug.Log("AdmobRewardedVideo OnAdLoaded:" + args.ToString());
	}
	public void OnAdFailedToLoad(object sender, EventArgs args)
	{
		RetryRequest();
	}

	public void OnAdClose(object sender, EventArgs args)
	{
		// Example: a reward event with Amount 10 gives the callback (true, type, 10), while
		// closing early leaves Amount at -1 and gives (false, type, -1).
		if(videoCallBack != null)
			videoCallBack(curReward.Amount > 0, curReward.Type, (float)curReward.Amount);

		RetryRequest();

		Debug.Log("AdmobRewardedVideo OnAdClose:" + args.ToString());
    }

	public void OnAdReward(object sender, Reward args)
	{
		curReward.Type = args.Type;
		curReward.Amount = (float)args.Amount;

		Debug.Log("AdmobRewardedVideo OnAdReward:" + args.ToString());
	}

}
