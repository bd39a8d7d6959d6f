/*
 * Serializable description of an image source: resoucesData names a source with its piece width
 * and height and lists SUnitData entries, each giving ids, a name, a type and a Property, and both
 * types can dump themselves to the log.
 */
using System;
using System.Collections.Generic;
using JalvaTia;
using JSONObject = Defective.JSON.JSONObject;
using DG.Tweening;
using TMPro;
using UnityEngine;

//// 用于存储游戏上部分对象数据
[System.Serializable]
public class SUnitData
{
    [SerializeField]
    public List<int> ids;
    [SerializeField]
   public string name;
    [SerializeField]
   public string type;
    [SerializeField]
   public Property property;
    
    public SUnitData() { }

    public void Dump()
    {
        // Builds a comma list with a trailing comma, so ids 3 and 4 log as 3,4,.
        string idsText = string.Empty;
        for (int i = 0; i < ids.Count; i++)
        {
            idsText = idsText + ids[i].ToString()+",";
        }
        Debug.Log("ids: " +idsText +"  name"+name+ "type:" + type);
        property.Dump();
    }
}

[System.Serializable]
public class resoucesData
{
    [SerializeField]
   public string source;
    [SerializeField]
   public int pieceWidth;
    [SerializeField]
   public int pieceHeight;
    [SerializeField]
   public List<SUnitData> image;
    
    public resoucesData() { }

    public void Dump()
    {
        Debug.Log("source"+source);
        Debug.Log("pieceWidth"+pieceWidth);
        Debug.Log("pieceHeight"+pieceHeight);

        for (int i = 0; i < image.Count; i++)
        {
            image[i].Dump();
        }
    }
}
