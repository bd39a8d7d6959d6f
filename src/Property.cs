/*
 * Serializable stat and text block for a unit: numeric stats, boss and first flags, and optional
 * strings such as thumbnail, message, dialogue and action, with a Dump that logs them.
 */
using System;
using JalvaTia;
using JSONObject = Defective.JSON.JSONObject;
using DG.Tweening;
using TMPro;
using UnityEngine;

[Serializable]
public class Property 
{
    [SerializeField]
   public string res;
    [SerializeField]
   public string name;
    [SerializeField]
   public int hp;
    [SerializeField]
   public int money;
    [SerializeField]
   public int defense;
    [SerializeField]
   public int damage;
    [SerializeField]
   public bool isBoss;
    [SerializeField]
   public bool isFirst;
    
    [SerializeField]
   public string damageAddition;
    [SerializeField]
   public string thumbnail;
    [SerializeField]
   public string message;
    [SerializeField]
   public string dialogue;
    [SerializeField]
   public string action;

    public Property() { }

    public void Dump()
    {
        // Numbers and isBoss are always logged; res, name and isFirst are not.
        Debug.Log("hp " + hp + " money:" + money + " defense" +defense+" damage"+damage+ " isBoss:" + isBoss);
        // Each optional string is logged only when non-null, so an empty string still prints its
        // label.
        if (damageAddition != null)
        {
            Debug.Log("damageAddition:" +damageAddition);
        }

        if (thumbnail != null)
        {
            Debug.Log("thumbnail:" +thumbnail);
        }

        if (message != null)
        {
            Debug.Log("message:" +message);
        }

        if (dialogue != null)
        {
            Debug.Log("dialogue:" +dialogue);
        }

        if (action != null)
        {
            Debug.Log("action:" + action);
        }
    }
}
