// Stands in for NGUI's UIScrollBar: a progress bar whose thumb is sized by the visible part of a scroll view.
using UnityEngine;

public class UIScrollBar : UIProgressBar
{
    [SerializeField] float mSize = 1f;

    public float barSize
    {
        get { return mSize; }
        set { mSize = Mathf.Clamp01(value); }
    }
}
