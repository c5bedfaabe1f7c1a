/*
 * Popup that shows the rest time the player has built up and lets them claim it as experience for
 * free, or at a gold or gem cost. Update refreshes the progress bar every frame; once a second it
 * also refreshes the labels, the computed reward and the button states. A button click records the
 * reward type and opens a confirmation or cost dialog. Confirming sends a request, and a
 * successful reply updates the engine's currencies, level and rest time, shows the reward and
 * closes the popup. At max level, only the free claim is offered, it requires full rest time, and
 * the reward is a fixed amount of gold instead of experience.
 */
using System;
using Assets.Script.Engine;
using ServerLibrary.Packets;
using UnityEngine;
using Assets.Script.Common;

public class RestPopUp : DialogComponent
{
	public const int EXTEND_MULTI_GOLD = 2;

	public const int EXTEND_MULTI_GEM = 4;

	/// <summary>
	/// Minimum rest time in seconds before a reward can be claimed below max level.
	/// </summary>
	private const int m_restRewardPossibleTime = 60;

	public UILabel m_titleLabel;

	public UILabel m_infoLabel;

	public UILabel m_nowTimeLabel;

	public UILabel m_receiveExpValueLabel;

	public UILabel m_receiveExpGoldInfoLabel;

	public UILabel m_receiveExpGemInfoValueLabel;

	public UIProgressBar m_progressBar;

	public UIButton m_normalRecieve;

	public UIButton m_goldRecieve;

	public UIButton m_gemRecieve;

	public UIButton m_exitButton;

	public UIButton m_questionButton;

	public UILabel m_normalRecieveButtonLabel;

	public UILabel m_goldRecieveButtonLabel;

	public UILabel m_gemRecieveButtonLabel;

	[SerializeField]
	private UILabel m_maxLevelNoticeLabel;

	[SerializeField]
	private GameObject m_goldReceiveContainer;

	[SerializeField]
	private GameObject m_gemReceiveContainer;

	public LevelUpDirection m_levelUpDirection;

	public Action PopUpClose;

	private int m_restTime;

	private int m_restMinute;

	private RestRewardType m_recieveType;

	private int m_playerMaxLevel;

	/// <summary>
	/// Starts at 1 so the first Update refreshes the labels at once instead of after a second.
	/// </summary>
	private float m_flowTime = 1f;

	private bool m_isMaxLevel;

	private int m_updateExp;

	private RewardInfo m_rewardElement;

	private long _needCost;

	protected override void Awake()
	{
		m_playerMaxLevel = FormulaTable.Get(FormulaDataTitle.Max_Class_Level).Value;
	}

	protected override void Start()
	{
		base.Start();
		m_titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.RestExp);
		m_infoLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.RestInformation);
		m_maxLevelNoticeLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.RestExpMaxLevelInfo);
		m_normalRecieveButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.RestPopupReceiveFreeCharge);
	}

	private void Update()
	{
		m_progressBar.value = Engine.Instance.RestManager.GetRestPercent;
		if (m_flowTime >= 1f)
		{
			m_isMaxLevel = (Engine.Instance.Player.Stat.Level.RawValue >= m_playerMaxLevel);
			m_flowTime = 0f;
			m_restTime = Engine.Instance.RestManager.RestTime;
			m_nowTimeLabel.text = UIUnitConverter.SecondsToHourAndMinuts(m_restTime);
			CreatureInfo playerInfo = Engine.Instance.PlayerInfo;
			LevelTable.Stat stat;
			LevelTable.TryGetStat(playerInfo.ClassID, playerInfo.Level, out stat);
			m_goldReceiveContainer.SetActive(!m_isMaxLevel);
			m_gemReceiveContainer.SetActive(!m_isMaxLevel);
			m_maxLevelNoticeLabel.gameObject.SetActive(m_isMaxLevel);
			if (!m_isMaxLevel)
			{
				int restExp = SumReceiveExp();
				m_updateExp = restExp;
				// Shows the reward as a fraction of the next level's requirement: 150 exp against
				// 1000 appears as 15% in "P" format.
				string restExpPercent = string.Format(" ({0})", ((float)restExp / (float)stat.NextLevelExp.RawValue).ToString("P"));
				m_receiveExpValueLabel.text = "XP " + restExp + restExpPercent;
				string stringData = UIStringDatas.GetStringData(UIStringDatas.StringData.RestPopUpExpExtraValue);
				// Both paid labels reuse one format string, filled with the boosted exp and its
				// multiplier (×2 for gold, ×4 for gem).
				m_receiveExpGoldInfoLabel.text = string.Format(stringData, restExp * EXTEND_MULTI_GOLD, EXTEND_MULTI_GOLD);
				m_receiveExpGemInfoValueLabel.text = string.Format(stringData, restExp * EXTEND_MULTI_GEM, EXTEND_MULTI_GEM);
			}
			else
			{
				m_normalRecieve.isEnabled = Engine.Instance.RestManager.RestTimeFull;
				m_receiveExpValueLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.RestPopUpMaxLevel);
			}
			ButtonStateUpdate();
		}
		// Unscaled time keeps the once-a-second refresh going even when the game's time scale
		// changes.
		m_flowTime += Engine.Instance.UnscaledDeltaTime;
	}

	private void ButtonStateUpdate()
	{
		// At max level, claiming needs full rest time; otherwise 60 seconds of rest unlocks all
		// three buttons.
		bool canReceive = m_isMaxLevel ? Engine.Instance.RestManager.RestTimeFull : (m_restTime >= m_restRewardPossibleTime);
		m_normalRecieve.isEnabled = canReceive;
		if (!m_isMaxLevel)
		{
			m_goldRecieve.isEnabled = canReceive;
			m_gemRecieve.isEnabled = canReceive;
		}
	}

	/// <summary>
	/// Also writes the gold and gem cost labels, so the button prices follow each refresh of the
	/// experience reward.
	/// </summary>
	private int SumReceiveExp()
	{
		CreatureInfo playerInfo = Engine.Instance.PlayerInfo;
		LevelTable.Stat stat;
		// The integer division truncates before CeilToInt sees the value, so 150 seconds gives 2
		// minutes; this same minute count is later sent to the server.
		m_restMinute = Mathf.CeilToInt(m_restTime / 60);
		LevelTable.TryGetStat(playerInfo.ClassID, playerInfo.Level, out stat);
		// For example, 2 minutes at 10 rest exp per minute gives 20.
		int result = (int)Math.Ceiling((float)stat.RestExp * (float)m_restMinute);
		m_goldRecieveButtonLabel.text = Math.Ceiling((float)stat.RestGold * (float)m_restMinute).ToString("##,##0");
		m_gemRecieveButtonLabel.text = Math.Ceiling((float)stat.RestCash * (float)m_restMinute).ToString("##,##0");
		return result;
	}

	public void ButtonClick(GameObject target)
	{
		// Any target other than the gem or gold button counts as a free claim.
		if (target == m_gemRecieve.gameObject)
		{
			m_recieveType = RestRewardType.REST_REWARD_TYPE_GEM;
		}
		else if (target == m_goldRecieve.gameObject)
		{
			m_recieveType = RestRewardType.REST_REWARD_TYPE_GOLD;
		}
		else
		{
			m_recieveType = RestRewardType.REST_REWARD_TYPE_NORMAL;
		}
		RestRewardNoticeDialog();
	}

	public void OnExitButtonClick()
	{
		fadeOutEffect(0f);
	}

	public void QuestionButtonClick()
	{
		HelpType helpType = HelpType.Help_RestEXP;
		SubHelpType subHelpType = SubHelpType.None;
		Engine.Instance.UIContainer.CreateHelpDialog(helpType, subHelpType, null, true);
	}

	private void RestRewardNoticeDialog()
	{
		LevelTable.Stat stat;
		bool stat2 = LevelTable.TryGetStat(Engine.Instance.Player.LevelTableID, Engine.Instance.Player.Stat.Level, out stat);
		int num = m_restTime / 60;
		// Reset so a failed level lookup or a free claim leaves no cost from an earlier click.
		_needCost = -1L;
		if (!stat2)
		{
			// If no level stat is found, no dialog opens and the click does nothing.
			return;
		}
		if (m_recieveType == RestRewardType.REST_REWARD_TYPE_NORMAL)
		{
			if (m_isMaxLevel)
			{
				int value = FormulaTable.Get(FormulaDataTitle.RestRewardGoldForMaxLevel).Value;
				Engine.Instance.UIContainer.CreateDialog(0, UIStringDatas.GetStringData(UIStringDatas.StringData.Notice), UIStringDatas.GetStringData(UIStringDatas.StringData.Receive), UIStringDatas.GetStringData(UIStringDatas.StringData.RestExpMaxLevelRewardGold, value.ToString("##,##0")), SendPacketForMaxLevel);
			}
			else
			{
				Engine.Instance.UIContainer.CreateDialog(0, UIStringDatas.GetStringData(UIStringDatas.StringData.Notice), UIStringDatas.GetStringData(UIStringDatas.StringData.Receive), UIStringDatas.GetStringData(UIStringDatas.StringData.RestRewardReceive), SendPacket);
			}
		}
		else if (m_recieveType == RestRewardType.REST_REWARD_TYPE_GOLD)
		{
			// Uses the same formula as the gold cost label: whole minutes of rest times the
			// level's gold rate, rounded up.
			_needCost = (long)Math.Ceiling(((float)stat.RestGold * (float)num));
			Engine.Instance.UIContainer.CreateGoodsDialog(m_updateExp, Util.GetCurrencyFormat(_needCost), PurchaseType.Gold, CheckEnoughGoods, null);
		}
		else if (m_recieveType == RestRewardType.REST_REWARD_TYPE_GEM)
		{
			_needCost = (long)Math.Ceiling(((float)stat.RestCash * (float)num));
			Engine.Instance.UIContainer.CreateGoodsDialog(m_updateExp, Util.GetCurrencyFormat(_needCost), PurchaseType.Gem, CheckEnoughGoods, null);
		}
	}

	private void CheckEnoughGoods()
	{
		// Runs as the cost dialog's confirm callback; the request is sent only if the player holds
		// at least _needCost of the chosen currency.
		switch (m_recieveType)
		{
		case RestRewardType.REST_REWARD_TYPE_GOLD:
			if (_needCost > Engine.Instance.InventoryManager.CurrentGold.RawValue)
			{
				Engine.Instance.UIContainer.CreateNotEnoughGoodsDialog(0, PurchaseType.Gold, (int)_needCost, null, null);
				return;
			}
			break;
		case RestRewardType.REST_REWARD_TYPE_GEM:
			if (_needCost > Engine.Instance.InventoryManager.CurrentGem.RawValue)
			{
				Engine.Instance.UIContainer.CreateNotEnoughGoodsDialog(0, PurchaseType.Gem, (int)_needCost, null, null);
				return;
			}
			break;
		default:
			// Only the gold and gem types reach this callback; any other type returns without
			// sending.
			return;
		}
		SendPacket();
	}

	private void SendPacket()
	{
		RestRewardRequestPacket restRewardRequestPacket = new RestRewardRequestPacket();
		restRewardRequestPacket.Type = m_recieveType;
		// m_restMinute comes from the last once-a-second refresh, not from the moment of the
		// click.
		restRewardRequestPacket.UsedRestMinutesForReward = m_restMinute;
		PacketBoomerangForGameServer<RestRewardRequestPacket, RestRewardConfirmPacket> packet = new PacketBoomerangForGameServer<RestRewardRequestPacket, RestRewardConfirmPacket>(restRewardRequestPacket);
		StartCoroutine(packet.Go(this, RestRewardRecieveConfirm));
	}

	private void SendPacketForMaxLevel()
	{
		RestRewardForMaxLevelRequestPacket restRewardForMaxLevelRequestPacket = new RestRewardForMaxLevelRequestPacket();
		PacketBoomerangForGameServer<RestRewardForMaxLevelRequestPacket, RestRewardForMaxLevelConfirmPacket> packet = new PacketBoomerangForGameServer<RestRewardForMaxLevelRequestPacket, RestRewardForMaxLevelConfirmPacket>(restRewardForMaxLevelRequestPacket);
		StartCoroutine(packet.Go(this, RestRewardForMaxLevelReceiveConfirm));
	}

	private void RestRewardForMaxLevelReceiveConfirm(RestRewardForMaxLevelConfirmPacket packet)
	{
		// Any nonzero result leaves all state unchanged and the popup stays open.
		if (packet.Result != 0)
		{
			return;
		}
		Engine.Instance.InventoryManager.CurrentGold = packet.Gold;
		Engine.Instance.RestManager.RestTime = 0;
		m_rewardElement = new RewardInfo(RewardType.Gold, packet.RewardGold.RawValue);
		ShowReward();
	}

	public void RestRewardRecieveConfirm(RestRewardConfirmPacket packet)
	{
		if (packet.Result != 0)
		{
			return;
		}
		Engine.Instance.InventoryManager.CurrentSP = packet.SkillPoint;
		Engine.Instance.InventoryManager.CurrentGold = packet.Gold;
		Engine.Instance.InventoryManager.CurrentGem = packet.Gem;
		UserTicketInfo userTicketInfo = new UserTicketInfo();
		userTicketInfo.UserTicketType = UserTicketType.PVE;
		userTicketInfo.TicketCount = packet.NormalTicketCount;
		userTicketInfo.RemainSec = packet.NormalTicketRemainSec;
		CreatureInfo playerInfo = Engine.Instance.PlayerInfo;
		// The old level and exp are stored before the new values are applied, so the level-up
		// check below and the level-up direction compare against the values from before the claim.
		Engine.Instance.PlayerOldLevel = playerInfo.Level;
		Engine.Instance.PlayerOldExp = playerInfo.Exp;
		Engine.Instance.SetCreatureLevelExp(packet.Level, packet.Exp);
		Engine.Instance.TicketManager.Set(userTicketInfo.UserTicketType, userTicketInfo);
		Engine.Instance.RestManager.RestTime = 0;
		// With an invalid exp in the reply, stats are not recomputed and no reward is shown, so
		// the popup stays open even though currencies and rest time were already updated.
		if (!(packet.Exp == Exp.Invalid))
		{
			// Captured before DecideLevelAndExp so the old and new combat stats can be compared.
			Engine.Instance.PlayerOldFinalDefenceValue = Engine.Instance.Player.Stat.FinalDefenceValue;
			Engine.Instance.PlayerOldFinalOffenceValue = Engine.Instance.Player.Stat.FinalOffenceValue;
			Engine.Instance.PlayerOldTotalMaxHpValue = Engine.Instance.Player.Stat.TotalMaxHp.Int;
			Engine.Instance.Player.Stat.DecideLevelAndExp(packet.Level, packet.Exp);
			if (Engine.Instance.PlayerOldLevel < packet.Level)
			{
				CreateNewLevelDialog(packet.Level.RawValue);
			}
			m_rewardElement = new RewardInfo(RewardType.RewardExp, packet.RewardExp.RawValue);
			ShowReward();
		}
	}

	private void ShowReward()
	{
		// The popup closes only once a reward has been built by one of the confirm handlers.
		if (m_rewardElement != null)
		{
			Engine.Instance.UIContainer.CreateRewardNotice(m_rewardElement, null);
			fadeOutEffect(0f);
		}
	}

	private void CreateNewLevelDialog(int newLevel)
	{
		LevelUpDirection levelUpDirection = UnityEngine.Object.Instantiate(m_levelUpDirection);
		// Parented to the popup's parent, so the level-up effect is not a child of this popup.
		levelUpDirection.transform.parent = base.transform.parent;
		levelUpDirection.transform.localScale = Vector3.one;
		levelUpDirection.transform.localPosition = new Vector3(0f, 0f, 0f);
		levelUpDirection.setLevelUp(newLevel);
		Engine.Instance.UIContainer.CreateLevelupNoticeDialog(newLevel, null, false);
	}
}
