/*
 * Shows or dismisses a caption. SetData with type true writes the text into the label; with false
 * it fades the dialog out and ignores the text.
 */
using UnityEngine;
using Assets.Script.Common;
using Assets.Script.Engine;
public class CaptionDialog : DialogComponent
{
    public UILabel m_captionLabel;

    public void SetData(bool type, string datas)
    {
        if (type == false)
        {
            DestroyDialog();
        }
        else
        {
            m_captionLabel.text = datas;
        }
    }

    void DestroyDialog()
    {
        fadeOutEffect(0f);
    }
}
