/*
 * Save and load slot panel. Awake subscribes to MsgReflashSaveLoad, creates one USaveCell per save
 * slot in Load mode, and fills ContinueCell from slot -1. The slot count comes from
 * GlobalManager.MaxSaveCount and replaces the inspector value. SetLoadMode shows the panel and
 * refreshes the slots in the requested mode.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class UIPaneSave : MonoBehaviour
{
    public int MaxLoadDataCount;
    public GameObject PrefabsSaveCell;
    public Transform CellParent;
    public USaveCell ContinueCell;

    private List<USaveCell> ListSaveCell = new List<USaveCell>();

    void Awake()
    {
        JalvaTia.NotificationDelegateCenter.DefaultCenter.addEventListener(MsgEvent.MsgReflashSaveLoad, doEventReflash);

        MaxLoadDataCount = GlobalManager.DefaultCenter.MaxSaveCount;

        // Slots start at 0; index i is both the GetSData slot and the index the cell later saves,
        // loads or deletes.
        for (int i = 0; i < MaxLoadDataCount; i++)
        {
            GameObject go = Instantiate(PrefabsSaveCell);
            go.transform.SetParent(CellParent);
            go.SetActive(true);
            USaveCell cell = go.GetComponent<USaveCell>();

            SData data = GlobalManager.DefaultCenter.GetSData(i);

            cell.SetData(i, data, LoadSaveMode.Load);

            ListSaveCell.Add(cell);
        }

        SData con = GlobalManager.DefaultCenter.GetSData(-1);
        ContinueCell.SetContinueData(con);
    }

    void OnDestroy()
    {
        JalvaTia.NotificationDelegateCenter.DefaultCenter.removeEventListener(MsgEvent.MsgReflashSaveLoad, doEventReflash);
    }

    /// <summary>
    /// Shows the panel and reloads every slot from storage so deletes or saves appear without
    /// rebuilding the cells.
    /// </summary>
    public void SetLoadMode(LoadSaveMode mode)
    {
        gameObject.SetActive(true);

        // Only the existing cells are refreshed, so a change to MaxSaveCount after Awake is not
        // reflected.
        for (int i = 0; i < ListSaveCell.Count; i++)
        {
            USaveCell cell = ListSaveCell[i];

            SData data = GlobalManager.DefaultCenter.GetSData(i);

            cell.SetData(i, data, mode);
        }

        SData con = GlobalManager.DefaultCenter.GetSData(-1);
        ContinueCell.SetContinueData(con);
    }

    private void doEventReflash(JalvaTia.Notification notification) {
        // The refresh always uses Load mode, so a panel opened in a save mode switches back to
        // Load mode when a refresh notification arrives.
        SetLoadMode(LoadSaveMode.Load);
    }
}
