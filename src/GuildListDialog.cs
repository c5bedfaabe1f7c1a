/*
 * Runs the guild browsing dialog, which has a tab of recommended guilds and a tab of guilds the
 * player has applied to. Awake builds the top bar, wires the tab and list callbacks and selects
 * the recommended tab. Tab changes, button clicks and server replies all funnel into the
 * Invalidate methods, which push GuildManager's cached lists into the two wrap lists. Before
 * almost every action CheckHasJoinedGuild runs first, so a player already in a guild gets an alert
 * instead of a request. Recommendation requests are throttled by
 * GuildManager.requestRecommendGuildReleaseTime.
 */
using Assets.Script.Engine;
using UnityEngine;
using System;
using Assets.Script.Common;

using Assets.Script.Common;

/// <summary>
/// Both wrap lists reuse the same GuildItemRenderer component, filled from different packet types.
/// </summary>
public class GuildListDialog : DialogComponent
{
    public TopGoodsBar m_topGoodsBarPrefab;
    /// <summary>
    /// Instance created from m_topGoodsBarPrefab in Awake; the null check keeps a second Awake call
    /// from making another bar.
    /// </summary>
    private TopGoodsBar m_topGoodsBar;
    /// <summary>
    /// Assigned by the owner of this dialog; OnCleateShopDialog forwards the top bar's shop index
    /// to it.
    /// </summary>
    public Action<int> ShowShopDialog;

    public UIButton createGuildButton;

    public TabContainer tabContainer;

    private const int RECOMMAND_GUILDS_TAB_INDEX = 0;
    private const int JOINING_GUILDS_TAB_INDEX = 1;

    [Header("탭-추천 길드")]
    public UIButton recommendRefreshButton;
    public UIButton recommendSearchButton;
    public UIWrapContentEx recommendGuildList;

    [Header("탭-신청 중 길드")]
    public UIWrapContentEx joiningGuildList;
    public UILabelHelper joiningGuildCountLabel;

    public UIButton questionButton;

    protected override void Awake()
    {
        if (m_topGoodsBar == null)
        {
            // Reparenting through transform.parent keeps the world transform, so the local scale
            // is reset to one right after.
            m_topGoodsBar = (TopGoodsBar)GameObject.Instantiate(m_topGoodsBarPrefab);
            m_topGoodsBar.transform.parent = transform;
            m_topGoodsBar.transform.localScale = Vector3.one;
            // The top bar gets the title plus this dialog's exit and shop handlers.
            m_topGoodsBar.SetData(UIStringDatas.GetStringData(UIStringDatas.StringData.GuildListDialogTitle), OnExitButtonClick, OnCleateShopDialog, null, TopGoodsBarType.NormalType);
        }

        tabContainer.SetTabbuttonText(new string[] { UIStringDatas.GetStringData(UIStringDatas.StringData.GuildListDialogTabnameRecommendGuild), UIStringDatas.GetStringData(UIStringDatas.StringData.GuildListDialogTabnameJoiningGuild) });
        // Handlers are attached before the tab index is set below, so they are in place if setting
        // the index raises OnTabSelected.
        tabContainer.OnTabSelected += OnTabSelected;

        recommendGuildList.onInitializeItem += OnInitializeRecommendGuildRenderer;
        joiningGuildList.onInitializeItem += OnInitializeJoiningGuildRenderer;

        tabContainer.selectedTabbuttonIndex = RECOMMAND_GUILDS_TAB_INDEX;

        // The create button is enabled only if the player level reaches the table's
        // GuildStartLevel: with a start level of 20, level 20 enables it and level 19 does not. It
        // is only evaluated here in Awake.
        createGuildButton.isEnabled = Engine.Instance.PlayerInfo.Level.RawValue >= GuildFormulaTable.GetGuildFormulaInfo(GuildFormulaName.GuildStartLevel).Value;
    }

    /// <summary>
    /// Returns true when the player already belongs to a guild, after opening an alert whose
    /// confirm and close callbacks both call fadeOutEffect; callers treat true as "stop here".
    /// </summary>
    private bool CheckHasJoinedGuild()
    {
        if (Engine.Instance.GuildManager.HasJoinedGuild())
        {
            Engine.Instance.UIContainer.CreateDialog(0
                                                    , UIStringDatas.GetStringData(UIStringDatas.StringData.GuildDialogTitle)
                                                    , UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm)
                                                    , UIStringDatas.GetStringData(UIStringDatas.StringData.GuildHasJoinedAlert)
                                                    , () =>
                                                    {
                                                        fadeOutEffect();
                                                    }
                                                    , () =>
                                                    {
                                                        fadeOutEffect();
                                                    }
                                                    );

            return true;
        }

        return false;
    }


    void OnCleateShopDialog(int index)
    {
        ShowShopDialog.Invoke(index);
    }

    public void OnExitButtonClick()
    {
        fadeOutEffect();
    }

    /// <summary>
    /// Routes clicks by comparing the clicked GameObject with each button. Refresh is gated by the
    /// cooldown check, search and create by the joined check, and help by neither.
    /// </summary>
    public void OnButtonClick(GameObject target)
    {
        if (target == recommendRefreshButton.gameObject)
        {
            if (CheckCanRequestRecommendGuilds())
                RequestRecommendGuilds();
        }
        else if (target == recommendSearchButton.gameObject)
        {
            if (CheckHasJoinedGuild() == false)
                OpenSearchGuildNameDialog();
        }
        else if (target == createGuildButton.gameObject)
        {
            if (CheckHasJoinedGuild() == false)
                Engine.Instance.UIContainer.CreateGuildCreateGuildDialog();
        }
        else if (target == questionButton.gameObject)
        {
            Engine.Instance.UIContainer.CreateHelpDialog(HelpType.Help_Guild, SubHelpType.Help_Guild_1);
        }
    }

    void OnTabSelected(int i)
    {
        // Switching tabs while already in a guild only shows the alert, so neither list is loaded
        // or requested.
        if (CheckHasJoinedGuild())
            return;

        if (i == RECOMMAND_GUILDS_TAB_INDEX)
        {
            RequestRecommendGuilds();
        }
        else if (i == JOINING_GUILDS_TAB_INDEX)
        {
            RefreshJoiningGuilds();
        }
    }

    /// <summary>
    /// 추천 길드 목록 갱신 가능 여부를 알아낸다.
    /// </summary>
    bool CheckCanRequestRecommendGuilds()
    {
        // Inside the cooldown a notice with a 1.5f timer is shown and false returned. For example,
        // with a release time of 10:00:05 and a current time of 10:00:03, the refresh is refused.
        if (DateTime.Now < Engine.Instance.GuildManager.requestRecommendGuildReleaseTime)
        {
            Engine.Instance.UIContainer.CreateNotice(true, UIStringDatas.GetString(UIStringDatas.StringData.GuildWaitForRequestRecommendGuildMessage), null, string.Empty, NoticeWindow.CloseType.Timer, 1.5f);
            return false;
        }

        if (CheckHasJoinedGuild())
            return false;

        return true;
    }

    /// <summary>
    /// 추천 길드 목록을 얻기 위한 서버에 패킷을 보낸다.
    /// </summary>
    void RequestRecommendGuilds()
    {
        // During the cooldown no packet is sent; the list is refilled from the randomGuildInfos
        // already held by GuildManager. Selecting the tab therefore still shows the earlier
        // results.
        if (DateTime.Now < Engine.Instance.GuildManager.requestRecommendGuildReleaseTime)
        {
            InvalidateRecommendGuilds();
        }
        else
        {
            Engine.Instance.GuildManager.SendGuildRandomRequestPacket(OnReceivedRecommendGuilds);
        }
    }

    /// <summary>
    /// 추천 길드 목록 요청 결과를 받았을 때 호출되는 콜백
    /// </summary>
    void OnReceivedRecommendGuilds(bool succeeded, ServerLibrary.Packets.Guild.GuildRandomRequestPacket sent, ServerLibrary.Packets.Guild.GuildRandomConfirmPacket received)
    {
        // On failure the list keeps its current contents.
        if (succeeded == false) return;

        InvalidateRecommendGuilds();
    }

    /// <summary>
    /// 길드명 검색을 위한 다이얼로그를 연다.
    /// </summary>
    void OpenSearchGuildNameDialog()
    {
        var dialog = Engine.Instance.UIContainer.CreateNormalInputDialog(UIStringDatas.GetStringData(UIStringDatas.StringData.GuildListDialogGuildSearchBtn)
                                                                        , UIStringDatas.GetStringData(UIStringDatas.StringData.GuildSearchMainStr)
                                                                        , string.Empty
                                                                        , string.Empty
                                                                        , 9
                                                                        , UIStringDatas.GetStringData(UIStringDatas.StringData.Search));

        // Only submission is handled here; the search runs in OnTrySearchGuildName.
        dialog.OnSubmit = OnTrySearchGuildName;
    }

    /// <summary>
    /// 길드명 검색 요청 시도
    /// </summary>
    void OnTrySearchGuildName(DialogComponent dialogComponent, string input)
    {
        // Empty input is ignored without any message.
        if (string.IsNullOrEmpty(input) || CheckHasJoinedGuild())
            return;

        Engine.Instance.GuildManager.SendGuildSearchRequestPacket(input, OnSearchGuildName);
    }

    void OnSearchGuildName(bool succeeded, ServerLibrary.Packets.Guild.GuildSearchRequestPacket sent, ServerLibrary.Packets.Guild.GuildSearchConfirmPacket received)
    {
        if (succeeded == false)
            return;

        // The search result is a single entry. An invalid GuildID clears the recommended list with
        // an empty array; otherwise the list shows just the found guild, replacing the
        // recommendations until they are loaded again.
        if(ServerLibrary.Packets.GuildID.Invalid == received.GuildRandomInfo.GuildID)
        {
            recommendGuildList.SetDatas(new ServerLibrary.Packets.Guild.GuildRandomInfo[0]);
        }
        else
        {
            recommendGuildList.SetDatas(new ServerLibrary.Packets.Guild.GuildRandomInfo[] { received.GuildRandomInfo });
        }
    }

    /// <summary>
    /// 추천 길드 목록을 갱신
    /// </summary>
    void InvalidateRecommendGuilds()
    {
        recommendGuildList.SetDatas(Engine.Instance.GuildManager.randomGuildInfos);
    }

    /// <summary>
    /// 추천 길드 센셜의 아이템을 초기화
    /// </summary>
    void OnInitializeRecommendGuildRenderer(GameObject go, int wrapIndex, int realIndex, object data)
    {
        // The cast matches the GuildRandomInfo arrays passed to recommendGuildList.SetDatas; any
        // other data type would throw InvalidCastException. The click delegates are assigned
        // rather than added, so a renderer filled again carries only one handler each.
        var renderer = go.GetComponent<GuildItemRenderer>();
        renderer.SetData((ServerLibrary.Packets.Guild.GuildRandomInfo)data);
        renderer.ClickGuildInfoButton = OnClickGuildInfoButton;
        renderer.ClickGuildJoinButton = OnClickGuildJoinButton;
    }

    void OnClickGuildInfoButton(ServerLibrary.Packets.GuildID guildId)
    {
        if (CheckHasJoinedGuild() == true)
            return;

        Engine.Instance.UIContainer.CreateGuildInfoDialog(guildId, 0);
    }

    void OnClickGuildJoinButton(ServerLibrary.Packets.GuildID guildId, ServerLibrary.Packets.Guild.GuildProveMethod method, string guildName)
    {
        if (CheckHasJoinedGuild() == true)
            return;

        // GuildManager checks the join request before sending it, and OnJoinedGuild receives the
        // reply.
        Engine.Instance.GuildManager.CheckBeforeSendGuildJoinRequestPacket(guildId, method, guildName, OnJoinedGuild);
    }

    void OnJoinedGuild(bool succeeded, ServerLibrary.Packets.Guild.GuildJoinRequestPacket sent, ServerLibrary.Packets.Guild.GuildJoinConfirmPacket received)
    {
        if (succeeded == false)
            return;

        // A zero prove method means the join took effect at once: both callbacks of the alert run
        // OnCloseJoinedGuildAlert, leaving this dialog for the guild main dialog. With Manual, an
        // application was submitted and the alert has no callbacks. Any other method shows
        // nothing.
        if (received.GuildProveMethod == 0)
        {
            Engine.Instance.UIContainer.CreateDialog(0, UIStringDatas.GetStringData(UIStringDatas.StringData.GuildListDialogTitle)
                                                    , UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm)
                                                    , UIStringDatas.GetStringData(UIStringDatas.StringData.GuildSucceededJoiningGuildAlert, received.GuildInfo.GuildName)
                                                    , OnCloseJoinedGuildAlert, OnCloseJoinedGuildAlert);
        }
        else if (received.GuildProveMethod == ServerLibrary.Packets.Guild.GuildProveMethod.Manual)
        {
            Engine.Instance.UIContainer.CreateDialog(0, UIStringDatas.GetStringData(UIStringDatas.StringData.GuildListDialogTitle)
                                                    , UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm)
                                                    , UIStringDatas.GetStringData(UIStringDatas.StringData.GuildSubmittedJoiningGuildAlert)
                                                    , null, null);
        }
    }

    void OnCloseJoinedGuildAlert()
    {
        fadeOutEffect();
        Engine.Instance.UIContainer.CreateGuildMainDialog();
    }

    /// <summary>
    /// 현재 가입 신청 중 길드 목록을 새롭게 갱신시킨다.
    /// </summary>
    void RefreshJoiningGuilds()
    {
        // The joining list is always fetched from the server when the tab is selected; no cooldown
        // applies.
        Engine.Instance.GuildManager.SendGuildJoinInfoRequestPacket(OnReceivedJoiningGuidls);
    }

    void OnReceivedJoiningGuidls(bool succeeded, ServerLibrary.Packets.Guild.GuildJoinInfoRequestPacket sent, ServerLibrary.Packets.Guild.GuildJoinInfoConfirmPacket received)
    {
        if (succeeded == true)
        {
            InvalidateJoiningGuilds();
        }
    }

    void InvalidateJoiningGuilds()
    {
        // Both the list and the count label come from GuildManager.myJoiningGuilds. The label gets
        // the current count and the MaxGuildJoinCount limit as format arguments, for example "2"
        // and "5".
        joiningGuildList.SetDatas(Engine.Instance.GuildManager.myJoiningGuilds);
        joiningGuildCountLabel.SetFormat(Engine.Instance.GuildManager.myJoiningGuilds.Count.ToString(), GuildFormulaTable.GetGuildFormulaInfo(GuildFormulaName.MaxGuildJoinCount).Value.ToString());
    }

    void OnInitializeJoiningGuildRenderer(GameObject go, int wrapIndex, int realIndex, object data)
    {
        var renderer = go.GetComponent<GuildItemRenderer>();
        // This list holds GuildJoinInfo items. It wires a cancel handler instead of the join
        // handler, while sharing the info handler with the recommended list.
        renderer.SetData((ServerLibrary.Packets.Guild.GuildJoinInfo)data);
        renderer.ClickGuildInfoButton = OnClickGuildInfoButton;
        renderer.ClickGuildJoinCancelButton = OnClickGuildJoinCancelButton;
    }

    void OnClickGuildJoinCancelButton(ServerLibrary.Packets.GuildID guildId)
    {
        if (CheckHasJoinedGuild() == true)
            return;

        // The name shown in the confirmation comes from the cached joining list. If no entry
        // matches guildId, the empty string is used.
        string guildName = string.Empty;
        foreach (var joingGuild in Engine.Instance.GuildManager.myJoiningGuilds)
        {
            if (joingGuild.GuildID == guildId)
            {
                guildName = joingGuild.GuildName;
                break;
            }
        }

        Engine.Instance.UIContainer.CreateNoticeDialog(0, UIStringDatas.GetStringData(UIStringDatas.StringData.GuildListDialogTitle)
                                                      , UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm)
                                                      , UIStringDatas.GetStringData(UIStringDatas.StringData.GuildAskCancelJoiningGuildAlert, guildName)
                                                      , () =>
                                                      {
                                                          // The cancel packet is sent only from the confirm
                                                          // callback of the notice dialog, so dismissing the
                                                          // dialog in any other way sends nothing.
                                                          Engine.Instance.GuildManager.SendGuildJoinCancelRequestPacket(guildId, OnCanceledJoiningGuild);
                                                      });
    }

    void OnCanceledJoiningGuild(bool succeeded, ServerLibrary.Packets.Guild.GuildJoinCancelRequestPacket sent, ServerLibrary.Packets.Guild.GuildJoinCancelConfirmPacket received)
    {
        // 성공여부와 상관없이 목록을 갱신시킨다
        InvalidateJoiningGuilds();
    }
}
