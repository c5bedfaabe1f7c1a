// Stands in for NGUI's NGUIText: the text helpers (encoding symbols).
using System.Text;

public static class NGUIText
{
    static readonly string[] Tags = { "b", "/b", "i", "/i", "u", "/u", "s", "/s", "sub", "/sub", "sup", "/sup", "-", "/url", "c", "/c", "t", "/t" };

    /// <summary>
    /// Removes the bracket codes: [rrggbb], [rrggbbaa], [aa] alpha, [-], [b], [i], [u], [s], [sub], [sup], [url=...] and their closings.
    /// </summary>
    public static string StripSymbols(string text)
    {
        if (text == null) return null;
        StringBuilder sb = new StringBuilder(text.Length);
        for (int i = 0; i < text.Length; )
        {
            if (text[i] == '[')
            {
                int end = text.IndexOf(']', i + 1);
                if (end > i && IsSymbol(text.Substring(i + 1, end - i - 1)))
                {
                    i = end + 1;
                    continue;
                }
            }
            sb.Append(text[i]);
            ++i;
        }
        return sb.ToString();
    }

    static bool IsSymbol(string code)
    {
        if (code.StartsWith("url=")) return true;
        foreach (string tag in Tags) if (code == tag) return true;
        if (code.Length != 2 && code.Length != 6 && code.Length != 8) return false;
        foreach (char c in code)
            if (!((c >= '0' && c <= '9') || (c >= 'a' && c <= 'f') || (c >= 'A' && c <= 'F'))) return false;
        return true;
    }
}
