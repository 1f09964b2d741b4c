// Stand-in for TextMeshPro (TMPro; the plug-in isn't available here): texts are plain values.
using UnityEngine.UI;

namespace TMPro
{
    public enum FontStyles { Normal = 0, Bold = 1, Strikethrough = 64 }

    public class TMP_FontAsset : UnityEngine.Object { }

    public class TMP_Text : Graphic
    {
        public string text = "";
        public FontStyles fontStyle;
    }

    public class TextMeshProUGUI : TMP_Text { }
}
