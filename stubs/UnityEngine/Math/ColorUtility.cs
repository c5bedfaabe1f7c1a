// Stands in for the Unity engine: UnityEngine.ColorUtility, colors to and from html hex.
using System.Globalization;

namespace UnityEngine
{
    public static class ColorUtility
    {
        static readonly string[] s_names = { "red", "cyan", "blue", "darkblue", "lightblue", "purple", "yellow", "lime", "fuchsia", "white", "silver", "grey", "black", "orange", "brown", "maroon", "green", "olive", "navy", "teal", "aqua", "magenta" };
        static readonly uint[] s_values = { 0xff0000ff, 0x00ffffff, 0x0000ffff, 0x0000a0ff, 0xadd8e6ff, 0x800080ff, 0xffff00ff, 0x00ff00ff, 0xff00ffff, 0xffffffff, 0xc0c0c0ff, 0x808080ff, 0x000000ff, 0xffa500ff, 0xa52a2aff, 0x800000ff, 0x008000ff, 0x808000ff, 0x000080ff, 0x008080ff, 0x00ffffff, 0xff00ffff };

        // Reads "#RGB", "#RGBA", "#RRGGBB", "#RRGGBBAA" or a color name.
        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = new Color(1f, 1f, 1f, 1f);
            if (string.IsNullOrEmpty(htmlString)) return false;
            uint value;
            if (htmlString[0] != '#')
            {
                int index = System.Array.IndexOf(s_names, htmlString.ToLowerInvariant());
                if (index < 0) return false;
                value = s_values[index];
            }
            else
            {
                string hex = htmlString.Substring(1);
                if (hex.Length == 3 || hex.Length == 4)
                {
                    string wide = "";
                    foreach (char c in hex) wide += new string(c, 2);
                    hex = wide;
                }
                if (hex.Length == 6) hex += "FF";
                if (hex.Length != 8 || !uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value)) return false;
            }
            color = new Color32((byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value);
            return true;
        }

        public static string ToHtmlStringRGB(Color color)
        {
            Color32 c = color;
            return string.Format("{0:X2}{1:X2}{2:X2}", c.r, c.g, c.b);
        }
    }
}
