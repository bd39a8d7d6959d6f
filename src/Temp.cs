using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Has no behaviour; attaching it adds no logic to a GameObject.
/// </summary>
public class Temp : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }
}
