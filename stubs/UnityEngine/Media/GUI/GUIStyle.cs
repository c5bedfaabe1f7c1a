// Stands in for the Unity engine: UnityEngine.GUIStyle, keeping its settings (immediate-mode GUI; nothing is drawn).
namespace UnityEngine
{
    /// <summary>
    /// Keeps a GUI style's settings, and the copy constructor copies only those; nothing is drawn.
    /// </summary>
    public class GUIStyle
    {
        public GUIStyle() { }

        public GUIStyle(GUIStyle other)
        {
            if (other == null) return;
            name = other.name;
            normal = new GUIStyleState { textColor = other.normal.textColor, background = other.normal.background };
            alignment = other.alignment;
            fontStyle = other.fontStyle;
            fontSize = other.fontSize;
            wordWrap = other.wordWrap;
            fixedWidth = other.fixedWidth;
            fixedHeight = other.fixedHeight;
            richText = other.richText;
        }

        public string name { get; set; } = "";
        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public TextAnchor alignment { get; set; }
        public FontStyle fontStyle { get; set; }
        public int fontSize { get; set; }
        public bool wordWrap { get; set; }
        public float fixedWidth { get; set; }
        public float fixedHeight { get; set; }
        public bool richText { get; set; } = true;
    }
}
