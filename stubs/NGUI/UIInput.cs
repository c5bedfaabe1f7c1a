// Stands in for NGUI's UIInput: a text field; the host types by setting value and presses enter with Submit.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
    public static UIInput current;

    public UILabel label;
    public int characterLimit = 0;
    public List<EventDelegate> onSubmit = new List<EventDelegate>();
    public List<EventDelegate> onChange = new List<EventDelegate>();

    [SerializeField] protected string mValue = "";
    protected string mDefaultText = "";

    /// <summary>
    /// The text shown while the value is empty.
    /// </summary>
    public string defaultText
    {
        get { return mDefaultText; }
        set
        {
            mDefaultText = value ?? "";
            UpdateLabel();
        }
    }

    /// <summary>
    /// The typed text, cut to the character limit; a change runs onChange with UIInput.current set.
    /// </summary>
    public string value
    {
        get { return mValue; }
        set
        {
            string text = value ?? "";
            if (characterLimit > 0 && text.Length > characterLimit) text = text.Substring(0, characterLimit);
            if (mValue == text) return;
            mValue = text;
            UpdateLabel();
            ExecuteOnChange();
        }
    }

    void Awake()
    {
        if (label != null && string.IsNullOrEmpty(mDefaultText)) mDefaultText = label.text;
        UpdateLabel();
    }

    void UpdateLabel()
    {
        if (label != null) label.text = string.IsNullOrEmpty(mValue) ? mDefaultText : mValue;
    }

    protected void ExecuteOnChange()
    {
        if (current != null || !EventDelegate.IsValid(onChange)) return;
        current = this;
        try
        {
            EventDelegate.Execute(onChange);
        }
        finally
        {
            current = null;
        }
    }

    /// <summary>
    /// Enter: runs onSubmit with UIInput.current set.
    /// </summary>
    public void Submit()
    {
        if (current != null) return;
        current = this;
        try
        {
            EventDelegate.Execute(onSubmit);
        }
        finally
        {
            current = null;
        }
    }

    public static void CloseKeyboardImmediate() { }
}
