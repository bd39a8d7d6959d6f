/*
 * Loads the goods table in Awake into IGoods records and answers lookups by name. Each row gives
 * '|'-separated path lists, display texts, stat changes, key counts, a Tools id, a use count and a
 * bag flag. Numbers and the enum are converted through StringHelper, and GetData scans the
 * resulting ListData in table order.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Common.Cryptography;
using Common;
using JalvaTia;
using System.Diagnostics;
///
///	IReadGoods 
/// 
///	IReadGoods定义了读表结构的方法。一定要确保读表程序源文件和数据表文件的对应性

public class IReadGoods : IRead {
	public string Path;
	public bool DumpFlag;
	/// <summary>
	/// Each constant is the cell index read from a row, so the table needs at least nineteen cells
	/// per row.
	/// </summary>
	private enum ResourceTableColumn {
		OldPath=0,
		NewPath=1,
		GoodsName=2,
		Type=3,
		Message=4,
		Action=5,
		Dialogue=6,
		Hp=7,
		Attack=8,
		Defense=9,
		ToolsID=10,
		KeyYellow=11,
		KeyBlue=12,
		KeyRed=13,
		UseCount=14,
		GoodName=15,
		InBag=16,
		UseMessage=17,
		CanUseMessage=18,
	}	
	private List<IGoods> ListData = new List<IGoods>();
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
				IGoods tmpData = new IGoods();
				tmpData.elementType = ElementType.goods;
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
				// DataName, the lookup key, comes from cell 2, while the GoodsName field is filled
				// from cell 15 further down.
				tmpData.DataName=itmStr [(int)ResourceTableColumn.GoodsName];
				tmpData.Message=itmStr [(int)ResourceTableColumn.Message];
				tmpData.Dialogue=itmStr [(int)ResourceTableColumn.Dialogue];
				tmpData.Hp=StringHelper.ConvertToInt(itmStr [(int)ResourceTableColumn.Hp]);
				tmpData.Attack=StringHelper.ConvertToInt(itmStr [(int)ResourceTableColumn.Attack]);
				tmpData.Defense=StringHelper.ConvertToInt(itmStr [(int)ResourceTableColumn.Defense]);
				// ToolsID is parsed as a Tools enum value rather than as a number.
				tmpData.ToolID=StringHelper.ConvertToEnum<Tools>(itmStr [(int)ResourceTableColumn.ToolsID]);
				tmpData.KeyYellow=StringHelper.ConvertToInt(itmStr [(int)ResourceTableColumn.KeyYellow]);
				tmpData.KeyBlue=StringHelper.ConvertToInt(itmStr [(int)ResourceTableColumn.KeyBlue]);
				tmpData.KeyRed=StringHelper.ConvertToInt(itmStr [(int)ResourceTableColumn.KeyRed]);
				// The UseCount cell is stored in ToolCount.
				tmpData.ToolCount=StringHelper.ConvertToInt(itmStr [(int)ResourceTableColumn.UseCount]);
				tmpData.GoodsName=itmStr [(int)ResourceTableColumn.GoodName];
				tmpData.InBag=StringHelper.ConvertToInt(itmStr [(int)ResourceTableColumn.InBag]);
				tmpData.UseMessage=itmStr [(int)ResourceTableColumn.UseMessage];
				tmpData.CanUseMessage=itmStr [(int)ResourceTableColumn.CanUseMessage];
				ListData.Add(tmpData);
				if (this.DumpFlag) {
					tmpData.Dump();
				}	
			}
		} catch (Exception exc) {
			// If any row throws, the remaining rows are not read; entries already added remain
			// reachable through GetData.
			StackTrace ss =new StackTrace();
			Log.E (ss.GetFrame (0).ToString () + exc.Message);
		} 
	}
	/// <summary>
	/// Linear search returning the first match by exact string comparison, or null.
	/// </summary>
	public override IData GetData(string DataName) {
		for (int i = 0; i < this.ListData.Count; i++) {
			IGoods org =this.ListData[i];
			if(org.DataName == DataName)
			{
				return org;

			}
			
		}
		return null;
	}
}
