// Stand-in for TextMesh Pro (TMPro): a text with its colour, shown while enabled.
using UnityEngine;

namespace TMPro
{
    public class TMP_Text : MonoBehaviour
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
    }
}
