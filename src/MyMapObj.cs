/*
 * Serializable layout of one map floor: size, floor number, background music, stair positions and
 * the list of ElementData, with a bounds-checked lookup and a log dump.
 */
using System;
using System.Collections.Generic;
using JalvaTia;
using JSONObject = Defective.JSON.JSONObject;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// A grid position given as x and y.
/// </summary>
[Serializable]
public class StairsData
{
   public int x;
   public int y;

   public StairsData() { } 
   public void Dump()
   {
      Debug.Log("x:" + x);
      Debug.Log("y:" + y);
   }
}

[Serializable]
public class SMapData
{
   public int index;
   [SerializeField]
   public string bgMusic;
   [SerializeField]
   public int mapFloor;
   [SerializeField]
   public int mapHeight;
   [SerializeField]
   public int mapWidth;
   [SerializeField]
   public StairsData downPosition;
   [SerializeField]
   public StairsData upPosition;
   [SerializeField]
   public List<ElementData> mapData;

   public SMapData() { }

   /// <summary>
   /// Returns null for any index outside mapData instead of throwing; with 10 entries, indices 0 to
   /// 9 are valid and 10 or -1 give null.
   /// </summary>
   public ElementData GetElementData(int Index)
   {
      if (Index >= 0 && Index < mapData.Count)
         return mapData[Index];
      return null;
   }
   
   public void Dump()
   {
      Debug.Log("bgMusic:" + bgMusic);
      Debug.Log("mapFloor:" + mapFloor);
      Debug.Log("mapHeight:" + mapHeight);
      Debug.Log("mapWidth:" + mapWidth);
      for (int i = 0; i < mapData.Count; i++)
      {
         Debug.Log("////////  " +i+" ////////");
         mapData[i].Dump();
      }
   }
}
