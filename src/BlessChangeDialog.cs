/*
 * Shows a confirmation dialog that compares the bless the caller passes in with the currently
 * activated hall-of-fame bless. The caller's callback runs only when the confirm button is
 * pressed. SetData stores the callback, fills the fixed localized labels, then fills the two icon
 * and description pairs. Every click routed to OnClickEvent closes the dialog afterwards.
 */
using UnityEngine;
using System;
using Assets.Script.Common;
using Assets.Script.Engine;
public class BlessChangeDialog : DialogComponent
{
    public UITextureLoaderFromAssetBundle m_prevIconTexture;
    public UITextureLoaderFromAssetBundle m_nextIconTexture;

    public UILabel m_titleLabel;
    public UILabel m_prevTitleLabel;
    public UILabel m_nextTitleLabel;
    public UILabel m_precBlessInfoLabel;
    public UILabel m_nextBlessInfoLabel;
    public UILabel m_changeNotice1Label;
    public UILabel m_changeNotice2Label;
    public UILabel m_confirmButtonLabel;

    public UIButton m_closeButton;
    public UIButton m_confirmButton;

    Action OnConfirmEvent;

    public void SetData(string prevIconURL, string prevString, Action onConfirmEvent)
    {
        // The callback is kept even when SetBlessInfos later finds no activated bless and returns
        // early.
        OnConfirmEvent = onConfirmEvent;

        SetLabels();
        SetBlessInfos(prevIconURL, prevString);
    }

    void SetLabels()
    {
        m_titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.RankingBlessTitle);
        m_prevTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.RankingBlessPrevTitle);
        m_nextTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.RankingBlessNextTitle);
        m_changeNotice1Label.text = UIStringDatas.GetStringData(UIStringDatas.StringData.RankingBlessChangeNotice1);
        m_changeNotice2Label.text = UIStringDatas.GetStringData(UIStringDatas.StringData.RankingBlessChangeNotice2);
        m_confirmButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm);
    }

    void SetBlessInfos(string prevIconURL, string prevString)
    {
        HallOfFameInfo info = Engine.Instance.EventInfoManager.GetActivatedHallOfFameInfo();
        // With no activated hall-of-fame entry, both icons and both description labels keep
        // whatever the prefab held, including the caller's previous bless.
        if (info == null)
            return;
        m_prevIconTexture.SetTextureName(prevIconURL);
        m_nextIconTexture.SetTextureName(info.Select_Icon);

        m_precBlessInfoLabel.text = prevString;
        m_nextBlessInfoLabel.text = info.Desc;
    }

    public void OnClickEvent(GameObject target)
    {
        // Any other target, such as the close button, skips the callback but still reaches the
        // fade-out below.
        if (target == m_confirmButton.gameObject)
        {
            if (OnConfirmEvent != null)
                OnConfirmEvent();
        }

        fadeOutEffect(0f);
    }
}
