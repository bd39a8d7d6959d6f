/*
 * Loads a table of dialog entries at Awake and looks them up by name. ReadConfigure gets rows of
 * string cells from UtilityFile.DecodeByTextAsset using the config key. It builds one IDialog per
 * row from the name cell and two '|'-separated path cells and appends it to ListData, which
 * GetData then scans.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Common.Cryptography;
using Common;
using JalvaTia;
using System.Diagnostics;
///
///	IReadDialog 
/// 
///	IReadDialog定义了读表结构的方法。一定要确保读表程序源文件和数据表文件的对应性

public class IReadDialog : IRead {
	public string Path;
	public bool DumpFlag;
	/// <summary>
	/// Each value is the cell index read from a row, so reordering the table's columns means
	/// changing these numbers.
	/// </summary>
	private enum ResourceTableColumn {
		OldPath=0,
		NewPath = 1,
		GoodsName=2,
	}	
	private List<IDialog> ListData = new List<IDialog>();
	void Awake () {
	
		ReadConfigure ();
		
	}
	private void ReadConfigure() {
		List<List<string>> src = UtilityFile.DecodeByTextAsset(Path,GlobalManager.ConfigDataEncryptKey);
		if (null == src)return;
		try {
			for (int j=0, l=src.Count; j<l; j ++) {			
				List<string> itmStr = src [j];			
				IDialog tmpData = new IDialog();
				tmpData.elementType = ElementType.dialog;
				tmpData.DataName = itmStr [(int)ResourceTableColumn.GoodsName];
				string Old = itmStr [(int)ResourceTableColumn.OldPath];
				string[] OldArray=Old.Split ('|');
				for (int i = 0; i < OldArray.Length; i++) {
					tmpData.ListOldPath.Add (OldArray[i]);

				}
				string New = itmStr [(int)ResourceTableColumn.NewPath];
				// An empty OldPath cell still yields one empty string from Split, while an empty
				// NewPath cell is skipped and leaves ListNewPath empty.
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
	public override IData GetData(string DataName) {
		for (int i = 0; i < this.ListData.Count; i++) {
			IDialog org =this.ListData[i];
			if(org.DataName == DataName)
			{
				return org;

			}
			
		}
		return null;
	}
}
