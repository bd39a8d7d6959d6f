/*
 * Floor-selection panel. Awake creates one UFlyCell for each floor from 1 to 50 that is not in
 * ListNotFlyLayer, so that list has to be filled in the inspector. Each enable checks every cell
 * against GlobalManager's reached floors and marks the current floor taken from IGameManager. The
 * panel closes itself when a cell posts MsgClosedFlyPanel.
 */
using System.Collections.Generic;
using UnityEngine;

public class UFlyPanel : MonoBehaviour
{
    public GameObject PrefabsBtn;
    public Transform Context;

    public List<int> ListNotFlyLayer = new List<int>();

    private List<UFlyCell> ListFlyCell = new List<UFlyCell>();

    private void Awake()
    {
        // Floors start at 1. For example, with ListNotFlyLayer {5, 10}, 48 buttons are created,
        // each named after its floor number.
        for (int i = 1; i <= 50; i++)
        {
            bool havefly = true;
            for (int j = 0; j < ListNotFlyLayer.Count; j++)
            {
                if (ListNotFlyLayer[j] == i)
                {
                    havefly = false;
                    break;
                }
            }

            if(!havefly)continue;


            GameObject go = Instantiate(PrefabsBtn);
            go.transform.SetParent(Context);
            go.transform.localScale = Vector3.one;
            go.name = i.ToString();
            go.SetActive(true);

            UFlyCell cell = go.GetComponent<UFlyCell>();
            cell.SetCell(i);
            ListFlyCell.Add(cell);
        }
    }

    // Use this for initialization
    void Start()
    {
        JalvaTia.NotificationDelegateCenter.DefaultCenter.addEventListener(MsgEvent.MsgClosedFlyPanel, doEventClosed);
    }

    void OnDestroy()
    {
        JalvaTia.NotificationDelegateCenter.DefaultCenter.removeEventListener(MsgEvent.MsgClosedFlyPanel, doEventClosed);
    }

    public void OnEnable()
    {
        // When GlobalManager is not available, the cells keep their current state.
        if(GlobalManager.DefaultCenter == null)
        {
            return;
        }
        int currentLayer = IGameManager.DefaultCenter.GetMapLayer();

        for (int i = 0; i < ListFlyCell.Count; i++)
        {
            UFlyCell cell = ListFlyCell[i];

            if (GlobalManager.DefaultCenter.IsReachLayer(cell.Layer))
            {
                cell.SetWork(true);
            }
            else { 
                cell.SetWork(false);
            }

            // StayIn runs after SetWork, so the current-floor sprite replaces the reachable or
            // unreachable one while the interactable state stays as SetWork left it.
            if (cell.Layer == currentLayer) {
                cell.StayIn();
            }
        }
    }

    public void doEventClosed(JalvaTia.Notification notification)
    {
        onClickClose();
    }

    public void OpenPanel()
    {
        gameObject.SetActive(true);
    }

    public void onClickClose()
    {
        gameObject.SetActive(false);
    }
}
