/*
 * Base component for one ad adapter. It holds the adapter's name, location, weight and state
 * flags, and subclasses override the virtual hooks. Initialize marks the adapter initialized,
 * clears the loaded flag, then calls RequestAd, so an overriding RequestAd sees the flags already
 * reset.
 */
using UnityEngine;

[System.Serializable]
public class AdsBase : MonoBehaviour
{
	[Tooltip("Adapter名称:如(Admob, UnityAds, ChartBoost等")]
	[SerializeField] public string AdapterName;

	[Tooltip("Ads位置:如(Default, Game Over等")]
	[SerializeField] public string AdsLocation = "Default";

	[Tooltip("权重")]
	[SerializeField] public int Weight;

	[SerializeField, HideInInspector] public bool isInitialize;
	[SerializeField, HideInInspector] public bool isLoadedAd;
	[SerializeField, HideInInspector] public bool isLoadingAd;
	[SerializeField, HideInInspector] public RewardedVideoCallback videoCallBack;

	void Start()
	{
	
	}

    public virtual void Destroy()
    {

    }

	public virtual bool IsInitialize()
	{
        return isInitialize;
	}

    public virtual Vector2 GetBannerSize()
    {
        return Vector2.zero;
    }

	public virtual void Initialize()
	{
        // Clearing isLoadedAd before RequestAd means a re-initialize never reports an ad loaded
        // from an earlier request.
        isInitialize = true;
        isLoadedAd = false;

        RequestAd();
	}

	public virtual bool IsAdReady()
	{
		// Returns false so an adapter that does not override this is never shown.
		return false;
	}

    public virtual void RequestAd()
    {

	}

	public virtual void HideAd()
	{
	}

	public virtual void ShowAd()
	{
	}
}
