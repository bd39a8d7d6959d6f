/*
 * Fills a help list once in Start, cloning the cell prefab for each string in ListHelp under
 * NoteParent, and hides itself on close.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

//客服中心
public class HelpTips : MonoBehaviour
{
    public GameObject PrefabsCell;
    public Transform NoteParent;

    public List<string> ListHelp = new List<string>();
    void Start()
    {
       
        for (int i = 0; i < ListHelp.Count; i++)
        {
            string str = ListHelp[i];
            GameObject cell = Instantiate(PrefabsCell);
            cell.transform.SetParent(NoteParent);
            // SetParent keeps world scale by default, so local scale is reset to one to match the
            // layout.
            cell.transform.localScale = Vector3.one;
            // Activated in case the prefab template is inactive.
            cell.SetActive(true);
            NoteCell noteCell = cell.GetComponent<NoteCell>();
            noteCell.SetContext(str);
        }
    }
    public void onClickClose()
    {
        gameObject.SetActive(false);
    }
}
