/*
 * Builds a post-battle result panel whose contents depend on the engine's current combat type.
 * Awake and Start first set visibility and button labels from Engine.Instance.CombatType. A caller
 * then invokes one mode-specific Set* method (raid, elite raid, abyss, infinity, daily, league or
 * friendly battle, free-for-all, exploration or proof tower), which fills rows in m_pvpResultInfos
 * by index, resizes the background through ResetPosResizeResult and spawns reward slots under
 * itemGrid through RewardRendererInstantiator. The raid and elite raid paths also animate an
 * experience bar, and its completion callback can open a level-up dialog before the grade X item
 * dialog. Some setters read shared engine state, such as inventory gold and the player's old level
 * and experience, before writing new values into it, so the order of steps inside them matters.
 */
using System;
using System.Collections.Generic;
using Assets.Script.Engine;
using ServerLibrary.Packets;
using UnityEngine;
using Assets.Script.Common;

public class BattleResultArea : MonoBehaviour
{
	#region Editor

	/// <summary>
	/// Prefab cloned once for every reward slot shown in itemGrid.
	/// </summary>
	public InventoryEquipSlot m_equipSlotPrefeb;
	public UITextureLoaderFromAssetBundle m_gradeTextLoader;
	public UILabel m_gradeNameLabel;
	public UILabel m_levelNameLabel;
	public UILabel m_levelHasBeenUpLabel;
	public UILabel SuccessiveWinStampLabel;
	/// <summary>
	/// Awake keeps this bar visible only in elite raid, but both raid setters still read its
	/// UIProgressEx component.
	/// </summary>
	public UISlider m_expProgressBar;
	public UILabel m_expLabel;
	public UILabel m_LeagueExplainLabel;		// Arena, FreeForAll 
	public UISprite _expGuageEff;	// 경험치 끝 게이지 이펙트
	public LevelBackground m_levelBackground;
	/// <summary>
	/// Setters address these rows by fixed index, up to index 4 for the exploration gem row, so
	/// that path needs at least five entries.
	/// </summary>
	public PvpResultInfo[] m_pvpResultInfos;
	public UISprite m_resultInfoBg;

	/// <summary>
	/// Only index 0 is written, by SetProofTowerAllData, which uses it for the elapsed-time
	/// caption.
	/// </summary>
	public UILabel[] m_titleLabels;	// 타이틀 텍스트
	public UILabel[] m_dataLabels;	// 데이터 텍스트
	
	public GameObject m_successiveWinContainer;

	/// <summary>
	/// Index 0 is retry or floor select, index 1 is exit and index 2 is the proof tower next or
	/// previous floor button; m_buttonLabels uses the same indices.
	/// </summary>
	[SerializeField]
	private UIButton[] m_buttons;
	[SerializeField]
	private UILabel[] m_buttonLabels;

	/// <summary>
	/// Each setter that receives an OnExit action stores it here; this class only stores the
	/// delegate and never calls it.
	/// </summary>
	public Action OnExitDelegate = null;
	public UIGrid itemGrid = null;
	public UIGrid titleNameGrid = null;
	public UIButton m_explorationShopButton;	// shop button on exploration
	public UIButton m_pvpLeagueButton;	// request match button on league

	#endregion

	/// <summary>
	/// Set by the raid setters when the player's level rose above PlayerOldLevel;
	/// OnCompleteProgressAni reads it to decide whether the level-up dialog comes first.
	/// </summary>
	private bool m_isLevelup = false;
	/// <summary>
	/// Fetched in Start and used by MissionUpdateRecieve once the mission sync reply arrives.
	/// </summary>
	private SelectDungeonAction m_selectDungeonAction;
	/// <summary>
	/// Opponent stored by SetDataLeague; OnClickShowTargetInfo does nothing while this is null.
	/// </summary>
	private CreatureInfo m_EnemyInfo;

	/// <summary>
	/// 현재 승/패 리그 포인트
	/// </summary>
	/// <param name="successiveWin"></param>
	/// <param name="isWin"></param>
	/// <returns></returns>
	private static FormulaDataTitle GetLeagueHonorPoint(int successiveWin, bool isWin)
	{
		// Win streak counts 0 to 3 map to a win or lose formula key; any other value, including
		// negatives or counts above 3, returns None.
		FormulaDataTitle hornorPoint = FormulaDataTitle.None;
		switch (successiveWin)
		{
			case 0: hornorPoint = (isWin) ? FormulaDataTitle.PVPLeagueConsecutiveWinLvl0 : FormulaDataTitle.PVPLeagueConsecutiveLoseLvl0; break;
			case 1: hornorPoint = (isWin) ? FormulaDataTitle.PVPLeagueConsecutiveWinLvl1 : FormulaDataTitle.PVPLeagueConsecutiveLoseLvl1; break;
			case 2: hornorPoint = (isWin) ? FormulaDataTitle.PVPLeagueConsecutiveWinLvl2 : FormulaDataTitle.PVPLeagueConsecutiveLoseLvl2; break;
			case 3: hornorPoint = (isWin) ? FormulaDataTitle.PVPLeagueConsecutiveWinLvl3 : FormulaDataTitle.PVPLeagueConsecutiveLoseLvl3; break;
		}

		return hornorPoint;
	}
	private void Awake()
	{
		// Only elite raid keeps the experience bar; every other mode hides it before any setter
		// runs.
		if (Engine.Instance.CombatType != CombatType.EliteRaid)
		{
			m_expProgressBar.gameObject.SetActive(false);
		}
	}

	private void Start()
	{
		// Button 0 reads as floor select in proof tower and as retry in every other mode.
		if(Engine.Instance.CombatType == CombatType.ProofTower)
		{
			m_buttonLabels[0].text = UIStringDatas.GetStringData(UIStringDatas.StringData.ProofTowerSelectFloor);
		}
		else
		{
			m_buttonLabels[0].text = UIStringDatas.GetStringData(UIStringDatas.StringData.RetryPlay);
		}
		m_buttonLabels[1].text = UIStringDatas.GetStringData(UIStringDatas.StringData.Exit);
		if (m_levelHasBeenUpLabel != null)
		{
			m_levelHasBeenUpLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.LevelHasBeenUp);
		}

		// Exploration shows its shop button and league shows its match request button. Weekday
		// dungeon hides button 0 and moves exit to x = 390, keeping its y and z.
		switch (Engine.Instance.CombatType)
		{
			case CombatType.Exploration: m_explorationShopButton.gameObject.SetActive(true); break;
			case CombatType.PvPLeague: m_pvpLeagueButton.gameObject.SetActive(true); break;
			case CombatType.WeekdayDungeon:
				m_buttons[1].transform.localPosition = new Vector3(390, m_buttons[1].transform.localPosition.y, m_buttons[1].transform.localPosition.z);
				m_buttons[0].gameObject.SetActive(false);
				break;
		}
		// Cached here because MissionUpdateRecieve calls OnFreeForAll on it later.
		m_selectDungeonAction = Engine.Instance.ContentsLogicManager.Get<SelectDungeonAction>();
	}

	/// <summary>
	/// 레이드 보상 정보 입력
	/// </summary>
	/// <param name="totalGold"></param>
	public void SetDataRaid(bool isWin, string spendTime, Level level, Gold totalGold, GachaData gachaData, GachaResult[] gachaResults, Action OnExit, InventoryItem[] inventoryItems)
	{
		// Gold gained is the post-battle total minus the inventory gold still held from before the
		// battle. For example, a total of 12,500 against 10,000 gives 2,500. This read must come
		// before CurrentGold is overwritten further down; otherwise the difference would always be
		// 0.
		long currentTotalGold = totalGold.RawValue;
		// 얻은 골드로 계산
		long getGold = currentTotalGold;
		Gold lastCurrentGold = Engine.Instance.InventoryManager.CurrentGold;
		getGold = currentTotalGold - lastCurrentGold.RawValue;

		// NGUI color tags paint only the level text, and [-] restores the default color before the
		// creature name.
		m_levelNameLabel.text = "[FFA800]" + Util.MakeReadableLevel(level) + "[-] " + Engine.Instance.PlayerInfo.CreatureName;
		m_levelBackground.SetData(level);

		// The "level up" label shows when the level passed in is above the player's current stat
		// level.
		m_levelHasBeenUpLabel.gameObject.SetActive(Engine.Instance.Player.Stat.Level < level);

		Level oldLevel = Engine.Instance.PlayerOldLevel;

		// 경험치 보너스 관련
		if (oldLevel.m_value == FormulaTable.Get(FormulaDataTitle.Max_Class_Level).Value)
		{
			// At max class level the shared PlayerOldExp is zeroed before DiffExp reads it; the
			// progress bar code below reads the same zeroed value.
			Engine.Instance.PlayerOldExp = Exp.Zero;
		}
		// Experience gained, measured between the stored old level and experience and the current
		// ones.
		long getExpCalc = LevelTable.DiffExp(new ClassID(Engine.Instance.Player.ClassID), Engine.Instance.Player.Stat.Level, Engine.Instance.Player.Stat.Exp, Engine.Instance.PlayerOldLevel, Engine.Instance.PlayerOldExp);

		HidePvpResultInfos();
		string rewardExpString = string.Empty;

		// 보너스 얻은 경험치 표시
		if (Engine.Instance.Player.Stat.IncExpPercent.Int > 0 && getExpCalc > 0)
		{
			// The bonus text is used only when both the bonus percent and the gain are positive,
			// and its multiplier argument is percent + 100, so a 20 percent bonus prints 120.
			rewardExpString = UIStringDatas.GetStringData(UIStringDatas.StringData.ResultRewardExpExtra, Util.GetCurrencyFormat(getExpCalc, false), Engine.Instance.Player.Stat.IncExpPercent.Int + 100);
		}
		else
		{
			// 경험치 얻지 못했으면 0 단위로 표시
			if(getExpCalc < 0)
			{
				// A negative difference is shown as 0 rather than as a loss.
				getExpCalc = 0;
			}
			rewardExpString = UIStringDatas.GetStringData(UIStringDatas.StringData.ResultRewardExp, Util.GetCurrencyFormat(getExpCalc, false));
		}
		m_pvpResultInfos[0].SetData(UIStringDatas.GetStringData(UIStringDatas.StringData.GetEXP), rewardExpString, PvpResultInfo.PvpResultIconType.None);

		// 골드 보너스 관련
		string rewardGoldString = string.Empty;
		// The same split applies to gold. The "##,###" format prints 0 as an empty string, so the
		// plain branch substitutes "0" for any gain that is not positive, negatives included.
		if (Engine.Instance.Player.Stat.IncGoldPercent.Int > 0 && getGold > 0)
		{
			// 보너스 얻은 골드 표시
			rewardGoldString = UIStringDatas.GetStringData(UIStringDatas.StringData.ResultRewardGoldExtra, getGold.ToString("##,###"), Engine.Instance.Player.Stat.IncGoldPercent.Int + 100);
		}
		else
		{
			// 얻은 골드 표시
			string goldDataString = getGold > 0 ? getGold.ToString("##,###") : "0";
			rewardGoldString = UIStringDatas.GetStringData(UIStringDatas.StringData.ResultRewardGold, goldDataString);
		}
		m_pvpResultInfos[1].SetData(UIStringDatas.GetStringData(UIStringDatas.StringData.Total) + " "
			+ UIStringDatas.GetStringData(UIStringDatas.StringData.GetGold), rewardGoldString, PvpResultInfo.PvpResultIconType.Gold);

		// 시간 표시
		m_pvpResultInfos[2].SetData(UIStringDatas.GetStringData(UIStringDatas.StringData.SpendTime), spendTime, PvpResultInfo.PvpResultIconType.None);

		// 경험치 프로그래스바 설정.
		var eliteRaidExpProgressBar = m_expProgressBar.GetComponent<UIProgressEx>();

		CreatureScript player = Engine.Instance.Player;
		// A level gain sets m_isLevelup for OnCompleteProgressAni and asks the UI container to
		// block the screen with a 2.5 argument.
		if (player.Stat.Level > Engine.Instance.PlayerOldLevel)
		{
			m_isLevelup = true;
			// 레벨업다이얼로그의 타이머가 끝난 다음 결과창 표시
			Engine.Instance.UIContainer.BlockScreen(false, 0.0f, 2.5f);
		}

		if (eliteRaidExpProgressBar != null
			&&
			player != null)
		{
			// 레벨 100 도달시 경험치는 항상 100% 채움
			float fromRealNumber = LevelTable.ExpToRealNumber(new ClassID(player.ClassID), Engine.Instance.PlayerOldLevel, Engine.Instance.PlayerOldExp);
			float toRealNumber = LevelTable.ExpToRealNumber(new ClassID(player.ClassID), player.Stat.Level, player.Stat.Exp);

			m_expLabel.text = UIUnitConverter.GetLevelProgressTxt(new ClassID(Engine.Instance.Player.ClassID), Engine.Instance.PlayerOldLevel, Engine.Instance.PlayerOldExp);
			// At max class level or max guardian level the bar is pinned full with no animation,
			// so the grade X item check runs at once instead of from the completion callback.
			if (Engine.Instance.PlayerOldLevel.m_value == FormulaTable.Get(FormulaDataTitle.Max_Class_Level).Value
				|| Engine.Instance.PlayerOldLevel.GuardianValue >= FormulaTable.Get(FormulaDataTitle.Max_Class_GuardianLevel).Value)
			{
				eliteRaidExpProgressBar.value = 1.0f;
				CheckRewardImmortalItem(inventoryItems, isWin); 
			}
			else
			{
				// Only the fractional part sets the starting fill: 12.35 starts the bar at 0.35.
				// PlayProgress then animates from one real number to the other over 2.0, calling
				// OnEveryFullExpProgress for each full bar and OnCompleteProgressAni at the end.
				eliteRaidExpProgressBar.value = fromRealNumber % 1.0f;
				eliteRaidExpProgressBar.PlayProgress(2.0f, fromRealNumber, toRealNumber, "#.#0%", null, OnEveryFullExpProgress, () => OnCompleteProgressAni(inventoryItems, isWin));
			}
		}

		// 결과창 제목 설정
		m_gradeNameLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Raid);

		// The new total is committed only after getGold above has been computed from the old
		// value.
		Engine.Instance.InventoryManager.CurrentGold = totalGold;
		OnExitDelegate = OnExit;

		// 보상 획득 실패
		if (!isWin) return;

		// 보상으로 획득한 정예 장비 표시
		if (gachaData.itemInfo != null)
		{
			// Losses return before this point. The elite item slot is created first, then one slot
			// for each gacha result, and the grid is re-laid out after each slot is added.
			InventoryEquipSlot gachaItem = RewardRendererInstantiator();
			gachaItem.SetData(gachaData);
			itemGrid.repositionNow = true;
			itemGrid.Reposition();
		}

		// 보상으로 획득한 장비 표시
		for (int n = 0; n < gachaResults.Length; ++n)
		{
			// Entries whose GachaType is None are skipped, so the array may contain empty results.
			if (gachaResults[n].GachaType != GachaType.None)
			{
				InventoryEquipSlot gacha = RewardRendererInstantiator();
				gacha.SetData(UIUnitConverter.ItemInfoToGachaRendererData(gachaResults[n]));
				itemGrid.repositionNow = true;
				itemGrid.Reposition();
			}
		}
	}

	/// <summary>
	/// 보상 개수에 따라 보상보여주는 영역 위치 조정
	/// </summary>
	/// <param name="count"></param>
	private void ResetPosResizeResult(int count)
	{
		// Elite raid ignores count and uses a fixed layout: background at y -20 with height 165,
		// and the grid at y -240.
		if (Engine.Instance.CombatType == CombatType.EliteRaid)
		{
			Vector3 resultInfoBgPos = new Vector3(m_resultInfoBg.gameObject.transform.localPosition.x, -20, 0);
			m_resultInfoBg.gameObject.transform.localPosition = resultInfoBgPos;
			m_resultInfoBg.height = 165;
			Vector3 gridPos = new Vector3(m_resultInfoBg.gameObject.transform.localPosition.x, -240, 0);
			itemGrid.transform.localPosition = gridPos;
		}
		else
		{
			// Five rows give height 212 with the grid at -238, four rows give 165 with the grid at
			// -238, and any other count gives 135 with the grid at -200. The grid's x is copied
			// from the background's x.
			if (count == 5)
			{
				m_resultInfoBg.height = 212;
				Vector3 gridPos = new Vector3(m_resultInfoBg.gameObject.transform.localPosition.x, -238, 0);
				itemGrid.transform.localPosition = gridPos;
				return;
			}
			else if (count == 4)
			{
				m_resultInfoBg.height = 165;
				Vector3 gridPos = new Vector3(m_resultInfoBg.gameObject.transform.localPosition.x, -238, 0);
				itemGrid.transform.localPosition = gridPos;
			}
			else
			{
				m_resultInfoBg.height = 135;
				Vector3 gridPos = new Vector3(m_resultInfoBg.gameObject.transform.localPosition.x, -200, 0);
				itemGrid.transform.localPosition = gridPos;
			}
		}
	}

	private void HidePvpResultInfos()
	{
		// Setters call this first and then fill only the rows they need, by index.
		for (int i = 0; i < m_pvpResultInfos.Length; ++i)
		{
			m_pvpResultInfos[i].gameObject.SetActive(false);
		}
	}

	#region 어비스 레이드관련

	public void SetAbyssData(bool isWin, string spendTime, long gold, int strategyPoint, int hp, StackInventoryItem rewardRune)
	{
		MapTable.MapInfo mapInfo = MapTable.Get(Engine.Instance.MapID);
		// The map's reward gold scaled by the gold bonus. For example, 1,000 at 20 percent gives
		// 1,200; with 1,500 gold received, getGold is the remaining 300.
		float bonusGold = (float)(MapTable.Get(Engine.Instance.MapID).RewardGold * (1 + Engine.Instance.Player.Stat.IncGoldPercent.Float / 100.0f));
		float getGold = (float)(gold - bonusGold);

		if (mapInfo != null)
		{
			m_gradeNameLabel.text = mapInfo.DisplayName;
		}

		HidePvpResultInfos();

		// 시간 표시
		m_pvpResultInfos[0].SetData(UIStringDatas.GetStringData(UIStringDatas.StringData.PlayTime), spendTime, PvpResultInfo.PvpResultIconType.None);

		// 획득 전략포인트 표시
		string strategyPointString = strategyPoint.ToString("##,##0") + UIStringDatas.GetStringData(UIStringDatas.StringData.Point);
		m_pvpResultInfos[1].SetData(UIStringDatas.GetStringData(UIStringDatas.StringData.StrategyPoint), strategyPointString, PvpResultInfo.PvpResultIconType.None);

		// 아쉬딘 수정구슬 마지막 HP 표시
		m_pvpResultInfos[2].SetData(UIStringDatas.GetStringData(UIStringDatas.StringData.DefenceReasultStonHP), hp + "%", PvpResultInfo.PvpResultIconType.None);

		// Three rows are filled: play time, strategy points and stone HP.
		ResetPosResizeResult(3);

		// 성공시 아이템 보여줌
		if (isWin)
		{
			List<InventoryEquipSlot> slotList = new List<InventoryEquipSlot>();
			// 골드
			InventoryEquipSlot goldSlot = RewardRendererInstantiator();
			slotList.Add(goldSlot);
			// The first gold slot shows that scaled map reward, truncated to int.
			goldSlot.SetData((int)bonusGold, "GoldIcon");

			// Only a positive remainder gets a separate slot with the bonus tag.
			if (getGold > 0)
			{
				InventoryEquipSlot bonusGoldSlot = RewardRendererInstantiator();
				slotList.Add(bonusGoldSlot);
				bonusGoldSlot.SetData((int)getGold, "GoldIcon", UIStringDatas.StringData.ItemSlotTagBonus);
			}

			// 수정구슬
			if (rewardRune.StackItemTableID != StackItemTableID.Invalid)
			{
				// A rune slot appears only for a valid table id, and the inventory stack is
				// refreshed with the reward's count and remaining seconds.
				InventoryEquipSlot runeSlot = RewardRendererInstantiator();
				slotList.Add(runeSlot);

				runeSlot.SetData(rewardRune.StackItemTableID);
				Engine.Instance.InventoryManager.RefreshStackItem(rewardRune.StackItemTableID, rewardRune.Count, rewardRune.RemainSec, false);
			}
		}

		// 리사이즈
		itemGrid.repositionNow = true;
		itemGrid.Reposition();
	}

	private InventoryEquipSlot RewardRendererInstantiator()
	{
		// Assigning transform.parent keeps the clone's world scale, so local scale is reset to one
		// to match the grid's space.
		InventoryEquipSlot gacha = GameObject.Instantiate(m_equipSlotPrefeb) as InventoryEquipSlot;
		gacha.transform.parent = itemGrid.transform;
		gacha.transform.localScale = Vector3.one;
		return gacha;
	}

	public void SetInfinityData(int towerLevel, int floor, int honorPoint, GachaResult reward, string time, InventoryItem inventoryItems)
	{
		// The title is the display name of the current map.
		m_gradeNameLabel.text = MapTable.Get(Engine.Instance.MapID).DisplayName;
		HidePvpResultInfos();

		// 시간 표시
		m_pvpResultInfos[0].SetData(UIStringDatas.GetStringData(UIStringDatas.StringData.PlayTime), time, PvpResultInfo.PvpResultIconType.None);

		//클리어 층 표시
		string stageInfo = floor + UIStringDatas.GetStringData(UIStringDatas.StringData.Floor);
		m_pvpResultInfos[1].SetData(UIStringDatas.GetStringData(UIStringDatas.StringData.ClearFloor), stageInfo, PvpResultInfo.PvpResultIconType.None);

		ResetPosResizeResult(3);

		// 명예
		if (honorPoint > 0)
		{
			// An honor slot is created only for a positive amount.
			InventoryEquipSlot honorSlot = RewardRendererInstantiator();
			honorSlot.SetData(honorPoint, "HonorIcon");
		}

		// 아이템 보상
		if (reward.Value > 0)
		{
			// An item slot is created only when the reward's Value is positive.
			InventoryEquipSlot gachaItem = RewardRendererInstantiator();
			gachaItem.SetData(UIUnitConverter.ItemInfoToGachaRendererData(reward));
		}

		// The single-item overload checks only the grade and has no win flag.
		CheckRewardImmortalItem(inventoryItems);

		itemGrid.repositionNow = true;
		itemGrid.Reposition();
	}

	/// <summary>
	/// 불멸의 유물 획득여부 체크(연출을 중간에 끼어넣음)
	/// </summary>
	/// <param name="items"></param>
	private void CheckRewardImmortalItem(InventoryItem items)
	{
		if (items == null)
		{
			return;
		}

		// Only grade X items open the reward dialog; a null item does nothing.
		if (items.Info.Grade == GradeType.X)
		{
			Engine.Instance.UIContainer.CreateItemBuyResultDialog(items, UIDefines.ItemRecieveType.Reward, null);
			return;
		}
	}
	#endregion

	/// <summary>
	/// 일일 던젼 데이터 세팅
	/// </summary>
	/// <param name="getGold"></param>

	#region 일일 던전 관련
	public void SetDailyData(bool isWin, string spendTime, int getGold, GachaResult reward)
	{
		m_gradeNameLabel.text = MapTable.Get(Engine.Instance.MapID).DisplayName;
		HidePvpResultInfos();

		// 시간 표시
		m_pvpResultInfos[0].SetData(UIStringDatas.GetStringData(UIStringDatas.StringData.PlayTime), spendTime, PvpResultInfo.PvpResultIconType.None);

		// The gold row is filled only for a nonzero amount, so for zero gold row 1 stays hidden.
		if (getGold != 0)
		{
			// 얻은 골드 표시
			m_pvpResultInfos[1].SetData(UIStringDatas.GetStringData(UIStringDatas.StringData.GetGold), getGold.ToString("##.##0"), PvpResultInfo.PvpResultIconType.None);
		}

		ResetPosResizeResult(3);

		// The reward slot is skipped when the gacha type is None.
		if (reward.GachaType != GachaType.None)
		{
			InventoryEquipSlot gachaItem = RewardRendererInstantiator();
			gachaItem.SetData(UIUnitConverter.ItemInfoToGachaRendererData(reward));
		}
		
		itemGrid.repositionNow = true;
		itemGrid.Reposition();
	}

	#endregion


	#region 정예 레이드 보상 UI 관련 임시 Refactoring

	public void SetDataEliteRaid(bool isWin, string spendTime, Level level, Gold totalGold, GachaData gachaData, GachaResult[] gachaResults, int score, Action OnExit, InventoryItem[] inventoryItems)
	{
		// Gold is derived exactly as in SetDataRaid: post-battle total minus the inventory gold
		// still held, read before CurrentGold is overwritten below.
		long currentTotalGold = totalGold.RawValue;
		// 얻은 골드로 계산
		long getGold = currentTotalGold;
		Gold lastCurrentGold = Engine.Instance.InventoryManager.CurrentGold;
		getGold = currentTotalGold - lastCurrentGold.RawValue;

		// Unlike SetDataRaid, the name is shown without the colored level prefix.
		m_levelNameLabel.text = Engine.Instance.PlayerInfo.CreatureName;
		m_levelBackground.SetData(level);

		m_levelHasBeenUpLabel.gameObject.SetActive(Engine.Instance.Player.Stat.Level < level);

		Level oldLevel = Engine.Instance.PlayerOldLevel;

		// 경험치 보너스 관련
		if (oldLevel.m_value == FormulaTable.Get(FormulaDataTitle.Max_Class_Level).Value)
		{
			// This zeroes shared engine state, so the progress bar below also starts from zero
			// experience at max class level.
			Engine.Instance.PlayerOldExp = Exp.Zero;
		}
		long getExpCalc = LevelTable.DiffExp(new ClassID(Engine.Instance.Player.ClassID), Engine.Instance.Player.Stat.Level,
			Engine.Instance.Player.Stat.Exp, Engine.Instance.PlayerOldLevel, Engine.Instance.PlayerOldExp);

		string rewardExpString = string.Empty;

		// 보상 경험치 량 표시
		if (Engine.Instance.Player.Stat.IncExpPercent.Int > 0 && getExpCalc > 0)
		{
			rewardExpString = UIStringDatas.GetStringData(UIStringDatas.StringData.ResultRewardExpExtra, Util.GetCurrencyFormat(getExpCalc, false), Engine.Instance.Player.Stat.IncExpPercent.Int + 100); ;
		}
		else
		{
			// 경험치 얻지 못했으면 0 단위로 표시
			if(getExpCalc < 0)
			{
				getExpCalc = 0;
			}
			rewardExpString = UIStringDatas.GetStringData(UIStringDatas.StringData.ResultRewardExp, Util.GetCurrencyFormat(getExpCalc, false));
		}
		m_pvpResultInfos[0].SetData(UIStringDatas.GetStringData(UIStringDatas.StringData.GetEXP), rewardExpString, PvpResultInfo.PvpResultIconType.None);

		// 보상 골드 표시
		string rewardGoldString = string.Empty;
		if (Engine.Instance.Player.Stat.IncGoldPercent.Int > 0 && getGold > 0)
		{
			// 보너스로 얻은 골드 표시
			rewardGoldString = UIStringDatas.GetStringData(UIStringDatas.StringData.ResultRewardGoldExtra, getGold.ToString("##,###"), Engine.Instance.Player.Stat.IncGoldPercent.Int + 100);
		}
		else
		{
			// 얻은 골드 표시
			string goldDataString = getGold > 0 ? getGold.ToString("##,###") : "0";
			rewardGoldString = UIStringDatas.GetStringData(UIStringDatas.StringData.ResultRewardGold, goldDataString);
		}
		m_pvpResultInfos[1].SetData(UIStringDatas.GetStringData(UIStringDatas.StringData.Total) + " "
			+ UIStringDatas.GetStringData(UIStringDatas.StringData.GetGold), rewardGoldString, PvpResultInfo.PvpResultIconType.Gold);

		// 시간 표시
		m_pvpResultInfos[2].SetData(UIStringDatas.GetStringData(UIStringDatas.StringData.SpendTime), spendTime, PvpResultInfo.PvpResultIconType.None);

		// 쟁취점수
		string rewardScore = UIStringDatas.GetStringData(UIStringDatas.StringData.FreeForAlWeeklyCount);
		if (score > 0)
		{
			// The previous score comes from the stored elite raid info, or 0 when none is stored.
			// For example, score 1,500 against 1,200 formats as (1500, 300); a score of 0 or no
			// gain formats as (0, 0).
			int beforeScore = Engine.Instance.ChallengeModeDataManager.EliteRaidInfoData != null ? (Int32)Engine.Instance.ChallengeModeDataManager.EliteRaidInfoData.RankScore : 0;
			int diff = score - beforeScore;
			if (diff > 0)
			{
				rewardScore = string.Format(rewardScore, score, diff);
			}
			else
			{
				rewardScore = string.Format(rewardScore, 0, 0);
			}
		}
		else
		{
			rewardScore = string.Format(rewardScore, 0, 0);
		}
		m_pvpResultInfos[3].SetData(UIStringDatas.GetStringData(UIStringDatas.StringData.EliteRaidConquestScore), rewardScore, PvpResultInfo.PvpResultIconType.None);

		// Four rows are filled here: experience, gold, time and score.
		ResetPosResizeResult(4);

		// 경험치 프로그래스바 설정.
		var eliteRaidExpProgressBar = m_expProgressBar.GetComponent<UIProgressEx>();

		CreatureScript player = Engine.Instance.Player;

		// Same level-up handling as SetDataRaid: the flag is read later by OnCompleteProgressAni.
		if (player.Stat.Level > Engine.Instance.PlayerOldLevel)
		{
			m_isLevelup = true;

			// 레벨업다이얼로그의 타이머가 끝난 다음 결과창 표시
			Engine.Instance.UIContainer.BlockScreen(false, 0.0f, 2.5f);
		}

		if (eliteRaidExpProgressBar != null
			&&
			player != null)
		{
			// 레벨 100 도달시 경험치는 항상 100% 채움
			float fromRealNumber = LevelTable.ExpToRealNumber(new ClassID(player.ClassID), Engine.Instance.PlayerOldLevel, Engine.Instance.PlayerOldExp);
			float toRealNumber = LevelTable.ExpToRealNumber(new ClassID(player.ClassID), player.Stat.Level, player.Stat.Exp);

			m_expLabel.text = UIUnitConverter.GetLevelProgressTxt(new ClassID(Engine.Instance.Player.ClassID), Engine.Instance.PlayerOldLevel, Engine.Instance.PlayerOldExp);
			// At max class or guardian level the bar stays full and the grade X check runs
			// immediately.
			if (Engine.Instance.PlayerOldLevel.m_value == FormulaTable.Get(FormulaDataTitle.Max_Class_Level).Value
				|| Engine.Instance.PlayerOldLevel.GuardianValue >= FormulaTable.Get(FormulaDataTitle.Max_Class_GuardianLevel).Value)
			{
				eliteRaidExpProgressBar.value = 1.0f;
				CheckRewardImmortalItem(inventoryItems, isWin);
			}
			else
			{
				// The start fill is the fractional part of the old real number, and the animation
				// runs from the old value to the new one over 2.0.
				eliteRaidExpProgressBar.value = fromRealNumber % 1.0f;
				eliteRaidExpProgressBar.PlayProgress(2.0f, fromRealNumber, toRealNumber, "#.#0%", null, OnEveryFullExpProgress, () => OnCompleteProgressAni(inventoryItems, isWin));
			}
		}

		// 결과창 제목 설정
		m_gradeNameLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.EliteRaid);

		// Gold is committed after getGold has used the old value.
		Engine.Instance.InventoryManager.CurrentGold = totalGold;
		OnExitDelegate = OnExit;

		// 보상 획득 실패
		if (!isWin) return;

		// 보상으로 획득한 장비 표시
		for (int n = 0; n < gachaResults.Length; ++n)
		{
			// Every non-None gacha result gets a slot, and the grid is laid out once after the
			// loop.
			if (gachaResults[n].GachaType != GachaType.None)
			{
				InventoryEquipSlot gacha = RewardRendererInstantiator();
				gacha.SetData(UIUnitConverter.ItemInfoToGachaRendererData(gachaResults[n]));
			}
		}

		itemGrid.repositionNow = true;
		itemGrid.Reposition();

		// A null gachaData ends here with the normal rewards already laid out. Otherwise an MVP
		// slot is added when there is a count, a stack item or an item, and the grid is laid out
		// again.
		if (gachaData == null) return;

		// MVP 보상 표시
		if (gachaData.number > 0 || gachaData.stackItemInfo != null || gachaData.itemInfo != null)
		{
			InventoryEquipSlot slot = RewardRendererInstantiator();
			slot.SetData(gachaData, UIStringDatas.StringData.ItemSlotTagMVP);
		}

		itemGrid.repositionNow = true;
		itemGrid.Reposition();
	}

	#endregion

	void OnEveryFullExpProgress()
	{
		// Called for every full bar during the animation, so it shows the label as soon as a level
		// is crossed.
		m_levelHasBeenUpLabel.gameObject.SetActive(true);
	}

	void OnCompleteProgressAni(InventoryItem[] items, bool isWin)
	{
		// 경험치 게이지 끝에있는 이펙트 꺼줌
		_expGuageEff.GetComponent<UITweener>().ResetToBeginning();
		TweenAlpha.Begin(_expGuageEff.gameObject, 0.5f, 0);

		CreatureStat pStat = Engine.Instance.Player.Stat;
		// The label moves from the old progress text to the player's final level and experience.
		m_expLabel.text = UIUnitConverter.GetLevelProgressTxt(new ClassID(Engine.Instance.Player.ClassID), pStat.Level, pStat.Exp);

		if (m_isLevelup)
		{
			// After a level-up, the grade X check runs from the level-up dialog's callback, so the
			// item dialog follows that dialog instead of opening alongside it.
			Engine.Instance.UIContainer.CreateLevelupNoticeDialog(Engine.Instance.Player.Stat.Level.RawValue, () => CheckRewardImmortalItem(items, isWin), false);
		}
		else
		{
			CheckRewardImmortalItem(items, isWin);
		}
	}

	/// <summary>
	/// 불멸의 유물 획득여부 체크(연출을 중간에 끼어넣음)
	/// </summary>
	/// <param name="items"></param>
	private void CheckRewardImmortalItem(InventoryItem[] items, bool isWin)
	{
		// A loss or a null array shows nothing; otherwise only the first grade X item opens a
		// dialog, and any later ones are ignored.
		if (items == null || !isWin)
		{
			return;
		}

		for (int i = 0; i < items.Length; i++)
		{
			if (items[i].Info.Grade == GradeType.X)
			{
				Engine.Instance.UIContainer.CreateItemBuyResultDialog(items[i], UIDefines.ItemRecieveType.Reward, null);
				return;
			}
		}
	}

	#region 아레나, 리그

	/// <summary>
	/// 리그, 아레나 보상 정보 입력
	/// </summary>
	public void SetDataLeague(bool isWin, int myLeagueRank, int newRank, int oldRank, long rankScoreOffset, string time, int accquiedHonorPoint, int successiveWin, int currentLeagueClass, CreatureInfo enemyInfo, Action OnExit)
	{
		if (oldRank < 0)
		{
			// A negative old rank is treated as unchanged, so the rank change shown becomes 0.
			oldRank = newRank;
		}

		m_EnemyInfo = enemyInfo;

		HidePvpResultInfos();

		// The streak is capped at 11 and then reduced by one when positive: 15 becomes 10, 1
		// becomes 0 and 0 stays 0.
		int realSuccessiveWin = successiveWin > 11 ? 11 : successiveWin;
		if (realSuccessiveWin > 0)
		{
			realSuccessiveWin -= 1;
		}

		if (Engine.Instance.CombatType == CombatType.PvPLeague) // 연맹
		{
			// 연맹 포인트 표시
			m_pvpResultInfos[0].SetData(UIStringDatas.GetStringData(UIStringDatas.StringData.LeagueBattleTotalTime), time, PvpResultInfo.PvpResultIconType.None);
			m_pvpResultInfos[1].SetData(
				UIStringDatas.GetStringData(UIStringDatas.StringData.LeagueSuccessiveWinPoint),
				string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.LeagueSuccessivePointFormat), Util.GetCurrencyFormat(realSuccessiveWin, false)),
				PvpResultInfo.PvpResultIconType.None);
			m_pvpResultInfos[2].SetData(UIStringDatas.GetStringData(UIStringDatas.StringData.LeagueRankingScore),
				string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.RankScoreWithChangedValueFormat), Engine.Instance.ChallengeModeDataManager.AsyncPVPLeagueInfo.RankScore, rankScoreOffset), PvpResultInfo.PvpResultIconType.None);
			// The rank change is old minus new when the old rank is positive; moving from 12 to 9
			// shows 3.
			m_pvpResultInfos[3].SetData(UIStringDatas.GetStringData(UIStringDatas.StringData.LeagueMyRankingInLeague),
				string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.RankingWithChangedValueFormat), newRank, (oldRank > 0) ? (oldRank - newRank) : 0), PvpResultInfo.PvpResultIconType.None);

			ResetPosResizeResult(5);

			// 리그 변동이 있는 경우
			if (currentLeagueClass != Engine.Instance.ChallengeModeDataManager.AsyncPVPLeagueInfo.LeagueClass)
			{
				// The move counts as up when the class passed in is lower than the stored
				// LeagueClass; the change window receives 3.0.
				bool isUp = currentLeagueClass < Engine.Instance.ChallengeModeDataManager.AsyncPVPLeagueInfo.LeagueClass;
				Engine.Instance.UIContainer.CreateLeagueGradeChangeWindow(isUp, currentLeagueClass, newRank, 3.0f);
			}

			// 등급명, 등급 이미지 표시
			m_gradeNameLabel.text = UIDefines.GetPVPLeagueRankShort(currentLeagueClass, newRank);

			// 등급 이미지 로딩
			if (m_gradeTextLoader != null)
			{
				m_gradeTextLoader.SetTextureName(UIDefines.GetPVPLeagueIcon(currentLeagueClass, newRank));
			}

			// 친선일 경우는 해당 텍스트를 사용하지 안음.
			m_LeagueExplainLabel.gameObject.SetActive(false);

			// 화면상 보여줄 값 ( int )
			var normalGachaValue = FormulaTable.Get(GetLeagueHonorPoint(myLeagueRank, isWin)).Value;
			// Honor above the formula value for this win or loss counts as bonus. For example, 30
			// acquired with a normal value of 20 leaves 10 bonus. The formula key comes from
			// myLeagueRank.
			var bonusGachaValue = accquiedHonorPoint - normalGachaValue;

			if (normalGachaValue > 0)
			{
				// 연맹 결과창에서 획득하는 명예 포인트
				InventoryEquipSlot honorSlot = RewardRendererInstantiator();
				honorSlot.SetData(normalGachaValue, "HonorIcon");
			}
			if (bonusGachaValue > 0)
			{
				// 연맹 결과창에서 획득하는 보너스 명예 포인트
				InventoryEquipSlot bonusSlot = RewardRendererInstantiator();
				// The bonus slot is tagged as an event item while the league honor server event is
				// active, and as a league bonus otherwise.
				if (Engine.Instance.EventInfoManager.IsServerEventType(ServerEventType.Leauge_Honor_Point))
				{
					bonusSlot.SetData(bonusGachaValue, "HonorIcon", UIStringDatas.StringData.ResulEventItem);
				}
				else
				{
					bonusSlot.SetData(bonusGachaValue, "HonorIcon", UIStringDatas.StringData.LeagueResultBonusItem);
				}
			}
			itemGrid.repositionNow = true;
			itemGrid.Reposition();
		}
		else if (Engine.Instance.CombatType == CombatType.AsyncBattle) //친선
		{
			// 등급명, 등급 이미지 표시
			m_gradeNameLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.LeagueRankingFriendlyBattleTitle);

			// 시간 표시
			m_pvpResultInfos[0].SetData(UIStringDatas.GetStringData(UIStringDatas.StringData.LeagueBattleTotalTime), time, PvpResultInfo.PvpResultIconType.None);

			m_LeagueExplainLabel.gameObject.SetActive(true);

			// Friendly battle shifts the title grid 30 units left of its current position.
			titleNameGrid.transform.localPosition = new Vector3(titleNameGrid.transform.localPosition.x - 30, titleNameGrid.transform.localPosition.y, titleNameGrid.transform.localPosition.z);
		}

		// The streak stamp uses the raw successiveWin, not the capped value, and appears from two
		// wins upward.
		if (successiveWin > 1)
		{
			m_successiveWinContainer.gameObject.SetActive(true);
			SuccessiveWinStampLabel.text = successiveWin + UIStringDatas.GetStringData(UIStringDatas.StringData.AchieveSuccessiveWin);
		}
		m_buttons[0].isEnabled = true;

		OnExitDelegate = OnExit;
	}
	#endregion

	#region 자유 공방전 관련
	public void SetFreeForAllData(int KillCount, int MaxSerialKillCount, float RankScore, int BaseHonorPoint, int BonusHonorPoint , int HonorPoint, int TotalUser, int TotalRanking, Action OnExit)
	{
		// The product is divided as integers before Floor, so a rank of 37 out of 200 users gives
		// 3700 / 200 = 18.
		string totalRatio = Mathf.Floor((TotalRanking * 100 / TotalUser)).ToString();

		m_gradeNameLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.FreeForAll);
		HidePvpResultInfos();
		// 처치
		m_pvpResultInfos[0].SetData(UIStringDatas.GetStringData(UIStringDatas.StringData.FreeForAllKill), (KillCount + UIStringDatas.GetStringData(UIStringDatas.StringData.FreeForAllKillCount)), PvpResultInfo.PvpResultIconType.None);
		// 연속 처치 최대
		m_pvpResultInfos[1].SetData(UIStringDatas.GetStringData(UIStringDatas.StringData.FreeForAllContinueKill), (MaxSerialKillCount + UIStringDatas.GetStringData(UIStringDatas.StringData.FreeForAllKillCount)), PvpResultInfo.PvpResultIconType.None);
		// 쟁취 점수
		string rewardScore = UIStringDatas.GetStringData(UIStringDatas.StringData.FreeForAlWeeklyCount);
		// The weekly total adds this match's score to the stored weekly score; the format receives
		// both the total and this match's part.
		string totalScore = (RankScore + Engine.Instance.ChallengeModeDataManager.FreeForAllInfoConfirmPacketInfo.RankScore).ToString();
		m_pvpResultInfos[2].SetData(UIStringDatas.GetStringData(UIStringDatas.StringData.FreeForAllWeeklyScore), String.Format(rewardScore, totalScore, RankScore), PvpResultInfo.PvpResultIconType.None);

		// 계급순위
		string rewardRanking = UIStringDatas.GetStringData(UIStringDatas.StringData.FreeForAllResultTotalRanking);
		m_pvpResultInfos[3].SetData(UIStringDatas.GetStringData(UIStringDatas.StringData.TotalRanking),
			(String.Format(rewardRanking, TotalRanking, totalRatio)), PvpResultInfo.PvpResultIconType.None);

		// Four rows are filled: kills, best kill streak, weekly score and ranking.
		ResetPosResizeResult(4);
		// 명예 포인트
		// 기본보상 포인트
		if (BaseHonorPoint > 0)
		{
			InventoryEquipSlot honorSlot = RewardRendererInstantiator();
			honorSlot.SetData(BaseHonorPoint, "HonorIcon", UIStringDatas.StringData.ItemSlotTagNormal);
		}
		// 보너스 포인트
		if (BonusHonorPoint > 0)
		{
			InventoryEquipSlot honorSlot = RewardRendererInstantiator();
			honorSlot.SetData(BonusHonorPoint, "HonorIcon", UIStringDatas.StringData.FreeForAllBonusItem);
		}

		itemGrid.repositionNow = true;
		itemGrid.Reposition();

		OnExitDelegate = OnExit;
	}
	#endregion

	#region 탐색 모드 관련

	public void SetExplorationAllData(bool isWin, string spendTime, long explorationPoint, int akkad, Level level, Exp totalExp, Gold gold, Gem gem, int honor, GachaResult[] gachaResults, int mvpAkkad, long myContribution, Action OnExit)
	{

		OnExitDelegate = OnExit;
		HidePvpResultInfos();

		// 시간 표시
		m_pvpResultInfos[0].SetData(UIStringDatas.GetStringData(UIStringDatas.StringData.ExplorationTime), spendTime, PvpResultInfo.PvpResultIconType.None);
		// 몬스터 데미지
		m_pvpResultInfos[1].SetData(UIStringDatas.GetStringData(UIStringDatas.StringData.ExplorationMonsterDamagePoint), explorationPoint.ToString("##,###0") + "(" + myContribution.ToString("##,###0") + "%)", PvpResultInfo.PvpResultIconType.ExplorationPoint);

		// 골드 표시.
		string rewardGoldString = string.Empty;
		// The bonus text needs both a positive gold bonus percent and positive gold; otherwise the
		// raw amount is formatted alone.
		if (Engine.Instance.Player.Stat.IncGoldPercent.Int > 0 && gold.m_value > 0)
		{
			// 보너스로 얻은 골드 표시
			rewardGoldString = UIStringDatas.GetStringData(UIStringDatas.StringData.ResultRewardGoldExtra, gold.m_value.ToString("##,##0"), Engine.Instance.Player.Stat.IncGoldPercent.Int + 100);
		}
		else
		{
			// 얻은 골드 표시
			rewardGoldString = gold.RawValue.ToString("##,###0");
		}
		m_pvpResultInfos[2].SetData(UIStringDatas.GetStringData(UIStringDatas.StringData.ExplorationGoldRecord), rewardGoldString, PvpResultInfo.PvpResultIconType.Gold);
		// 아카드
		m_pvpResultInfos[3].SetData(UIStringDatas.GetStringData(UIStringDatas.StringData.ExplorationAkkadRecord), akkad.ToString("##,###0"), PvpResultInfo.PvpResultIconType.Akkad);
		// 보석 표시.
		if(gem.RawValue > 0)
		{
			// The gem row is filled only for a positive amount; otherwise row 4 stays hidden.
			m_pvpResultInfos[4].SetData(UIStringDatas.GetStringData(UIStringDatas.StringData.ExplorationGemRecord), gem.RawValue.ToString("##,###0"), PvpResultInfo.PvpResultIconType.Gem);	
		}

		ResetPosResizeResult(5);

		// 결과창 타이틀
		MapTable.MapInfo mapInfo = MapTable.Get(Engine.Instance.MapID);
		if (mapInfo != null)
		{
			m_gradeNameLabel.text = mapInfo.DisplayName;
		}

		// A loss ends here, after the rows and title are set but before any reward slot is
		// created.
		if (!isWin)
		{
			return;
		}

		// 보상 아이템 생성
		for (int i = 0; i < gachaResults.Length; ++i)
		{
			// The slot tag depends on the array position: index 2 is tagged normal, index 3 raid,
			// and every other index gets EOF.
			if (gachaResults[i].GachaType != GachaType.None)
			{
				InventoryEquipSlot gacha = RewardRendererInstantiator();
				gacha.SetData(UIUnitConverter.ItemInfoToGachaRendererData(gachaResults[i]), getExploratinoStringData(i));
			}
		}

		// MVP 보상 아이템 생성
		if (mvpAkkad != 0)
		{
			// The MVP slot is added only for a nonzero akkad amount.
			InventoryEquipSlot slot = RewardRendererInstantiator();
			slot.SetExplorationPointData(mvpAkkad);
		}
	}
	#endregion

	#region 지배의 탑 관련

	public void SetProofTowerAllData(bool isWin, string playerName, Level playerLevel, string spendTime, GachaResult[] gachaResults, Action OnExit)
	{
		OnExitDelegate = OnExit;
		m_levelBackground.SetData(playerLevel);
		m_levelBackground.gameObject.SetActive(true);
		m_levelNameLabel.text = playerName;

		Vector3 pos = m_levelNameLabel.transform.localPosition;
		// The name label is pinned to x = 301, keeping its y and z.
		pos.x = 301f;
		m_levelNameLabel.transform.localPosition = pos;

		int startMapID = LocalFormulaTable.Get(LocalFormulaDataTitle.ProofTowerStartMapID).Value;
		int maxFloor = LocalFormulaTable.Get(LocalFormulaDataTitle.ProofTowerMaxFloorCount).Value;
		// Floor index counted from the tower's start map. For example, a start of 5000 and a
		// current map of 5003 give index 3, and the title shows floor 4.
		int realFloor = Engine.Instance.MapID.RawValue - startMapID;

		m_gradeNameLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ProofTower) + " - " + UIStringDatas.GetStringData(UIStringDatas.StringData.ProofTowerFloor, realFloor + 1);
		m_titleLabels[0].text = UIStringDatas.GetStringData(UIStringDatas.StringData.TimerPrefixElapsedTime);
		m_dataLabels[0].text = spendTime;
		
		bool isNextFloorEnable = true;
		if(isWin)
		{
			m_buttonLabels[2].text = UIStringDatas.GetStringData(UIStringDatas.StringData.ProofTowerNextFloor);
			// The last floor is index maxFloor - 1, so with 10 floors, index 9 disables the
			// next-floor button.
			if(realFloor >= maxFloor - 1)
			{
				isNextFloorEnable = false;
			}
			else
			{
				MapID mapID = new MapID(Engine.Instance.MapID.RawValue + 1);
				isNextFloorEnable = InvalidateTicketCount(mapID);
			}
		}
		else
		{
			m_buttonLabels[2].text = UIStringDatas.GetStringData(UIStringDatas.StringData.ProofTowerPrevFloor);
			// Floor index 0 has no previous floor, so the button is disabled.
			if (realFloor <= 0)
			{
				isNextFloorEnable = false;
			}
			else
			{
				MapID mapID = new MapID(Engine.Instance.MapID.RawValue - 1);
				isNextFloorEnable = InvalidateTicketCount(mapID);
			}
		}
		// Button 2 is enabled only if the neighboring floor exists and the player has enough
		// tickets for it.
		m_buttons[2].isEnabled = isNextFloorEnable;

		// 보상 아이템 생성
		for (int i = 0; i < gachaResults.Length; ++i)
		{
			if (gachaResults[i].GachaType != GachaType.None)
			{
				InventoryEquipSlot gacha = RewardRendererInstantiator();
				gacha.SetData(UIUnitConverter.ItemInfoToGachaRendererData(gachaResults[i]));
			}
		}
	}

	private bool InvalidateTicketCount(MapID mapID, TicketType ticketType = TicketType.PVE)
	{
		// Returns false for an unknown map. PVE reads the user ticket count and other types read
		// the ticket manager's own count. The result is true when the count covers SpendTicket: a
		// cost of 2 passes with 2 tickets and fails with 1.
		MapTable.MapInfo mapInfo = MapTable.Get(mapID);
		if (mapInfo == null)
			return false;

		int ableTicketCount = 0;
		if (ticketType == TicketType.PVE)
		{
			ableTicketCount = Engine.Instance.TicketManager.GetUserTicketCount(UserTicketType.PVE);
		}
		else
		{
			ableTicketCount = Engine.Instance.TicketManager.GetTicketCount(ticketType);
		}
		
		if (mapInfo.SpendTicket > ableTicketCount)
		{
			return false;
		}
		return true;
	}

	#endregion

	private UIStringDatas.StringData getExploratinoStringData(int idx)
	{
		// Maps a reward position to the slot tag used by SetExplorationAllData.
		switch (idx)
		{
			case 2: return UIStringDatas.StringData.ItemSlotTagNormal;
			case 3: return UIStringDatas.StringData.ItemSlotTagRaid;
			default: return UIStringDatas.StringData.EOF;
		}
	}

	public void OnClickShowTargetInfo()
	{
		// Asks the context menu action for the stored opponent's character info, by user id and
		// class.
		if (m_EnemyInfo != null)
		{
			ContextMenuAction action = Engine.Instance.ContentsLogicManager.Get<ContextMenuAction>();
			action.RequestCharacterInfo(m_EnemyInfo.UserID, new ClassID(m_EnemyInfo.ClassID));
		}
	}

	/// <summary>
	/// 미션 상태 갱신 요청
	/// </summary>
	#region 미션 갱신 요청
	void MissionUpdate()
	{
		// Sends a mission status request; the reply goes to MissionUpdateRecieve, which merges the
		// updated missions into MissionTable and then calls OnFreeForAll on the cached action.
		MissionStatusUpdateRequestPacket requestPacket = new MissionStatusUpdateRequestPacket();
		PacketBoomerangForGameServer<MissionStatusUpdateRequestPacket, MissionStatusUpdateConfirmPacket> boomerang = new PacketBoomerangForGameServer<MissionStatusUpdateRequestPacket, MissionStatusUpdateConfirmPacket>(requestPacket);
		StartCoroutine(boomerang.Go(this, MissionUpdateRecieve, true, null, false));
	}

	void MissionUpdateRecieve(MissionStatusUpdateConfirmPacket packet)
	{
		MissionSyncData[] SyncData = packet.UpdatedMissions;
		MissionTable.AppendOrRefreshSyncData(SyncData);
		m_selectDungeonAction.OnFreeForAll();
	}
	#endregion
	public void RequestAsyncBattle(UserID friendUserID, ClassID classID)
	{
		// Requests a friendly battle on the engine's PvP map; the confirmation is handled by
		// OnConfirmAsyncBattle.
		AsyncBattleRequestPacket requestPacket = new AsyncBattleRequestPacket(friendUserID, Engine.pvpMapID, classID);
		PacketBoomerangForGameServer<AsyncBattleRequestPacket, AsyncBattleConfirmPacket> boomerang = new PacketBoomerangForGameServer<AsyncBattleRequestPacket, AsyncBattleConfirmPacket>(requestPacket);
		StartCoroutine(boomerang.Go(this, OnConfirmAsyncBattle, true, null, false));
	}

	private void OnConfirmAsyncBattle(AsyncBattleConfirmPacket packet)
	{
		// The opponent's info is stored on the engine before the PvP level loads, with an invalid
		// user id, -1 and the AsyncBattle combat type.
		Engine.Instance.AsyncBattleOpponentCreatureInfo = packet.CreatureInfo;
		Engine.Instance.LoadPvpLevel(Engine.pvpMapID, UserID.Invalid, -1, false, CombatType.AsyncBattle);
	}
}
