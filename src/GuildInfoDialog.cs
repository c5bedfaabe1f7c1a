/*
 * Drives the guild window: it asks the server for one guild's info and members, builds the tab
 * buttons once, and fills the info, member, board and flag views from each response.
 * SetTargetGuildId or RefreshTabDialog chooses the guild and starting tab. Tab changes then pass
 * through OnTabSelected, which refreshes the chosen view or hands off to the admin, mission,
 * ranking, versus or warfare child dialogs. Most member-only actions first pass CheckIsMyGuild,
 * which warns and closes the window when the target is not the player's guild. Join, leave,
 * attendance reward and board posts go to the GuildManager, and their callbacks redraw the
 * affected views.
 */
using ServerLibrary.Packets;
using ServerLibrary.Packets.Guild;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Assets.Script;
using Assets.Script.Engine;
using Assets.Script.Common;

using Assets.Script.Common;

/// <summary>
/// The window's state lives in targetGuildInfo, targetGuildMemberInfos and _initTabIndex, which
/// every refresh path reads and most request paths write.
/// </summary>
public class GuildInfoDialog : DialogComponent
{
	#region Enums

	/// <summary>
	/// The values are used directly as tab-button indices, so their order matters. GUILD_LIST comes
	/// after MAX and gets 8.
	/// </summary>
	public enum GUILD_TAB_TYPE : int
	{
		/// <summary>
		/// Index 0 is also tested numerically in OnReceiveGuildInfo, where it decides whether the
		/// info and member views redraw.
		/// </summary>
		INFO = 0,
		WARFARE,
		ADMIN,
		BOARD,
		MISSION,
		RANKING,
		BATTLE,
		MAX,
		GUILD_LIST,
	}
	#endregion

	#region Data Fields

	// 필드 초기화
	ServerLibrary.Packets.Guild.GuildInfo targetGuildInfo = GuildManager.MakeInvalidGuildInfo();

	/// <summary>
	/// Holds the tab the window should open on, and is updated as tabs are picked.
	/// OnReceiveGuildInfo only redraws the info and member views when this is 0 (INFO).
	/// </summary>
	private int _initTabIndex;

	#endregion

	#region TopGoodsBar
	public TopGoodsBar m_topGoodsBarPrefab;
	/// <summary>
	/// Built once in Awake from the prefab and parented under this dialog.
	/// </summary>
	private TopGoodsBar m_topGoodsBar;
	/// <summary>
	/// Filled in by the dialog's creator; OnCleateShopDialog calls it with no null check.
	/// </summary>
	public Action<int> ShowShopDialog;
	#endregion

	#region TabContainer
	/// <summary>
	/// Tab buttons are created only once, by InitializeGuildInfo, and the OnTabSelected handler is
	/// hooked in Awake.
	/// </summary>
	public TabContainer tabContainer;
	#endregion

	#region TabGuildInfo

	// Title
	[Header("탭-길드 정보")]
	public UILabel guildInfoTitleGradeLabel;
	public UILabel guildInfoTitleLevelLabel;
	public UILabel guildInfoTitleGuildNameLabel;
	public UIButton questionButton;

	// Info
	public UILabel guildInfoMemberCountLabel;
	public UILabel guildInfoJoinMethodLabel;
	public UILabel guildInfoMasterUserNameLabel;
	public UILabel guildInfoMasterLevelLabel;
	public UILabel guildInfoMasterCreatureNameLabel;
	public UILabel guildInfoGradeLabel;
	public UILabel guildInfoLevelLabel;
	public UILabel guildInfoExpLabel;
	public UILabel guildGoldLabel;
	public UILabel guildGoldTitleLabel;
	public UIProgressBar guildInfoExpProgressbar;
	public UITextureLoaderFromAssetBundle flagTexture;
	public UITextList guildInfoNotificationLabel;
	public UIScrollView guildInfoNotificationScrollView;
	public UIButton guildInfoJoinButton;
	public UIButton guildInfoLeaveButton;
	public UIButton guildShopButton;
	public LevelBackground guildInfoMasterLevelObject;		// 길드장 레벨 아이콘 스크립트

	// 길드 플래그
	#region variable for GuildFlag
	[Header("길드 깃발")]
	public GameObject m_flagProp;       //GuildFlag
	public UIButton m_viewPlusButton;   //View Plus Button
	public UISprite m_viewPlusButtonSprite;
	public UIWidget m_flagClipWidget;
	#endregion

	#endregion

	#region TabGuildMembers
	// Members
	[Header("탭-길드 멤버")]
	public UIWrapContentEx guildMemberList;
	public UIContainerProxy guildMemberSortButton;
	public UIContainerProxy guildMemberAttendRewardsButton;	// 길드원 출석 보상받기 버튼
	public UILabelHelper guildMemberCountLabel;				// 12/50명
	public UIButton guildMemberHelpButton;					// 길드 도움말 버튼
	public UILabelHelper guildMemberAttendedCountLabel;		// 오늘 길드 출첵 완료 인원
	public GameObject guildMemberAttendArea;				// 이전날짜, 당일날짜 컴포넌트들을 움직이기 위한 전체 영역

	#endregion

	#region TabGuildBoard
	// Board
	[Header("탭-길드 게시판")]
	public GuildBoardItemRenderer guildBoardItemRenderer;
	public UIGrid guildBoardList;
	public UIInput guildBoardInput;
	public UIButton guildBoardSubmitButton;
	#endregion

	#region TabGuildInfoAdmin
	GuildInfoAdminDialog m_AdminDialog;
	#endregion

	#region TabGuildMission
	[Header("탭-미션 임무")]
	public GuildMissionDialog m_MissionDialog;
	#endregion

	#region TabGuildRanking
	[Header("탭-랭킹 기여도")]
	public GuildRankingDialog m_RankingDialog;
	#endregion

	#region TabGuildVestus
	[Header("탭- 길드 대전")]
	public GuildVersusDialog m_VersusDialog;

	/// <summary>
	/// Raised by Dispose. OnLeaveGuild clears it before closing, so it does not fire after a
	/// successful leave.
	/// </summary>
	public Action m_dialogDisposeEvent;
	#endregion

	#region TabWarFareInfo
	[Header("탭- 공성 정보")]
    public GuildWarFareInfoDialog m_WarFareInfoDialog;
    #endregion

    #region 탭 구성 프로퍼티

    #region Private Unity Methods

    /// <summary>
    /// Awake runs before any guild data arrives, so the goods bar type depends on whether the
    /// player already belongs to a guild: Type1 if so, Type3 if not.
    /// </summary>
    protected override void Awake()
    {
        // Guards against building a second goods bar if Awake runs again.
        if (m_topGoodsBar == null)
        {
            var TopGoodsType = Engine.Instance.GuildManager.myGuildInfo.GuildID != GuildID.Invalid ? TopGoodsBarType.Type1 : TopGoodsBarType.Type3;
            m_topGoodsBar = Instantiate(m_topGoodsBarPrefab) as TopGoodsBar;
            m_topGoodsBar.transform.parent = this.transform;
            m_topGoodsBar.transform.localScale = Vector3.one;
            m_topGoodsBar.SetData(UIStringDatas.GetStringData(UIStringDatas.StringData.GuildDialogTitle), OnExitButtonClick, OnCleateShopDialog, null, TopGoodsType);
        }

        // The member list is virtualized, so rows are filled by
        // OnInitializeGuildMemberItemRenderer as they come into view.
        guildMemberList.onInitializeItem += OnInitializeGuildMemberItemRenderer;
        tabContainer.OnTabSelected += OnTabSelected;

        // true means the most recent ConnectTime is listed first; see InvalidateGuildMembers.
        guildMemberOrderByIncreaseDate = true;
        flagTexture.SetTextureName("flag_guild");

        m_flagProp.GetComponent<UITextureLoaderFromAssetBundle>().SetTextureName("flag_back");

        // Must run in Awake, because OnTabSelected and OnButtonClick call into m_AdminDialog
        // without checking it.
        InitAdminDialog();
    }

    /// <summary>
    /// GuildInfoAdminDialog 초기화
    /// </summary>
    private void InitAdminDialog()
    {
        // The admin logic is a sibling component on the same GameObject. Its tab-button refresh
        // and close requests are routed back into this dialog.
        m_AdminDialog = GetComponent<GuildInfoAdminDialog>();
        m_AdminDialog.OnInvalidateGuildTabbuttons += InvalidateGuildTabbuttons;
        m_AdminDialog.OnClose += OnClose;
    }

    private void OnClose()
    {
        fadeOutEffect(0.0f);
    }

    /// <summary>
    /// Reads a server formula value. Any nonzero value enables the battle tab; 0 disables it.
    /// </summary>
    private bool IsGuildBattleTab()
    {
        /*
         * 탭 초기화 상태로 판단하기 때문에
         * 탭이 2개 이상 있어도 1개가 된다면 다시 크리에이트 하지 않음
         * 클라이언트 실행시 에디터에서 서버데이터 변경 후
         * 게임을 재시작 해줘야 변경적용
         */
        var showGuildBattleTab = GuildFormulaTable.GetGuildFormulaInfo(GuildFormulaName.UseGuildBattleTab).Value;
        if(showGuildBattleTab == 0)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Used for a BATTLE selection. It keeps BATTLE (6) when the battle tab is enabled and falls
    /// back to ADMIN (2) when it is not.
    /// </summary>
    private int GuildBattleTabIndexToAdmin()
    {
        if(IsGuildBattleTab())
            return (int)GUILD_TAB_TYPE.BATTLE;
        return (int)GUILD_TAB_TYPE.ADMIN;
    }

    /// <summary>
    /// Gives the index whose button gets the admin "new" icon: ADMIN (2) when the battle tab is
    /// enabled, BATTLE (6) otherwise.
    /// </summary>
    private int GetAdminTabIndex()
    {
        if (IsGuildBattleTab())
            return (int)GUILD_TAB_TYPE.ADMIN;
        return (int)GUILD_TAB_TYPE.BATTLE;
    }

    /// <summary>
    /// When the target guild is not the player's own, shows an alert whose confirm and cancel both
    /// close this window, then returns false. Callers must stop on false.
    /// </summary>
    private bool CheckIsMyGuild()
    {
        if (IsMyGuild() == false)
        {
            Engine.Instance.UIContainer.CreateDialog(
                    0,
                    UIStringDatas.GetStringData(UIStringDatas.StringData.GuildDialogTitle),
                    UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                    UIStringDatas.GetStringData(UIStringDatas.StringData.GuildHasNotJoinedAlert),
                    () => { fadeOutEffect(0f); },
                    () => { fadeOutEffect(0f); }
                );

            return false;
        }

        return true;
    }
    #endregion

    #region Private Methods

    #region TabGuild
    // 외부에서 호출할 인자 초기화 1
    public void SetTargetGuildId(ServerLibrary.Packets.GuildID guildId, int initTabIndex)
    {
        // Hides the village creature marks and speech bubbles while the window is open. Dispose
        // and OnExitButtonClick show them again.
        SetVillageUIAlpha(false);

        targetGuildInfo.GuildID = guildId;
		_initTabIndex = initTabIndex;
        
		// The tab buttons and views are built only when the server's reply reaches
		// OnReceiveGuildInfo.
		RequestGuildInfo();
	}

    // 외부에서 호출할 인자 초기화 2
    public void RefreshTabDialog(ServerLibrary.Packets.GuildID guildId, int initTabIndex = 0)
    {
        // Unlike SetTargetGuildId, this leaves the village UI alone and sends no info request up
        // front. It re-enters the tab logic directly.
        targetGuildInfo.GuildID = guildId;
		_initTabIndex = initTabIndex;

        OnTabSelected(initTabIndex);
    }

    private void OnTabSelected(int i)
    {
        // A BATTLE index is remapped first, so with the battle tab disabled the ADMIN branch below
        // handles it.
        i = i == (int)GUILD_TAB_TYPE.BATTLE ? GuildBattleTabIndexToAdmin() : i;
		// 정보, 스케줄 탭에서만 도움말 버튼 표시
		questionButton.gameObject.SetActive(i == (int)GUILD_TAB_TYPE.INFO || i == (int)GUILD_TAB_TYPE.WARFARE);

        // Each branch records its tab in _initTabIndex before the membership check, except
        // RANKING.
        var _guildType = (GUILD_TAB_TYPE)i;
        if (_guildType == GUILD_TAB_TYPE.INFO)
        {//GuildInfo
            _initTabIndex = (int)GUILD_TAB_TYPE.INFO;
            // The member list is redrawn from the data already held. The reply redraws it again,
            // because _initTabIndex is now INFO (0).
            RequestGuildInfo();
            InvalidateGuildMembers();
        }
		else if (_guildType == GUILD_TAB_TYPE.BOARD)
		{// board
			_initTabIndex = (int)GUILD_TAB_TYPE.BOARD;

			if (CheckIsMyGuild() == false)
				return;

			RequestGuildBoard();
		}
		else if (_guildType == GUILD_TAB_TYPE.ADMIN)
        {//Admin
            _initTabIndex = (int)GUILD_TAB_TYPE.ADMIN;
			if (CheckIsMyGuild() == false)
				return;

			m_AdminDialog.Initialize();
        }
		else if (_guildType == GUILD_TAB_TYPE.MISSION)
		{//Mission
			_initTabIndex = (int)GUILD_TAB_TYPE.MISSION;
			if (CheckIsMyGuild() == false)
				return;

			InitMissionDialog();
		}
		else if (_guildType == GUILD_TAB_TYPE.RANKING)
		{//Ranking
			if (CheckIsMyGuild() == false)
				return;

			InitRankingDialog();
		}
		else if (_guildType == GUILD_TAB_TYPE.BATTLE)
		{// 길드 대전
			_initTabIndex = (int)GUILD_TAB_TYPE.BATTLE;
			
			if (CheckIsMyGuild() == false)
				return;

			InitVersusDialog();
		}
        else if(_guildType == GUILD_TAB_TYPE.WARFARE)
        {//전쟁 정보
            _initTabIndex = (int)GUILD_TAB_TYPE.WARFARE;
            if (CheckIsMyGuild() == false)
                return;

            m_WarFareInfoDialog.SetData();
        }
    }

    /// <summary>
    /// 미션 임무 탭버튼주소 초기화
    /// </summary>
    private void InitMissionDialog()
    {
        // 미션 버튼 탭에 대한 길드 데이터 요청
        m_MissionDialog.OpenDialog();

        // Registers the tab-button refresh only when the mission dialog has none, so repeated
        // openings do not replace an existing handler.
        if (m_MissionDialog.m_invalidateGuildTabbuttons == null)
            m_MissionDialog.m_invalidateGuildTabbuttons = InvalidateGuildTabbuttons; // 등록
    }

	/// <summary>
	/// 길드 랭킹 초기화
	/// </summary>
	private void InitRankingDialog()
	{
		m_RankingDialog.OpenDialog();
	}

	/// <summary>
	/// 길드 대전 초기화
	/// </summary>
	private void InitVersusDialog()
	{
		m_VersusDialog.OpenDialog();
	}

	#endregion

	/// <summary>
	/// 길드 버튼 메뉴에 newIcon 표현하기 위한 플래그 값 전달
	/// </summary>
	private void InvalidateGuildTabbuttons()
	{
		// The admin tab shows its "new" icon whenever any join request is pending.
		bool hasNewJoinRequest = Engine.Instance.GuildManager.myGuildAcceptInfos.Count > 0;

		// 승인 요청자 있을시 newIcon 보여지기
		if (GetAdminTabIndex() < tabContainer.tabbuttons.Count)
			tabContainer.tabbuttons[GetAdminTabIndex()].newIconVisible = hasNewJoinRequest;

		// 미션 클리어 -> new 아이콘 보여지기
		bool hasClearGuildMission = Engine.Instance.GuildManager.IsGuildMissionClear();

		// When the weekly mission tab formula is 0, the non-weekly clear check decides the mission
		// icon instead.
		if(GuildFormulaTable.GetGuildFormulaInfo(GuildFormulaName.UseGuildMissionWeeklyTab).Value == 0)
		{
			hasClearGuildMission = Engine.Instance.GuildManager.IsGuildMissionClearNotWeekly();
		}

		if ((int)GUILD_TAB_TYPE.MISSION < tabContainer.tabbuttons.Count)
			tabContainer.tabbuttons[(int)GUILD_TAB_TYPE.MISSION].newIconVisible = hasClearGuildMission;

		if ((int)GUILD_TAB_TYPE.BATTLE < tabContainer.tabbuttons.Count)
		{
			// The beta mark shows on the battle tab on every server type except the iOS review
			// server.
			if (Engine.ServerType != ServerLibrary.Packets.LoginConfirmPacket.ServerTypeEnum.IosReview)
			{
				tabContainer.tabbuttons[(int)GUILD_TAB_TYPE.BATTLE].betaIconVisible = true;
			}
			else
			{
				tabContainer.tabbuttons[(int)GUILD_TAB_TYPE.BATTLE].betaIconVisible = false;
			}
		}
	}
    
	/// <summary>
	/// 버튼 눌림 처리
	/// </summary>
	/// <param name="target"></param>
	public void OnButtonClick(GameObject target)
	{
		// 도움말 버튼
		if (target == questionButton.gameObject)
		{
			// 0: 길드 정보 / 1: 공성 정보
			if (tabContainer.selectedTabbuttonIndex == (int)GUILD_TAB_TYPE.WARFARE)
			{
				Engine.Instance.UIContainer.CreateHelpDialog(HelpType.Help_GuildWarFare, SubHelpType.Help_GuildWarFare_4);
			}
			else
			{
				Engine.Instance.UIContainer.CreateHelpDialog(HelpType.Help_Guild, SubHelpType.Help_Guild_1);
			}
		}
		// 길드 멤버 정렬
		else if (target == guildMemberSortButton.gameObject)
		{
			ToggleSortGuileMember();
		}
		// 길드 가입
		else if (target == guildInfoJoinButton.gameObject)
		{
			// Joining is offered only for a guild other than the player's own. It uses the join
			// method and name from the last info reply.
			if (IsMyGuild() == false)
				TryToJoinToGuild(targetGuildInfo.GuildID, targetGuildInfo.GuildProveMethod, targetGuildInfo.GuildName);
		}
		else if (target == guildMemberHelpButton.gameObject)
		{
			// 길드 도움말 버튼 -> 길드 보상 설명 다이얼로그
			OpenGuildRewardsInfoDialog();
		}
		else
		{
			// Anything not matched above counts as a member-only action.
			if(CheckIsMyGuild() == false)
				return;
		}

		// 길드 탈퇴
		if (target == guildInfoLeaveButton.gameObject)
		{
			OpenLeaveGuildDialog();
		}
		else if (target == guildMemberAttendRewardsButton.gameObject)
		{
			// 길드원 출석 보상 받기
			RequestAttendRewards();
		}
		else if (target == guildBoardSubmitButton.gameObject)
		{
			// 길드 게시판 글쓰기 버튼
			WriteGuildBoard();
		}
		else
		{

			// 길드 관리
			m_AdminDialog.OnButtonClick(target);
		}
	}
    #endregion

    #region Functions

    #region TopGoodsBar
    private void OnCleateShopDialog(int index)
    {
        // Forwards the goods bar's shop index to the handler supplied by the creator.
        ShowShopDialog(index);
    }

	public void CloseGuildInfoDialog()
	{
		Dispose();
	}

    public void OnExitButtonClick()
    {
		// Restores the village marks before fading out. Dispose restores them as well.
		SetVillageUIAlpha(true);
		fadeOutEffect(0.0f);
    }
    #endregion

    /// <summary>
    /// Teardown order: notify any dispose listener, show the village UI again, then run the base
    /// disposal.
    /// </summary>
    protected override void Dispose()
    {
		if (m_dialogDisposeEvent != null)
		{
			m_dialogDisposeEvent();
		}

		SetVillageUIAlpha(true);
        base.Dispose();
    }

    private bool IsMyGuild()
    {
        // Membership is decided only by comparing GuildIDs, so it reflects the player's guild at
        // the moment of the call.
        return Engine.Instance.GuildManager.myGuildInfo.GuildID == targetGuildInfo.GuildID;
    }

    private bool AmIMaster()
    {
        // The player counts as master only when viewing their own guild and their UserID equals
        // the guild's leader.
        return IsMyGuild() && targetGuildInfo.LeaderUserID == Engine.Instance.UserID;
    }

    private bool TryFindMaster(out GuildMemberInfo master)
    {
        return TryFindMember(targetGuildInfo.LeaderUserID, out master);
    }

    /// <summary>
    /// A linear scan of the last member list received. On a miss it returns false with a fresh
    /// default GuildMemberInfo, so callers must check the result.
    /// </summary>
    private bool TryFindMember(UserID userId, out GuildMemberInfo member)
    {
        foreach (var m in targetGuildMemberInfos)
        {
            if (m.UserID == userId)
            {
                member = m;
                return true;
            }
        }

        member = new GuildMemberInfo();
        return false;
    }

    private List<GuildMemberInfo> targetGuildMemberInfos;
    private bool guildMemberOrderByIncreaseDate;

    private void RequestGuildInfo()
    {
        Engine.Instance.GuildManager.SendGuildInfoRequestPacket(targetGuildInfo.GuildID, true, OnReceiveGuildInfo);
    }
    /// <summary>
    /// A failed request closes the window. On success the guild info and a copy of the member list
    /// replace the current state before anything is redrawn.
    /// </summary>
    private void OnReceiveGuildInfo(bool succeeded, GuildInfoRequestPacket sent, GuildInfoConfirmPacket received)
    {
        if (succeeded == false)
        {
            fadeOutEffect(0f);
            return;
        }

        targetGuildInfo = received.GuildInfo;
        targetGuildMemberInfos = new List<GuildMemberInfo>(received.GuildMemberInfos);

        // Builds tabs only on the first valid reply; later replies skip it.
        InitializeGuildInfo();

        // 가입 요청 확인 알림 처리
        InvalidateGuildTabbuttons();

        // Only the INFO tab (0) redraws here. Other tabs fill their own views when selected.
        if (_initTabIndex == 0)
        {
            InvalidateGuildInfo();
            InvalidateGuildMembers();
        }
    }
    
    #region Data Fields
    private GuildGradeTable.GuildGradeInfo _cachedMyGuildPrivilege = null;
    /// <summary>
    /// The privilege is fetched once, on first use, and kept for the dialog's lifetime. A grade
    /// change while the window is open is not seen here.
    /// </summary>
    private GuildGradeTable.GuildGradeInfo cachedMyGuildPrivilege
    {
        get
        {
            if (_cachedMyGuildPrivilege == null)
            {
                _cachedMyGuildPrivilege = Engine.Instance.GuildManager.GetMyPrivilege();
            }
            return _cachedMyGuildPrivilege;
        }
    }
    #endregion

    /// <summary>
    /// The admin tab is offered if any one of the seven management privileges is granted.
    /// </summary>
    private bool CanShowAdminTab()
    {
        return cachedMyGuildPrivilege.ChangeName ||
            cachedMyGuildPrivilege.ChangeGrade ||
            cachedMyGuildPrivilege.ChangeNotify ||
            cachedMyGuildPrivilege.AcceptRequest ||
            cachedMyGuildPrivilege.AcceptCancel ||
            cachedMyGuildPrivilege.ProveMethod ||
            cachedMyGuildPrivilege.ForceLeave;
    }
    #region TabGuildInfo
    /// <summary>
    /// 길드 멤버 정보로 탭 버튼메뉴에 대한 갯수 생성
    /// </summary>
    private void InitializeGuildInfo()
    {
        // 중복으로 생성 방지
        if (GuildInfoExtensions.IsValidGuildInfo(targetGuildInfo) == false || 0 < tabContainer.tabbuttons.Count)
            return;

        var adminTabName = UIStringDatas.GetStringData(UIStringDatas.StringData.GuildDialogTabnameAdmin);
        var warfareTabName = UIStringDatas.GetStringData(UIStringDatas.StringData.GuildWarFareInfo);

        var creatureTabNames = new List<string>();
        creatureTabNames.Add(UIStringDatas.GetStringData(UIStringDatas.StringData.GuildDialogTabnameInfo));

        // 공성 정보 탭 추가 -> 가장 높은 우선 순위
        creatureTabNames.Add(warfareTabName);

        // Tabs are INFO, WARFARE and, only for the player's own guild with admin rights, ADMIN.
        // That makes two or three buttons.
        if (IsMyGuild() && CanShowAdminTab())
        {
            creatureTabNames.Add(adminTabName);
        }

        tabContainer.SetTabbuttonText(creatureTabNames.ToArray(), false, true);
        // Selecting a tab here may trigger OnTabSelected, depending on the TabContainer.
        tabContainer.selectedTabbuttonIndex = _initTabIndex;

		// With the battle tab disabled, index BATTLE (6) is removed after the buttons are built.
		if (IsGuildBattleTab() == false)
			tabContainer.RemoveTab((int)GUILD_TAB_TYPE.BATTLE);
	}

    /// <summary>
    /// Redraws the INFO tab from targetGuildInfo and targetGuildMemberInfos. It needs a successful
    /// info reply first.
    /// </summary>
    private void InvalidateGuildInfo()
    {
        guildInfoTitleGradeLabel.text = targetGuildInfo.GuildLevel.ToGuildGradeString();
        guildInfoTitleLevelLabel.text = Util.MakeReadableLevel(targetGuildInfo.GuildLevel.RawValue);
        guildInfoTitleGuildNameLabel.text = targetGuildInfo.GuildName;

        // 길드 번호가 같다면 자신이 가입한 길드임 -> 가입 중인 길드의 길드명 표현 갱신
        if (Engine.Instance.GuildManager.myGuildInfo.GuildID == targetGuildInfo.GuildID)
        {
			// When the viewed guild is the player's own, the player's displayed guild name and its
			// four emblem fields are synced to the newest server data.
			Engine.Instance.Player.SetMyGuildName(targetGuildInfo.GuildName, string.Empty);

			GuildEmblemMiniInfo emblem = new GuildEmblemMiniInfo();
			emblem.MainIndex = targetGuildInfo.GuildEmblem.MainIndex;		//메인(마크) 이미지
			emblem.MainColor = targetGuildInfo.GuildEmblem.MainColor;		//메인(마크) 색상
			emblem.BaseInnerColor = targetGuildInfo.GuildEmblem.BaseInnerColor;	//내부 색상
			emblem.BaseOutterColor = targetGuildInfo.GuildEmblem.BaseOutterColor;	//외부 색상

			Engine.Instance.Player.SetMyGuildMark(emblem);
        }

        var guildLevelInfo = GuildLevelTable.GetGuildLevelInfo(targetGuildInfo.GuildLevel);

        var fmt = UIStringDatas.GetStringData(UIStringDatas.StringData.GuildDialogMemberCountFormat);

        // Shows members held against the level's cap, for example 12 members at a level allowing
        // 50 fills the format with 12 and 50.
        guildInfoMemberCountLabel.text = string.Format(fmt, targetGuildMemberInfos.Count, guildLevelInfo.Max_Member);
        guildInfoJoinMethodLabel.text = targetGuildInfo.GuildProveMethod.GetString();

        guildGoldTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.GuildGoldMoney);
        // Groups thousands with no decimals, so 1234567 becomes "1,234,567" and 0 becomes "0" in
        // an invariant-style culture.
        guildGoldLabel.text = targetGuildInfo.GuildGold.ToString("##,##0");

        GuildMemberInfo masterInfo;
        // If the leader is missing from the member list, the master labels keep whatever they
        // showed before.
        if (TryFindMaster(out masterInfo))
        {
            guildInfoMasterUserNameLabel.text = masterInfo.UserName;
            guildInfoMasterLevelObject.SetData(masterInfo.Level);
            guildInfoMasterCreatureNameLabel.text = masterInfo.CreatureName;
        }

        guildInfoGradeLabel.text = targetGuildInfo.GuildLevel.ToGuildGradeString();
        guildInfoLevelLabel.text = Util.MakeReadableLevel(targetGuildInfo.GuildLevel.RawValue);

        // CalcGuildExp yields the bar fraction. P0 prints it as a whole percentage, so 0.42 shows
        // as about 42 percent.
        var expValue = GuildLevelTable.CalcGuildExp(targetGuildInfo.GuildLevel, targetGuildInfo.GuildExp);
        guildInfoExpProgressbar.value = expValue;
        guildInfoExpLabel.text = expValue.ToString("P0");

        InitNotification();

        // Join is offered only to players with no valid guild. Leave is offered to members of this
        // guild other than its master.
        guildInfoJoinButton.gameObject.SetActive(GuildInfoExtensions.IsValidGuildInfo(Engine.Instance.GuildManager.myGuildInfo) == false);
        guildInfoLeaveButton.gameObject.SetActive(IsMyGuild() && AmIMaster() == false);

        InitGuildFlagObject(targetGuildInfo.GuildEmblem);
    }

    /// <summary>
    /// m_flagPrefab is what CreateShowWindowFlag instantiates.
    /// </summary>
    public GameObject m_flagPrefab, m_flagObject;
    private void InitGuildFlagObject(GuildEmblemInfo myGuildFlag)
    {
        // Since the zoom flag is cleared here, the check at the end resets the flag to the
        // zoomed-out view on every call.
        m_isFlagZoomIn = false;

        // Reuses the existing flag and only pushes the new indices and colors, so repeated info
        // replies create no second flag.
        if (m_showWindowFlag != null)
        {
            m_showWindowFlag.SetFlagKey(myGuildFlag.BaseIndex);
            m_showWindowFlag.SetFlagMainMarkKey(myGuildFlag.MainIndex);
            m_showWindowFlag.SetFlagSubMarkKey(myGuildFlag.SubIndex);
            m_showWindowFlag.SetFlagBaseColor(Util.IntToColor(myGuildFlag.BaseInnerColor));
            m_showWindowFlag.SetFlagLineColor(Util.IntToColor(myGuildFlag.BaseOutterColor));
            m_showWindowFlag.SetFlagMainMarkColor(Util.IntToColor(myGuildFlag.MainColor));
            m_showWindowFlag.SetFlagSubMarkColor(Util.IntToColor(myGuildFlag.SubColor));
        }

        else
        {
            GuildFlagDialog.GuildFlagInformation info = new GuildFlagDialog.GuildFlagInformation();
            // The layout matches CreateShowWindowFlag: ids are base, main mark and sub mark;
            // colors are base inner, base outer line, main mark and sub mark.
            info.m_ID = new int[3];
            info.m_color = new Color[4];

            info.m_ID[0] = myGuildFlag.BaseIndex;
            info.m_ID[1] = myGuildFlag.MainIndex;
            info.m_ID[2] = myGuildFlag.SubIndex;
            info.m_color[0] = Util.IntToColor(myGuildFlag.BaseInnerColor);
            info.m_color[1] = Util.IntToColor(myGuildFlag.BaseOutterColor);
            info.m_color[2] = Util.IntToColor(myGuildFlag.MainColor);
            info.m_color[3] = Util.IntToColor(myGuildFlag.SubColor);

            m_showWindowFlag = CreateShowWindowFlag(info, Vector3.one, Quaternion.Euler(new Vector3(0f, 180f, 0f)), true);

            // Depends on the child path TabGuildInfo/GuildFlagObject/Anchor in the prefab
            // hierarchy. A missing child breaks this chain.
            m_showWindowFlag.transform.parent = gameObject.transform.FindChild("TabGuildInfo").FindChild("GuildFlagObject");
            m_showWindowFlag.gameObject.transform.localScale = new Vector3(108f, 108f, 200f);
            m_showWindowFlag.gameObject.transform.localPosition = m_showWindowFlag.transform.parent.FindChild("Anchor").localPosition;
            // Clips the 3D flag to the bounds of m_flagClipWidget as seen by the UI camera.
            m_showWindowFlag.setClipCoordFromWidget(Engine.Instance.UICamera, m_flagClipWidget);

        }

        if (m_isFlagZoomIn == true)
            SetFlagZoomIn();
        else
            SetFlagZoomOut();
    }

    /// <summary>
    /// Creates the flag at the given position and rotation, then applies the three indices and four
    /// colors in the same order as the info arrays.
    /// </summary>
    GuildFlagScirpt CreateShowWindowFlag(GuildFlagDialog.GuildFlagInformation info, Vector3 position, Quaternion rotation, bool isMyself)
    {
        GameObject flag = (GameObject)Instantiate(m_flagPrefab, position, rotation);

        var flagScript = flag.GetComponent<Assets.Script.Engine.GuildFlagScirpt>();
        flagScript.SetFlagKey(info.m_ID[0]);
        flagScript.SetFlagMainMarkKey(info.m_ID[1]);
        flagScript.SetFlagSubMarkKey(info.m_ID[2]);
        flagScript.SetFlagBaseColor(info.m_color[0]);
        flagScript.SetFlagLineColor(info.m_color[1]);
        flagScript.SetFlagMainMarkColor(info.m_color[2]);
        flagScript.SetFlagSubMarkColor(info.m_color[3]);

        return flagScript;
    }

    private void SetGuildFlagObject(bool isActive)
    {
        m_flagObject.SetActive(isActive);
    }

    /// <summary>
    /// Hides or shows the village creature marks and speech bubbles together, with the same 0.2
    /// transition value for both.
    /// </summary>
    private void SetVillageUIAlpha(bool isActive)
    {
        // 변경되는 속도가 긴 연출
        Engine.Instance.UIContainer.m_cretureMarkContainer.SetContainerVisibleMode(isActive, 0.2f);
        Engine.Instance.UIContainer.m_speechBubbleContainers.SetContainerVisibleMode(isActive, 0.2f);
    }

    /// <summary>
    /// m_isFlagZoomIn tracks the flag's zoom state for OnViewPlusButton; m_showWindowFlag is
    /// created on first use by InitGuildFlagObject.
    /// </summary>
    bool m_isFlagZoomIn;
    GuildFlagScirpt m_showWindowFlag;
    public void OnViewPlusButton(GameObject target)
    {
        if (m_isFlagZoomIn == true)
            SetFlagZoomOut();
        else
            SetFlagZoomIn();
    }

    /// <summary>
    /// Enlarges the flag from scale 108 to 190, lowers it 150 units below the anchor, and hides the
    /// flag prop behind it.
    /// </summary>
    private void SetFlagZoomIn()
    {
        m_isFlagZoomIn = true;
        m_viewPlusButtonSprite.spriteName = "RunePlusBtn";
        m_viewPlusButton.normalSprite = "RunePlusBtn";

        m_showWindowFlag.gameObject.transform.localScale = new Vector3(190f, 190f, 200f);
        m_showWindowFlag.gameObject.transform.localPosition = new Vector3(m_showWindowFlag.gameObject.transform.localPosition.x,
                                                                          m_showWindowFlag.transform.parent.FindChild("Anchor").localPosition.y - 150,
                                                                          m_showWindowFlag.gameObject.transform.localPosition.z);

        m_flagProp.SetActive(false);
    }

    /// <summary>
    /// Returns the flag to scale 108 at the anchor position and shows the prop again. This matches
    /// the placement used when the flag is created.
    /// </summary>
    private void SetFlagZoomOut()
    {
        m_isFlagZoomIn = false;
        m_viewPlusButtonSprite.spriteName = "RuneMinusBtn";
        m_viewPlusButton.normalSprite = "RuneMinusBtn";

        m_showWindowFlag.gameObject.transform.localScale = new Vector3(108f, 108f, 200f);
        m_showWindowFlag.gameObject.transform.localPosition = m_showWindowFlag.transform.parent.FindChild("Anchor").localPosition;

        m_flagProp.SetActive(true);
    }

	/// <summary>
	/// Marking the label dirty and resetting the scroll view make a changed notice redraw and
	/// scroll back to its start.
	/// </summary>
	private void InitNotification()
	{
		guildInfoNotificationLabel.textLabel.text = targetGuildInfo.GuildNotify;
		guildInfoNotificationLabel.textLabel.SetDirty();

		guildInfoNotificationScrollView.ResetPosition();
	}

    private void TryToJoinToGuild(GuildID guildId, GuildProveMethod method, string guildName)
    {
        Engine.Instance.GuildManager.CheckBeforeSendGuildJoinRequestPacket(guildId, method, guildName, OnJoinedGuild);
    }

    /// <summary>
    /// A free-join guild confirms membership at once, and its alert leads into reopening the
    /// window. A manual-approval guild only reports that the request was submitted. Either way, a
    /// successful reply redraws the INFO view.
    /// </summary>
    private void OnJoinedGuild(bool succeeded, GuildJoinRequestPacket sent, GuildJoinConfirmPacket received)
    {
        if (succeeded == false)
            return;

        if (received.GuildProveMethod == GuildProveMethod.Free)
        {
            Engine.Instance.UIContainer.CreateDialog(
                    0,
                    UIStringDatas.GetStringData(UIStringDatas.StringData.GuildListDialogTitle),
                    UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                    UIStringDatas.GetStringData(UIStringDatas.StringData.GuildSucceededJoiningGuildAlert, received.GuildInfo.GuildName),
                    OnCloseJoinedGuildAlert, OnCloseJoinedGuildAlert
                );
        }
        else if (received.GuildProveMethod == GuildProveMethod.Manual)
        {
            Engine.Instance.UIContainer.CreateDialog(
                    0,
                    UIStringDatas.GetStringData(UIStringDatas.StringData.GuildListDialogTitle),
                    UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                    UIStringDatas.GetStringData(UIStringDatas.StringData.GuildSubmittedJoiningGuildAlert),
                    null, null
                    );
        }

        InvalidateGuildInfo();
    }

    /// <summary>
    /// Closes this window and any open guild list, then opens a fresh guild window on the INFO tab
    /// for the guild just joined.
    /// </summary>
    private void OnCloseJoinedGuildAlert()
    {
        fadeOutEffect(0f);

        var guildListDialog = FindObjectOfType<GuildListDialog>();
        if (guildListDialog != null)
            guildListDialog.fadeOutEffect(0f);

        Engine.Instance.UIContainer.CreateGuildInfoDialog(Engine.Instance.GuildManager.myGuildInfo.GuildID, (int)GUILD_TAB_TYPE.INFO, true);
    }

    private void OpenLeaveGuildDialog()
    {
        var dialog = Engine.Instance.UIContainer.CreateNormalInputDialog(
                UIStringDatas.GetStringData(UIStringDatas.StringData.GuildLeaveAlertTitle),
                UIStringDatas.GetStringData(UIStringDatas.StringData.GuildLeaveAlertMessage),
                UIStringDatas.GetStringData(UIStringDatas.StringData.GuildLeaveAlertSubMessage),
                string.Empty,
                UIStringDatas.GetStringData(UIStringDatas.StringData.GuildLeaveAlertUserConfirmTxt).Length,
                UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                PurchaseType.None,
                null
            );

        dialog.OnSubmit += OnConfirmLeaveGuildDialog;
    }

    private void OnConfirmLeaveGuildDialog(DialogComponent dialog, string inputStr)
    {
        // Leaving requires typing the confirmation phrase exactly. Any other input shows the leave
        // alert again and sends nothing.
        if (UIStringDatas.GetStringData(UIStringDatas.StringData.GuildLeaveAlertUserConfirmTxt) == inputStr)
        {
			if (CheckIsMyGuild() == false)
				return;

			RequestLeaveGuild();
		}
        else
        {
            Engine.Instance.UIContainer.CreateDialog(
                    0,
                    UIStringDatas.GetStringData(UIStringDatas.StringData.GuildLeaveAlertTitle),
                    UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                    UIStringDatas.GetStringData(UIStringDatas.StringData.GuildLeaveAlertMessage),
                    null, null
                );
        }
    }

    private void RequestLeaveGuild()
    {
        Engine.Instance.GuildManager.SendGuildLeaveRequestPacket(OnLeaveGuild);
    }
    /// <summary>
    /// On success: the window closes, the player's guild name is cleared and the emblem set to -1
    /// values, the dispose listener is dropped, the guild main dialog closes, and the village UI
    /// comes back. If no valid guild remains, the guild list opens.
    /// </summary>
    private void OnLeaveGuild(bool succeeded, GuildLeaveRequestPacket sent, GuildLeaveConfirmPacket received)
    {
        if (succeeded)
        {
            fadeOutEffect(0f);

            Engine.Instance.UIContainer.CreateDialog(
                    0,
                    UIStringDatas.GetStringData(UIStringDatas.StringData.GuildLeaveAlertTitle),
                    UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                    UIStringDatas.GetStringData(UIStringDatas.StringData.GuildLeavedGuildAlert),
                    null, null
                );

            Engine.Instance.Player.SetMyGuildName(string.Empty, string.Empty);
			Engine.Instance.Player.SetMyGuildMark(new GuildEmblemMiniInfo() {
				MainIndex = -1,
				MainColor = -1,
				BaseInnerColor = -1,
				BaseOutterColor = -1
			});
            m_dialogDisposeEvent = null;
            Engine.Instance.UIContainer.CloseGuildMainDialog();

            SetVillageUIAlpha(true);

            if (GuildInfoExtensions.IsValidGuildInfo(Engine.Instance.GuildManager.myGuildInfo) == false)
            {
                Engine.Instance.UIContainer.CreateGuildListDialog();
            }
        }
    }

    private void InvalidateGuildMembers()
    {
        // Orders by ConnectTime. With the flag true, a=100 and b=250 give 150, which puts a after
        // b, so newer times come first. With the flag false the sign flips, giving oldest first.
        targetGuildMemberInfos.Sort((GuildMemberInfo a, GuildMemberInfo b) => (int)(b.ConnectTime - a.ConnectTime) * (guildMemberOrderByIncreaseDate ? 1 : -1));

        guildMemberSortButton.SetText(
                UIStringDatas.GetStringData(UIStringDatas.StringData.GuildDialogMemberSortDate)
                + (guildMemberOrderByIncreaseDate ?
                    " " + UIStringDatas.GetStringData(UIStringDatas.StringData.ArrowUp)
                    : " " + UIStringDatas.GetStringData(UIStringDatas.StringData.ArrowDown))
            );

        // Handing the sorted list to the wrap content makes visible rows refill through
        // OnInitializeGuildMemberItemRenderer.
        guildMemberList.SetDatas(targetGuildMemberInfos);

        var guildLevelInfo = GuildLevelTable.GetGuildLevelInfo(targetGuildInfo.GuildLevel);
        guildMemberCountLabel.SetFormat(
			targetGuildMemberInfos.Count.ToString(),
            guildLevelInfo.Max_Member.ToString()
			);

        // 우리길드일 경우 길드출석 체크 업데이트 처리, 오늘 출석한 인원표기, 출첵완료여부 표기
        guildMemberAttendArea.SetActive(IsMyGuild());
        guildMemberAttendedCountLabel.SetFormat(targetGuildInfo.GuildAttendUserInfos.Length.ToString(), targetGuildMemberInfos.Count.ToString());

		GuildMemberInfo guildMemberInfo;
		if (IsMyGuild() && Engine.Instance.GuildManager.FindMyGuildMemberInfo(out guildMemberInfo))
        {
			int rewardIndex = 0;
			GuildInfo myGuildInfo;
			if (Engine.Instance.GuildManager.GetMyGuildInfo(out myGuildInfo))
			{
				// The reward tier comes from how many members attended the previous day. It stays
				// 0 if the player's guild info is missing.
				rewardIndex = GuildManager.GetGuildRewardIndexByAttendedUserCount(myGuildInfo.GuildLastDayUserCount);
			}
			// The tier is clamped into 0..2 before picking an icon, so a tier of 5 shows
			// "reward_box" and a negative tier shows "reward_box3".
			guildMemberAttendRewardsButton.SetSpriteName(GUILD_ATTEND_REWARDS_ICONS[Mathf.Clamp(rewardIndex, 0, GUILD_ATTEND_REWARDS_ICONS.Length - 1)]);
			guildMemberAttendRewardsButton.button.isEnabled = guildMemberInfo.IsAttendReward;
			guildMemberAttendRewardsButton.gameObject.SetActive(true);
		}
        else
        {
			guildMemberAttendRewardsButton.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Called for each visible row of the wrap list. The attended mark is shown only when viewing
    /// the player's own guild.
    /// </summary>
    private void OnInitializeGuildMemberItemRenderer(GameObject go, int wrapIndex, int realIndex, object data)
    {
        var itemRenderer = go.GetComponent<GuildMemberItemRenderer>();

        var memberInfo = (GuildMemberInfo)data;

        itemRenderer.SetData(memberInfo, IsMyGuild() && targetGuildInfo.IsAttendedMemberToday(memberInfo.UserID));
        itemRenderer.ClickCamp = OnClickCamp;
    }

    /// <summary>
    /// A camp visit goes through the village logic when one exists, otherwise through the campfire
    /// logic. With neither in the scene, nothing happens.
    /// </summary>
    private void OnClickCamp(UserID userId, ClassID classId)
    {
        var villageScript = FindObjectOfType<VillageLogicScript>();
        if (villageScript != null)
        {
            villageScript.SendOtherPlayerCampFire(userId, OnReceivedOtherPlayerCampFire);
        }
		else
        {
            var campfireScript = FindObjectOfType<CampFireLogicScript>();
            if (campfireScript != null)
            {
                campfireScript.SendOtherPlayerCampFire(userId, OnReceivedOtherPlayerCampFire);
            }
        }
    }

    /// <summary>
    /// After a successful visit, pending guild UI callbacks are cleared and the window is booked to
    /// reopen on the INFO tab for this same guild. It reopens as the own-guild view or the
    /// recommendation view, depending on membership.
    /// </summary>
    private void OnReceivedOtherPlayerCampFire(bool isSuccess)
    {
        if (isSuccess == true)
        {
            Engine.Instance.GuildManager.m_uiCallBack.Clear();
            if (IsMyGuild())
            {
                Engine.Instance.villageDialogOpener = new DialogOpener.DialogOpenerReserveInfo(DialogOpener.DialogOpenerType.GuildInfoDialog,
                                                                                               targetGuildInfo.GuildID,
                                                                                               (int)GUILD_TAB_TYPE.INFO);
            }
            else
            {
                Engine.Instance.villageDialogOpener = new DialogOpener.DialogOpenerReserveInfo(DialogOpener.DialogOpenerType.RecommendationGuildInfoDialog,
                                                                                               targetGuildInfo.GuildID,
                                                                                               (int)GUILD_TAB_TYPE.INFO);
            }
        }
    }
    #endregion

    #region TabGuildMember

    private void OpenGuildRewardsInfoDialog()
    {
        Engine.Instance.UIContainer.CreateGuildRewardsInfoDialog();
    }

    private void ToggleSortGuileMember()
    {
        // Flips the direction and redraws at once, so the list order and the arrow on the sort
        // button change together.
        guildMemberOrderByIncreaseDate = !guildMemberOrderByIncreaseDate;
        InvalidateGuildMembers();
    }

    /// <summary>
    /// Indexed by the clamped attendance reward tier, from 0 to 2.
    /// </summary>
    private static readonly string[] GUILD_ATTEND_REWARDS_ICONS = new string[] { "reward_box3", "reward_box2", "reward_box" };
    private void RequestAttendRewards()
    {
        Engine.Instance.GuildManager.SendGuildAttendRewardRequestPacket(OnAttendRewards);
    }
    private void OnAttendRewards(bool succeeded, GuildAttendRewardRequestPacket sent, GuildAttendRewardConfirmPacket received)
    {
        if (succeeded == false)
            return;

        // The reward goes to the mailbox, so the window only shows a notice and redraws the member
        // view to refresh the button state.
        Engine.Instance.UIContainer.CreateNoticeDialog(
                0,
				UIStringDatas.GetStringData(UIStringDatas.StringData.Notice),
                UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                UIStringDatas.GetStringData(UIStringDatas.StringData.RewardSendToMailBox),
                null
            );

        InvalidateGuildMembers();
    }
    #endregion

    #region TabGuildBoard

    // 게시판
    private void RequestGuildBoard()
    {
        // The reply's success flag is not checked, so the board redraws from whatever the
        // GuildManager holds.
        Engine.Instance.GuildManager.SendGuildNoticeBoardRequestPacket((bool succeeded, GuildNoticeBoardRequestPacket sent, GuildNoticeBoardConfirmPacket received) =>
        {
            InvalidateGuildBoard();
        });
    }
    /// <summary>
    /// Shows the GuildManager's board posts newest first. The grid's children are reused, and only
    /// the difference is destroyed or added.
    /// </summary>
    private void InvalidateGuildBoard()
    {
        IList<GuildNoticeBoardInfo> items = Engine.Instance.GuildManager.myGuildBoardInfos;

        var sorted = Engine.Instance.GuildManager.myGuildBoardInfos.OrderByDescending(item => item.RegTime).ToList();
        items = sorted;

        var childListInGrid = guildBoardList.GetChildList();

        // dispose unused items first.
        for (var i = childListInGrid.Count - 1; items.Count <= i; --i)
        {
            Destroy(childListInGrid[i].gameObject);
        }

        // create some(more) items
        for (var i = childListInGrid.Count; i < items.Count; ++i)
        {
            GameObject go = NGUITools.AddChild(guildBoardList.gameObject, guildBoardItemRenderer.gameObject);
            var itemRenderer = go.GetComponent<GuildBoardItemRenderer>();
        }

        // set datas.
        for (var i = 0; i < items.Count; ++i)
        {
            // Rows past the post count were only queued for Destroy and are never read here, so
            // indices 0..Count-1 line up with the sorted posts.
            var child = guildBoardList.GetChild(i).GetComponent<GuildBoardItemRenderer>();
            if (child != null)
            {
                child.SetData(items[i]);
            }
        }

        guildBoardList.Reposition();

        var parentScrollView = NGUITools.FindInParents<UIScrollView>(guildBoardList.gameObject);
        if (parentScrollView != null)
            parentScrollView.ResetPosition();

    }
    /// <summary>
    /// Posting needs membership and non-empty text. Empty input sends nothing.
    /// </summary>
    private void WriteGuildBoard()
    {
		if (CheckIsMyGuild() == false)
			return;

		string inputTxt = guildBoardInput.value;
        if (!string.IsNullOrEmpty(inputTxt))
        {
            Engine.Instance.GuildManager.SendGuildInsertNoticeBoardRequestPacket(inputTxt, OnWriteGuildBoard);
        }
    }

    private void OnWriteGuildBoard(bool succeeded, GuildInsertNoticeBoardRequestPacket sent, GuildInsertNoticeBoardConfirmPacket received)
    {
        if (succeeded == false)
            return;

        // The input is cleared only after the server accepts the post, so a failed send keeps the
        // typed text.
        guildBoardInput.value = string.Empty;

        InvalidateGuildBoard();
    }
    #endregion

    #endregion
	#endregion
}
