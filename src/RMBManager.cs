/*
 * Builds the currency store window. In Start it creates one RMBCell per IAPPurchaser in IAPManager
 * and fills it with the product ID, gold count and default price. The balance label refreshes
 * whenever the window is enabled and on each MsgRMB notification, and OnDestroy removes that
 * listener.
 */
using UnityEngine;
using TMPro;

public class RMBManager : MonoBehaviour
{
    public GameObject RMBCellPrefabs;
    public TextMeshProUGUI TextRMB;
    public Transform CellParent;

    // Use this for initialization
    void Start()
    {
        JalvaTia.NotificationDelegateCenter.DefaultCenter.addEventListener(MsgEvent.MsgRMB, doEvent_Reflash);
        createStoreContent(CellParent);
    }

    void OnDestroy()
    {
        JalvaTia.NotificationDelegateCenter.DefaultCenter.removeEventListener(MsgEvent.MsgRMB, doEvent_Reflash);
    }

    private void createStoreContent(Transform parent)
    {
        // The cells are built only here, called from Start, so purchasers added to the list later
        // are not shown.
        int StoreNum = IAPManager.DefaultCenter.ListIAPPurchaser.Count;

        for (int i = 0; i < StoreNum; i++)
        {
            IAPPurchaser purchaser = IAPManager.DefaultCenter.ListIAPPurchaser[i];

            GameObject go = Instantiate(RMBCellPrefabs);
            go.transform.SetParent(parent);
            go.transform.localScale = Vector3.one;

            go.SetActive(true);

            RMBCell cell = go.GetComponent<RMBCell>();
            cell.InitCell(purchaser.productId, purchaser.GoldCount, purchaser.DefaultPrice);
        }
    }

    public void OnClickClosed()
    {
        this.gameObject.SetActive(false);
    }

    void OnEnable()
    {
        // Passing null is harmless because the handler never reads its argument.
        doEvent_Reflash(null);
    }

    void doEvent_Reflash(JalvaTia.Notification notificationData)
    {
        TextRMB.text = GlobalManager.DefaultCenter.GetRMB().ToString();
    }
}
