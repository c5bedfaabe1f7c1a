/*
 * Shows a scrollable list of players who can be invited to the current battle's party, and sends
 * an invite request for the one the user picks. One SetData overload builds Village, Friend and
 * Guild tabs, whose selection drives OnSelectTab. The other hides the tabs, fixes the Guild list
 * and records the names already joined. Each rebuild in OnInvalidate asks PartyManager for the
 * tab's candidates, drops current party members, sorts the rest and hands the array to the wrap
 * content, which calls OnInitializeItem for each row. A row's invite button leads to
 * InviteButtonClick, and the server reply reaches FriendInviteConfirm; m_invitedAIID carries an
 * offline AI invite between the two.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using ServerLibrary.Packets;
using Assets.Script.Engine;

public class InviteMemberDialog : DialogComponent
{
    /// <summary>
    /// Compares by three stored guild battle names in priority order, then by online status. For
    /// each name it checks whether x or y matches, and may return a sign based on both online flags
    /// before moving on to the next name. Under Array.Sort a positive result places x after y and a
    /// negative one places it before. Example: if neither member matches any stored name, x online
    /// and y offline returns 1.
    /// </summary>
    class GuildBattleMemberInfoSortCompare : IComparer<PartyMemberInfo>
    {
        public int Compare(PartyMemberInfo x, PartyMemberInfo y)
        {
            // 메인 한명 먼저
            if(LocalDataContainer.BackupGuildBattleMemberData1 == x.userInfo.UserName && x.isOnline == true)
            {
                return 1;
            }
            if (LocalDataContainer.BackupGuildBattleMemberData1 == x.userInfo.UserName
                && x.isOnline == false
                && y.isOnline == true)
            {
                return -1;
            }
            if(LocalDataContainer.BackupGuildBattleMemberData1 == y.userInfo.UserName 
                && x.isOnline == true
                && y.isOnline == false)
            {
                return 1;
            }
            if (LocalDataContainer.BackupGuildBattleMemberData1 == y.userInfo.UserName && y.isOnline == true)
            {
                return -1;
            }

            // Reached when none of the first-name checks returned, for example when both members
            // are offline.
            if (LocalDataContainer.BackupGuildBattleMemberData2 == x.userInfo.UserName && x.isOnline == true)
            {
                return 1;
            }
            if (LocalDataContainer.BackupGuildBattleMemberData2 == x.userInfo.UserName
                && x.isOnline == false
                && y.isOnline == true)
            {
                return -1;
            }
            if (LocalDataContainer.BackupGuildBattleMemberData2 == y.userInfo.UserName
                && x.isOnline == true
                && y.isOnline == false)
            {
                return 1;
            }
            if (LocalDataContainer.BackupGuildBattleMemberData2 == y.userInfo.UserName && y.isOnline == true)
            {
                return -1;
            }

            if (LocalDataContainer.BackupGuildBattleMemberData3 == x.userInfo.UserName && x.isOnline == true)
            {
                return 1;
            }
            if (LocalDataContainer.BackupGuildBattleMemberData3 == x.userInfo.UserName
                && x.isOnline == false
                && y.isOnline == true)
            {
                return -1;
            }
            if (LocalDataContainer.BackupGuildBattleMemberData3 == y.userInfo.UserName
                && x.isOnline == true
                && y.isOnline == false)
            {
                return 1;
            }
            if (LocalDataContainer.BackupGuildBattleMemberData3 == y.userInfo.UserName && y.isOnline == true)
            {
                return -1;
            }

            // No stored name decided the order, so online status alone decides; equal status
            // compares as 0.
            if (x.isOnline == true && y.isOnline == false)
            {
                return 1;
            }
            else if (x.isOnline == false && y.isOnline == true)
            {
                return  -1;
            }
            else
            {
                return 0;
            }
        }
    }

    /// <summary>
    /// Sets the default order of the invite list. Members that PartyManager flags as previous play
    /// partners for the current combat type come first, then online before offline, then higher
    /// level first. Example: two non-previous online members at levels 30 and 20 return -1, which
    /// puts level 30 ahead. Array.Sort is not stable, so members tying on all three criteria lose
    /// their relative order.
    /// </summary>
    class BasiceMemberInfoCompare : IComparer<PartyMemberInfo>
    {
        public int Compare(PartyMemberInfo left, PartyMemberInfo right)
        {
            bool lIsPreviousPlayMember = Engine.Instance.PartyManager.IsPreviousePlayMember(Engine.Instance.CombatType, left.userInfo.UserID);
            bool rIsPreviousPlayMember = Engine.Instance.PartyManager.IsPreviousePlayMember(Engine.Instance.CombatType, right.userInfo.UserID);

            // Each criterion is checked only when all earlier ones tie: previous-play flag, then
            // online status, then level.
            if(lIsPreviousPlayMember != rIsPreviousPlayMember)
            {
                if(lIsPreviousPlayMember == true)
                {
                    return -1;
                }
                else if(rIsPreviousPlayMember == true)
                {
                    return 1;
                }
            }
            else if(left.isOnline != right.isOnline)
            {
                if (left.isOnline == true)
                {
                    return -1;
                }
                else if (right.isOnline == true)
                {
                    return 1;
                }
            }
            else
            {
                if (left.userInfo.Level > right.userInfo.Level)
                {
                    return -1;
                }
                else if (left.userInfo.Level < right.userInfo.Level)
                {
                    return 1;
                }
            }
            return 0;
        }
    }

    [SerializeField]
    private UILabel m_titleLabel = null;
    [SerializeField]
    private UILabel m_emptyInfoLabel = null;
    [SerializeField]
    private TabContainer m_tabContainer = null;
    [SerializeField]
    private UIWrapContentEx m_wrapContentEx = null;
    [SerializeField]
    private UIScrollView m_scrollView = null;
    /// <summary>
    /// Candidates in display order. OnInitializeItem indexes this by the wrap content's realIndex,
    /// so it must be the same array that was passed to SetDatas.
    /// </summary>
    private PartyMemberInfo[] m_memberList = null;
    /// <summary>
    /// Names already joined, set only by the string-array SetData; it is null otherwise, so
    /// IsJoinMember returns false.
    /// </summary>
    private string[] m_joinMember = null;

    /// <summary>
    /// Invite types in the order their tab buttons are added, so a tab index looks up its type
    /// here.
    /// </summary>
    private List<PartyInviteType> m_tabList = new List<PartyInviteType>();
    private PartyInviteType m_selectedTab = PartyInviteType.Friend;
    /// <summary>
    /// Offline member invited as an AI whose reply has not arrived yet; UserID.Invalid means none
    /// is pending.
    /// </summary>
    private UserID m_invitedAIID = UserID.Invalid;

    protected override void Start()
    {
        base.Start();
        m_titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.InviteMemberTitle);
        m_emptyInfoLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.PartyInvitationNone);
    }

    private void OnSelectTab(int nIndex)
    {
        // Rebuilds only when the tab actually changes, so reselecting the current tab does
        // nothing.
        PartyInviteType eSelectedTab = m_tabList[nIndex];
        if (m_selectedTab != eSelectedTab)
        {
            m_selectedTab = eSelectedTab;
            OnInvalidate();
        }
    }

    //내가 길드멤버 초대에 쓰임
    public void SetData(bool bJoinGuild)
    {
        // Tabs must exist before OnInvalidate, which reads m_selectedTab, still at its default of
        // Friend here.
        InitTabList();
        InitTabButtons();
        OnInvalidate();
    }

    //다른사용자 초대에 쓰임
    public void SetData(string[] creatureName)
    {
        // This mode shows only the guild list, so the tabs are hidden.
        if (m_tabContainer != null)
            m_tabContainer.gameObject.SetActive(false);

        m_joinMember = creatureName;
        m_selectedTab = PartyInviteType.Guild;

        // The coroutine defers the first rebuild by one frame instead of building the list inside
        // this call.
        StartCoroutine(OnInitializeGuildData());
 
    }

    IEnumerator OnInitializeGuildData()
    {
        yield return null;
        OnInvalidate(false);
    }

    private void InitTabList()
    {
        m_tabList.Add(PartyInviteType.Village);
        m_tabList.Add(PartyInviteType.Friend);
        m_tabList.Add(PartyInviteType.Guild);
    }

    private void InitTabButtons()
    {
        for (int i = 0; i < m_tabList.Count; ++i)
        {
            string sTabButtonName = string.Empty;
            switch (m_tabList[i])
            {
                case PartyInviteType.Village:
                    sTabButtonName = UIStringDatas.GetStringData(UIStringDatas.StringData.InviteListTown
                        , Engine.Instance.VillageID);
                    break;

                case PartyInviteType.Friend:
                    sTabButtonName = UIStringDatas.GetStringData(UIStringDatas.StringData.InvitePartyMember);
                    break;

                case PartyInviteType.Guild:
                    sTabButtonName = UIStringDatas.GetStringData(UIStringDatas.StringData.InviteGuildMember);
                    break;
            }
            if (string.IsNullOrEmpty(sTabButtonName) == false)
            {
                m_tabContainer.AddTabbutton(sTabButtonName);
            }
        }
		// The tab handler is attached after all buttons are added, and then the container redraws
		// them.
		m_tabContainer.OnTabSelected += OnSelectTab;
		m_tabContainer.InvalidateTabbuttons();
    }

    private void OnInvalidate(bool basicSort = true)
    {
        // Candidates come from PartyManager for the selected invite type. Anyone already in the
        // party is skipped, so the list can end up empty.
        PartyMemberInfo[] arrTotalMemberList = Engine.Instance.PartyManager.GetInviteMemberList(m_selectedTab);
        List<PartyMemberInfo> memberList = new List<PartyMemberInfo>();
        for (int i = 0; i < arrTotalMemberList.Length; i++)
        {
            if(Engine.Instance.PartyManager.IsPartyMember(arrTotalMemberList[i].userInfo.UserID) == false)
            {
                memberList.Add(arrTotalMemberList[i]);
            }
        }

        m_memberList = memberList.ToArray();

        Array.Sort<PartyMemberInfo>(m_memberList, new BasiceMemberInfoCompare());

        // The item callback is set before SetDatas so the wrap content has it when it fills rows;
        // ResetAllPosition then moves the list back to its start.
        m_wrapContentEx.onInitializeItem = OnInitializeItem;
        m_wrapContentEx.SetDatas<PartyMemberInfo>(m_memberList, false);
        m_wrapContentEx.ResetAllPosition();
    }

    private void OnInitializeItem(GameObject go, int wrapIndex, int realIndex, object data)
    {
        // realIndex is the position in m_memberList; the renderer gets InviteButtonClick as its
        // click callback.
        InviteMemberRenderer item = go.GetComponent<InviteMemberRenderer>();
        item.SetData(m_memberList[realIndex], InviteButtonClick);
    }

    private void InviteButtonClick(UserID id, bool isOnline, string creatureName)
    {
        // In a guild battle, a name already in m_joinMember gets a notice dialog, and no request
        // is sent.
        if( Engine.Instance.CombatType == CombatType.GuildBattle && IsJoinMember(creatureName))
        {
            Engine.Instance.UIContainer.CreateDialog(0
                , UIStringDatas.GetStringData(UIStringDatas.StringData.Notice)
                , UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm)
                , UIStringDatas.GetStringData(UIStringDatas.StringData.AlreadyInviteMember)
                , null
                , null
                , 0);

            return;
        }

        BattleFriendInviteRequestPacket packet = new BattleFriendInviteRequestPacket();
        packet.InviteUserID = id;
        // Marks the invite as a guild invite whenever the Guild tab is selected, including the
        // fixed guild mode.
        packet.IsGuildMember = m_selectedTab == PartyInviteType.Guild;

        // In GuildBattle and Defence an offline member is invited as an AI (IsAI true), and its ID
        // is kept for the reply; online members go as normal invites.
        if (Engine.Instance.CombatType == CombatType.GuildBattle  || Engine.Instance.CombatType == CombatType.Defence)
        {
            packet.IsAI = !isOnline;

            if(isOnline == false)
            {
                m_invitedAIID = id;
            }
        }


        // Pairs the request with its confirm packet type and runs as a coroutine on this
        // component, with FriendInviteConfirm receiving the confirm packet.
        var boomerang = new PacketBoomerangForGameServer<BattleFriendInviteRequestPacket, BattleFriendInviteConfirmPacket>(packet);
        StartCoroutine(boomerang.Go(this, FriendInviteConfirm));
    }

    private void FriendInviteConfirm(BattleFriendInviteConfirmPacket packet)
    {
        // Guild battles get their own notice text and other combat types get the invite-complete
        // text; both close on a 1.5 timer.
        if(Engine.Instance.CombatType == CombatType.GuildBattle)
        {
            Engine.Instance.UIContainer.CreateNotice(false, UIStringDatas.GetStringData(UIStringDatas.StringData.GuildMemberInviteTxt), null, string.Empty, NoticeWindow.CloseType.Timer, 1.5f, -1);
        }
        else
        {
            Engine.Instance.UIContainer.CreateNotice(false, UIStringDatas.GetStringData(UIStringDatas.StringData.FriendInviteComplete), null, string.Empty, NoticeWindow.CloseType.Timer, 1.5f, -1);
        }

        // The pending AI is added to the party only after the reply. Its ID is then cleared, so a
        // later online invite's reply does not add it again.
        if (m_invitedAIID != UserID.Invalid)
        {
            Engine.Instance.PartyManager.AddAI(m_invitedAIID);
            m_invitedAIID = UserID.Invalid;
        }
    }

    public void OnButtonClick()
    {
        fadeOutEffect(0f);
    }

    public bool IsJoinMember(string creatureName)
    {
        // Without a joined list nobody counts as joined; otherwise each name is matched exactly
        // with ==.
        if (m_joinMember == null) return false;

        for (int i = 0; i < m_joinMember.Length; ++i)
        {
            if (creatureName == m_joinMember[i]) return true;
        }

        return false;
    }
}
