// Stand-in for TextMeshPro (TMPro.TextMeshProUGUI): a UI text component that keeps its text as plain state.
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : MonoBehaviour
    {
        public string text = "";
    }
}
