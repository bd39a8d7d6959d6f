using System;
using GoogleMobileAds; //must include
using GoogleMobileAds.Api;
using UnityEngine;
/// <summary>
/// Wraps one AdMob InterstitialAd. The object is kept while its ad is loaded and is rebuilt for
/// the next load once that ad has been used up, or a load has failed.
/// </summary>
[Serializable]
public class AdmobInterstitial : AdsBase
{
	[Header("Android")]
	public string AndroidInterstitialID;

	[Header("IOS")]
	public string IOSInterstitialID;

	private InterstitialAd interstitial;
	private string InterstitialID = "unexpected_platform";

	public override void Initialize()
	{
		InterstitialID = AndroidInterstitialID;

		base.Initialize();

		AdapterName = "AdmobInterstitial";
	}

	/// <summary>
	/// Handlers are removed before the ad is destroyed, so a released ad cannot call back into this
	/// adapter.
	/// </summary>
	public override void Destroy()
	{
		if (interstitial != null)
		{
			interstitial.OnAdLoaded -= OnAdLoaded ;
			interstitial.OnAdFailedToLoad -= OnAdFailedToLoad;
			interstitial.OnAdClosed -= OnAdClosed ;
			interstitial.OnAdOpening -= OnAdOpened;
			interstitial.Destroy();

			interstitial = null;
		}
	}

    public override void RequestAd()
    {
		// Only one load runs at a time. RetryRequest and OnAdLoaded clear the flag.
		if (isLoadingAd) return;
		// A loaded interstitial that has not been shown is kept.
		if (interstitial != null && interstitial.IsLoaded()) return;

		isLoadingAd = true;
		isLoadedAd = false;
 
		// A used-up or failed interstitial is torn down so that the next request loads into a fresh object.
		Destroy();

        if(interstitial == null)
        {
			interstitial = new InterstitialAd(InterstitialID);

			interstitial.OnAdLoaded += OnAdLoaded;
			interstitial.OnAdFailedToLoad += OnAdFailedToLoad;
			interstitial.OnAdClosed += OnAdClosed;
			interstitial.OnAdOpening += OnAdOpened;
		}

		AdRequest request = new AdRequest.Builder().Build();

        interstitial.LoadAd(request);

    }

    public override void ShowAd()
    {
        if(IsAdReady())
        {
			interstitial.Show();
			Debug.Log("Show Admob rewarded");

        }

    }
    public override bool IsAdReady()
    {
		Debug.Log("IsAdReady:" + (interstitial != null && interstitial.IsLoaded()));
		return interstitial != null && interstitial.IsLoaded();
    }

	/// <summary>
	/// The flag is cleared first so the delayed RequestAd gets past its guard. CancelInvoke keeps
	/// at most one retry pending, 5 s out.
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

		Debug.Log("AdmobInterstitial OnAdLoaded:" + args.ToString());

	}
	public void OnAdFailedToLoad(object sender, EventArgs args)
	{
		RetryRequest();

		Debug.Log("AdmobInterstitial OnAdFailedToLoad:" + args.ToString());

	}
	public void OnAdOpened(object sender, EventArgs args)
	{
		Debug.Log("AdmobInterstitial OnAdOpened:" + args.ToString());
	}
	/// <summary>
	/// A closed interstitial cannot be shown again, so the next one is requested.
	/// </summary>
	public void OnAdClosed(object sender, EventArgs args)
	{
		RetryRequest();

		Debug.Log("AdmobInterstitial OnAdClosed:" + args.ToString());
	}



}
