/*
 * Shows a party confirmation popup with one or two buttons, a text describing the party option,
 * and an optional countdown bar. SetData stores the callbacks, fills the labels, switches the
 * containers, marks the popup busy and restarts the timer coroutine. Clicking a button or letting
 * the timer run out fades the popup out, and every fade-out sets ProcessedQueue back to true so
 * callers know the popup is free for the next notice. A timeout runs the refuse callback, the same
 * as clicking refuse.
 */
using System;
using UnityEngine;

using Assets.Script.Engine;
using System.Collections;
using ServerLibrary.Packets;

using ServerLibrary.Packets;

public class PartyPopupDialog : DialogComponent
{
    #region Field

    /// <summary>
    /// True while the popup is free. It is false from SetData until the next fade-out.
    /// </summary>
    bool m_bProcessQueue = true;

    #endregion

    #region Inspector

    [SerializeField]
    private UIButton m_BtnConfirm;
    [SerializeField]
    private UIButton m_BtnConfirm2;
    [SerializeField]
    private UIButton m_BtnRefuse;
    [SerializeField]
    private UIButton m_BtnExit;

    [SerializeField]
    private UILabel m_TitleLabel;
    [SerializeField]
    private UILabel m_MessageLabel;
    [SerializeField]
    private UILabel m_InformationLabel;
    [SerializeField]
    private UILabel m_RefuseLabel;
    [SerializeField]
    private UILabel m_ConfirmLabel;
    [SerializeField]
    private UILabel m_ConfirmLabel2;
    [SerializeField]
    private UILabel m_TimerLabel;

    [SerializeField]
    private UIProgressBar m_TimerGuage;

    [SerializeField]
    private GameObject m_OptionInfoContainer;
    [SerializeField]
    private GameObject m_OneButtonContainer;
    [SerializeField]
    private GameObject m_TwoButtonContainer;

    #endregion

    #region Property

    /// <summary>
    /// 알림 팝업 쓰레드 액세스
    /// </summary>
    public bool ProcessedQueue
    {
        get { return m_bProcessQueue; }
    }

    #endregion

    #region Method

    private System.Action m_confirmCallBack;
    private System.Action m_refuseCallBack;

    /// <summary>
    /// The flag is cleared on every fade-out path: button clicks, timeouts and outside calls.
    /// </summary>
    public override void fadeOutEffect(float delayTime = 0)
    {
        m_bProcessQueue = true;

        base.fadeOutEffect(delayTime);
    }

    public void SetData(string title, string message, string confirm,
        string refuse = "", PartyOption partyOption = PartyOption.PARTY_OPTION_MEMBER_PAY_ONLY,
        System.Action confirmCallBack = null, System.Action refuseCallBack = null, 
        bool isOneButton = false, bool showProgressBar = false, float delayTime = 10f)
    {
        m_confirmCallBack = confirmCallBack;
        m_refuseCallBack = refuseCallBack;

        m_TitleLabel.text = title;
        m_MessageLabel.text = message;
        m_ConfirmLabel.text = confirm;
        m_ConfirmLabel2.text = confirm;
        m_RefuseLabel.text = refuse;
        m_InformationLabel.text = GetOptionInfo(partyOption);

        if(m_TimerGuage != null)
            m_TimerGuage.gameObject.SetActive(showProgressBar);

        if(m_OptionInfoContainer != null)
            m_OptionInfoContainer.SetActive(!showProgressBar);

        if(m_OneButtonContainer != null)
            m_OneButtonContainer.SetActive(isOneButton);

        if(m_TwoButtonContainer != null)
            m_TwoButtonContainer.SetActive(!isOneButton);

        m_bProcessQueue = false;

        // Stops any countdown left from an earlier SetData, so it cannot expire and refuse or
        // close the popup that is now showing new data.
        StopAllCoroutines();
        StartCoroutine(OnTimer(delayTime));
    }

    public void OnButtonClick(GameObject target)
    {
        // The popup fades before either callback runs. A target that matches none of the buttons
        // only closes the popup.
        fadeOutEffect(0f);

        if(target == m_BtnConfirm.gameObject || target == m_BtnConfirm2.gameObject) {
            if(m_confirmCallBack != null) m_confirmCallBack();
        }
        else if(target == m_BtnRefuse.gameObject || target == m_BtnExit.gameObject) {
            if(m_refuseCallBack != null) m_refuseCallBack();
        }
    }

    /// <summary>
    /// 파티 옵션에 대한 정보텍스트를 반환해준다.
    /// </summary>
    private string GetOptionInfo(PartyOption option)
    {
        // MEMBER_PAY_ONLY maps to PartyOptionValue3 and OWNER_PAY_ALWAYS maps to
        // PartyOptionValue1. Every other option falls back to PartyOptionValue2.
        if (option == PartyOption.PARTY_OPTION_MEMBER_PAY_ONLY)
            return UIStringDatas.GetStringData(UIStringDatas.StringData.PartyOptionValue3);
        else if (option == PartyOption.PARTY_OPTION_OWNER_PAY_ALWAYS)
            return UIStringDatas.GetStringData(UIStringDatas.StringData.PartyOptionValue1);
        else
            return UIStringDatas.GetStringData(UIStringDatas.StringData.PartyOptionValue2);
    }

    private IEnumerator OnTimer(float Time)
    {
        // fRate is the reciprocal of the duration. With Time 10 and fTick 2.5, the gauge shows 1 -
        // 0.25 = 0.75 and the label shows (int)7.5 + 1 = 8. A Time of zero or less skips the loop,
        // so the popup closes and refuses at once.
        float fRate = 1.0f / Time, fTick = 0.0f;
        while (fTick < Time)
        {
            // Both the gauge and the label are updated only when a gauge is assigned.
            if (m_TimerGuage != null) {
                m_TimerGuage.value = 1.0f - fTick * fRate;
                m_TimerLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ParticipationTimeout, (int)(Time - fTick) + 1);
            }

            yield return null;
            // Time advances after each yield using scaled deltaTime, so a change in time scale
            // changes how long the countdown lasts.
            fTick += UnityEngine.Time.deltaTime;
        }

        fadeOutEffect(0f);

        if(m_refuseCallBack != null)
            m_refuseCallBack();
    }

    #endregion
}
