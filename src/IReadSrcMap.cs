/*
 * Loads up to fifty-one floor maps as SMapData and saves edited ones. For each floor, LoadData
 * prefers a JSON file on disk and falls back to a Resources asset, and LoadMap decrypts and parses
 * it. SaveMapData writes the encrypted form that the disk branch reads back.
 */
using UnityEngine;
using System.IO;
using Common.Cryptography;
using System.Collections.Generic;
using System;
public class IReadSrcMap : MonoBehaviour {
	// Use this for initialization
	public string MapPath;
	public List<SMapData> ListMap = new List<SMapData>();
	void Start () {
	}

	public void LoadData(string  Path)
	{
		this.ListMap.Clear ();
		// Floors run from 0 through 50 inclusive. With Path "save" and i = 3, the loop checks
		// "save/3.json", and if that is absent it loads MapPath + "3", so MapPath must carry its
		// own separator.
		for (int i = 0; i <=50; i++) {//maxFloor		
			string filePath = Path + "/" + i + ".json";
			Debug.Log("new Path"+filePath);
			if(File.Exists(filePath))
			{
				this.LoadMap (filePath, i,true);
			}else{
				filePath = MapPath + i;
				this.LoadMap (filePath, i);
			}
		}
	}
	
	private void LoadMap(string FilePath,int i,bool FileRead= false)
	{
		bool haveFile=false;
		string text;
		if (!FileRead) {
			TextAsset st = Resources.Load (FilePath) as TextAsset;		
			text = st != null ? st.text : string.Empty;
		} else {
			text=File.ReadAllText(FilePath);
			haveFile=true;
		}

		SMapData data=null;
		try{
			// Disk files use GetDataEncryptKey and resource assets use the config key. If
			// decryption yields null or throws, the raw text is parsed as plain JSON.
			data= JsonUtility.FromJson<SMapData>(CypherHelper.Decrypt(text,haveFile?GlobalManager.GetDataEncryptKey():GlobalManager.ConfigDataEncryptKey));
			if(data==null)
				data= JsonUtility.FromJson<SMapData>(text);
		}catch(Exception exc){
			data= JsonUtility.FromJson<SMapData>(text);
			Debug.Log ("LoadMap :"+FilePath +" Error!!!!!!!!!!!");
		}
		// Maps that are missing or fail to parse are skipped, so ListMap indexes need not equal floor numbers.
		if (null != data) {
			this.ListMap.Add (data);			
		} else {
			Debug.Log ("LoadMap :"+FilePath +" Error!!!!!!!!!!!");
		}
	}

	public void SaveMapData(string FilePath,SMapData sMapData)
	{
		Debug.Log ("SavePath "+FilePath);
		string str = JsonUtility.ToJson(sMapData);
		str = CypherHelper.Encrypt(str,GlobalManager.GetDataEncryptKey());
		File.WriteAllText(FilePath,str);
	}
}
