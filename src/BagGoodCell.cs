/*
 * A bag slot: SetTool looks up the goods for the tool's ID to show its first sprite, and a click
 * reuses one Hashtable, seeded with Tools.None in Awake, to broadcast MsgShowTool carrying the
 * tool's ID.
 */
using System.Collections;
using JalvaTia;
using UnityEngine;
using UnityEngine.UI;

public class BagGoodCell : MonoBehaviour
{
    public SToolData _data;
    public Image ToolImage;

    Hashtable hashtable = new Hashtable();
   
    void Awake()
    {
        hashtable.Add("toolID", Tools.None);
    }

    void Start()
    {
        
    }

    public void SetTool(SToolData data)
    {
        _data = data;
        IGoods goods = (IGoods)GlobalManager.DefaultCenter.GetDataWithElementName(_data.ID.ToString(), true);
        ToolImage.sprite = GlobalManager.DefaultCenter.GetFirstSpriteWithIData(goods);
        ToolImage.color = Color.white;
    }

    public void OnClickShowTool()
    {
        hashtable["toolID"] = _data.ID;
        JalvaTia.NotificationDelegateCenter.DefaultCenter.dispatchEvent(MsgEvent.MsgShowTool, hashtable);
    }
}
