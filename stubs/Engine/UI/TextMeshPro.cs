// Stands in for TextMesh Pro (namespace TMPro): the UI text, input field and dropdown. Nothing is drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    // Flags as in TMP: horizontal Right = 4; vertical Middle = 512, Midline = 4096.
    public enum TextAlignmentOptions { Right = 516, MidlineRight = 4100 }

    public class TMP_Text : Graphic
    {
        public string text = "";
        public TextAlignmentOptions alignment;
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_InputField : Selectable
    {
        public string text = "";
    }

    public class TMP_Dropdown : Selectable { }
}
