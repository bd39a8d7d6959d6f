/*
 * Loads the hero movement table in Awake into MoveAnimation records, one per row, each with a
 * MoveDirecion and '|'-separated old and new path lists. Lookups go by direction instead of by
 * name, and callers can also read the public ListData.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Common.Cryptography;
using Common;
using JalvaTia;
using System.Diagnostics;
///
///	IReadHeroMove 
/// 
///	IReadHeroMove定义了读表结构的方法。一定要确保读表程序源文件和数据表文件的对应性

public class IReadHeroMove : IRead {
	public string Path;
	public bool DumpFlag;
	private enum ResourceTableColumn {
		OldPath=0,
		NewPath=1,
		MoveDirection=2,
	}	
	/// <summary>
	/// Public, unlike the lists in the name-keyed readers, so callers can walk every entry
	/// directly.
	/// </summary>
	public List<MoveAnimation> ListData = new List<MoveAnimation>();
	void Awake () {
	
		ReadConfigure ();
		
	}
	private void ReadConfigure() {
		List<List<string>> src = UtilityFile.DecodeByTextAsset(Path,GlobalManager.ConfigDataEncryptKey);
		
		if (null == src)return;
		try {
			for (int j=0, l=src.Count; j<l; j ++) {			
				List<string> itmStr = src [j];			
				MoveAnimation tmpData = new MoveAnimation();
				tmpData.Direcion=StringHelper.ConvertToEnum<MoveDirecion>(itmStr [(int)ResourceTableColumn.MoveDirection]);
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
	/// This overload takes a direction and does not override IRead.GetData(string), so a call
	/// through an IRead reference still gets the base null. Returns the first entry with the given
	/// direction, or null.
	/// </summary>
	public MoveAnimation GetData(MoveDirecion direction) {
		for (int i = 0; i < this.ListData.Count; i++) {
			MoveAnimation org =this.ListData[i];
			if(org.Direcion == direction)
			{
				return org;

			}
			
		}
		return null;
	}
}
