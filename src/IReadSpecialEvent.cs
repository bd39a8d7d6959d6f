/*
 * Holds the data model for scripted event sequences and loads it from JSON. IReadSpecialEvent
 * reads each path in ListPath from Resources at Start, decrypts the text with the config key,
 * parses a SpecialEventData with JsonUtility and keeps it. GetSpecialEventData then finds one by
 * its integer DataName. Each SpecialEventData nests EventSequeue lists, which nest SpecialEvent
 * steps and their DialoguesData.
 */
using UnityEngine;
using Common.Cryptography;
using System.Collections.Generic;
using System;
using System.Security.Cryptography;
[Serializable]
public class SpecialEvent
{
	[SerializeField]
	public string targetlayer;
	[SerializeField]
	public int targetIndex;
	[SerializeField]
	public string targetElement;
    [SerializeField]
    public List<DialoguesData> dialog = new List<DialoguesData>();
	[SerializeField]
	public int MovetoIndex=-1;
	[SerializeField]
	public float time=0.5f;
	[SerializeField]
	public bool moveCallBackRemove;
	[SerializeField]
	public bool remove;
	[SerializeField]
	public string special;
	[SerializeField]
	public float delay;
	[SerializeField]
	public string Sound=string.Empty;
	public void Dump()
	{
		Debug.Log ("targetlayer:"+this.targetlayer);
		Debug.Log ("targetIndex:"+this.targetIndex);
		Debug.Log ("targetElement:"+this.targetElement);
		Debug.Log ("moveToIndex:"+this.MovetoIndex);
		Debug.Log ("moveCallBackRemove:"+this.moveCallBackRemove);
		Debug.Log ("time:"+this.time);
		Debug.Log ("remove:"+this.remove);
		Debug.Log ("special:"+this.special);

		for (int i = 0; i < dialog.Count; i++) {
			dialog[i].Dump();
		}
	}
}
[Serializable]
public class EventSequeue
{
	[SerializeField]
	public List<SpecialEvent> ListEvent = new List<SpecialEvent>();
	public void Dump()
	{
		for (int i = 0; i < ListEvent.Count; i++) {
			this.ListEvent[i].Dump();
		}
	}
}
[Serializable]
public class SpecialEventData
{
	[SerializeField]
	public int DataName;
	[SerializeField]
	public List<EventSequeue> ListEventSequeue = new List<EventSequeue>();
	public void Dump()
	{
		Debug.Log ("DataName:"+this.DataName);
		for (int i = 0; i < ListEventSequeue.Count; i++) {
			this.ListEventSequeue[i].Dump();
		}
	}
	
}
public class IReadSpecialEvent : MonoBehaviour {
	// Use this for initialization
	public bool flagDebug;
	public bool cleanRecord;
	public List<string> ListPath;
	private List<SpecialEventData> ListSpecialEventData=new List<SpecialEventData>();
	/// <summary>
	/// Loading happens in Start, so a lookup made before it runs, for example from another
	/// component's Awake, finds no data.
	/// </summary>
	void Start () {
		this.ReadConfigure ();

	}

	private void ReadConfigure() {
		for (int i = 0; i < ListPath.Count; i++) {
			string path=ListPath[i];			
			
			// Each path must name a TextAsset under a Resources folder; otherwise st is null and
			// reading its text throws.
			TextAsset st = Resources.Load (path) as TextAsset;				
			string text = st.text;

			text = CypherHelper.Decrypt (text,GlobalManager.ConfigDataEncryptKey);
			SpecialEventData dd= JsonUtility.FromJson<SpecialEventData>(text);
			this.ListSpecialEventData.Add(dd);

			if(flagDebug)
				dd.Dump();

		}
	}
	/// <summary>
	/// Returns the first loaded entry whose DataName equals ID, or null; entries are searched in
	/// ListPath order.
	/// </summary>
	public SpecialEventData GetSpecialEventData(int ID)
	{
		for (int i = 0; i < ListSpecialEventData.Count; i++) {
			if(this.ListSpecialEventData[i].DataName == ID)
			{
				return this.ListSpecialEventData[i];
			}
		}
		return null;
	}
}
