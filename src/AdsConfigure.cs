/*
 * Settings for one ad type: interval, show type and a list of adapters. LastShowIndex and
 * CurShowInterval are runtime state kept out of the Inspector.
 */
using UnityEngine;
using System.Collections.Generic;
using SubjectNerd.Utilities;

[System.Serializable]
public class AdsConfigure
{
	[SerializeField] public string AdsBundleName;
	[SerializeField] public AdsType AdType;
	[SerializeField] public float ShowInterval;
	[SerializeField] public AdsShowType ShowType;

	[Reorderable]
	[SerializeField] public List<AdsBase> ListAds;

	[HideInInspector] public int LastShowIndex;
	[HideInInspector] public float CurShowInterval;

    int CompareWeight(AdsBase a, AdsBase b)
    {
        return a.Weight.CompareTo(b.Weight);
    }

    public void SortByWeight()
    {
        // Sorts ascending by Weight, so a weight of 1 comes before 5. LastShowIndex restarts at
        // the lowest-weight adapter.
        ListAds.Sort(CompareWeight);
        LastShowIndex = 0;
    }
}
