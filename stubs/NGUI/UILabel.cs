// Stands in for NGUI's UILabel: a widget holding text, font size, gradient and effect color.
using UnityEngine;

public class UILabel : UIWidget
{
    [SerializeField] string mText = "";
    [SerializeField] int mFontSize = 16;
    [SerializeField] bool mApplyGradient = false;
    [SerializeField] Color mGradientTop = Color.white;
    [SerializeField] Color mGradientBottom = new Color(0.7f, 0.7f, 0.7f);
    [SerializeField] Color mEffectColor = Color.black;

    public string text
    {
        get { return mText; }
        set { mText = value ?? ""; }
    }

    public int fontSize
    {
        get { return mFontSize; }
        set { mFontSize = Mathf.Clamp(value, 0, 256); }
    }

    public bool applyGradient
    {
        get { return mApplyGradient; }
        set { mApplyGradient = value; }
    }

    public Color gradientTop
    {
        get { return mGradientTop; }
        set { mGradientTop = value; }
    }

    public Color gradientBottom
    {
        get { return mGradientBottom; }
        set { mGradientBottom = value; }
    }

    public Color effectColor
    {
        get { return mEffectColor; }
        set { mEffectColor = value; }
    }

    /// <summary>
    /// No font is loaded: the size is measured with glyphs half the font size wide and one font size high.
    /// </summary>
    public Vector2 printedSize
    {
        get
        {
            string[] lines = NGUIText.StripSymbols(mText).Split('\n');
            int longest = 0;
            foreach (string line in lines) longest = Mathf.Max(longest, line.Length);
            return new Vector2(longest * mFontSize * 0.5f, string.IsNullOrEmpty(mText) ? 0f : lines.Length * mFontSize);
        }
    }

    public void SetDirty() { }

    /// <summary>
    /// No glyphs are laid out, so the link under any position is the text's first [url=...] link, or null.
    /// </summary>
    public string GetUrlAtPosition(Vector3 worldPos)
    {
        int start = mText.IndexOf("[url=");
        if (start < 0) return null;
        start += 5;
        int end = mText.IndexOf(']', start);
        return end < 0 ? null : mText.Substring(start, end - start);
    }
}
