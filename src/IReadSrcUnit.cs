/*
 * Loads a resource description from a JSON TextAsset in Awake, then every Sprite under the folder
 * it names in source. GetSprite and GetData search those loads by name, and both depend on Awake
 * having completed.
 */
using UnityEngine;
using Common.Cryptography;
using System.Collections.Generic;
public class IReadSrcUnit : MonoBehaviour {
    // Use this for initialization
    public string MapPath;
	private resoucesData SrcData;
	private Sprite[] listSprite;
	void Awake () {
		LoadMap(MapPath);
		listSprite = Resources.LoadAll<Sprite>(SrcData.source);
	}
	void Start () {

	}
	
	private void  LoadMap(string FilePath)
	{
		TextAsset st = Resources.Load (FilePath) as TextAsset;		
		string text = st.text;
		SrcData= JsonUtility.FromJson<resoucesData>(text);

		// Collects each distinct type string once, in first-seen order.
		List<string> listImageType = new List<string>();
		for (int i = 0; i < SrcData.image.Count; i++) {
			SUnitData data=SrcData.image[i];
			string type=data.type;
			bool flag=false;
			for (int j = 0; j < listImageType.Count; j++) {
				if(listImageType[j]==type)
				{
					flag=true;
					break;
				}
			}
			if(flag==false)
			{
				listImageType.Add(type);
			}
		}
	}
	private void TestImage(resoucesData data)
	{
		float X=-2.0f;
		float Y=-2.0f;
		int spanCount=16;
		int i=0;
		int j=0;
		for (int k = 0; k < data.image.Count; k++) {			
			SUnitData unitData=data.image[k];
			// Only the first id names the sprite, as resource_<id>.
			int id= unitData.ids[0];
			string Name="resource_"+id;
			
			GameObject go = new GameObject();
			go.transform.SetParent(this.transform);
			// Lays sprites out sixteen per column, 0.32 apart, starting from (-2, -2). For k = 17
			// this gives i = 1 and j = 1, so the position is (-1.68, -1.68).
			i=k%spanCount;
			j=k/spanCount;
			go.transform.localPosition=new Vector3(X+j*0.32f,Y+i*0.32f,0);
			SpriteRenderer Sp =go.AddComponent<SpriteRenderer> ();
			Sp.sprite = GetSprite(Name);
		}
	}
	/// <summary>
	/// Linear search by sprite name; returns the first match or null.
	/// </summary>
	public Sprite GetSprite(string path)
	{
		for (int i = 0; i < listSprite.Length; i++) {
			Sprite sp=listSprite[i];
			if(sp.name==path)
			{
				return sp;
			}
		}
		return null;
	}
    public SUnitData GetData(string ElementName) {
		for (int i = 0; i < this.SrcData.image.Count; i++) {
			SUnitData org =this.SrcData.image[i];
			if(org.name == ElementName)
			{
				return org;

			}
			
		}
		return null;
	}
}
