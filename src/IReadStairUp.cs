/*
 * Reads the upward stair table during Awake, building one IData per row tagged
 * ElementType.stairUp. Each has a name and old and new path lists parsed from '|'-separated cells;
 * the list keeps table order and GetData searches it by name.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Common.Cryptography;
using Common;
using JalvaTia;
using System.Diagnostics;
///
///	IReadStairUp 
/// 
///	IReadStairUp定义了读表结构的方法。一定要确保读表程序源文件和数据表文件的对应性

public class IReadStairUp : IRead {
	public string Path;
	public bool DumpFlag;
	private enum ResourceTableColumn {
		OldPath=0,
		NewPath = 1,
		GoodsName=2,
	}	
	/// <summary>
	/// Filled only by ReadConfigure; stays empty if the decode returns null or the first row
	/// throws.
	/// </summary>
	private List<IData> ListData = new List<IData>();
	void Awake () {
	
		ReadConfigure ();
		
	}
	private void ReadConfigure() {
		List<List<string>> src = UtilityFile.DecodeByTextAsset(Path,GlobalManager.ConfigDataEncryptKey);
		if (null == src)return;
		try {
			for (int j=0, l=src.Count; j<l; j ++) {			
				List<string> itmStr = src [j];			
				IData tmpData = new IData();
				tmpData.elementType = ElementType.stairUp;
				tmpData.DataName = itmStr [(int)ResourceTableColumn.GoodsName];
				string Old = itmStr [(int)ResourceTableColumn.OldPath];
				// For example, "a|b|c" adds three old paths in that order.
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
	/// Compares names with ordinal string equality and returns the first hit, else null.
	/// </summary>
	public override IData GetData(string DataName) {
		for (int i = 0; i < this.ListData.Count; i++) {
			IData org =this.ListData[i];
			if(org.DataName == DataName)
			{
				return org;

			}
			
		}
		return null;
	}
}
