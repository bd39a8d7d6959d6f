using UnityEngine;
using Common.Cryptography;
using Common;
using JalvaTia;
///
///	IRead 
/// 
///	IRead定义了读表结构的方法。一定要确保读表程序源文件和数据表文件的对应性

public class IRead:MonoBehaviour {
	public ElementType elementType;
	// Use this for initialization
	void Start () {
	
	}
		
	// 定义一个虚函数，以便子类重载按名称获取数据的方法
	public virtual IData GetData(string DataName) {
		return null;
	}
	
	
}
