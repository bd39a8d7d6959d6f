/*
 * Turns keyboard axes into hero moves: each frame it reads Unity's Horizontal and Vertical axes
 * and dispatches MsgMoveHero with the direction stored in one reused Hashtable.
 */
using System.Collections;
using UnityEngine;

public class ControllerPC : MonoBehaviour
{
    Hashtable hashtable = new Hashtable();
    
    // Start is called before the first frame update
    void Start()
    {
        hashtable.Add("MoveDirecion", MoveDirecion.Left);
    }

    // Update is called once per frame
    void Update()
    {
        MoveUpdate();
    }

    private void MoveUpdate()
    {
        float h = Input.GetAxis("Horizontal");
        // Horizontal input wins: when it is nonzero the vertical axis is not read that frame, so
        // holding left and up moves left.
        if (h != 0)
        {
            if (h < 0)
            {
                hashtable["MoveDirecion"] = MoveDirecion.Left;
            }
            else
            {
                hashtable["MoveDirecion"] = MoveDirecion.Right;
            }
            // Dispatched on every frame the axis is held, not once per key press.
            JalvaTia.NotificationDelegateCenter.DefaultCenter.dispatchEvent(MsgEvent.MsgMoveHero, hashtable);
            return;
        }
        
        float v = Input.GetAxis("Vertical");
        if (v != 0)
        {
            if (v > 0)
            {
                hashtable["MoveDirecion"] = MoveDirecion.Up;
            }
            else
            {
                hashtable["MoveDirecion"] = MoveDirecion.Down;
            }
            JalvaTia.NotificationDelegateCenter.DefaultCenter.dispatchEvent(MsgEvent.MsgMoveHero, hashtable);
            return;
        }
    }
}
