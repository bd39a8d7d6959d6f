/*
 * Serializable wrapper around a single string field named data.
 */
using System;
using LitJson;
using JalvaTia;
using JSONObject = Defective.JSON.JSONObject;
using UnityEngine;

[Serializable]
public class TempData
{
    [SerializeField]
    public string data;
}
