/*
 * Confirm-only message dialog. Start localizes the button label after base setup, SetData sets the
 * title and description, and confirm fades the dialog out.
 */
using UnityEngine;

public class QuestionDialog : DialogComponent
{
    public UILabel m_titlaLabel;
    public UILabel m_descLabel;
    public UILabel m_confirmButtonLabel;
    public UIButton m_confirmButton;


    protected override void Start()
    {
        base.Start();

        m_confirmButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm);
    }

    public void SetData(string title, string desc)
    {
        m_titlaLabel.text = title;
        m_descLabel.text = desc;
    }

    public void OnButtonClick(GameObject target)
    {
        // Only the confirm button closes the dialog.
        if(target == m_confirmButton.gameObject)
        {
            base.fadeOutEffect(0);
        }
    }
}
