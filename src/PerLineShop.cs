/*
 * Holds one row of shop goods. Each AddGoods call clones the goods prefab under GoodsParent and,
 * when the clone has a ShopCell, fills that cell from the goods ID.
 */
using UnityEngine;

public class PerLineShop : MonoBehaviour
{
    public GameObject PerGoodsPrefabs;
    public Transform GoodsParent;

    // Use this for initialization
    void Start()
    {

    }

    public void AddGoods(string GoodsID)
    {
        // The clone is activated before the ShopCell check, so a prefab without ShopCell still
        // shows up, only unfilled.
        GameObject go = Instantiate(PerGoodsPrefabs);
        go.transform.SetParent(GoodsParent);
        go.transform.localScale = Vector3.one;

        go.SetActive(true);

        ShopCell cell = go.GetComponent<ShopCell>();

        if (cell == null)
        {
            return;
        }
        Debug.Log("GoodsID:" + GoodsID);

        cell.InitShopCell(GoodsID);
    }
}
