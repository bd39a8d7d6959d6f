/*
 * Serializable data model for map elements: an ElementData holds an element name, action strings,
 * dialog lists, call and condition actions, an optional shop and follow-up data for after the
 * element is used. DialogData nests DialoguesData lines, call actions and an AskAction with a cost
 * and rewards; ConditionAction pairs Condition checks with yes and no CallAction lists. The
 * IsEmpty helpers tell whether a section has content, DirectKill combines them, and the Dump
 * methods write fields to the Unity log.
 */
using System;
using System.Collections.Generic;
using JalvaTia;
using JSONObject = Defective.JSON.JSONObject;
using DG.Tweening;
using LitJson;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One shop option: a type string paired with an integer value.
/// </summary>
[Serializable]
public class ShopItem
{
    [SerializeField]
    public string ItemType;
    [SerializeField]
    public int ItemValue;

    public ShopItem() { }

    public void Dump()
    {
        Debug.Log("ItemType:" + ItemType);
        Debug.Log("ItemValue:" + ItemValue);
    }
}

/// <summary>
/// A shop with a style, a title and its options; it counts as empty when options has no entries,
/// and Dump then logs nothing.
/// </summary>
[Serializable]
public class ShopData
{
    [SerializeField]
    public string style;
    [SerializeField]
    public string title;
    [SerializeField]
    public List<ShopItem> options = new List<ShopItem>();

    public ShopData() { }

    public bool isEmpty()
    {
        return options.Count == 0;
    }

    public void Dump()
    {
        if (options.Count == 0)
            return;
        Debug.Log("style:" + style);
        Debug.Log("title:" + title);
        for (int i = 0; i < options.Count; i++)
        {
            ShopItem item = options[i];
            item.Dump();
        }
    }
}

/// <summary>
/// Dialog branches tied to a Condition string; empty only when both the yes and no lists have no
/// entries.
/// </summary>
[Serializable]
public class ConditionDialog
{
    [SerializeField]
   public string Condition;
    [SerializeField]
   public List<DialogData> ListCallActionYes = new List<DialogData>();
    [SerializeField]
   public List<DialogData> ListCallActionNo = new List<DialogData>();

    public ConditionDialog() { }

    public bool IsEmpty()
    {
        if (ListCallActionYes.Count > 0 || ListCallActionNo.Count > 0)
            return false;
        return true;
    }
}

/// <summary>
/// One spoken line: who says it and what is said.
/// </summary>
[Serializable]
public class DialoguesData
{
    [SerializeField]
    public string speaker;
    [SerializeField]
    public string sentence;

    public DialoguesData() { }
    public void Dump()
    {
        Debug.Log("speaker:" + speaker);
        Debug.Log("sentence:" + sentence);
    }
}

/// <summary>
/// A dialog step: its lines, optional action strings, an AskAction, follow-up call actions and
/// extra lines in conditionResult; end defaults to true.
/// </summary>
[Serializable]
public class DialogData
{
    [SerializeField]
    public string action;
    [SerializeField]
    public string actionAsk;
    [SerializeField]
    public AskAction askAction;
    [SerializeField]
    public string message;
    [SerializeField]
    public string toNote;
    [SerializeField]
    public string condition;
    [SerializeField]
    public List<DialoguesData> dialogues = new List<DialoguesData>();
    [SerializeField]
    public List<CallAction> ListCallAction = new List<CallAction>();
    [SerializeField]
    public bool end = true;
    [SerializeField]
    public List<DialoguesData> conditionResult = new List<DialoguesData>();

    public DialogData() { }

    /// <summary>
    /// Emptiness depends on dialogues alone; an entry with only an action or a message still counts
    /// as empty.
    /// </summary>
    public bool IsEmpty()
    {
        if (dialogues.Count == 0)
        {
            return true;
        }
        return false;
    }

    public void Dump()
    {
        for (int i = 0; i < dialogues.Count; i++)
        {
            DialoguesData data = dialogues[i];
            data.Dump();
            
        }
        // Null strings are skipped; empty strings are still logged.
        DumpWithNull("action", action);
        DumpWithNull("actionAsk", actionAsk);
        
        DumpWithNull("message", message);
        DumpWithNull("toNote", toNote);
        DumpWithNull("condition", condition);
        
        Debug.Log("end:" + end);
        for (int i = 0; i < conditionResult.Count; i++)
        {
            DialoguesData data = conditionResult[i];
            data.Dump();
        }
    }

    private void DumpWithNull(string label, string value)
    {
        
        if (value != null)
        {
            Debug.Log(label + ": " + value);
        }
    }
}

/// <summary>
/// A call aimed at another element, addressed by TargetIndex and TargetElement; the four flags
/// default to true and Msg to an empty string.
/// </summary>
[Serializable]
public class CallAction
{
    [SerializeField]
   public int TargetIndex;
    [SerializeField]
   public string TargetElement;
    [SerializeField]
   public bool TargetAction = true;
    [SerializeField]
   public bool Dialog = true;
    [SerializeField]
   public bool AfterAction = true;
    [SerializeField]
   public bool AfterDialog = true;
    [SerializeField]
   public string Msg = string.Empty;
    public CallAction() { }
    public void Dump()
    {
        Debug.Log("TargetIndex:" + TargetIndex);
        Debug.Log("TargetElement:" + TargetElement);
        Debug.Log("TargetAction:" + TargetAction);
        Debug.Log("Msg:" + Msg);
    }
}

/// <summary>
/// A reward granted by an AskAction, with a type, an amount and a message.
/// </summary>
[Serializable]
public class AskReward
{
    [SerializeField]
   public string RewardType;
    [SerializeField]
   public int RewardValue;
    [SerializeField]
   public string Msg;

    public AskReward() { }
}

/// <summary>
/// A cost given as type and value, paired with rewards; it counts as empty when there are no
/// rewards, whatever the cost.
/// </summary>
[Serializable]
public class AskAction
{
    [SerializeField]
   public string CostType;
    [SerializeField]
   public int CostValue;
    [SerializeField]
   public bool Once;
    [SerializeField]
   public List<AskReward> ListAskReward = new List<AskReward>();

    public AskAction() { }

    public bool IsEmpty()
    {
        if (ListAskReward.Count == 0)
            return true;
        return false;
    }
}

/// <summary>
/// Actions run after an element; empty when it has neither call actions nor condition actions.
/// </summary>
[Serializable]
public class AfterAction
{
    [SerializeField]
    public List<CallAction> ListCallAction = new List<CallAction>();
    [SerializeField]
    public List<ConditionAction> ListConditionAction = new List<ConditionAction>();
    public AfterAction() { }
    public bool IsEmpty()
    {
        if (ListCallAction.Count > 0)
        {
            return false;
        }
        if (ListConditionAction.Count > 0)
        {
            return false;
        }
        
        return true;
    }
}

/// <summary>
/// A list of Condition checks with the call actions for the yes and no outcomes.
/// </summary>
[Serializable]
public class ConditionAction
{
    [SerializeField]
    public List<Condition> ListCondition = new List<Condition>();
    [SerializeField]
    public List<CallAction> ListCallActionYes = new List<CallAction>();
    [SerializeField]
    public List<CallAction> ListCallActionNo = new List<CallAction>();
    public ConditionAction() { }
}

/// <summary>
/// One comparison: a target element addressed by index and name, a Symbol string and a message.
/// </summary>
[Serializable]
public class Condition
{
    [SerializeField]
    public int TargetIndex;
    [SerializeField]
    public string Symbol;
    [SerializeField]
    public string TargetElement;
    [SerializeField]
    public string Msg;
    public Condition() { }
}

/// <summary>
/// One entry of SMapData.mapData, holding the element name and all of its action, dialog and shop
/// data.
/// </summary>
[Serializable]
public class ElementData
{
    [SerializeField]
    public string element;
    [SerializeField]
    public bool flipx;
    [SerializeField]
    public string scenario;
    [SerializeField]
    public int Layer;
    [SerializeField]
    public string action;
    [SerializeField]
    public string actionAfter;
    [SerializeField]
    public List<DialogData> dialog = new List<DialogData>();
    [SerializeField]
    public List<CallAction> ListCallAction = new List<CallAction>();
    [SerializeField]
    public List<ConditionAction> ListAction = new List<ConditionAction>();
    [SerializeField]
    public AfterAction afterAction;
    [SerializeField]
    public List<ConditionAction> ListInAction = new List<ConditionAction>();
    [SerializeField]
    public ConditionDialog conditionDialog;
    [SerializeField]
    public DialogData dialogAfter;
    [SerializeField]
    public ShopData shop;

    public ElementData() { }

    /// <summary>
    /// True only when afterAction, the actionAfter string and dialogAfter are all absent or empty;
    /// content in any one of them gives false.
    /// </summary>
    public bool DirectKill()
    {
        if (afterAction == null || afterAction.IsEmpty())
        {
            if (actionAfter == null || actionAfter == String.Empty)
            {
                if (dialogAfter == null || dialogAfter.IsEmpty())
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Clears the action string and the call, condition and in-action lists, leaving actionAfter,
    /// afterAction, dialog and shop as they are.
    /// </summary>
    public void SetActionEmpty()
    {
        action = String.Empty;
        ListCallAction.Clear();
        ListAction.Clear();
        ListInAction.Clear();
    }

    public void SetDialogAfterEmpty()
    {
        dialogAfter = null;
    }

    /// <summary>
    /// Empties the dialog list in place and drops conditionDialog.
    /// </summary>
    public void SetDialogEmpty()
    {
        dialog.Clear();
        conditionDialog = null;
    }

    public void SetAfterActionEmpty()
    {
        afterAction = null;
    }

    /// <summary>
    /// Checks element, scenario, action, dialog, ListAction, afterAction, dialogAfter and
    /// ListInAction; ListCallAction, actionAfter, conditionDialog and shop are not consulted.
    /// </summary>
    public bool IsEmpty()
    {
        // Compared with string.Empty directly, so a null element also returns false here.
        if (element != string.Empty)
            return false;
        if (scenario != null && scenario != string.Empty)
            return false;
        if (action != null && action != string.Empty)
            return false;
        if (dialog != null && dialog.Count > 0)
            return false;
        if (ListAction.Count > 0)
            return false;
        if (afterAction != null && !afterAction.IsEmpty())
            return false;
        if (dialogAfter != null && !dialogAfter.IsEmpty())
            return false;
        if (ListInAction != null && ListInAction.Count > 0)
            return false;
        
        return true;
    }

    /// <summary>
    /// Logs element always and the optional strings only when non-null, then the dialogs,
    /// dialogAfter, shop and call actions.
    /// </summary>
    public void Dump()
    {
        Debug.Log("element:" + element);
        DumpWithNull("scenario:", scenario);
        DumpWithNull("action:", action);
        DumpWithNull("actionAfter:", actionAfter);
        for (int i = 0; i < dialog.Count; i++)
        {
            DialogData data = dialog[i];
            data.Dump();
        }

        if (dialogAfter != null)
        {
            dialogAfter.Dump();
        }

        if (shop != null)
            shop.Dump();

        for (int i = 0; i < ListCallAction.Count; i++)
        {
            CallAction act = ListCallAction[i];
            act.Dump();
        }
    }

    private void DumpWithNull(string label, string value)
    {
        if (value != null)
        {
            Debug.Log(label + ":" + value);
        }
    }
}
