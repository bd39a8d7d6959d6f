/*
 * Loads the wall table in Awake into IWall records and answers lookups by name. Besides the name
 * and '|'-separated path lists, each row gives an animation number, a play interval stored as a
 * float in PlayFrame, and two integer flags for tool and snow destruction, all converted via
 * StringHelper. GetData scans ListData in table order.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Common.Cryptography;
using Common;
using JalvaTia;
using System.Diagnostics;
///
///	IReadWall 
/// 
///	IReadWall定义了读表结构的方法。一定要确保读表程序源文件和数据表文件的对应性

public class IReadWall : IRead {
	public string Path;
	public bool DumpFlag;
	/// <summary>
	/// Cell positions in each row. A row needs seven cells, or the read of SnowDestory throws and
	/// loading stops there with earlier rows kept.
	/// </summary>
	private enum ResourceTableColumn {
		OldPath=0,
		NewPath = 1,
		GoodsName=2,
		PlayAnimation=3,
		PlayInterval=4,
		canToolDestory=5,
		SnowDestory=6,
	}	
	private List<IWall> ListData = new List<IWall>();
	void Awake () {
	
		ReadConfigure ();
		
	}
	private void ReadConfigure() {
		List<List<string>> src = UtilityFile.DecodeByTextAsset(Path,GlobalManager.ConfigDataEncryptKey);
		if (null == src)return;
		try {
			for (int j=0, l=src.Count; j<l; j ++) {			
				List<string> itmStr = src [j];			
				IWall tmpData = new IWall();
				tmpData.elementType = ElementType.wall;
				tmpData.DataName = itmStr [(int)ResourceTableColumn.GoodsName];
				string Old = itmStr [(int)ResourceTableColumn.OldPath];
				string[] OldArray=Old.Split ('|');
				for (int i = 0; i < OldArray.Length; i++) {
					tmpData.ListOldPath.Add (OldArray[i]);

				}
				string New = itmStr [(int)ResourceTableColumn.NewPath];
				if (New != string.Empty) {
					string[] NewArray=New.Split ('|');
					for (int i = 0; i < NewArray.Length; i++) {
						tmpData.ListNewPath.Add (NewArray[i]);
					}
				}
				tmpData.DefaultPlayAnimation=StringHelper.ConvertToInt(itmStr [(int)ResourceTableColumn.PlayAnimation]);
				tmpData.PlayFrame=StringHelper.ConvertToFloat(itmStr [(int)ResourceTableColumn.PlayInterval]);
				tmpData.canToolDestory=StringHelper.ConvertToInt(itmStr [(int)ResourceTableColumn.canToolDestory]);				
				tmpData.SnowDestory=StringHelper.ConvertToInt(itmStr [(int)ResourceTableColumn.SnowDestory]);
				ListData.Add(tmpData);
				if (this.DumpFlag) {
					tmpData.Dump();
				}	
			}
		} catch (Exception exc) {
			StackTrace ss =new StackTrace();
			Log.E (ss.GetFrame (0).ToString () + exc.Message);
		} 
	}
	/// <summary>
	/// Returns the first IWall whose name matches exactly, typed as IData, or null if none matches.
	/// </summary>
	public override IData GetData(string DataName) {
		for (int i = 0; i < this.ListData.Count; i++) {
			IWall org =this.ListData[i];
			if(org.DataName == DataName)
			{
				return org;

			}
			
		}
		return null;
	}
}
