/*
 * Displays one line of text in a list cell.
 */
using JalvaTia;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class NoteCell : MonoBehaviour
{

    public TextMeshProUGUI TextContext;
    void Start()
    {

    }

    public void SetContext(string Context)
    {
        TextContext.text = Context;
    }
}
