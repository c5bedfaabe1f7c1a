/*
 * Shows the guild battle screen: ranking lists, the player's guild records, a repeat-join clear
 * reward, a weekly contribution reward and an entry button gated by level, member count, tickets
 * and an optional battle-time window. OpenDialog resets selection state and requests ranking info
 * from the server. Only when that reply succeeds is m_isDataLoad set, and InitVersusDialog then
 * fills records, rewards, the entry button and the list, and starts the countdown coroutines.
 * OnEnable must run before that reply, because it creates the coroutine enumerators that
 * InitVersusDialog starts. OnDisable unhooks every event and stops all coroutines on this
 * component.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ServerLibrary.Packets;
using ServerLibrary.Packets.Guild;
using ServerLibrary.Packets.GuildBattle;
using Assets.Script;
using Assets.Script.Engine;
using Assets.Script.Common;

using Assets.Script.Common;

public class GuildVersusDialog : DialogComponent
{
	[Header("-길드대전")]
	[SerializeField] private TabContainer m_tabContainer = null;
	[SerializeField] private UIScrollView m_scrollView = null;
	[SerializeField] private UIScrollView m_scrollViewGuildMember = null;
	[SerializeField] private UIWrapContentEx m_wrapContent = null; //길드 종합
	[SerializeField] private UIWrapContentEx m_wrapContentGuildMember = null; //길드원
	[SerializeField] private UIParticleSystem m_confirmButtonShowEffect = null;
	[SerializeField] private GameObject m_anchorMember = null;
	[SerializeField] private GameObject m_anchorGrid = null;
	[SerializeField] private GameObject m_confirmButtonEffect = null;
	[SerializeField] private UIButton m_confirmButton = null;
	[SerializeField] private UIButton m_disableButton = null;
	[SerializeField] private UILabel m_confirmCostLabel = null;
	[SerializeField] private UILabel m_timeCountLabel = null;
	[SerializeField] private UILabel m_confirmButtonEffectLabel = null;
	[SerializeField] private LevelBackground m_levelBackground = null; //상위 표시 레벨

	[Header("-길드대전 참여보상")]
	[SerializeField] private UIProgressBar m_clearCountProgressBar = null;
	[SerializeField] private GameObject m_clearRewarEffect = null;
	[SerializeField] private UIButton m_clearRewardButton = null;
	[SerializeField] private UISprite m_clearRewardButtonSprite = null;
	[SerializeField] private UILabel m_clearRewardCountLabel = null;
	[SerializeField] private UILabel m_clearRewardTitleLabel = null;
	[Header("-길드대전 기록")]
	[SerializeField] private UILabel m_guildAllRecordValueLabel = null;
	[SerializeField] private UILabel m_guildMyRecordValueLabel = null;
	[SerializeField] private UILabel m_guildRankingValueLabel = null;
	[Header("-주간 보상")]
	[SerializeField] private GameObject m_contributivenessRewardEffect = null;
	[SerializeField] private UIButton m_contributivenessViewButton = null;
	[SerializeField] private UIButton m_contributivenessRewardButton = null;
	[SerializeField] private UILabel m_weeklyRewardDescLabel = null; //보상 날짜
	[Header("-기본")]
	[SerializeField] private TopGoodsBar m_topGoodsBarPrefab = null; //현재 재화정보
	private IEnumerator m_invalidateConfirmsRepeatedly = null;
	private IEnumerator m_invalidateWeekRewardsRepeatedly = null;


	//카테고리 탭
	public enum GUILD_VERSUS_RANKING_TYPE
	{
		RANKING_TOP = 0,
		RANKING_MEMBER,
		RANKING_GUILD,
		COUNT,
	}



	/// <summary>
	/// Key of the time-limited mission behind the repeat-join reward; an Invalid ID means no such
	/// mission was found, and OnClearReward then refuses to send a claim.
	/// </summary>
	private MissionInfoKey m_clearRewardMissionInfoKey = new MissionInfoKey()
	{
		MissionType = MissionType.MISSION_TYPE_TIME_LIMIT,
		ID = MissionTableID.Invalid,
	};

	/// <summary>
	/// Rewards from one weekly claim, shown one notice at a time by ShowReward.
	/// </summary>
	private Queue<RewardInfo> m_rewardElements = new Queue<RewardInfo>();

	/// <summary>
	/// Created on the first call to SetConfirmButton(true) and parented to the confirm button, so
	/// later calls reuse it.
	/// </summary>
	private UIParticleSystem m_particleEffect = null;
	// 현재 카테고리 탭
	private GUILD_VERSUS_RANKING_TYPE m_currentRankingType;
	private string m_lockStartTime = string.Empty;
	//선택 된 맵 아이디
	private ServerLibrary.Packets.MapID m_selectedMapID;
	// 선택된 세부 티켓 타입 - 현재의 티켓 갯수, 단차 계산 기준을 판별하기 위함
	private CombatTicketType m_ticketType;
	// 기본 상단 재화 정보
	private TopGoodsBar m_topGoodsBar = null;
	//상단 고정 정보
	private UILabel m_anchorMemberMyLabel;
	private UILabel m_anchorMemberRanking;
	private UILabel m_anchorMemberLevel;
	private UILabel m_anchorMemberName;
	private UILabel m_anchorMemberContribute;
	private UILabel m_anchorMemberContributeScore;
	//기여도 보상 시간
	private DateTime m_rewardTime;
	// 랭킹 데이터 수신 여부
	private bool m_isDataLoad = false;
	//길드 기록 정보 셋
	private int m_guildAllRecordValue;
	private int m_guildMyRecordValue;
	private int m_guildRankingValue;
	//물음표 버튼
	public UIButton QuestionButton;
	//이벤트
	public System.Action m_InvalidateGuildTabbuttons;
	//상점구매로 이동
	public Action<int> m_showShopDialog = null;
	/// <summary>
	/// Invoked from Dispose before the base class disposes, so listeners run while the dialog still
	/// exists.
	/// </summary>
	public Action m_dialogDisposeEvent;







	/// <summary>
	/// m_isDataLoad is cleared before InitializeTab so that the tab setup cannot fill the lists
	/// before server data exists.
	/// </summary>
	protected override void Awake()
	{
		m_isDataLoad = false;
		InitializeTab();
		InitializeTopGoodsbar();
		InitializeVersusDialog();
		InitializeAnchorMember();
	}

	/// <summary>
	/// Checks expired equipment, then expired sockets, then expired sealed-book sockets; only the
	/// first match shows a notice, and its confirm callback opens the inventory or the sealed-book
	/// dialog.
	/// </summary>
	protected override void Start()
	{
		base.Start();
		var totalTitle = UIStringDatas.GetStringData(UIStringDatas.StringData.System);
		var okString = UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm);
		if (Engine.Instance.InventoryManager.IsExistExpiredEquipItems())
		{
			string descString = UIStringDatas.GetStringData(UIStringDatas.StringData.LimitedPopUPWarning);
			Engine.Instance.UIContainer.CreateNoticeDialog(
				-1,
				totalTitle,
				okString,
				descString, OnOpenInventoryDialog);
		}
		else if (Engine.Instance.InventoryManager.IsExistExpiredSocket())
		{
			string descString = UIStringDatas.GetStringData(UIStringDatas.StringData.LimitedPopUPWarning01);
			Engine.Instance.UIContainer.CreateNoticeDialog(
				-1,
				totalTitle,
				okString,
				descString,
				OnOpenInventoryDialog);
		}
		else if (Engine.Instance.InventoryManager.IsExistExpiredSealedBookSocket())
		{
			string descString = UIStringDatas.GetStringData(UIStringDatas.StringData.LimitedPopUPWarning02);
			Engine.Instance.UIContainer.CreateNoticeDialog(
				-1,
				totalTitle,
				okString,
				descString,
				OnOpenSocketBookDialog);
		}
	}


	/// <summary>
	/// Unequips expired items, then opens the inventory and fades this dialog out only when the HUD
	/// is a VillageHUDScene; the guild main dialog is closed in either case.
	/// </summary>
	void OnOpenInventoryDialog()
	{
		Engine.Instance.InventoryManager.OnUnEquipExpriedItems();
		VillageHUDScene villageHUD = Engine.Instance.UIContainer.HudScene as VillageHUDScene;
		if (villageHUD != null)
		{
			villageHUD.showInventoryDialog(null);
			fadeOutEffect(0);
		}
		Engine.Instance.UIContainer.CloseGuildMainDialog();
	}

	void OnOpenSocketBookDialog()
	{
		Engine.Instance.UIContainer.CreateSealedBookDialog();
		fadeOutEffect(0);
		Engine.Instance.UIContainer.CloseGuildMainDialog();
	}

	/// <summary>
	/// Enumerators are rebuilt on each enable because OnDisable nulls them. The load-level callback
	/// is assigned rather than added, so it replaces any handler already set on the engine.
	/// </summary>
	protected override void OnEnable()
	{
		base.OnEnable();
		InitializeCoroutine();
		m_wrapContentGuildMember.onInitializeItem += OnGuildMemberVersusRenderer;
		m_wrapContent.onInitializeItem += OnGuildVersusRenderer;
		MissionTable.OnMissionsUpdated += InvalidateRepeatClearRewards;
		Engine.Instance.OnLoadLevelSuccessd = StartConfirmButtonTicketAni;
	}

	/// <summary>
	/// Mirrors OnEnable so that the engine, the mission table and the wrap contents no longer call
	/// into a disabled dialog.
	/// </summary>
	protected override void OnDisable()
	{
		base.OnDisable();
		Engine.Instance.OnLoadLevelSuccessd = null;
		MissionTable.OnMissionsUpdated -= InvalidateRepeatClearRewards;
		m_wrapContent.onInitializeItem -= OnGuildVersusRenderer;
		m_wrapContentGuildMember.onInitializeItem -= OnGuildMemberVersusRenderer;
		StopGuildVersusDialogCoroutine();
	}


	/**
		*	@brief			Component Initializes	
		*	@detail			함수 이름 기반 그대로
		*/
	private void InitializeTab()
	{
		// Two labels are set, so the tab indexes can only be 0 and 1.
		var GuildVersusPartsTabList = new List<string>();
		GuildVersusPartsTabList.Add(UIStringDatas.GetStringData(UIStringDatas.StringData.TopGuildRankLabel));
		GuildVersusPartsTabList.Add(UIStringDatas.GetStringData(UIStringDatas.StringData.GuildMemberRank));
		m_tabContainer.SetTabbuttonText(GuildVersusPartsTabList.ToArray(), false);// 스크립에서 변경
		m_tabContainer.OnTabSelected += OnTabSelected; // 선택 되었을때 뭘 할건지 지정
		m_tabContainer.selectedTabbuttonIndex = (int) GUILD_VERSUS_RANKING_TYPE.RANKING_TOP; // 처음 선택은 랭킹
		SetTabType((GUILD_VERSUS_RANKING_TYPE)m_tabContainer.selectedTabbuttonIndex); // 처음 타입 랭킹
	}

	/// <summary>
	/// Built once; the bar type depends on guild membership. It shows max/max tickets until
	/// SetMyGuildRecord puts in the real count from the server.
	/// </summary>
	private void InitializeTopGoodsbar()
	{
		if (m_topGoodsBar == null)
		{
			TopGoodsBarType barType = (Engine.Instance.GuildManager.myGuildInfo.GuildID == GuildID.Invalid) ? TopGoodsBarType.Normal : TopGoodsBarType.AddRaid;
			m_topGoodsBar = Instantiate(m_topGoodsBarPrefab) as TopGoodsBar;
			m_topGoodsBar.transform.parent = this.transform;
			m_topGoodsBar.transform.localScale = Vector3.one;

			//OnDialogExit,OnGotoStore, OnFriendPointShop, TopGoodsBarType barType
			//타이틀이 들어가는 위치가 다르기에, 좌측 타이틀을 사용할 때는 null을, 중앙 타이틀을 사용할 때는 문자열을.
			m_topGoodsBar.SetData(
				UIStringDatas.GetStringData(UIStringDatas.StringData.GuildDialogTitle),
				OnExitButtonClick,
				OnCleateShopDialog,
				null, barType);

			int maxTicketCount = FormulaTable.Get(FormulaDataTitle.Max_GuildBattle_Ticket_Count).Value;
			m_topGoodsBar.ShowDailyMissionCount(maxTicketCount, maxTicketCount, false);
		}
	}

	/// <summary>
	/// Lists and the member anchor stay hidden until the ranking reply arrives; the weekly reward
	/// button stays disabled until SetWeeklyContributivenessInfo reads IsReward.
	/// </summary>
	private void InitializeVersusDialog()
	{
		m_anchorMember.SetActive(false);
		m_scrollView.gameObject.SetActive(false);
		m_scrollViewGuildMember.gameObject.SetActive(false);
		//기록 정보 초기화
		m_guildAllRecordValueLabel.text = string.Empty;
		m_guildMyRecordValueLabel.text = string.Empty;
		m_guildRankingValueLabel.text = string.Empty;
		//클리어 초기화
		InitClearRewardInfo();
		//기여도 보상 초기화
		m_contributivenessViewButton.gameObject.SetActive(true);
		m_contributivenessRewardEffect.gameObject.SetActive(false);
		m_contributivenessRewardButton.gameObject.SetActive(true);
		m_contributivenessRewardButton.isEnabled = false;

		m_confirmButtonEffect.SetActive(false);
		m_confirmButton.gameObject.SetActive(true);
		m_disableButton.gameObject.SetActive(false);
	}

	private void InitializeCoroutine()
	{
		m_invalidateConfirmsRepeatedly = InvalidateConfirmsRepeatedly();
		m_invalidateWeekRewardsRepeatedly = InvalidateWeekRewardsRepeatedly();
	}

	/// <summary>
	/// Labels are matched by GameObject name; the anchor prefab must contain all six names, because
	/// any missing one leaves its field null and the text reset below throws.
	/// </summary>
	private void InitializeAnchorMember()
	{
		var tempLabels = m_anchorMember.GetComponentsInChildren<UILabel>();
		foreach (UILabel label in tempLabels)
		{
			switch (label.name)
			{
				case "my_Label": m_anchorMemberMyLabel = label; break;
				case "Ranking_Label": m_anchorMemberRanking = label; break;
				case "LevelLabel": m_anchorMemberLevel = label; break;
				case "NameLabel": m_anchorMemberName = label; break;
				case "ContributeLabel":m_anchorMemberContribute = label; break;
				case "ContributeScoreLabel": m_anchorMemberContributeScore = label; break;
			}
		}
		m_anchorMemberMyLabel.text = string.Empty;
		m_anchorMemberRanking.text = string.Empty;
		m_anchorMemberLevel.text = string.Empty;
		m_anchorMemberName.text = string.Empty;
		m_anchorMemberContribute.text = string.Empty;
		m_anchorMemberContributeScore.text = string.Empty;
	}


	/** 
		*	@brief			Static UI Label Setting		
		*	@detail		
		*/
	private void InitStaticLabel()
	{
		// Each lookup depends on the button's child hierarchy and names; a renamed child makes
		// FindChild return null and the chain throw.
		m_clearRewardButton.transform.FindChild("Background").FindChild("Label").GetComponent<UILabel>().text = UIStringDatas.GetStringData(UIStringDatas.StringData.ReceiveReward);
		m_contributivenessViewButton.transform.FindChild("Label").GetComponent<UILabel>().text = UIStringDatas.GetStringData(UIStringDatas.StringData.LeagueRewardShow);
		m_contributivenessRewardButton.transform.FindChild("Label").GetComponent<UILabel>().text = UIStringDatas.GetStringData(UIStringDatas.StringData.LeagueRequestReward);

		m_confirmButton.transform.FindChild("Label").GetComponent<UILabel>().text = UIStringDatas.GetStringData(UIStringDatas.StringData.Join);
		m_disableButton.transform.FindChild("Label_TextTime").GetComponent<UILabel>().text = UIStringDatas.GetStringData(UIStringDatas.StringData.EliteRaidStartTimeNotice1);
	}

	/// <summary>
	/// Runs before each ranking request, so tab switches are ignored until the new reply sets
	/// m_isDataLoad again.
	/// </summary>
	private void InitVersusData()
	{
		m_selectedMapID = ServerLibrary.Packets.MapID.Invalid;
		m_ticketType = CombatTicketType.None;
		m_isDataLoad = false;
		m_lockStartTime = string.Empty;
	}

	/// <summary>
	/// The key is reset first so that a stale mission ID cannot be claimed when the mission lookup
	/// later finds nothing.
	/// </summary>
	private void InitClearRewardInfo()
	{
		m_clearRewardMissionInfoKey.ID = MissionTableID.Invalid;
		m_clearRewardButton.isEnabled = false;
		m_clearRewarEffect.SetActive(m_clearRewardButton.isEnabled);
		m_clearCountProgressBar.value = 0f;
	}

	/// <summary>
	/// Records, clear reward and weekly reward are set first, then the button is forced active;
	/// when the time-check notify flag is on, the coroutine overrides it every second. SetScroll
	/// uses the tab chosen before the reply arrived.
	/// </summary>
	private void InitVersusDialog( GUILD_VERSUS_RANKING_TYPE setType)
	{
		SetMyGuildRecord();
		InvalidateRepeatClearRewards();
		SetWeeklyContributivenessInfo();
		//입장 시도 기본		
		SetConfirmButton(true);
		//시간 체크 알림
		if (Engine.Instance.DataManager.GetTimeCheckNotify())
		{
			SetConfirmButtonTime();
		}
		//스크롤 셋팅 기본
		SetScroll(setType);
		StartCoroutine(m_invalidateWeekRewardsRepeatedly);
		CheckBackupGuildID();
	}

	/// <summary>
	/// Non-positive rank score or ranking from the server is shown as 0. The ticket count here
	/// replaces the max/max placeholder set in InitializeTopGoodsbar.
	/// </summary>
	private void SetMyGuildRecord()
	{
		var packet = Engine.Instance.ChallengeModeDataManager.GuildRankingInfoData;
		var leaguePointFormat = UIStringDatas.GetStringData(UIStringDatas.StringData.LeaguePointFormat);
		GuildMemberInfo myInfo;
		Engine.Instance.GuildManager.FindMyGuildMemberInfo(out myInfo);
		long myscore = myInfo.GuildBattleScore;
		long rankScore = (0 < packet.RankScore) ? packet.RankScore : 0;
		int ranking = (0 < packet.Ranking) ? packet.Ranking : 0;


		int ticketCount = Engine.Instance.ChallengeModeDataManager.GuildRankingInfoData.TicketCount;
		int maxTicketCount = FormulaTable.Get(FormulaDataTitle.Max_GuildBattle_Ticket_Count).Value;
		m_topGoodsBar.ShowDailyMissionCount(ticketCount, maxTicketCount, false);

		m_guildAllRecordValueLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.LeaguePointFormat, rankScore);
		m_guildMyRecordValueLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.LeaguePointFormat, myscore);
		m_guildRankingValueLabel.text = ranking.ToString() + UIStringDatas.GetStringData(UIStringDatas.StringData.Ranking);
	}

	private void SetWeeklyContributivenessInfo()
	{
		bool canReward = Engine.Instance.ChallengeModeDataManager.GuildRankingInfoData.IsReward;
		m_contributivenessViewButton.gameObject.SetActive(true);
		m_contributivenessRewardButton.gameObject.SetActive(true);
		m_contributivenessRewardButton.isEnabled = canReward;
		m_contributivenessRewardEffect.SetActive(canReward);
	}

	/// <summary>
	/// Engine callback after a level load; it copies the cost text so the effect shows the same
	/// value, for example "x 1".
	/// </summary>
	private void StartConfirmButtonTicketAni()
	{
		m_confirmButtonEffect.SetActive(true);
		m_confirmButtonEffectLabel.text = m_confirmCostLabel.text;
	}

	private void SetConfirmButtonTime()
	{
		StartCoroutine(m_invalidateConfirmsRepeatedly);
	}

	/// <summary>
	/// true shows the join button with a fixed cost of 1; false shows the disabled button, whose
	/// time label InvalidateConfirmsRepeatedly fills.
	/// </summary>
	private void SetConfirmButton(bool isActive)
	{
		if (isActive)
		{
			m_confirmButton.gameObject.SetActive(true);
			m_disableButton.gameObject.SetActive(false);
			if (m_particleEffect == null)
			{
				m_particleEffect = Instantiate(m_confirmButtonShowEffect) as UIParticleSystem;
				m_particleEffect.transform.parent = m_confirmButton.transform;
				m_particleEffect.transform.localPosition = Vector3.zero;
				m_particleEffect.transform.localScale = Vector3.one;
				m_particleEffect.depth = m_confirmButton.GetComponentInChildren<UISprite>().depth + 100; // sprite보다 +100 해서 파티클이 위에 오도록
				m_particleEffect.NotUseParticleEnable = false;
			}
			SetConfirmCost(1);
		}
		else
		{
			m_confirmButton.gameObject.SetActive(false);
			m_disableButton.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// "##,##0" adds group separators and keeps at least one digit: 1 gives "x 1" and 12345 gives
	/// "x 12,345".
	/// </summary>
	private void SetConfirmCost(int cost)
	{
		m_confirmCostLabel.text = "x " + cost.ToString("##,##0");
	}

	/// <summary>
	/// Fills the pinned "my rank" row only if the player is found among guild members; otherwise
	/// the labels keep their previous text.
	/// </summary>
	private void SetMyGuildRankingInfo(int rank)
	{
		GuildMemberInfo tempInfo;
		if (Engine.Instance.GuildManager.FindMyGuildMemberInfo(out tempInfo))
		{
			m_anchorMemberMyLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.MyRanking);
			m_anchorMemberRanking.text = rank.ToString();
			m_anchorMemberLevel.text = tempInfo.UserName + " " + UIStringDatas.GetStringData(UIStringDatas.StringData.Knightage);
			m_anchorMemberName.text = tempInfo.CreatureName;
			m_anchorMemberContribute.text = UIStringDatas.GetStringData(UIStringDatas.StringData.GuildBattleScore);
			var testString = UIStringDatas.GetStringData(UIStringDatas.StringData.GuildScoreTxt);
			m_anchorMemberContributeScore.text = string.Format(testString, tempInfo.GuildBattleScore);
			m_levelBackground.SetData(tempInfo.Level);
		}
	}

	/// <summary>
	/// RANKING_TOP and RANKING_GUILD fill the same guild list. RANKING_MEMBER sorts members by
	/// GuildBattleScore, highest first, and shows the player's 1-based position in the pinned row.
	/// </summary>
	private void SetScroll( GUILD_VERSUS_RANKING_TYPE useRankingType)
	{
		if (m_isDataLoad == false)
		{
			return;
		}
		switch (useRankingType)
		{
			case GUILD_VERSUS_RANKING_TYPE.RANKING_GUILD:
				m_anchorMember.SetActive(false);
				m_scrollView.gameObject.SetActive(true);
				m_scrollViewGuildMember.gameObject.SetActive(false);
				m_wrapContent.SetDatas(GetList(useRankingType), false);
				break;
			case GUILD_VERSUS_RANKING_TYPE.RANKING_TOP:
				m_anchorMember.SetActive(false);
				m_scrollView.gameObject.SetActive(true);
				m_scrollViewGuildMember.gameObject.SetActive(false);
				m_wrapContent.SetDatas(GetList(useRankingType), false);
				break;
			case GUILD_VERSUS_RANKING_TYPE.RANKING_MEMBER:
				m_anchorMember.SetActive(true);
				m_scrollView.gameObject.SetActive(false);
				m_scrollViewGuildMember.gameObject.SetActive(true);
				var tempList = (from item in Engine.Instance.GuildManager.myGuildMemberInfos
								orderby item.GuildBattleScore descending
								select item).ToList<GuildMemberInfo>();
				// count ends at the player's position, or at the list length if the player is
				// absent: with three members and the player second it is 2, with the player absent
				// it is 3, and with an empty list it stays 0.
				int count = 0;
				for (int i = 0; i < tempList.Count; i++)
				{
					if (tempList[i].UserID == Engine.Instance.PlayerInfo.UserID)
					{
						count = i + 1;
						break;
					}
					count = i + 1;
				}
				SetMyGuildRankingInfo(count);
				m_wrapContentGuildMember.SetDatas(tempList, false);
				break;
		}
	}



	/// <summary>
	/// Copies the server array into a new list; the ranking type does not filter, so both guild
	/// tabs show the same entries.
	/// </summary>
	private List<GuildRankingInfo> GetList( GUILD_VERSUS_RANKING_TYPE useRankingType)
	{
		List<GuildRankingInfo> getRankingInfos = new List<GuildRankingInfo>();
		GuildRankingInfo[] tempInfos = Engine.Instance.ChallengeModeDataManager.GuildRankingInfoData.GuildRankingInfos;
		for (int i = 0; i < tempInfos.Length; ++i)
		{
			getRankingInfos.Add(tempInfos[i]);
		}
		return getRankingInfos;
	}

	/// <summary>
	/// Runs as the onDimmed callback of the screen block in OnConfirm; the map ID comes from a
	/// constant, not from m_selectedMapID.
	/// </summary>
	private void StartVersusStage()
	{
		SelectDungeonAction selectDungeonAction = Engine.Instance.ContentsLogicManager.Get<SelectDungeonAction>();
		var mapID = new ServerLibrary.Packets.MapID(1000041);
		selectDungeonAction.CreateGuildRoomStartEvent(mapID, m_ticketType, false, false, false, false);
	}

	/// <summary>
	/// Shows one reward and chains through DestroyComplete, so each notice that closes opens the
	/// next; an empty queue ends the chain.
	/// </summary>
	private void ShowReward()
	{
		if (0 == m_rewardElements.Count)
			return;

		RewardInfo rewardInfo = m_rewardElements.Dequeue();
		var container = Engine.Instance.UIContainer;
		NoticeWindow window = container.CreateRewardNotice(rewardInfo, null);
		window.DestroyComplete += ShowReward;
	}

	/// <summary>
	/// A stored guild ID opens that guild's info popup once and is then cleared, so the next open
	/// does not show it again.
	/// </summary>
	private void CheckBackupGuildID()
	{
		if (Engine.Instance.GuildManager.backupGuildBattleGuildID != GuildID.Invalid)
		{
			OnGuildInfo(Engine.Instance.GuildManager.backupGuildBattleGuildID);
			Engine.Instance.GuildManager.backupGuildBattleGuildID = GuildID.Invalid;
		}
	}

	private void OpenQuestionInfoDialog()
	{
		Engine.Instance.UIContainer.CreateHelpDialog(
			HelpType.Help_Guild,
			SubHelpType.Help_Guild_5);
	}
	#region Packet Network
	private void SendRankingInfoRequestPacket()
	{
		Engine.Instance.GuildManager.SendGuildRankingInfoRequestPacket(ReceiveRankingInfoConfirmPacket);
	}

	/// <summary>
	/// On failure m_isDataLoad stays false and the lists stay hidden. On success the dialog is
	/// built for whichever tab is current.
	/// </summary>
	private void ReceiveRankingInfoConfirmPacket(bool succeeded, GuildRankingInfoRequestPacket sent, GuildRankingInfoConfirmPacket received)
	{
		if (false == succeeded)
		{
			return;
		}
		m_isDataLoad = true;
		InitVersusDialog(m_currentRankingType);
	}

	/// <summary>
	/// The request coroutine runs on this component, so StopAllCoroutines in OnDisable also stops a
	/// pending info request.
	/// </summary>
	private void SendUserCreatureInfoRequestPacket(ServerLibrary.Packets.UserID id, ClassID classid, bool isShowInfo)
	{
		var packet = new UserCreatureInfoRequestPacket(id);
		packet.ClassID = classid;
		var boomerang = new PacketBoomerangForGameServer<UserCreatureInfoRequestPacket, UserCreatureInfoConfirmPacket>(packet);
		StartCoroutine(boomerang.Go(this, ReceiveUserCreatureInfoConfirmPacket));
	}

	private void ReceiveUserCreatureInfoConfirmPacket(UserCreatureInfoConfirmPacket packet)
	{
		if (false == packet.Success)
		{
			return;
		}
		Engine.Instance.UIContainer.CreateCharacterInfoDialog(packet.CreatureInfo, packet.CreatureRankingInfo, packet.CreatureInfo.GuildName);
	}
	#endregion
	#region Reward 클리어 보상

	/// <summary>
	/// Called on open and whenever the mission table updates. Progress is NowCount / Repeat_Count,
	/// for example 3 / 5 = 0.6; the button and its effect turn on only once NowCount reaches
	/// Repeat_Count.
	/// </summary>
	private void InvalidateRepeatClearRewards()
	{
		InitClearRewardInfo();
		MissionStoryModeInfo missionData = MissionTable.GetSyncedMissionStoryMode(
			conditionType: "Stage_Join_History",
			conditionSpecial: MissionStoryModeInfo.MissionStoryModeConditionSpecial.GuildBattle);
		if (missionData != null)
		{
			m_clearRewardMissionInfoKey = missionData.GenerateMissionInfoKey();
			int nowCount = Mathf.Clamp(missionData.NowCount, 0, int.MaxValue);
			m_clearCountProgressBar.value = (float)nowCount / (float)missionData.Repeat_Count;
			m_clearRewardTitleLabel.text = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.GuildBattleJoinCount), missionData.Repeat_Count);
			m_clearRewardCountLabel.text = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.StageClearRewardProgressbarFormat), nowCount, missionData.Repeat_Count);
			m_clearRewardButtonSprite.spriteName = UIUnitConverter.GetSpriteNameByMissionRewardInfo(missionData.Reward_Type, missionData.Reward);
			m_clearRewardButton.isEnabled = missionData.NowCount >= missionData.Repeat_Count ? true : false;
			m_clearRewarEffect.SetActive(m_clearRewardButton.isEnabled);
		}
	}
	#endregion
	#region OnEvents
	/// <summary>
	/// Unlike SetTabType alone, this also refreshes the list, which SetScroll skips until data is
	/// loaded.
	/// </summary>
	private void OnTabSelected(int index)
	{
		var selectedType = (GUILD_VERSUS_RANKING_TYPE)index;
		SetTabType(selectedType);
		SetScroll(selectedType);
	}

	/// <summary>
	/// The rank shown is realIndex + 1, so the first entry is rank 1; data must be a
	/// GuildRankingInfo, the type GetList supplies.
	/// </summary>
	public void OnGuildVersusRenderer(GameObject go, int wrapIndex, int realIndex, object data)
	{
		var script = go.GetComponent<GuildRankingRenderer>();
		var info = (GuildRankingInfo)data;

		script.SetData(info, realIndex + 1, OnGuildInfo);
	}

	/// <summary>
	/// data must be a GuildMemberInfo, as given by the member branch of SetScroll; clicking a row
	/// requests that member's creature info.
	/// </summary>
	public void OnGuildMemberVersusRenderer(GameObject go, int wrapIndex, int realIndex, object data)
	{
		var script = go.GetComponent<GuildRankingRenderer>();
		var info = (GuildMemberInfo)data;

		script.SetData(info, realIndex + 1, info.TotalContributiveness, OnShowInfo);
	}

	/// <summary>
	/// Dispatches by GameObject identity; any other target is ignored.
	/// </summary>
	public void OnButtonClick(GameObject target)
	{
		if (target == m_clearRewardButton.gameObject)
		{
			OnClearReward();
		}
		else if (target == m_contributivenessViewButton.gameObject)
		{
			OnContributivenessView();
		}
		else if (target == m_contributivenessRewardButton.gameObject)
		{
			OnContributivenessReward();
		}
		else if (target == m_confirmButton.gameObject)
		{
			OnConfirm();
		}
		else if (target == QuestionButton.gameObject)
		{
			OpenQuestionInfoDialog();
		}
		else
		{
		}
	}


	#region 길드 정보 확인 (상세 정보창)
	public void OnGuildInfo(GuildID guildId)
	{
		Engine.Instance.UIContainer.CreateGuildInfoPopupDialog(
		guildId,
		Engine.Instance.GuildManager.myGuildInfo.GuildID,
		0,
		false,
		DialogOpener.DialogOpenerType.GuildVersusDialog);
	}
	#endregion

	/// <summary>
	/// In the village, the camp-fire request reports back to OnReceivedOtherPlayerCampFire; in a
	/// camp-fire scene it is sent without a callback.
	/// </summary>
	public void OnMoveCamp(UserID userId, ClassID classId)
	{
		VillageLogicScript villageLogicScript = GameObject.FindObjectOfType<VillageLogicScript>();
		if (villageLogicScript != null)
		{
			villageLogicScript.SendOtherPlayerCampFire(userId, OnReceivedOtherPlayerCampFire);
		}
		else
		{
			CampFireLogicScript campFireLogicScript = GameObject.FindObjectOfType<CampFireLogicScript>();
			if (campFireLogicScript != null)
			{
				campFireLogicScript.SendOtherPlayerCampFire(userId);
			}
		}
	}

	public void OnShowInfo(UserID id, ClassID classID)
	{
		SendUserCreatureInfoRequestPacket(id, classID, true);
	}
	public void OnExitButtonClick()
	{
		fadeOutEffect(0);
	}

	#region 상점 이동
	/// <summary>
	/// Forwards the top bar's shop index only if a listener is set; otherwise the click does
	/// nothing.
	/// </summary>
	public void OnCleateShopDialog(int index)
	{
		if (m_showShopDialog != null)
		{
			m_showShopDialog(index);
		}
	}
	#endregion

	/// <summary>
	/// A claim needs a valid key from InvalidateRepeatClearRewards; the refreshed mission state
	/// then arrives through OnMissionsUpdated.
	/// </summary>
	private void OnClearReward()
	{
		if (m_clearRewardMissionInfoKey.ID == MissionTableID.Invalid)
		{
			Debug.LogWarning("Invalid m_repeatClearRewardMissionInfoKey.ID");
			return;
		}
		MissionRewardAction missionRewardAction = Engine.Instance.ContentsLogicManager.Get<MissionRewardAction>();
		missionRewardAction.OnRequestToServer(m_clearRewardMissionInfoKey.MissionType, (m_clearRewardMissionInfoKey.ID).RawValue);
	}

	/// <summary>
	/// The packet carries new totals, so each reward is the total minus the inventory value read
	/// before it is overwritten: gold 1000 and packet gold 1500 give a 500 gold notice.
	/// </summary>
	private void OnWeekRewardConfirmPacket(GuildBattleWeeklyRewardConfirmPacket packet)
	{
		if (packet.IsSuccess)
		{
			// Clearing first drops notices left over from an earlier claim, so only this claim's
			// rewards are shown.
			m_rewardElements.Clear();
			Gem diffGem = packet.Gem - Engine.Instance.InventoryManager.CurrentGem;
			Gold diffGold = packet.Gold - Engine.Instance.InventoryManager.CurrentGold;
			int diffHonor = packet.HonorPoint - Engine.Instance.InventoryManager.CurrentHonor;

			Engine.Instance.InventoryManager.CurrentGem = packet.Gem;
			Engine.Instance.InventoryManager.CurrentGold = packet.Gold;
			Engine.Instance.InventoryManager.CurrentHonor = packet.HonorPoint;

			if (diffGem.RawValue > 0)
			{
				RewardInfo info = new RewardInfo(RewardType.Gem, diffGem.m_value);
				m_rewardElements.Enqueue(info);
			}
			if (diffGold.RawValue > 0)
			{
				RewardInfo info = new RewardInfo(RewardType.Gold, diffGold.m_value);
				m_rewardElements.Enqueue(info);
			}
			if (diffHonor > 0)
			{
				RewardInfo info = new RewardInfo(RewardType.Honor, diffHonor);
				m_rewardElements.Enqueue(info);
			}
			// Mail rewards are shown as a single entry whose amount is the number of mailbox
			// items.
			if (packet.MailBoxInfos.Length > 0)
			{
				RewardInfo info = new RewardInfo(RewardType.RewardMailBox, packet.MailBoxInfos.Length);
				Engine.Instance.MailBoxManager.Refresh(packet.MailBoxInfos);
				m_rewardElements.Enqueue(info);
			}
			m_contributivenessRewardButton.isEnabled = false;
			m_contributivenessRewardEffect.SetActive(false);
			ShowReward();
		}
		else
		{
		}
	}
	#endregion
	#region OnClick
	private void OnContributivenessView()
	{
		Engine.Instance.UIContainer.CreateRewardsListDialog(CombatType.GuildBattle);
	}

	/// <summary>
	/// The three strings are the messages for connect failure, no response and failure; the reply
	/// is handled in OnWeekRewardConfirmPacket.
	/// </summary>
	private void OnContributivenessReward()
	{
		GuildBattleWeeklyRewardRequestPacket packet = new GuildBattleWeeklyRewardRequestPacket();
		PacketBoomerangForGameServer<GuildBattleWeeklyRewardRequestPacket, GuildBattleWeeklyRewardConfirmPacket>
			boomerang = new PacketBoomerangForGameServer<GuildBattleWeeklyRewardRequestPacket, GuildBattleWeeklyRewardConfirmPacket>
			(packet, UIStringDatas.GetStringData(UIStringDatas.StringData.ServerConnectingFailed), UIStringDatas.GetStringData(UIStringDatas.StringData.ServerNotResponse), UIStringDatas.GetStringData(UIStringDatas.StringData.Failed));
		StartCoroutine(boomerang.Go(Engine.Instance.UIContainer, OnWeekRewardConfirmPacket));
	}

	/// <summary>
	/// Checks run in order: player level against the first guild-battle map's RequireLevel, then at
	/// least 5 guild members, then at least one ticket; the first check that fails shows its notice
	/// and stops.
	/// </summary>
	private void OnConfirm()
	{

		//맵 아이디는 현재 길드대전 1개 입니다.
		int battleMap = 0;
		var list = MapTable.GetCombatTypeToInfos(CombatType.GuildBattle);
		//보여줄 정보 - 플레이어 레벨
		if (Engine.Instance.PlayerInfo.Level.RawValue < list[0].RequireLevel)
		{
			var error = Engine.Instance.UIContainer.CreateDialog(
				0,
				UIStringDatas.GetStringData(UIStringDatas.StringData.Notice),
				UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
				UIStringDatas.GetStringData(UIStringDatas.StringData.GuildBattleLevelCheck),
				null);
			return;
		}
		m_selectedMapID = list[battleMap].ID;

		//길드 인원 체크
		if (Engine.Instance.GuildManager.myGuildMemberInfos.Count < 5)
		{
			var error = Engine.Instance.UIContainer.CreateDialog(
				0,
				UIStringDatas.GetStringData(UIStringDatas.StringData.Notice),
				UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
				UIStringDatas.GetStringData(UIStringDatas.StringData.NotChargeGuildMember),
				null);
			return;
		}
		//보유중인 티켓 갯수
		MapTable.MapInfo selectedMapInfo = MapTable.Get(m_selectedMapID);
		int ticketCount = Engine.Instance.ChallengeModeDataManager.GuildRankingInfoData.TicketCount;
		// 보유중인 경우 입장 시킨다.
		if (0 < ticketCount)
		{
			// ESC is ignored so the dialog cannot close during the 1.6 second screen block, after
			// which StartVersusStage runs.
			IgnoreESCEvent = true;
			m_ticketType = CombatTicketType.None;
			Engine.Instance.UIContainer.BlockScreen(false, durationSec: 1.6f, onDimmed: StartVersusStage);
			return;
		}
		// 보유중이 아닌 경우 티켓 부족 알림을 띄운다.
		Engine.Instance.UIContainer.CreateDialog(
			0,
			UIStringDatas.GetStringData(UIStringDatas.StringData.Notice),
			UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
			UIStringDatas.GetStringData(UIStringDatas.StringData.NotEnoughChallangeModeTicket),
			null);
	}

	/// <summary>
	/// On success the engine's villageDialogOpener records a reservation naming this dialog type.
	/// </summary>
	void OnReceivedOtherPlayerCampFire(bool isSuccess)
	{
		if (isSuccess)
		{
			Engine.Instance.villageDialogOpener = new DialogOpener.DialogOpenerReserveInfo(DialogOpener.DialogOpenerType.GuildVersusDialog);
		}
	}
	#endregion
	#region CoroutineStuffs
	/// <summary>
	/// Nulling the enumerators means OnEnable must build new ones before they can be started again.
	/// </summary>
	private void StopGuildVersusDialogCoroutine()
	{
		StopAllCoroutines();
		m_invalidateConfirmsRepeatedly = null;
		m_invalidateWeekRewardsRepeatedly = null;
	}

	/// <summary>
	/// Every second, if the stored reward time has passed, it moves to the value
	/// Util.GetNextWeekDay returns for Monday from today; the label shows the time left.
	/// </summary>
	private IEnumerator InvalidateWeekRewardsRepeatedly()
	{
		while (true)
		{
			var nowDate = Util.GetGameTimeSince();
			// 갱신시점이 현재시간을 지나버렸다. 다음주로 넘어간다.
			if (m_rewardTime < nowDate)
			{
				m_rewardTime = Util.GetNextWeekDay(DateTime.Today, DayOfWeek.Monday);
			}
			m_weeklyRewardDescLabel.text = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.WeeklyRewardDesc), Util.MakeReadableDateTime(m_rewardTime - nowDate));
			yield return new WaitForSeconds(1f);
		}
	}

	/// <summary>
	/// Every second, asks the guild manager whether battle time is open; outside it shows time
	/// until nextTime and shows the disabled button.
	/// </summary>
	private IEnumerator InvalidateConfirmsRepeatedly()
	{
		while (true)
		{
			DateTime nextTime;
			bool isTime = Engine.Instance.GuildManager.IsAvailableBattleTime(out nextTime, CombatType.GuildBattle, GuildMethod.Battle);
			if (!isTime)
			{
				var nowTime = Util.GetGameTimeSince();
				var gap = nextTime - nowTime;
				// 나중에 표시될 텍스트를 위하여 시간을 보정한다.
				gap += new TimeSpan(0, 0, 60);
				if (0 < gap.Days)
					m_timeCountLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.StandByTimeDayHourSec, gap.Days, gap.Hours, gap.Minutes);
				else
					m_timeCountLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.GuildBattleTime, gap.Hours, gap.Minutes);
			}
			SetConfirmButton(isTime);
			yield return new WaitForSeconds(1f);
		}
	}
	#endregion

	#region Publics
	/** 
		*	@brief		여기서부터 Public	
		*	@detail	필요한 부분만 선언 터치 최소화
		*/

	//카테고리 탭
	public void OpenDialog()
	{
		// Labels and state are reset before the request is sent, so the reply always builds on a
		// clean state.
		InitStaticLabel();
		InitVersusData();
		SendRankingInfoRequestPacket();
	}

	public void RefreshGuildVersusDialog()
	{
	}

	/// <summary>
	/// Only records the type; the list is refreshed by SetScroll, which OnTabSelected and the
	/// ranking reply call.
	/// </summary>
	public void SetTabType(GUILD_VERSUS_RANKING_TYPE setType)
	{
		m_currentRankingType = setType;
	}
	
	public void CloseGuildVersusDialog()
	{
		Dispose();
	}

	protected override void Dispose()
	{
		if (m_dialogDisposeEvent != null)
		{
			m_dialogDisposeEvent();
		}
		base.Dispose();
	}

	#endregion Publics
}
