/*
 * Loads the door table when the component wakes and serves lookups by name. Each row becomes an
 * IDoor with '|'-separated old and new path lists, an OpenDoor value, a default animation number
 * and a play interval, all converted by StringHelper. Rows go into ListData in table order, and
 * GetData returns the first one whose DataName matches.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Common.Cryptography;
using Common;
using JalvaTia;
using System.Diagnostics;
///
///	IReadDoor 
/// 
///	IReadDoor定义了读表结构的方法。一定要确保读表程序源文件和数据表文件的对应性

public class IReadDoor : IRead {
	public string Path;
	public bool DumpFlag;
	private enum ResourceTableColumn {
		OldPath=0,
		NewPath = 1,
		GoodsName=2,
		OpenKey=3,
		PlayAnimation=4,
		PlayInterval=5,
	}	
	private List<IDoor> ListData = new List<IDoor>();
	void Awake () {
	
		ReadConfigure ();
		
	}
	private void ReadConfigure() {
		List<List<string>> src = UtilityFile.DecodeByTextAsset(Path,GlobalManager.ConfigDataEncryptKey);
		if (null == src)return;
		try {
			for (int j=0, l=src.Count; j<l; j ++) {			
				List<string> itmStr = src [j];			
				IDoor tmpData = new IDoor();
				tmpData.elementType = ElementType.door;
				tmpData.DataName = itmStr [(int)ResourceTableColumn.GoodsName];
				string Old = itmStr [(int)ResourceTableColumn.OldPath];
				string[] OldArray=Old.Split ('|');
				for (int i = 0; i < OldArray.Length; i++) {
					tmpData.ListOldPath.Add (OldArray[i]);

				}
				string New = itmStr [(int)ResourceTableColumn.NewPath];
				// A path cell "a|b" gives two entries; an empty NewPath cell adds none.
				if (New != string.Empty) {
					string[] NewArray=New.Split ('|');
					for (int i = 0; i < NewArray.Length; i++) {
						tmpData.ListNewPath.Add (NewArray[i]);
					}
				}
				tmpData.openDoor=StringHelper.ConvertToEnum<OpenDoor>(itmStr [(int)ResourceTableColumn.OpenKey]);
				tmpData.DefaultPlayAnimation=StringHelper.ConvertToInt(itmStr [(int)ResourceTableColumn.PlayAnimation]);
				tmpData.PlayFrame=StringHelper.ConvertToFloat(itmStr [(int)ResourceTableColumn.PlayInterval]);
				ListData.Add(tmpData);
				if (this.DumpFlag) {
					tmpData.Dump();
				}	
			}
		} catch (Exception exc) {
			// A failing row, such as one with fewer than six cells, ends the loop. Rows before it
			// stay loaded, and the log line starts with this method's own stack frame.
			StackTrace ss =new StackTrace();
			Log.E (ss.GetFrame (0).ToString () + exc.Message);
		} 
	}
	public override IData GetData(string DataName) {
		for (int i = 0; i < this.ListData.Count; i++) {
			IDoor org =this.ListData[i];
			if(org.DataName == DataName)
			{
				return org;

			}
			
		}
		return null;
	}
}
