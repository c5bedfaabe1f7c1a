// Stands in for NGUI's UITextList: a chat-like list of paragraphs shown in one label.
using System.Collections.Generic;
using UnityEngine;

public class UITextList : MonoBehaviour
{
    public UILabel textLabel;
    public int paragraphHistory = 100;

    readonly List<string> mParagraphs = new List<string>();
    float mScroll = 0f;

    /// <summary>
    /// 0 shows the newest paragraphs, 1 the oldest.
    /// </summary>
    public float scrollValue
    {
        get { return mScroll; }
        set { mScroll = Mathf.Clamp01(value); }
    }

    /// <summary>
    /// Adds a paragraph at the end, dropping the oldest past paragraphHistory, and shows the list.
    /// </summary>
    public void Add(string text)
    {
        mParagraphs.Add(text ?? "");
        while (paragraphHistory > 0 && mParagraphs.Count > paragraphHistory) mParagraphs.RemoveAt(0);
        UpdateLabel();
    }

    public void Clear()
    {
        mParagraphs.Clear();
        UpdateLabel();
    }

    void UpdateLabel()
    {
        if (textLabel != null) textLabel.text = string.Join("\n", mParagraphs);
    }
}
