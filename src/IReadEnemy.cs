/*
 * Reads the enemy table in Awake into IEnemy records and finds them by name. Each row supplies a
 * name, a display name, '|'-separated old and new path lists, six integer stats, a thumbnail and
 * speaker string, and a Tools value for toolsDoubleHarm. The numbers and the enum are converted
 * with StringHelper, and the records stay in ListData in table order for GetData's linear search.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Common.Cryptography;
using Common;
using JalvaTia;
using System.Diagnostics;
///
///	IReadEnemy 
/// 
///	IReadEnemy定义了读表结构的方法。一定要确保读表程序源文件和数据表文件的对应性

public class IReadEnemy : IRead {
	public string Path;
	public bool DumpFlag;
	/// <summary>
	/// Values are zero-based cell positions. A row needs at least thirteen cells, or reading
	/// Speaker throws and the catch below stops the load at that row.
	/// </summary>
	private enum ResourceTableColumn {
		OldPath=0,
		NewPath = 1,
		GoodsName=2,
		ShowName=3,
		hp=4,
		money=5,
		defense=6,
		attack=7,
		boss=8,
		first=9,
		toolsDoubleHarm=10,
		thumbnail=11,
		Speaker=12,
	}	
	private List<IEnemy> ListData = new List<IEnemy>();
	/// <summary>
	/// Loading in Awake fills ListData before other components' Start methods run in the same scene
	/// load.
	/// </summary>
	void Awake () {
			
		ReadConfigure ();
	}
	
	// Use this for initialization
	void Start () {

	}
	private void ReadConfigure() {
		List<List<string>> src = UtilityFile.DecodeByTextAsset(Path,GlobalManager.ConfigDataEncryptKey);
		if (null == src)return;
		try {
			for (int j=0, l=src.Count; j<l; j ++) {			
				List<string> itmStr = src [j];			
				IEnemy tmpData = new IEnemy();
				tmpData.elementType = ElementType.enemy;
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
				tmpData.ShowName=itmStr [(int)ResourceTableColumn.ShowName];
				tmpData.hp=StringHelper.ConvertToInt(itmStr [(int)ResourceTableColumn.hp]);
				tmpData.money=StringHelper.ConvertToInt(itmStr [(int)ResourceTableColumn.money]);
				tmpData.defense=StringHelper.ConvertToInt(itmStr [(int)ResourceTableColumn.defense]);
				tmpData.attack=StringHelper.ConvertToInt(itmStr [(int)ResourceTableColumn.attack]);
				tmpData.boss=StringHelper.ConvertToInt(itmStr [(int)ResourceTableColumn.boss]);
				tmpData.first=StringHelper.ConvertToInt(itmStr [(int)ResourceTableColumn.first]);
				
				tmpData.thumbnail=itmStr [(int)ResourceTableColumn.thumbnail];
				tmpData.Speaker=itmStr [(int)ResourceTableColumn.Speaker];
				tmpData.toolsDoubleHarm=StringHelper.ConvertToEnum<Tools>(itmStr [(int)ResourceTableColumn.toolsDoubleHarm]);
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
	/// Returns the first record whose DataName equals the argument exactly, so a duplicate name
	/// later in the table is never returned; null when nothing matches.
	/// </summary>
	public override IData GetData(string DataName) {
		for (int i = 0; i < this.ListData.Count; i++) {
			IEnemy org =this.ListData[i];
			if(org.DataName == DataName)
			{
				return org;

			}
			
		}
		return null;
	}
}
