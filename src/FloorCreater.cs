/*
 * Declares two serializable data holders: a floor sprite paired with an integer weight, and a
 * floor's list of integer resource ids that Clean empties.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using JalvaTia;
using IngameDebugConsole;
using JalvaTia.Utility;
using Common.Cryptography;

[System.Serializable]
public class FloorConfigure
{
    [SerializeField] public Sprite FloorSprite;
    [SerializeField] public int Weight;
    public int WeightBegin;
}
[System.Serializable]
public class MapFloor
{
    [SerializeField] public List<int> ListRes = new List<int>();

    public void Clean()
    {
        ListRes.Clear();
    }
}
