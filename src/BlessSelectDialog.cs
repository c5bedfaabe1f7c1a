/*
 * Lets a ranked player pick one of two blesses for their rank and enter a message to go with it.
 * SetData loads the rank's hall-of-fame entries and fills the labels. Clicking a bless records its
 * index and opens or reuses a text input dialog. That dialog's submit handler checks the message,
 * passes the chosen bless ID and text to the caller's callback, and closes both dialogs. The
 * recorded index is the state shared between OnClickBless and OnRequestActiveBless.
 */
using UnityEngine;
using System;
using Assets.Script.Common;
using Assets.Script.Engine;
using ServerLibrary.Packets;
public class BlessSelectDialog : DialogComponent
{
    public UITextureLoaderFromAssetBundle m_iconTexture1;
    public UITextureLoaderFromAssetBundle m_iconTexture2;
    public UILabel m_titleLabel;
    public UILabel m_notice1Label;
    public UILabel m_notice2Label;
    public UILabel m_bless1TitleLabel;
    public UILabel m_bless2TitleLabel;

    public UIButton m_closseButton;
    public UIButton m_bless1Button;
    public UIButton m_bless2Button;

    HallOfFameInfo[] m_selectedInfo;
    int m_selectedBuffIndex;

    Action<int, string> onSelectBuffEvent;
    NormalInputDialog m_normalInputDialog;

    protected override void Start()
    {
        base.Start();
    }

    public void SetData(int rank, Action<int,string> onConfirmEvent)
    {
        onSelectBuffEvent = onConfirmEvent;

        // SetLabel reads indexes 0 and 1, so the rank's entry must hold at least two infos.
        m_selectedInfo = HallOfFameTable.GetByRank(rank);
        SetLabel();
    }

    void SetLabel()
    {
        m_titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.RankingBlessTitle);
        m_notice1Label.text = UIStringDatas.GetStringData(UIStringDatas.StringData.RankingBlessNotice1);
        m_notice2Label.text = UIStringDatas.GetStringData(UIStringDatas.StringData.RankingBlessNotice2);
        m_bless1TitleLabel.text = m_selectedInfo[0].Desc;
        m_bless2TitleLabel.text = m_selectedInfo[1].Desc;

        m_iconTexture1.SetTextureName(m_selectedInfo[0].Select_Icon);
        m_iconTexture2.SetTextureName(m_selectedInfo[1].Select_Icon);
    }

    public void OnClickButton( GameObject target )
    {
        if( m_bless1Button.gameObject == target)
        {
            OnClickBless(0);
        }
        else if( m_bless2Button.gameObject == target)
        {
            OnClickBless(1);
        }
        else if( m_closseButton.gameObject == target)
        {
            fadeOutEffect(0f);
        }
    }

    /// <summary>
    /// Index 0 belongs to the first bless button and 1 to the second, matching the order of
    /// m_selectedInfo.
    /// </summary>
    void OnClickBless(int typeIndex)
    {
        m_selectedBuffIndex = typeIndex;
        string Title = UIStringDatas.GetStringData(UIStringDatas.StringData.RankingBlessTitle);
        string notice1 = UIStringDatas.GetStringData(UIStringDatas.StringData.RankingBlessInputMessageNotice1);
        string notice2 = UIStringDatas.GetStringData(UIStringDatas.StringData.RankingBlessInputMessageNotice2);
        string confirmStr = UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm);

        // The input dialog is created once and reused. Later clicks only reset its flag, submit
        // handler and text, so the bless clicked last is the one submitted.
        if (m_normalInputDialog == null)
            m_normalInputDialog = Engine.Instance.UIContainer.CreateNormalInputDialog(Title, notice1, notice2, string.Empty, 20, confirmStr, PurchaseType.None, null);

        // Set together with the handler below; on success OnRequestActiveBless fades the input
        // dialog out itself.
        m_normalInputDialog.doNotCloseAfterSubmit = true;
        m_normalInputDialog.OnSubmit = OnRequestActiveBless;
        // Each bless click overwrites any text already typed with the default message.
        m_normalInputDialog.input.value = UIStringDatas.GetStringData(UIStringDatas.StringData.ActiveBlessDefaultText);
    }

    void OnRequestActiveBless(DialogComponent component, string inputString)
    {
        // Messages shorter than two characters, including the empty string, show a notice and
        // return, leaving both dialogs open for another try.
        if (inputString.Length < 2)
        {
            Engine.Instance.UIContainer.CreateNoticeDialog(0,
                UIStringDatas.GetStringData(UIStringDatas.StringData.Notice),
                UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                UIStringDatas.GetStringData(UIStringDatas.StringData.RankingBlessInputMessageNotice2));
            return;
        }

        // Turns the index recorded by OnClickBless into the table's Select_ID, which is what the
        // callback receives.
        int buffID = m_selectedInfo[m_selectedBuffIndex].Select_ID;
        if (onSelectBuffEvent != null)
            onSelectBuffEvent(buffID, inputString);

        // Closes the input dialog first, then this dialog below.
        if(m_normalInputDialog != null)
            m_normalInputDialog.fadeOutEffect(0f);

        fadeOutEffect(0f);
    }
}
