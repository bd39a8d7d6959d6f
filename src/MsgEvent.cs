/*
 * Names the message keys the game sends and listens for, as shared static strings.
 */
using UnityEngine;

public class MsgEvent {
	
	public static  string MsgMoveHero ="MsgMoveHero";//人物移动
	public static  string MsgMessage="MsgMessage";//消息添加
	public static  string MsgClosedFlyPanel="MsgClosedFlyPanel";//人物飞出
	public static  string MsgShowTool="MsgShowTool";//工具是否出现
	/// <summary>
	/// Listeners must match the string value "MsgRefalshShop", whose spelling differs from the
	/// field name.
	/// </summary>
	public static  string MsgReflashShop="MsgRefalshShop";//商店刷新
	public static  string MsgReflashHUD="MsgReflashHUD";//HUD血条更改
	public static  string MsgReflashSaveLoad="MsgReflashSaveLoad";//存储器载入
	public static  string MsgTipsShow="MsgTipsShow";//大提示
	public static  string MsgStartGame="MsgStartGame";//游戏开始
	public static  string MsgRMB="MsgRMB";
	 public static string MsgSound="MsgSound";
}
