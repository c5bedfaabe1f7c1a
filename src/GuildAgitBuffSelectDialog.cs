/*
 * A guild agit dialog that offers the guild's bought buff and shows it in one of three states. In
 * the select state no guild buff is active. In the change state a guild buff is active with a
 * different option type. In the impossible state the active buff has the same option type as the
 * offered one. OpenDialog closes at once with a notice when GuildManager reports no buff shop ID;
 * otherwise Init reads the time options, fills either the change panel (current beside new) or the
 * select panel or notice, and counts down the current buff. Confirm sends the reward request, and
 * the reply shows a notice, hands the new time options to the caller and closes the dialog.
 */
using UnityEngine;
using System;
using ServerLibrary.Packets;
using ServerLibrary.Packets.LoginServer;
using System.Collections;
using System.Collections.Generic;
using Assets.Script.Engine;
using Assets.Script.Engine.Option;

public class GuildAgitBuffSelectDialog : DialogComponent
{
    public enum ISBUFFSTATE
    {
        BUFF_SELECT,
        BUFF_CHANGE,
        BUFF_IMPOSSBLE
    }

    /// <summary>
    /// -1 means no offered item, and both SetData overloads then return without filling any label.
    /// </summary>
    int m_activeShopTableID = -1;

    // Select
    [Header("[Buff]")]
    [SerializeField]
    private GameObject              m_buffObj;
    [SerializeField]
    private UITextureLoaderFromAssetBundle   m_buffTexture;

    [SerializeField]
    private UILabel                 m_buffTitleLabel;
    [SerializeField]
    private UILabel                 m_buffSubTitleLabel;
    [SerializeField]
    private UILabel                 m_buffInfoLabel;

    [SerializeField]
    private UILabel                 m_buffSelectLabel;
    [SerializeField]
    private UILabel                 m_buffButtonLabel;

    // Change
    [Header("[BuffChange]")]
    [SerializeField]
    private GameObject              m_buffChangeObj;
    [SerializeField]
    private UITextureLoaderFromAssetBundle[] m_buffChangeTexture;

    [SerializeField]
    private UILabel                 m_buffChangeTitleLabel;
    [SerializeField]
    private UILabel[]               m_buffChangeSubTitleLabel;
    [SerializeField]
    private UILabel[]               m_buffChangeInfoLabel;

    [SerializeField]
    private UILabel                 m_buffChangeSelectLabel;
    [SerializeField]
    private UILabel                 m_buffSupChangeSelectLabel;
    [SerializeField]
    private UILabel                 m_buffChangeButtonLabel;

    [SerializeField]
    private UILabel                 m_buffTimeLabel;


    // 변경불가 추가
    [Header("[XXX]")]
    [SerializeField]
    private GameObject              m_impossibleObj;

    [SerializeField]
    private UILabel                 m_noticeTitleLabel;
    [SerializeField]
    private UILabel                 m_noticeInfoLabel;
    [SerializeField]
    private UILabel                 m_noticeButtonLabel;

    /// <summary>
    /// Starts as BUFF_SELECT, the enum's first value, until Init decides otherwise.
    /// </summary>
    private ISBUFFSTATE             m_BuffType;

    Action<TimeOptionInfo[]> OnBuffUpdateAction;
    private Action OnConfirm;

    /// <summary>
    /// True only in the change state; Init uses it to pick the change panel over the select panel.
    /// </summary>
    private bool m_isBuffState = false;

    /// <summary>
    /// m_prevIconUIL is written as a side effect of BuffInfoString and read by the change panel.
    /// m_remainTime holds seconds and is counted down by EndTimer.
    /// </summary>
    string m_prevIconUIL = null;
    string m_prevDesc = null;
    float m_remainTime = 0;

    private Action OnUpdate;

    protected override void OnDisable()
    {
        // Stops the EndTimer countdown so it does not keep running while the dialog is hidden.
        StopAllCoroutines();
    }

    public void OpenDialog(Action<TimeOptionInfo[]> buffAction)
    {   
        // 수락 없이 그냥 넘어간 곳
        if ((Engine.Instance.GuildManager.GetGuildBuffAShopTableID()) == -1)
        {
            Engine.Instance.UIContainer.CreateNotice(true,
            string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.GuildBuffNotice1), 1), null, string.Empty, NoticeWindow.CloseType.Timer, 1.5f);
            fadeOutEffect(0f);
            return;
        }

        OnBuffUpdateAction = buffAction;

        Init();
    }

    private void Init()
    {
        // Select 넘어옴
        if (Engine.Instance.GuildManager.myGuildInfo.ActiveShopTableID != -1)
        {
            m_activeShopTableID = Engine.Instance.GuildManager.myGuildInfo.ActiveShopTableID;
            m_BuffType = ISBUFFSTATE.BUFF_SELECT;

            m_isBuffState = false;
        }

        // 현재 버프와 같은 효과의 버프를 넣을 때
        List<TimeOptionManager.TimeOption> options = Engine.Instance.TimeOptionManager.GetTimeOptions;

        // 시설에 의해서 한번이라도 버프를 받으면 내 효과의 정보를 확인가능
        foreach (TimeOptionManager.TimeOption options2 in options)
        {
            // Only the first GuildBuff time option is examined, because the loop breaks after it.
            if (options2.m_timeOptionInfo.TimeOptionStamp == TimeOptionStamp.GuildBuff)
            {
                m_isBuffState = true;
                m_BuffType = ISBUFFSTATE.BUFF_CHANGE;

                OptionValue optionValue = new OptionValue(options2.m_timeOptionInfo.OptionType, options2.m_timeOptionInfo.OptionValue);
                // Besides building the text, BuffInfoString records the icon name that the change
                // panel shows for the current buff.
                m_prevDesc = BuffInfoString(options2.m_timeOptionInfo.OptionType, optionValue.GetDesc(), optionValue.GetValue(true));
                m_remainTime = options2.RemainSec;

                // A remaining time of exactly 0 still starts the coroutine, which then just clears
                // the time label.
                if (m_remainTime >= 0)
                {
                    StartCoroutine(EndTimer());
                }

                // Looks up the Stage option entry keyed by the offered item's package ID. The type
                // of its first option value is compared with the active buff's type. Example: the
                // active buff is IncGold_Percent and the offered package's first option is also
                // IncGold_Percent, so the state becomes impossible and the change panel is not
                // shown.
                OptionTableInfo tableInfo = OptionTable.GetInfo(new OptionTableID(OptionTableID.OptionCat.Stage,
                    ShopTable.GetGuildAgitItemInfo(m_activeShopTableID).Info.PackageItemID));


                if (options2.m_timeOptionInfo.OptionType == OptionTable.GetInfo(tableInfo.ID).OptionValue(0).Type)
                {
                    m_isBuffState = false;
                    m_BuffType = ISBUFFSTATE.BUFF_IMPOSSBLE;
                }

                break;
            }
        }

        // 설명
        if (m_isBuffState == true)
        {
            m_buffChangeObj.SetActive(true);

            SetData(m_prevIconUIL, m_prevDesc, m_activeShopTableID);
        }
        else
        {
            if (m_BuffType != ISBUFFSTATE.BUFF_IMPOSSBLE)
            {
                m_buffObj.gameObject.SetActive(true);
            }

            SetData(m_activeShopTableID);
        }
    }

    /// <summary>
    /// Maps five percent option types to a localized name followed by the value, and stores the
    /// matching icon name. Any other type returns null and leaves the previous icon name unchanged.
    /// </summary>
    public string BuffInfoString(OptionType type, string optionDesc, string optionValue)
    {
        string desc = null;
        switch (type)
        {
            case OptionType.IncOffence_Percent:
                desc = UIStringDatas.GetStringData(UIStringDatas.StringData.OptionType_IncOffence_Percent) + optionValue;
                m_prevIconUIL = "buff_guild_1";
                break;
            case OptionType.IncDefence_Percent:
                desc = UIStringDatas.GetStringData(UIStringDatas.StringData.OptionType_IncDefence_Percent) + optionValue;
                m_prevIconUIL = "buff_guild_2";
                break;
            case OptionType.IncMaxHp_Percent:
                desc = UIStringDatas.GetStringData(UIStringDatas.StringData.CharacterStat_IncMaxHp_Percent) + optionValue;
                m_prevIconUIL = "buff_guild_3";
                break;
            case OptionType.IncGold_Percent:
                desc = UIStringDatas.GetStringData(UIStringDatas.StringData.OptionType_IncGold_Percent) + optionValue;
                m_prevIconUIL = "buff_guild_4";
                break;
            case OptionType.IncExp_Percent:
                desc = UIStringDatas.GetStringData(UIStringDatas.StringData.OptionType_IncExp_Percent) + optionValue;
                m_prevIconUIL = "buff_guild_5";
                break;
        }

        return desc;
    }

    private void SetData(int activeShopTableID)
    {
        // 추가 버프
        if (activeShopTableID == -1)
        {
            return;
        }

        // 버프 선택
        if (m_BuffType != ISBUFFSTATE.BUFF_IMPOSSBLE)
        {    
            m_buffTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.GuildAgitBuyBuffApply);
            m_buffSubTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.AgitApplyBuffNew);

            m_buffSelectLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.AgitApplyBuffNewNotice);
            m_buffButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.AgitBuffApplyBtn);

            if (activeShopTableID != -1)
            {
                m_buffTexture.SetTextureName(ShopTable.GetGuildAgitItemInfo(activeShopTableID).Info.IconURL);
                m_buffInfoLabel.text = ShopTable.GetGuildAgitItemInfo(activeShopTableID).Info.Desc;
            }
        }
        // XXX 표시
        else
        {
            // Only the notice object is shown, and OnNotiPopUp fills its three labels.
            m_impossibleObj.gameObject.SetActive(true);
            OnNotiPopUp();
        }
    }

    private void SetData(string iconUIL, string desc, int activeShopTableID)
    {
        // 추가 버프
        if (activeShopTableID == -1)
        {
            return;
        }

        // Index 0 of the change arrays is the current buff and index 1 is the offered one, so each
        // array needs at least two entries.
        m_buffChangeTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.AgitApplyBuffChange);

        m_buffChangeSelectLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.AgitApplyBuffNewNotice);
        m_buffSupChangeSelectLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.AgitBuffApplyNotice);
        m_buffChangeButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.AgitApplyBuffChangeBtn);

        m_buffChangeSubTitleLabel[0].text = UIStringDatas.GetStringData(UIStringDatas.StringData.AgitApplyBuffNow);
        m_buffChangeSubTitleLabel[1].text = UIStringDatas.GetStringData(UIStringDatas.StringData.AgitApplyBuffNew);

        m_buffChangeTexture[0].SetTextureName(iconUIL);
        m_buffChangeInfoLabel[0].text = desc;
        m_buffChangeTexture[1].SetTextureName(ShopTable.GetGuildAgitItemInfo(activeShopTableID).Info.IconURL);
        m_buffChangeInfoLabel[1].text = ShopTable.GetGuildAgitItemInfo(activeShopTableID).Info.Desc;
    }

    // XXX 표시
    private void OnNotiPopUp()
    {
        m_noticeTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.SystemDialogNotice);
        m_noticeInfoLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.AgitApplyBuffChangeGuide);
        m_noticeButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.EnterBtn);
    }

    public void OnExitButtonClick()
    {
        fadeOutEffect(0f);
    }

    public void OnConfirmButton()
    {
        // In the impossible state the button does nothing, and the dialog stays open until it is
        // closed.
        if (m_BuffType != ISBUFFSTATE.BUFF_IMPOSSBLE)
        {
            Engine.Instance.GuildManager.SendGuildBuffReward(ConfirmBuffReward);
        }
    }

    private void ConfirmBuffReward(bool succeeded, ShopPurchaseRequestPacket sent, ShopPurchaseConfirmPacket received)
    {
        // On failure no notice is shown, the callback is not run, and the dialog stays open.
        if (succeeded == false)
        {
            return;
        }

        // The impossible state never reaches here, because OnConfirmButton does not send the
        // request in that state.
        if (m_BuffType == ISBUFFSTATE.BUFF_SELECT)
        {
            Engine.Instance.UIContainer.CreateNotice(true,
                string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.GuildBuffNotice2), 1), null, string.Empty, NoticeWindow.CloseType.Timer, 1.5f);
        }
        else if (m_BuffType == ISBUFFSTATE.BUFF_CHANGE)
        {
            Engine.Instance.UIContainer.CreateNotice(true,
            string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.GuildBuffNotice3), 1), null, string.Empty, NoticeWindow.CloseType.Timer, 1.5f);
        }

        if (OnBuffUpdateAction != null)
        {
            // Passes the purchase result's time options so the caller can refresh its buff
            // display.
            OnBuffUpdateAction(received.ResultProduct.TimeOptionInfos);
        }

        fadeOutEffect(0f);
    }

    /// <summary>
    /// Shows the remaining time once a second and lowers it by one after each wait. The cast
    /// truncates: with 90.7 seconds the label reads 90, then 89 and so on down to 0. The value then
    /// drops to -0.3, the loop exits and the label is cleared. The bracketed hex prefix is an NGUI
    /// colour tag.
    /// </summary>
    private IEnumerator EndTimer()
    {
        while (true)
        {
            if (m_remainTime <= 0)
            {
                break;
            }

            m_buffTimeLabel.text = "[7fb5ff](" + UIUnitConverter.SecondsToTimeIncludeHour((int)m_remainTime) + ")";

            yield return new WaitForSeconds(1);

            m_remainTime--;
        }
        m_buffTimeLabel.text = string.Empty;
    }

    protected override void Dispose()
    {
        base.Dispose();
    }

}
