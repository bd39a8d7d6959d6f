/*
 * Bag screen: OpenPanel rebuilds a grid of pooled BagGoodCell slots from the save data's tool
 * list, and clicking a slot sends MsgShowTool, which this panel receives in doEventShowTools to
 * fill the detail area through ShowGoods. The listener is added in Start and removed in OnDestroy.
 * ShowGoods records the shown goods in CurrentGoods, which UseTools later passes to the game
 * manager, so a tool has to be shown before it can be used.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using JalvaTia;
using TMPro;
using UnityEngine.UI;

public class BagPanel : MonoBehaviour
{
    public Transform Context;
    public Image ImageTool;
    public TextMeshProUGUI TextToolName;
    public TextMeshProUGUI TextDescription;
    public Button ToolButton;
    public TextMeshProUGUI ToolCount;
    public GameObject UseZero;
    public GameObject CountBG;
    
    /// <summary>
    /// Set only by ShowGoods with a real tool; keeps its earlier value when Tools.None clears the
    /// view.
    /// </summary>
    private IGoods CurrentGoods;
    /// <summary>
    /// Slots currently parented under Context; CleanAllCell returns them all to the pool.
    /// </summary>
    List<BagGoodCell> ListBagGoods = new List<BagGoodCell>();

    void Start()
    {
        NotificationDelegateCenter.DefaultCenter.addEventListener(MsgEvent.MsgShowTool, doEventShowTools);
        // Hidden right after subscribing, so the listener stays registered while the panel is
        // closed.
        gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        NotificationDelegateCenter.DefaultCenter.removeEventListener(MsgEvent.MsgShowTool, doEventShowTools);
    }

    public void ClosePanel()
    {
        gameObject.SetActive(false);
    }
    public void OpenPanel()
    {
        gameObject.SetActive(true);
        
        // Returns the previous slots to the pool first, so reopening does not stack new slots on
        // old ones.
        CleanAllCell();
        
        SData data = GlobalManager.DefaultCenter.CurrentSaveData;
        for (int i = 0; i < data.ListTools.Count; i++)
        {
            SToolData tool = data.ListTools[i];
            IGoods goods =  (IGoods)GlobalManager.DefaultCenter.GetDataWithElementName(tool.ID.ToString(), true);
            // Tools whose goods data cannot be found are logged and skipped; goods with InBag 0
            // are also left out of the grid.
            if (goods == null)
            {
                Debug.Log("goods is null "+ tool.ID.ToString());
                continue;
            }
            if (goods.InBag == 0)
                continue;
                
            AddBagTools(tool);
        }
        // Clears the detail area until a slot is clicked.
        ShowGoods(Tools.None);
    }

    private void AddBagTools(SToolData data)
    {
        GameObject obj = PoolManager.SharedInstance.GetObject("BagGoodCell");
        // If the pool returns nothing, this slot is skipped without a message.
        if (obj)
        {
            obj.transform.SetParent(Context);
            obj.SetActive(true);
            obj.transform.localScale = Vector3.one;
            BagGoodCell toolCell = obj.GetComponent<BagGoodCell>();
            
            ListBagGoods.Add(toolCell);
            toolCell.SetTool(data);
        }
    }
    
    private void CleanAllCell()
    {
        // Detaches each slot from Context before recycling it; the list itself is cleared
        // afterwards in one step.
        for (int i = ListBagGoods.Count - 1; i >= 0 ; i--)
        {
            BagGoodCell toolCell = ListBagGoods[i];
            toolCell.transform.SetParent(null);
            JalvaTia.PoolManager.SharedInstance.Recycle(toolCell.gameObject);
        }
        ListBagGoods.Clear();
    }

    private void doEventShowTools(JalvaTia.Notification notificationData)
    {
        Hashtable ht = notificationData.data as Hashtable;
        // Expects the Hashtable payload sent by BagGoodCell, with a Tools value under toolID.
        Tools toolID = (Tools)ht["toolID"];
        ShowGoods(toolID);
    }
    
    public void ShowGoods(Tools toolID)
    {
        // Tools.None hides every detail widget and returns without touching CurrentGoods.
        if (toolID == Tools.None)
        {
            ImageTool.gameObject.SetActive(false);
            TextToolName.gameObject.SetActive(false);
            TextDescription.gameObject.SetActive(false);
            ToolButton.gameObject.SetActive(false);
            ToolCount.gameObject.SetActive(false);
            UseZero.SetActive(false);
            CountBG.SetActive(false);
            return;
        }
        ImageTool.gameObject.SetActive(true);
        TextToolName.gameObject.SetActive(true);
        TextDescription.gameObject.SetActive(true);
        // UseZero and CountBG start hidden and are turned on again only by the matching count
        // branch below.
        UseZero.SetActive(false);
        CountBG.SetActive(false);
        IGoods goods = (IGoods)GlobalManager.DefaultCenter.GetDataWithElementName(toolID.ToString(), true);
        CurrentGoods = goods;
        // The result chooses the layout: -1 hides button and count, -2 shows the button without a
        // count, 0 hides both and shows UseZero, and a positive value such as 3 shows CountBG, the
        // button and the text 3.
        int Count = GlobalManager.DefaultCenter.HasTools(toolID);
        ImageTool.sprite = GlobalManager.DefaultCenter.GetFirstSpriteWithIData(goods);
        TextToolName.text = goods.GoodsName;
        TextDescription.text = goods.Dialogue;
        if (Count == -1)
        {
            ToolButton.gameObject.SetActive(false);
            ToolCount.gameObject.SetActive(false);
        }

        if (Count == -2)
        {
            ToolButton.gameObject.SetActive(true);
            ToolCount.gameObject.SetActive(false);
        }

        if (Count == 0)
        {
            ToolButton.gameObject.SetActive(false);
            ToolCount.gameObject.SetActive(false);
            UseZero.SetActive(true);
        }

        if (Count > 0)
        {
            CountBG.SetActive(true);
            ToolButton.gameObject.SetActive(true);
            ToolCount.gameObject.SetActive(true);
            ToolCount.text = Count.ToString();
        }
    }

    /// <summary>
    /// Relies on CurrentGoods from the last ShowGoods call; before any tool has been shown it is
    /// null.
    /// </summary>
    public void UseTools()
    {
        IGameManager.DefaultCenter.UseTools(CurrentGoods.ToolID, CurrentGoods.UseMessage, CurrentGoods.CanUseMessage);
    }
}
