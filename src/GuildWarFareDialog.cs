/*
 * Shows the guild territory-war screen for one territory. OpenGuildWarFareDialog asks the server
 * for the territory's war info, and the reply makes the hidden dialog visible and fills it:
 * applicant list, own guild record, ticket count, stage blesses, skill toggles, entry button and
 * weekly reward buttons. While the dialog is enabled and the time-check notify setting is on, a
 * coroutine re-checks the battle window every second and switches between the confirm button and
 * the disabled button with a countdown. The player picks up to three warfare skills, then a
 * confirm press with a ticket starts the guild room. Claiming the weekly reward compares server
 * totals with local ones and shows one notice per gain.
 */
using Assets.Script.Engine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Assets.Script.Common;

using Assets.Script.Common;

/// <summary>
/// Awake hides the object, and it only becomes visible through OnReceiveGuildWarFareInfo once the
/// server has answered.
/// </summary>
public class GuildWarFareDialog : DialogComponent
{
	[Header("[Top Goood Bar]")]
	[SerializeField]
	private TopGoodsBar m_topGoodsBarPrefab;

	[Header("[WarFare Left]")]
	[SerializeField]
	private GameObject m_anchorLeft;

	[SerializeField]
	private UILabel m_territoryTitleLabel;

	[SerializeField]
	private UILabel m_noListLabel;

	[SerializeField]
	private UIButton m_helpButton;

	[SerializeField]
	private UIButton m_weeklyRewardViewButton;

	[SerializeField]
	private UIButton m_weeklyRewardReceiveButton;

	[SerializeField]
	private UIWrapContentEx m_guildRankingScrollViewWrap;

	[Header("[WarFare Right]")]
	[SerializeField]
	private GameObject m_anchorRight;

	[SerializeField]
	private GameObject m_confirmButtonEffect;

	[SerializeField]
	private UILabel m_confirmButtonEffectLabel;

	[SerializeField]
	private UILabel m_warFareSkillNoticeLabel;

	[SerializeField]
	private UILabel m_confirmTicketLabel;

	[SerializeField]
	private UILabel m_disableTimeTitleLabel;

	[SerializeField]
	private UILabel m_disableTimeLabel;

	[SerializeField]
	private UIButton m_warFareSkillViewButton;

	[SerializeField]
	private UIButton m_confirmButton;

	[SerializeField]
	private UIButton m_disableButton;

	[SerializeField]
	private UIToggle[] m_warFareSkillToggle;

	[SerializeField]
	private UILabel[] m_warFareSkillLevelLabel;

	[SerializeField]
	private StageBlessSelector m_stageBlessSelector;

	[SerializeField]
	private UITextureLoaderFromAssetBundle[] m_warFareSkillTexture;

	[SerializeField]
	[Header("[WarFare My Guild]")]
	private UILabel m_myGuildWarFareRecordLabel;

	[SerializeField]
	private UILabel m_myGuildWarFareScoreLabel;

	[SerializeField]
	private UILabel m_myGuildWarFareRankingLabel;

	[SerializeField]
	private UILabel m_myGuildWarFareRankLabel;

	/// <summary>
	/// Made once from m_topGoodsBarPrefab; the null check in InitializeTopGoodsBar keeps a second
	/// call from making another copy.
	/// </summary>
	private TopGoodsBar m_topGoodsBar;

	/// <summary>
	/// Set by SetTerritoryInfo. SetStageBless, OnConfirmButton and StartWarfareStage read its map
	/// ID, so it has to be loaded before any of them runs.
	/// </summary>
	private GuildTerritoryInfo m_territoryTableInfo;

    /// <summary>
    /// Replaced on every info reply; SetScroll reads its Length, so it must be set before the list
    /// is built.
    /// </summary>
    public ServerLibrary.Packets.Guild.WarFareApplicationGuildInfo[] m_applicationInfos;

    private bool m_isTimeCoroutine;

	private int m_selectStageBlessIndex;

    /// <summary>
    /// Only changed when the info reply is for the player's own guild. SetConfirmButton and
    /// OnDisableButton branch on it.
    /// </summary>
    private ServerLibrary.Packets.Guild.ProcessType m_warfareProcessType;

    /// <summary>
    /// True while a weekly reward can be claimed. It chooses between the view button and the
    /// receive button, and a successful claim clears it.
    /// </summary>
    private bool m_isWeekReward;

	/// <summary>
	/// Set by OpenGuildWarFareDialog. It goes into the weekly reward request and the guild info
	/// dialogs, and OnDisableButton compares it with the registered territory.
	/// </summary>
	private TerritoryType m_currentTerritoryIndex;

	/// <summary>
	/// Also tells whether the timer is running: OnEnable starts it only when this is null, and
	/// OnDisable stops it and nulls it so the next enable starts it again.
	/// </summary>
	private IEnumerator m_timeCoroutine;

    /// <summary>
    /// Filled through the out parameter of GetGuildWarFareSkillInfos; entry i drives toggle i.
    /// </summary>
    private List<ServerLibrary.Packets.Guild.WarfareSkillInfo> m_warfareSkillInfos;

    /// <summary>
    /// Selected skills in the order they were picked. OnToggleClick caps it at three, and
    /// StartWarfareStage copies it into three fixed slots.
    /// </summary>
    private List<ServerLibrary.Packets.Guild.WarfareSkillType> m_selectSkillIndex = new List<ServerLibrary.Packets.Guild.WarfareSkillType>();

    /// <summary>
    /// Filled by ReceiveWeeklyRewardConfirmPacket and emptied one entry at a time by ShowReward.
    /// </summary>
    private Queue<RewardInfo> m_rewardElements = new Queue<RewardInfo>();

	/// <summary>
	/// Shown as "x1" with the default value of 1 on the confirm button, and as the plain number in
	/// the button effect.
	/// </summary>
	public int m_confirmTicketCount = 1;

	public CombatTicketType m_ticketType;

	private int m_requireLevel;

	/// <summary>
	/// Called by OnGoShop, which the top goods bar gets as its shop action.
	/// </summary>
	public Action<int> m_showShopDialog;

	/// <summary>
	/// Called once by Dispose. The skill-view path passes it to the guild info dialog and then
	/// clears it.
	/// </summary>
	public Action m_dialogDisposeEvent;

	protected override void Awake()
	{
		base.Awake();
		// The top bar is built before the object is hidden on the next lines, and it is parented
		// to this dialog, so it shows and hides together with it.
		InitializeTopGoodsBar();
		InitializeDialog();
		base.gameObject.SetActive(false);
		Engine.Instance.UIContainer.BlockScreen(false, 2f, null, null, null);
	}

    /// <summary>
    /// Only the first expired case found gives a notice, in this order: equipped items, sockets,
    /// sealed book sockets. Confirming the first two opens the inventory, the third opens the
    /// sealed book dialog.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        string title = UIStringDatas.GetStringData(UIStringDatas.StringData.System, new object[0]);
        string confirm = UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm, new object[0]);
        if (Engine.Instance.InventoryManager.IsExistExpiredEquipItems())
        {
            string message = UIStringDatas.GetStringData(UIStringDatas.StringData.LimitedPopUPWarning, new object[0]);
            Engine.Instance.UIContainer.CreateNoticeDialog(-1, title, confirm, message, new Action(OnOpenInventoryDialog), -1f, string.Empty, true, false, false);
        }
        else if (Engine.Instance.InventoryManager.IsExistExpiredSocket())
        {
            string message = UIStringDatas.GetStringData(UIStringDatas.StringData.LimitedPopUPWarning01, new object[0]);
            Engine.Instance.UIContainer.CreateNoticeDialog(-1, title, confirm, message, new Action(OnOpenInventoryDialog), -1f, string.Empty, true, false, false);
        }
        else if (Engine.Instance.InventoryManager.IsExistExpiredSealedBookSocket())
        {
            string message = UIStringDatas.GetStringData(UIStringDatas.StringData.LimitedPopUPWarning02, new object[0]);
            Engine.Instance.UIContainer.CreateNoticeDialog(-1, title, confirm, message, new Action(OnOpenSocketBookDialog), -1f, string.Empty, true, false, false);
        }
    }

    /// <summary>
    /// Expired items are unequipped first. The inventory opens and this dialog fades only when the
    /// HUD is a VillageHUDScene. The guild main dialog is closed either way.
    /// </summary>
    private void OnOpenInventoryDialog()
    {
        Engine.Instance.InventoryManager.OnUnEquipExpriedItems();
        VillageHUDScene villageHUDScene = Engine.Instance.UIContainer.HudScene as VillageHUDScene;
        if (villageHUDScene != null)
        {
            villageHUDScene.showInventoryDialog(null);
            fadeOutEffect(0f);
        }
        Engine.Instance.UIContainer.CloseGuildMainDialog();
    }

    private void OnOpenSocketBookDialog()
    {
        Engine.Instance.UIContainer.CreateSealedBookDialog();
        fadeOutEffect(0f);
        Engine.Instance.UIContainer.CloseGuildMainDialog();
    }

    /// <summary>
    /// OnEnable runs each time the object is activated, and OnReceiveGuildWarFareInfo activates it.
    /// The ranking renderer hookup and the engine level-load callback are undone in OnDisable.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();
        if (m_timeCoroutine == null)
        {
            m_isTimeCoroutine = true;
            if (Engine.Instance.DataManager.GetTimeCheckNotify() == true)
            {
                // StartCoroutine runs the first check right away, before the yield.
                m_timeCoroutine = OnGuildWarFareTimeCheck();
                StartCoroutine(m_timeCoroutine);
            }
            else
            {
                // With the notify setting off, SetConfirmButton always ends with the confirm
                // button showing, so no timer is needed.
                SetConfirmButton(true);
            }
        }
        m_guildRankingScrollViewWrap.onInitializeItem += new UIWrapContentEx.OnInitializeItem(OnGuildWarFareRankingRenderer);
        // Assigning here, not adding, replaces any callback already set on the engine.
        Engine.Instance.OnLoadLevelSuccessd = new Action(StartConfirmButtonTicketAni);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        if (m_timeCoroutine != null)
        {
            StopCoroutine(m_timeCoroutine);
            m_timeCoroutine = null;
        }
        // Cleared so that a later level load no longer calls StartConfirmButtonTicketAni on this
        // dialog.
        Engine.Instance.OnLoadLevelSuccessd = null;
        // A new delegate with the same target and method is equal to the one added in OnEnable, so
        // this removes it.
        m_guildRankingScrollViewWrap.onInitializeItem -= new UIWrapContentEx.OnInitializeItem(OnGuildWarFareRankingRenderer);
    }

    /// <summary>
    /// The dispose event runs before base.Dispose.
    /// </summary>
    protected override void Dispose()
    {
        if (m_dialogDisposeEvent != null)
        {
            m_dialogDisposeEvent();
        }

        base.Dispose();
    }

    private void InitializeDialog()
	{
	}

	private void InitializeTopGoodsBar()
	{
		if (m_topGoodsBar == null)
		{
			// Type 1 when the player's guild ID is valid, otherwise 0.
			TopGoodsBarType type = (TopGoodsBarType)((Engine.Instance.GuildManager.myGuildInfo.GuildID != ServerLibrary.Packets.GuildID.Invalid) ? 1 : 0);
			m_topGoodsBar = UnityEngine.Object.Instantiate(m_topGoodsBarPrefab) as TopGoodsBar;
			m_topGoodsBar.transform.parent = base.transform;
			m_topGoodsBar.transform.localScale = Vector3.one;
			m_topGoodsBar.SetData(UIStringDatas.GetStringData(UIStringDatas.StringData.GuildDialogTitle, new object[0]), new Action(OnExitButtonClick), new Action<int>(OnGoShop), null, type);
		}
	}

	public void InitGuildWarFareDialog()
	{
	}

	public void InitDialogData()
	{
	}

	public void InitDilaogObject()
	{
	}

	/// <summary>
	/// Entry point from outside. The int is cast to TerritoryType and stored before the request,
	/// because the reply handler and all later requests use the stored value.
	/// </summary>
	public void OpenGuildWarFareDialog(int territoryindex)
	{
		m_currentTerritoryIndex = (TerritoryType)territoryindex;
		Engine.Instance.GuildManager.SendGuildWarfareInfoRequestPacket(m_currentTerritoryIndex, ReceiveGuildWarfareInfoConfirmPacket);
	}

	public void SendWeeklyRewardConfirmPacket()
	{
		ServerLibrary.Packets.GuildWarfare.WarfareWeeklyRewardRequestPacket warfareWeeklyRewardRequestPacket = new ServerLibrary.Packets.GuildWarfare.WarfareWeeklyRewardRequestPacket();
		warfareWeeklyRewardRequestPacket.TerritoryID = (int)m_currentTerritoryIndex;
		// The three strings are the messages for connection failure, no response and failure; the
		// Go call below sends the reply to ReceiveWeeklyRewardConfirmPacket.
		PacketBoomerangForGameServer<ServerLibrary.Packets.GuildWarfare.WarfareWeeklyRewardRequestPacket, ServerLibrary.Packets.GuildWarfare.WarfareWeeklyRewardConfirmPacket> boomerang = new PacketBoomerangForGameServer<ServerLibrary.Packets.GuildWarfare.WarfareWeeklyRewardRequestPacket, ServerLibrary.Packets.GuildWarfare.WarfareWeeklyRewardConfirmPacket>(warfareWeeklyRewardRequestPacket, UIStringDatas.GetStringData(UIStringDatas.StringData.ServerConnectingFailed, new object[0]), UIStringDatas.GetStringData(UIStringDatas.StringData.ServerNotResponse, new object[0]), UIStringDatas.GetStringData(UIStringDatas.StringData.Failed, new object[0]));
		StartCoroutine(boomerang.Go(Engine.Instance.UIContainer, ReceiveWeeklyRewardConfirmPacket, true, null, false));
	}

	/// <summary>
	/// If the request fails, the dialog fades out and never becomes visible.
	/// </summary>
	public void ReceiveGuildWarfareInfoConfirmPacket(bool succeeded, ServerLibrary.Packets.GuildWarfare.GuildWarfareInfoRequestPacket sent, ServerLibrary.Packets.GuildWarfare.GuildWarfareInfoConfirmPacket received)
	{
		if (!succeeded)
		{
			fadeOutEffect(0f);
			return;
		}
		// The territory's applicants are stored whichever guild the reply is for.
		m_applicationInfos = received.ApplicationInfos;
		// Process type, weekly reward flag, ranking, applicant count, ticket count and player cap
		// are updated only when the reply is for the player's own guild; otherwise the earlier
		// values stay.
		if (Engine.Instance.GuildManager.myGuildInfo.GuildID == received.GuildInfo.GuildID)
		{
			m_warfareProcessType = received.WarfareProcessType;
			m_isWeekReward = received.IsWeekReward;
			Engine.Instance.GuildManager.SetGuildWarfareRankingInfo(received.GuildInfo);
			Engine.Instance.GuildManager.TotalWarfareGuildRankingCount = received.ApplicationGuildCount;
			Engine.Instance.TicketManager.Set(ServerLibrary.Packets.UserTicketType.GUILD_WARFARE, received.TicketCount);
			Engine.Instance.GuildManager.MaxPlayUserCount = received.MaxPlayUserCount;
		}
		OnReceiveGuildWarFareInfo((int)m_currentTerritoryIndex);
	}

    /// <summary>
    /// The server sends new totals, not amounts gained. Each gain is the new total minus the local
    /// total, for example local gold 1000 and packet gold 1500 gives a 500-gold notice. Only
    /// positive gains are queued, and mail counts as one entry holding the number of mails.
    /// </summary>
    public void ReceiveWeeklyRewardConfirmPacket(ServerLibrary.Packets.GuildWarfare.WarfareWeeklyRewardConfirmPacket packet)
    {
		if (!packet.IsSuccess)
		{
			return;
		}
		m_rewardElements.Clear();
		// The differences must be worked out before the next lines overwrite the local totals;
		// after that every difference would be zero.
		ServerLibrary.Packets.Gem gemGain = packet.Gem - Engine.Instance.InventoryManager.CurrentGem;
		ServerLibrary.Packets.Gold goldGain = packet.Gold - Engine.Instance.InventoryManager.CurrentGold;
		int honorGain = packet.HonorPoint - Engine.Instance.InventoryManager.CurrentHonor;
		Engine.Instance.InventoryManager.CurrentGem = packet.Gem;
		Engine.Instance.InventoryManager.CurrentGold = packet.Gold;
		Engine.Instance.InventoryManager.CurrentHonor = packet.HonorPoint;
		if (gemGain.RawValue > 0L)
		{
            RewardInfo gemReward = new RewardInfo(RewardType.Gem, gemGain.m_value);
			m_rewardElements.Enqueue(gemReward);
		}
		if (goldGain.RawValue > 0L)
		{
            RewardInfo goldReward = new RewardInfo(RewardType.Gold, goldGain.m_value);
			m_rewardElements.Enqueue(goldReward);
		}
		if (honorGain > 0)
		{
            RewardInfo honorReward = new RewardInfo(RewardType.Honor, honorGain);
			m_rewardElements.Enqueue(honorReward);
		}
		if (packet.MailBoxInfos.Length > 0)
		{
            RewardInfo mailReward = new RewardInfo(RewardType.RewardMailBox, packet.MailBoxInfos.Length);
			// The mailbox is refreshed with the new mails before the mail notice is queued.
			Engine.Instance.MailBoxManager.Refresh(packet.MailBoxInfos);
			m_rewardElements.Enqueue(mailReward);
		}
		// Clearing the flag swaps the receive button back to the view button, so the claim can't
		// be sent twice from this screen.
		m_isWeekReward = false;
		SetWeeklyRewardButton();
		ShowReward();
	}

	public void RefreshGuildWarFareDilaog()
	{
	}

	/// <summary>
	/// Activating the object runs OnEnable at once, so the timer's first check uses the fields as
	/// they were. SetGuildWarFare then refreshes them and runs the check again.
	/// </summary>
	public void OnReceiveGuildWarFareInfo(int territoryindex)
	{
		Engine.Instance.UIContainer.DisableDimmer();
		base.gameObject.SetActive(true);
		SetGuildWarFare(territoryindex);
	}

	/// <summary>
	/// SetTerritoryInfo must run first: it loads m_territoryTableInfo and m_requireLevel, which
	/// SetStageBless and SetConfirmButtonTimeCheck use.
	/// </summary>
	private void SetGuildWarFare(int territoryindex)
	{
		SetTerritoryInfo(territoryindex);
		SetWarFareTicketInfo();
		SetGuildRanking();
		SetMyGuildInfo();
		SetStageBless();
		SetSkilToggle();
		SetConfirmButtonTimeCheck();
		SetWeeklyRewardButton();
	}

	private void SetTerritoryInfo(int index)
	{
		// The level required for entry comes from the map row of this territory, not from the
		// territory row.
		m_territoryTableInfo = GuildTerritoryTable.Get(index);
		m_territoryTitleLabel.text = UIStringDatas.GetString(UIStringDatas.StringData.GuildWarFareTopRank, new object[1]
		{
			m_territoryTableInfo.m_name
		});
		MapTable.MapInfo mapInfo = MapTable.Get(m_territoryTableInfo.m_mapID);
		m_requireLevel = mapInfo.RequireLevel;
	}

	/// <summary>
	/// A RankScore of zero or less counts as unranked. The rank label then shows "-" and the other
	/// three show the no-rank text. For example, RankScore 120 with Ranking 3 shows rank 3 in both
	/// rank labels.
	/// </summary>
	private void SetMyGuildInfo()
	{
		ServerLibrary.Packets.Guild.WarFareApplicationGuildInfo guildWarfareRankingInfo = Engine.Instance.GuildManager.GetGuildWarfareRankingInfo();
		string noRankText = UIStringDatas.GetString(UIStringDatas.StringData.NoRankMine, new object[0]);
		m_myGuildWarFareRankLabel.text = ((guildWarfareRankingInfo.RankScore <= 0) ? "-" : UIStringDatas.GetString(UIStringDatas.StringData.GuildRankListTxt, new object[1]
		{
			guildWarfareRankingInfo.Ranking
		}));
		m_myGuildWarFareRecordLabel.text = ((guildWarfareRankingInfo.RankScore <= 0) ? noRankText : UIStringDatas.GetString(UIStringDatas.StringData.GuildWarFareRecordValue, new object[3]
		{
			guildWarfareRankingInfo.WinCount,
			guildWarfareRankingInfo.DrawCount,
			guildWarfareRankingInfo.LoseCount
		}));
		m_myGuildWarFareScoreLabel.text = ((guildWarfareRankingInfo.RankScore <= 0) ? noRankText : UIStringDatas.GetString(UIStringDatas.StringData.GuildScoreTxt, new object[1]
		{
			guildWarfareRankingInfo.RankScore
		}));
		m_myGuildWarFareRankingLabel.text = ((guildWarfareRankingInfo.RankScore <= 0) ? noRankText : UIStringDatas.GetString(UIStringDatas.StringData.GuildRankListTxt, new object[1]
		{
			guildWarfareRankingInfo.Ranking
		}));
	}

	private void SetWarFareTicketInfo()
	{
		// The top bar shows the current ticket count against the maximum from the formula table.
		int userTicketCount = Engine.Instance.TicketManager.GetUserTicketCount(ServerLibrary.Packets.UserTicketType.GUILD_WARFARE);
		int maxTicketCount = FormulaTable.Get(FormulaDataTitle.Max_Guild_Warfare_Ticket_Count).Value;
		m_topGoodsBar.ShowDailyMissionCount(userTicketCount, maxTicketCount, false);
	}

	private void SetGuildRanking()
	{
		SetScroll();
	}

	private void SetScroll()
	{
		List<ServerLibrary.Packets.Guild.WarFareApplicationGuildInfo> list = new List<ServerLibrary.Packets.Guild.WarFareApplicationGuildInfo>();
		int count = m_applicationInfos.Length;
		// The "no list" label shows only when nobody has applied.
		if (count > 0)
		{
			m_noListLabel.gameObject.SetActive(false);
		}
		else
		{
			m_noListLabel.gameObject.SetActive(true);
		}
		for (int i = 0; i < m_applicationInfos.Length; i++)
		{
			list.Add(m_applicationInfos[i]);
		}
        m_guildRankingScrollViewWrap.SetDatas<ServerLibrary.Packets.Guild.WarFareApplicationGuildInfo>(list, false);
    }

	private void SetStageBless()
	{
		MapTable.MapInfo mapInfo = MapTable.Get(m_territoryTableInfo.m_mapID);
		// The bless key is built from the war combat type and the map's bless condition.
		Assets.Script.Engine.Option.StageBlessKey key = new Assets.Script.Engine.Option.StageBlessKey(CombatType.GuildWarFare, mapInfo.BlessCondition);
		// forceDisableAll is cleared before Setup runs.
		m_stageBlessSelector.forceDisableAll = false;
		m_stageBlessSelector.Setup(key, null, false);
	}

	private void SetSkilToggle()
	{
		m_warFareSkillNoticeLabel.text = UIStringDatas.GetString(UIStringDatas.StringData.GuildWarFareSkillGuide, new object[0]);
		if (Engine.Instance.GuildManager.GetGuildWarFareSkillInfos(out m_warfareSkillInfos) > 0)
		{
			// Toggle i gets skill i's type, level and icon, so the toggle array must be at least
			// as long as the skill list.
			for (int i = 0; i < m_warfareSkillInfos.Count; i++)
			{
				GuildWarFareSkillInfo guildWarFareSkillInfo = GuildWarFareSkillTable.Get(m_warfareSkillInfos[i].WarfareSkillType);
				m_warFareSkillToggle[i].GetComponent<WarfareSkillToggle>().SetData(m_warfareSkillInfos[i].WarfareSkillType, m_warfareSkillInfos[i].Level, guildWarFareSkillInfo.m_iconURL);
			}
		}
	}

	/// <summary>
	/// Runs through the engine's level-load callback.
	/// </summary>
	private void StartConfirmButtonTicketAni()
	{
		m_confirmButtonEffect.SetActive(true);
		m_confirmButtonEffectLabel.text = m_confirmTicketCount.ToString();
	}

	/// <summary>
	/// Disabled when the window is closed. ENTER_IMPOSSIBLE, or ENTER_POSSIBLE below the required
	/// level, hides the countdown and moves the disabled button onto the confirm button's spot.
	/// ENTER_POSSIBLE at or above the level shows confirm, enabled only with at least one ticket.
	/// For example: required level 40, player level 35, so the disabled button is shown.
	/// </summary>
	private void SetConfirmButton(bool isActive)
	{
		bool showConfirm = true;
		if (isActive)
		{
			if (m_warfareProcessType == ServerLibrary.Packets.Guild.ProcessType.ENTER_IMPOSSIBLE)
			{
				showConfirm = false;
				m_disableTimeTitleLabel.gameObject.SetActive(false);
				m_disableTimeLabel.gameObject.SetActive(false);
				m_disableButton.transform.localPosition = m_confirmButton.transform.localPosition;
			}
			else if (m_warfareProcessType == ServerLibrary.Packets.Guild.ProcessType.ENTER_POSSIBLE)
			{
				if (m_requireLevel > Engine.Instance.PlayerInfo.Level.RawValue)
				{
					showConfirm = false;
					m_disableTimeTitleLabel.gameObject.SetActive(false);
					m_disableTimeLabel.gameObject.SetActive(false);
					m_disableButton.transform.localPosition = m_confirmButton.transform.localPosition;
				}
				else
				{
					showConfirm = true;
					if (Engine.Instance.TicketManager.GetUserTicketCount(ServerLibrary.Packets.UserTicketType.GUILD_WARFARE) > 0)
					{
						m_confirmButton.isEnabled = true;
					}
					else
					{
						m_confirmButton.isEnabled = false;
					}
				}
			}
			else
			{
				// Any other process type also shows the disabled button, and the countdown labels
				// keep whatever state they had.
				showConfirm = false;
			}
		}
		else
		{
			showConfirm = false;
		}
		// Hidden on every check, so an effect shown by StartConfirmButtonTicketAni stays up only
		// until the next timer tick.
		m_confirmButtonEffect.SetActive(false);
		// With the notify setting off, the confirm button is shown whatever the checks above
		// decided.
		if (!Engine.Instance.DataManager.GetTimeCheckNotify())
		{
			showConfirm = true;
		}
		m_confirmTicketLabel.text = "x" + m_confirmTicketCount;
		m_confirmButton.gameObject.SetActive(showConfirm);
		m_disableButton.gameObject.SetActive(!showConfirm);
	}

	private void SetWeeklyRewardButton()
	{
		// Exactly one of the two buttons is active at a time.
		m_weeklyRewardViewButton.gameObject.SetActive(!m_isWeekReward);
		m_weeklyRewardReceiveButton.gameObject.SetActive(m_isWeekReward);
	}

	private void SetConfirmButtonTimeCheck()
	{
		DateTime outTargetTime;
		// outTargetTime is only read when the battle window is closed.
		bool isAvailable = Engine.Instance.GuildManager.IsAvailableBattleTime(out outTargetTime, CombatType.GuildWarFare, GuildMethod.Battle);
		if (!isAvailable)
		{
			DateTime gameTimeSince = Util.GetGameTimeSince();
			TimeSpan timeSpan = outTargetTime - gameTimeSince;
			// One minute is added so that part of a minute counts as a full minute: 1h 29m 30s
			// left becomes 1h 30m 30s and shows as 1 hour 30 minutes.
			timeSpan += new TimeSpan(0, 0, 60);
			// Waits of a day or more use the day, hour and minute format, for example 1 day 2
			// hours 5 minutes; shorter waits show hours and minutes only.
			if (timeSpan.Days > 0)
			{
				m_disableTimeLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.StandByTimeDayHourSec, new object[3]
				{
					timeSpan.Days,
					timeSpan.Hours,
					timeSpan.Minutes
				});
			}
			else
			{
				m_disableTimeLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.GuildBattleTime, new object[2]
				{
					timeSpan.Hours,
					timeSpan.Minutes
				});
			}
		}
		SetConfirmButton(isAvailable);
	}

	/// <summary>
	/// Runs until OnDisable stops it, checking once per second.
	/// </summary>
	private IEnumerator OnGuildWarFareTimeCheck()
	{
		while (true)
		{
			SetConfirmButtonTimeCheck();
			yield return new WaitForSeconds(1f);
		}
	}

	private void OnConfirmButton()
	{
		MapTable.MapInfo mapInfo = MapTable.Get(m_territoryTableInfo.m_mapID);
		int userTicketCount = Engine.Instance.TicketManager.GetUserTicketCount(ServerLibrary.Packets.UserTicketType.GUILD_WARFARE);
		// The ticket count is checked again here because the button can be shown while disabled.
		// StartWarfareStage is given to BlockScreen as a callback and is not called directly.
		if (userTicketCount > 0)
		{
			IgnoreESCEvent = true;
			Engine.Instance.UIContainer.BlockScreen(false, 0.8f, null, StartWarfareStage, null);
		}
	}

	/// <summary>
	/// Tells the player why entry is blocked. Under ENTER_IMPOSSIBLE, a registered territory ID
	/// below 1 or different from this one gives the no-entry notice, for example registered 2 while
	/// viewing 3. A match gives the not-start-time notice. In other cases, only a level below the
	/// requirement gives a notice.
	/// </summary>
	private void OnDisableButton()
	{
		if (m_warfareProcessType == ServerLibrary.Packets.Guild.ProcessType.ENTER_IMPOSSIBLE)
		{
			if (Engine.Instance.GuildManager.GetRegistTerritoryId() < 1 || Engine.Instance.GuildManager.GetRegistTerritoryId() != (int)m_currentTerritoryIndex)
			{
				Engine.Instance.UIContainer.CreateNoticeDialog(0, UIStringDatas.GetStringData(UIStringDatas.StringData.Notice, new object[0]), UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm, new object[0]), UIStringDatas.GetStringData(UIStringDatas.StringData.WarFareNoEntry, new object[0]), null, -1f, string.Empty, false, false, false);
			}
			else
			{
				Engine.Instance.UIContainer.CreateNoticeDialog(0, UIStringDatas.GetStringData(UIStringDatas.StringData.Notice, new object[0]), UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm, new object[0]), UIStringDatas.GetStringData(UIStringDatas.StringData.WarFareNoStartTime, new object[0]), null, -1f, string.Empty, false, false, false);
			}
		}
		else if (m_requireLevel > Engine.Instance.PlayerInfo.Level.RawValue)
		{
			Engine.Instance.UIContainer.CreateNoticeDialog(0, UIStringDatas.GetStringData(UIStringDatas.StringData.Notice, new object[0]), UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm, new object[0]), UIStringDatas.GetStringData(UIStringDatas.StringData.NotEnoughLevel, new object[0]), null, -1f, string.Empty, false, false, false);
		}
	}

	private void StartWarfareStage()
	{
		SelectDungeonAction selectDungeonAction = Engine.Instance.ContentsLogicManager.Get<SelectDungeonAction>();
		ServerLibrary.Packets.MapID mapID = new ServerLibrary.Packets.MapID(m_territoryTableInfo.m_mapID.RawValue);
        // Three slots, each None at level 1. The selected skills fill them in the order picked,
        // for example one skill at level 4 gives types [skill, None, None] and levels [4, 1, 1].
        ServerLibrary.Packets.Guild.WarfareSkillType[] skillTypes = new ServerLibrary.Packets.Guild.WarfareSkillType[3]
        {
            ServerLibrary.Packets.Guild.WarfareSkillType.None,
            ServerLibrary.Packets.Guild.WarfareSkillType.None,
            ServerLibrary.Packets.Guild.WarfareSkillType.None
        };
		int[] skillLevels = new int[3]
		{
			1,
			1,
			1
		};
		for (int i = 0; i < m_selectSkillIndex.Count; i++)
		{
			skillTypes[i] = m_selectSkillIndex[i];
			skillLevels[i] = Engine.Instance.GuildManager.GetGuildWarFareSkillInfo(m_selectSkillIndex[i]).Level;
		}
		Engine.Instance.SetGuildWarFareSelectSkillID(skillTypes[0], skillLevels[0], skillTypes[1], skillLevels[1], skillTypes[2], skillLevels[2]);
		// The room start takes the map, the ticket type and the selection state of bless slots 0
		// to 3.
		selectDungeonAction.CreateGuildRoomStartEvent(mapID, m_ticketType, m_stageBlessSelector.IsSelected(0), m_stageBlessSelector.IsSelected(1), m_stageBlessSelector.IsSelected(2), m_stageBlessSelector.IsSelected(3));
	}

	/// <summary>
	/// Each notice's DestroyComplete calls this again, so the notices appear one after another and
	/// the chain stops when the queue is empty. For example, gold then honor gives the gold notice
	/// first.
	/// </summary>
	private void ShowReward()
	{
		if (m_rewardElements.Count == 0)
		{
			return;
		}
		RewardInfo entry = m_rewardElements.Dequeue();
		UIContainer container = Engine.Instance.UIContainer;
		NoticeWindow noticeWindow = container.CreateRewardNotice(entry, null);
		noticeWindow.DestroyComplete += new Action(ShowReward);
	}

	private void OnWeeklyRewardView()
	{
		Engine.Instance.UIContainer.CreateRewardsListDialog(CombatType.GuildWarFare);
	}

	private void OnWeeklyReward()
	{
		SendWeeklyRewardConfirmPacket();
	}

	/// <summary>
	/// Each wrap item gets an applicant entry, and clicking a row opens OnShowGuild for that guild.
	/// </summary>
	public void OnGuildWarFareRankingRenderer(GameObject go, int wrapIndex, int realIndex, object data)
	{
		GuildWarfareRankingRenderer rankingRenderer = go.GetComponent<GuildWarfareRankingRenderer>();
		ServerLibrary.Packets.Guild.WarFareApplicationGuildInfo guildInfo = (ServerLibrary.Packets.Guild.WarFareApplicationGuildInfo)data;
		rankingRenderer.SetData(guildInfo, OnShowGuild);
	}

	/// <summary>
	/// The toggle's value is already its new state. Turning a fourth one on flips it back and shows
	/// the guide. Turning one off removes it: with one left it shows the guide, otherwise it shows
	/// the latest remaining pick, for example [A, B, C] without C shows B's description.
	/// </summary>
	public void OnToggleClick(GameObject target)
	{
		ServerLibrary.Packets.Guild.WarfareSkillType type = target.GetComponent<WarfareSkillToggle>().m_type;
		if (target.GetComponent<UIToggle>().value)
		{
			if (m_selectSkillIndex.Count >= 3)
			{
				UIToggle toggle = target.GetComponent<UIToggle>();
				toggle.value = !toggle.value;
				m_warFareSkillNoticeLabel.text = UIStringDatas.GetString(UIStringDatas.StringData.GuildWarFareSkillGuide, new object[0]);
			}
			else
			{
				GuildWarFareSkillInfo guildWarFareSkillInfo = GuildWarFareSkillTable.Get(type);
				m_warFareSkillNoticeLabel.text = guildWarFareSkillInfo.m_desc;
				m_selectSkillIndex.Add(type);
			}
			return;
		}
		if (m_selectSkillIndex.Count < 1)
		{
			m_warFareSkillNoticeLabel.text = UIStringDatas.GetString(UIStringDatas.StringData.GuildWarFareSkillGuide, new object[0]);
		}
		else if (m_selectSkillIndex.Count == 1)
		{
			m_selectSkillIndex.Remove(type);
			m_warFareSkillNoticeLabel.text = UIStringDatas.GetString(UIStringDatas.StringData.GuildWarFareSkillGuide, new object[0]);
		}
		else
		{
			m_selectSkillIndex.Remove(type);
			GuildWarFareSkillInfo guildWarFareSkillInfo = GuildWarFareSkillTable.Get(m_selectSkillIndex[m_selectSkillIndex.Count - 1]);
			m_warFareSkillNoticeLabel.text = guildWarFareSkillInfo.m_desc;
		}
	}

	public void OnButtonClick(GameObject target)
	{
		if (target == m_confirmButton.gameObject)
		{
			OnConfirmButton();
		}
		else if (target == m_disableButton.gameObject)
		{
			OnDisableButton();
		}
		else if (target == m_warFareSkillViewButton.gameObject)
		{
			// A callback naming this dialog and territory is queued on the guild manager before
			// the guild info dialog opens.
			GuildMainDialog.UICallBack callBack;
			callBack = new GuildMainDialog.UICallBack();
			callBack.m_type = UIBundleType.GuildWarfareDialog;
			callBack.m_value = (int)m_currentTerritoryIndex;
			Engine.Instance.GuildManager.m_uiCallBack.Clear();
			Engine.Instance.GuildManager.m_uiCallBack.Enqueue(callBack);
			Engine.Instance.UIContainer.CreateGuildInfoDialog(Engine.Instance.GuildManager.myGuildInfo.GuildID, 1, false, m_dialogDisposeEvent);
			// Cleared before Dispose so the event handed to the guild info dialog is not also
			// fired here.
			m_dialogDisposeEvent = null;
			Dispose();
		}
	}

	public void OnWeeklyRewardButtonClick(GameObject target)
	{
		if (target == m_weeklyRewardViewButton.gameObject)
		{
			OnWeeklyRewardView();
		}
		else if (target == m_weeklyRewardReceiveButton.gameObject)
		{
			OnWeeklyReward();
		}
	}

	/// <summary>
	/// Opens the guild war help page only when the target is the help button.
	/// </summary>
	public void OnHelpButtonClick(GameObject target)
	{
		if (target == m_helpButton.gameObject)
		{
			Engine.Instance.UIContainer.CreateHelpDialog(HelpType.Help_GuildWarFare, SubHelpType.Help_GuildWarFare_1, null, true);
		}
	}

	public void OnExitButtonClick()
	{
		Dispose();
	}

    /// <summary>
    /// Opens the chosen guild's popup and marks this dialog, with the current territory, as the one
    /// that opened it.
    /// </summary>
    public void OnShowGuild(ServerLibrary.Packets.GuildID guildId)
    {
        Engine.Instance.UIContainer.CreateGuildInfoPopupDialog(guildId, Engine.Instance.GuildManager.myGuildInfo.GuildID, 0, false, DialogOpener.DialogOpenerType.GuildWarFareDialog, (int)m_currentTerritoryIndex);
    }

	/// <summary>
	/// Does nothing unless a shop handler was assigned.
	/// </summary>
	public void OnGoShop(int index)
	{
		if (m_showShopDialog != null)
		{
			m_showShopDialog(index);
		}
	}
}
