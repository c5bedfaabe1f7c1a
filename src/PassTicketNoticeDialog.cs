/*
 * Notice with a title, a notice line and a description. It is filled either for the extinct or
 * auto stage choice, or for moving items to storage. Confirm runs an optional callback, and any
 * button click closes the dialog.
 */
using UnityEngine;

public class PassTicketNoticeDialog : DialogComponent
{
    public UIButton m_closeButton;
    public UIButton m_confrimButton;
    public UILabel m_confrimButtonLabel;

    public UILabel m_titleLabel;
    public UILabel m_noticeLabel;
    public UILabel m_descLabel;


    public bool m_isFirstShowNotice;

    public System.Action OnConfirm;

    protected override void Start()
    {
        base.Start();
        m_confrimButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm);

        // The close button is hidden when no OnConfirm has been assigned by the time Start runs,
        // which leaves confirm as the only exit.
        if (OnConfirm == null)
            m_closeButton.gameObject.SetActive(false);
    }

    public void SetData(bool extincStageType)
    {
        // true selects the extinct stage texts; false selects the auto stage texts.
        if (extincStageType)
        {
            m_titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ExtincStageTitle);

            m_noticeLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ExtincStageNotice1 );
                
            m_descLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ExtincStageNotice2);
        }
        else
        {
            m_titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.AutoStageTitle);

            m_noticeLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.AutoStageNotice1);

            m_descLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.AutoStageNotice2);
        }
    }

    public void SetStorageMoveData()
    {
        m_titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.storageMoveItemNoticeTitle);

        m_noticeLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.storageMoveItemNotice1);

        m_descLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.storageMoveItemNotice2);
    }

    public void OnClickButton(GameObject target)
    {
        if (target == m_confrimButton.gameObject)
        {
            if (OnConfirm != null)
                OnConfirm();
        }

        // Runs for any clicked target, including the close button.
        fadeOutEffect();
    }
}
