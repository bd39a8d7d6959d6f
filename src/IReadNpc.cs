/*
 * Reads the NPC table in Awake, turning each row into an INpc with a name, a speaker string and
 * '|'-separated old and new path lists, kept in ListData in table order. GetData returns the first
 * entry with a matching name, or null.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Common.Cryptography;
using Common;
using JalvaTia;
using System.Diagnostics;
///
///	IReadNpc 
/// 
///	IReadNpc定义了读表结构的方法。一定要确保读表程序源文件和数据表文件的对应性

public class IReadNpc : IRead {
	public string Path;
	public bool DumpFlag;
	/// <summary>
	/// Cell indices; a row shorter than four cells throws on the Speaker read and stops loading at
	/// that row.
	/// </summary>
	private enum ResourceTableColumn {
		OldPath=0,
		NewPath = 1,
		GoodsName=2,
		Speaker=3,
	}	
	private List<INpc> ListData = new List<INpc>();
	void Awake () {
	
		ReadConfigure ();
		
	}
	private void ReadConfigure() {
		List<List<string>> src = UtilityFile.DecodeByTextAsset(Path,GlobalManager.ConfigDataEncryptKey);
		if (null == src)return;
		try {
			for (int j=0, l=src.Count; j<l; j ++) {			
				List<string> itmStr = src [j];			
				INpc tmpData = new INpc();
				tmpData.elementType = ElementType.npc;
				tmpData.DataName = itmStr [(int)ResourceTableColumn.GoodsName];
				tmpData.Speaker = itmStr [(int)ResourceTableColumn.Speaker];
				string Old = itmStr [(int)ResourceTableColumn.OldPath];
				string[] OldArray=Old.Split ('|');
				for (int i = 0; i < OldArray.Length; i++) {
					tmpData.ListOldPath.Add (OldArray[i]);

				}
				string New = itmStr [(int)ResourceTableColumn.NewPath];
				// Checked because Split on an empty string would still add one empty path; the
				// OldPath cell has no such check.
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
			INpc org =this.ListData[i];
			if(org.DataName == DataName)
			{
				return org;

			}
			
		}
		return null;
	}
}
