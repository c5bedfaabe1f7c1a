/*
 * Fills the level-up popup with the new level, what it unlocks, and before and after values for
 * ticket cap, attack, defense and health. SetData drives it all. SetLabels and SetValue read the
 * engine's stored old level and old stats, and only afterwards are those snapshots overwritten
 * with current values, so the next popup compares from this level. SetData then reports the level
 * to the social platform, keeps the close button off for two seconds, and refreshes the village
 * HUD reborn button. Closing runs the given callback before fading out.
 */
using System.Collections;
using UnityEngine;
using Assets.Script.Engine;
using Assets.Script.SocialPlatform;
using ServerLibrary.Packets;

public class LevelupNoticeDialog : DialogComponent
{
	private const float m_enabledButtonSec = 2f;

	public UILabel m_titleLabel1; // 팝업 타이틀 1
	public UILabel m_titleLabel2; // 팝업 타이틀 2
	public UILabel m_titleDesLabel; // 팝업 타이틀 설명

	[Header("공통")]
	public UILabel m_ticketTitleLabel;	// 정벌 입장권 타이틀
	public UILabel m_attackPowerTitleLabel; // 공격력 타이틀
	public UILabel m_deffencePowerTitleLavel; // 방어력 타이틀
	public UILabel m_healthPowerTitleLabel; // 체력 타이틀
	public UILabel[] m_openDescLabel1s;// 열리는 설명 1
	public UILabel[] m_openDescLabel2s; // 열리는 설명 2
	public UILabel m_openDescLabel3; // 보상 설명 3
	public UILabel m_clickMessageLabel; //내용 표시 라벨
	public GameObject[] m_descObjects;	// 열리는 설명 오브젝트
	public UIButton m_closeButton; // 닫기 버튼

	[Header("정벌 입장권")]
	public UILabel m_ticketPrevDataLabel;
	public UILabel m_ticketNextDataLabel;

	[Header("공격력")]
	public UILabel m_attackPowerPrevDataLabel;
	public UILabel m_attackPowerNextDataLabel;

	[Header("방어력")]
	public UILabel m_deffencePowerPrevDataLabel;
	public UILabel m_deffencePowerNextDataLabel;

	[Header("체력")]
	public UILabel m_healthPowerPrevDataLabel;
	public UILabel m_healthPowerNextDataLabel;

	private int m_newLevel;
	private System.Action OnCloseEvent;
	private bool m_isGuardianLevel;
	private bool m_isFirstGuardianLevelup;

	public void SetData(int newLevel, bool isFirstGuardianLevelup, System.Action closeEvent)
	{
		m_newLevel = newLevel;
		OnCloseEvent = closeEvent;
		// Based on the player's current level, not newLevel; true only above the table's max class
		// level.
		m_isGuardianLevel = IsGuardianLevel();
		m_isFirstGuardianLevelup = isFirstGuardianLevelup;

		SetLabels();
		SetValue();


		// UI 스테이터스 값 초기화
		Engine.Instance.PlayerOldLevel = Engine.Instance.PlayerInfo.Level;
		Engine.Instance.PlayerOldExp = Engine.Instance.PlayerInfo.Exp;
		Engine.Instance.PlayerOldFinalDefenceValue = Engine.Instance.Player.Stat.FinalDefenceValue;
		Engine.Instance.PlayerOldFinalOffenceValue = Engine.Instance.Player.Stat.FinalOffenceValue;
		Engine.Instance.PlayerOldTotalMaxHpValue = Engine.Instance.Player.Stat.TotalMaxHp.Int;

		// 레벨 업 팝업이 뜨면 소셜플랫폼 지원(iOS:GameCenter) 
		SocialPlatform.Instance.OnLevelAchieved(newLevel);

		// Started by name, so this string must match the coroutine method's name.
		StartCoroutine("SetBackgroundClickEvet");
		CheckHUDSceneRebornButton();
	}

	private void SetLabels()
	{
		if (m_isGuardianLevel)
		{
			// Guardian levels are shown relative to the max class level: if that value were 60,
			// level 63 would show 3.
			m_titleLabel1.text = (m_newLevel - FormulaTable.Get(FormulaDataTitle.Max_Class_Level).Value).ToString();
			m_titleLabel2.text = (m_newLevel - FormulaTable.Get(FormulaDataTitle.Max_Class_Level).Value).ToString();
			m_titleDesLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.GurdianClass) + " " + UIStringDatas.GetStringData(UIStringDatas.StringData.PlayerLevelUp);
		}
		else
		{
			m_titleLabel1.text = m_newLevel.ToString();
			m_titleLabel2.text = m_newLevel.ToString();
			m_titleDesLabel.text = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.PlayerLevelUp), m_newLevel);
		}

		for (int i = 0; i < m_openDescLabel1s.Length; i++)
		{
			// The argument is the number of levels gained; old level 10 and new level 12 give 2.
			m_openDescLabel1s[i].text = UIStringDatas.GetStringData(UIStringDatas.StringData.GetSkillPointDesc, m_newLevel - Engine.Instance.PlayerOldLevel.RawValue);
		}

		for (int i = 0; i < m_openDescLabel2s.Length; i++)
		{
			m_openDescLabel2s[i].text = UIStringDatas.GetStringData(m_isFirstGuardianLevelup == true ? UIStringDatas.StringData.FirstGuardianReward : UIStringDatas.StringData.OpenDungeon);
		}

		// 레이블 값 초기화
		m_ticketTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.MaxNormalTicket);
		m_attackPowerTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.AttackPower);
		m_deffencePowerTitleLavel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.DeffencePower);
		m_healthPowerTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.HealthPower);
		m_clickMessageLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.TouchScreen);

		m_openDescLabel3.text = string.Empty;
	}

	private void SetValue()
	{
		// index picks which description layout is activated at the end. It gains 1 for a kingdom
		// stone or first guardian level-up and 1 more when dungeons open, so it ends at 0, 1 or 2.
		int index = 0;
		KingdomStoneTableInfo kingdomStoneInfo = CheckOpenKingdomStone();

		if (kingdomStoneInfo != null || m_isFirstGuardianLevelup == true)
		{
			index++;
		}

		MapTable.MapInfo[] dungeons = CheckOpenDungeon();

		if (dungeons != null && dungeons.Length > 0)
		{
			bool sameLine = true;

			// Without a kingdom stone, the dungeon names replace the indexed second label's text.
			// With one, they are appended to the third label instead.
			if (kingdomStoneInfo == null)
			{
				m_openDescLabel2s[index].text = string.Empty;
				sameLine = false;
			}

			for (int i = 0; i < dungeons.Length; i++)
			{
				var data = dungeons[i].MapDescTitle;

				// Names are joined with slashes; two dungeons A and B give "A/B".
				if (i < dungeons.Length - 1)
				{
					data = data + "/";
				}

				if (sameLine == true)
				{
					m_openDescLabel3.text = m_openDescLabel3.text + data;
				}
				else
				{
					m_openDescLabel2s[index].text = m_openDescLabel2s[index].text + data;
				}
			}

			index++;
		}
		else
		{
			// When no dungeon opens, the indexed label gets the reward or dungeon notice text
			// again.
			m_openDescLabel2s[index].text = UIStringDatas.GetStringData(m_isFirstGuardianLevelup == true ? UIStringDatas.StringData.FirstGuardianReward : UIStringDatas.StringData.OpenDungeon);
		}

		var creature = Engine.Instance.Player;
		ServerLibrary.Packets.LevelTable.Stat prevStat;
		ServerLibrary.Packets.LevelTable.Stat nextStat;
		var isLevelTableExist = false;
		// An old level raw value of -1 means no recorded old level, so the level just below the
		// new one is used.
		var findLevel = Engine.Instance.PlayerOldLevel.RawValue == -1 ? m_newLevel - 1 : Engine.Instance.PlayerOldLevel.RawValue;
		isLevelTableExist = ServerLibrary.Packets.LevelTable.TryGetStat(creature.ClassID, new ServerLibrary.Packets.Level(findLevel), out prevStat);
		// Both levels need a level table entry; if either is missing, the stat labels keep
		// whatever text they had.
		isLevelTableExist &= ServerLibrary.Packets.LevelTable.TryGetStat(creature.ClassID, new ServerLibrary.Packets.Level(m_newLevel), out nextStat);

		if (isLevelTableExist)
		{
			int ticket = TicketManager.UserTicketTypeMaxCount(ServerLibrary.Packets.UserTicketType.PVE);
			string max_ticket;

			var maxLevelCharCount = 0;

			// Counts how many character slots from 0 to 5 are already at the max level.
			for (int i = 0; i < 6; i++)
			{
				var fInfo = Engine.Instance.GetPlayerInfo(i);

				if (fInfo != null)
				{
					if (fInfo.Level == Engine.Instance.GetCharacterMaxLevel())
					{
						maxLevelCharCount++;
					}
				}
			}

			// The previous ticket cap comes from the old level's table stat in two cases: at most
			// one character is maxed and it is this class, or several are maxed and this class is
			// at a guardian level. Otherwise the current cap is shown on both sides.
			if (maxLevelCharCount <= 1)
			{
				if (Engine.Instance.GetPlayerInfo(creature.ClassID).Level == Engine.Instance.GetCharacterMaxLevel())
				{
					max_ticket = prevStat.MaxStoryTicket.ToString();
				}
				else
				{
					max_ticket = TicketManager.UserTicketTypeMaxCount(ServerLibrary.Packets.UserTicketType.PVE).ToString();
				}
			}
			else if (Engine.Instance.GetPlayerInfo(creature.ClassID).Level.IsGuardianLevel())
			{
				max_ticket = prevStat.MaxStoryTicket.ToString();
			}
			else
			{
				max_ticket = TicketManager.UserTicketTypeMaxCount(ServerLibrary.Packets.UserTicketType.PVE).ToString();
			}


			m_ticketPrevDataLabel.text = max_ticket;
			m_ticketNextDataLabel.text = ticket.ToString();


			// Previous values come from the snapshots taken before this popup, which SetData
			// refreshes after this method returns.
			m_attackPowerPrevDataLabel.text = Engine.Instance.PlayerOldFinalOffenceValue.ToString();
			m_attackPowerNextDataLabel.text = creature.Stat.FinalOffenceValue.ToString();

			m_deffencePowerPrevDataLabel.text = Engine.Instance.PlayerOldFinalDefenceValue.ToString();
			m_deffencePowerNextDataLabel.text = creature.Stat.FinalDefenceValue.ToString();

			m_healthPowerPrevDataLabel.text = Engine.Instance.PlayerOldTotalMaxHpValue.ToString();
			m_healthPowerNextDataLabel.text = creature.Stat.TotalMaxHp.IntString();
		}
		m_descObjects[index].SetActive(true);
	}

	/// <summary>
	/// The combat modes checked for a map that opens at the new level; CheckOpenDungeon takes at
	/// most one map per mode.
	/// </summary>
	private readonly CombatType[] CheckCombatTypes = new CombatType[] { CombatType.PvPLeague, CombatType.Defence, CombatType.InfinityTower, CombatType.FreeForAll, CombatType.Coop,
																		CombatType.EliteRaid, CombatType.WeekdayDungeon, CombatType.Exploration};

	private bool IsGuardianLevel()
	{
		if (Engine.Instance.PlayerInfo.Level > new Level(FormulaTable.Get(FormulaDataTitle.Max_Class_Level).Value))
		{
			return true;
		}
		return false;
	}

	public void CheckHUDSceneRebornButton()
	{
		if (Engine.Instance.UIContainer.HudScene != null)
		{
			if (Engine.Instance.UIContainer.HudScene.villageUI != null)
			{
				Engine.Instance.UIContainer.HudScene.villageUI.SetHUDSceneRebornButton();
			}
		}
	}

	public MapTable.MapInfo[] CheckOpenDungeon()
	{
		var infoList = new System.Collections.Generic.List<MapTable.MapInfo>();

		for (int i = 0; i < CheckCombatTypes.Length; i++)
		{
			CombatType combatType = CheckCombatTypes[i];
			MapTable.MapInfo combatTypeInfo = this.CheckOpenDungeon(combatType);

			if (combatTypeInfo == null)
			{
				continue;
			}

			infoList.Add(combatTypeInfo);
		}

		// Returns an empty array, not null, when nothing opens.
		return infoList.ToArray();
	}

	public MapTable.MapInfo CheckOpenDungeon(CombatType combatType)
	{
		MapTable.MapInfo mapInfo = null;
		var maps = MapTable.GetCombatTypeToInfos(combatType);

		foreach (var map in maps)
		{
			// The first map whose required level equals the new level exactly is taken.
			if (map.RequireLevel != m_newLevel)
			{
				continue;
			}

			mapInfo = map;
			break;
		}

		return mapInfo;
	}

	public KingdomStoneTableInfo CheckOpenKingdomStone()
	{
		KingdomStoneTableInfo kingdomInfo = null;

		foreach (var item in KingdomStoneTable.GetAllData())
		{
			// Takes the first stone requiring exactly the new level, or null if none does.
			if (item.RequireLevel != m_newLevel)
			{
				continue;
			}

			kingdomInfo = item;
			break;
		}
		return kingdomInfo;
	}

	IEnumerator SetBackgroundClickEvet()
	{
		// Stops the popup from being closed and hides the touch hint for m_enabledButtonSec
		// seconds.
		m_closeButton.enabled = false;
		m_clickMessageLabel.gameObject.SetActive(false);
		yield return new UnityEngine.WaitForSeconds(m_enabledButtonSec);
		m_clickMessageLabel.gameObject.SetActive(true);
		m_closeButton.enabled = true;
	}

	public void OnClickClose()
	{
		if (OnCloseEvent != null)
		{
			// The callback runs before the fade starts.
			OnCloseEvent();
		}
		fadeOutEffect();
	}


}
