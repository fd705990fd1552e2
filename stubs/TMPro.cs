// Stand-in for TextMeshPro (TMPro): text components that hold their text and font size.
using UnityEngine;

namespace TMPro
{
    public class TMP_Text : MonoBehaviour
    {
        public string text { get; set; }

        public float fontSize { get; set; }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
