/*
 * Drives the left combat HUD panel: a timer, a stage info label, party progress bars, a
 * free-for-all kill feed and a list of per-stage map missions. InitializeMapmissions picks a
 * mission type from the combat type and the stage's mode scripts, then builds AbstractMapmission
 * objects into mapmissions. Each frame, Update ticks every mission into the serialized row with
 * the same index. SetDeadInfo resolves names through the creature table that OnCreatureInfo fills
 * and queues a notice. onKillInfoSign shows the queued notices one at a time with a TweenAlpha
 * fade, and killInfoChk gates when the next one may start.
 */
using Assets.Script;
using static Assets.Script.BattleLogicScript;
using Assets.Script.Common;
using Assets.Script.Engine;
using ServerLibrary.Packets;
using System.Collections.Generic;
using UnityEngine;

public class CombatHUDLeftBlock : MonoBehaviour
{
	/// <summary>
	/// Top and bottom gradient colors for the timer label. SetTimer uses entry 0 when time ascends
	/// and entry 1 when it descends.
	/// </summary>
	[System.Serializable]
	public struct LabelGradientColors
	{
		public Color top;
		public Color bottom;
	}
	public UILabel timerLabel;
	public LabelGradientColors[] timerLabelGradients;
	/// <summary>
	/// Index 0 is shown while the timer ascends and index 1 while it descends. SetTimer only
	/// touches them when there are at least two.
	/// </summary>
	public UISprite[] timerIcons;
	public UILabel stageInfoLabel;
	public PartyProgressBar[] partyProgressBars;
	public GameObject freeForAllContainer;
	
	/// <summary>
	/// Alpha tween on the stage info label, used to fade kill notices in and out. If it is
	/// unassigned, SetDeadInfo fetches it from stageInfoLabel.
	/// </summary>
	public TweenAlpha m_tweener;

	public GameObject mapmissionContainer;
	public UILabel missionTitleLabel;
	/// <summary>
	/// One UI row per mission slot. Mission i writes to row i, so there must be at least as many
	/// rows as missions built.
	/// </summary>
	[SerializeField] private MapmissionComponent[] _mapmissionComponents;
	private float killInfoTimer;
	private bool mapmissionInitialized;

	#region Mapmission

	public UISprite mapmissionBackground;
	/// <summary>
	/// Pixel height of one mission row. The background shrinks by this amount for each row that has
	/// no mission.
	/// </summary>
	public int eachMapmissionHeight = 23;

	/// <summary>
	/// Stays null for stage types that set no title, and ShowMissionStatusLabel then does nothing.
	/// </summary>
	public string mapmissionTitle { get; private set; }
	public List<AbstractMapmission> mapmissions = new List<AbstractMapmission>();

	#endregion Mapmission

	/// <summary>
	/// Starts the tween fully transparent and hides the whole panel outside combat levels.
	/// </summary>
	private void Start()
	{
		if (m_tweener != null)
			m_tweener.value = 0f;

		// 플레이가 아닌 항목에서는 진행하지 않는다.
		if (Engine.Engine.Instance.IsCombatLevel == false)
		{
			gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// 스테이지마다 다른 미션 목록을 초기화 한다.
	/// </summary>
	public void InitializeMapmissions(Assets.Script.BattleLogicScript.KillInfoDisplay killInfoDisplay,
	                                  CombatTimer combatTimer,
	                                  ProtectModeScript protectMode,
	                                  RescueModeScript rescueMode)
	{
		// 유저 입장에서는 싱크되지 않는다.
		if(Engine.Engine.Instance.HasToSync == SyncTo.VillageServer)
			return;

		// Missions are appended and never cleared here. Their order decides which UI row each one
		// fills.
		MapmissionType mapmissionType = GetMapmissoinType(killInfoDisplay, combatTimer, protectMode, rescueMode);
		// NormalStage has no case, so like None it adds no missions and sets no title.
		switch (mapmissionType)
		{
		case MapmissionType.None:
			break;

		// 보호
		case MapmissionType.Protect:
			// Protect combines a kill-all count, a boss kill when a boss exists, and protection of
			// the engine's Core. The title names the protect target, so without a Core no title is
			// set.
			mapmissions.Add(new MapmissionKillAll());
			ICreatureScript bossToProtect = Util.FindBossMonster();
			if(bossToProtect != null)
			{
				mapmissions.Add(new MapmissionKillOne(bossToProtect));
			}
			if (Engine.Engine.Instance.Core != null)
			{
				MapmissionProtectOne mapmission = new MapmissionProtectOne(Engine.Engine.Instance.Core);
				mapmissions.Add(mapmission);
				mapmissionTitle = UIStringDatas.GetString(UIStringDatas.StringData.MapmissionTitleProtect, mapmission.targetName);
			}
			break;

		// 타격
		case MapmissionType.Destroy:
			// Destroy needs a boss. If none is found, neither a mission nor a title is set and the
			// panel will not show.
			ICreatureScript bossToDestroy = Util.FindBossMonster();
			if (bossToDestroy != null)
			{
				string monsterName = NameTable.Get(bossToDestroy.NameID);
				mapmissionTitle = UIStringDatas.GetString(UIStringDatas.StringData.MapmissionTitleDestroy, monsterName);
				mapmissions.Add(new MapmissionDestroy(bossToDestroy));
			}
			break;

		// 호위
		case MapmissionType.Escort:
			// Escort pairs the hostage escort count with an optional boss kill.
			mapmissionTitle = UIStringDatas.GetStringData(UIStringDatas.StringData.MapmissionTitleEscort);
			mapmissions.Add(new MapmissionEscortAll());
			ICreatureScript bossToEscort = Util.FindBossMonster();
			if(bossToEscort != null)
			{
				mapmissions.Add(new MapmissionKillOne(bossToEscort));
			}
			break;

		// 구출
		case MapmissionType.Rescue:
			// Rescue uses the escape mission and the escape title, plus an optional boss kill.
			mapmissionTitle = UIStringDatas.GetStringData(UIStringDatas.StringData.MapmissionTitleEscape);
			mapmissions.Add(new MapmissionEscapeAll());
			ICreatureScript bossToRescue = Util.FindBossMonster();
			if(bossToRescue != null)
			{
				mapmissions.Add(new MapmissionKillOne(bossToRescue));
			}
			break;

		case MapmissionType.Toads:
			mapmissionTitle = UIStringDatas.GetStringData(UIStringDatas.StringData.MapmissionTitleToad);
			mapmissions.Add(new MapmissionKillToad());
			break;

		// Infinity Tower tracks floor progress through the monster spawn manager.
		case MapmissionType.InfinityTower:
			mapmissionTitle = UIStringDatas.GetStringData(UIStringDatas.StringData.MapmissionTitleInfinityTowerWin);
			mapmissions.Add(new MapmissionOnFloor());
			break;
		}
		
		if (mapmissionBackground != null)
		{
			// Example: with 3 rows of 23 pixels and 2 missions the height drops by 23, and with no
			// missions it drops by 69. The subtraction is applied again on every call.
			mapmissionBackground.height -= eachMapmissionHeight * (_mapmissionComponents.Length - mapmissions.Count);
		}
	}

	/// <summary>
	/// Creature info keyed by network ID and filled by OnCreatureInfo. Dictionary.Add throws if an
	/// ID arrives twice.
	/// </summary>
	readonly Dictionary<NetID, CreatureInfo> m_creaturesInfo = new Dictionary<NetID, CreatureInfo>();
	/// <summary>
	/// Kill notices waiting to be shown, oldest first.
	/// </summary>
	List<FreeForAllInfoData> freeForAllInfoDataList = new List<FreeForAllInfoData>();

	/// <summary>
	/// 네트워크 아이디로 크리쳐 인포를 찾는다.
	/// 찾지 못한 경우 "fail"이 반환된다.
	/// </summary>
	public string GetCreatureName(NetID id)
	{
		// An entry stored as null is treated the same as a missing ID.
		CreatureInfo creatureInfo;
		if (m_creaturesInfo.TryGetValue(id, out creatureInfo) && creatureInfo != null)
		{
			return creatureInfo.CreatureName;
		}
		return "fail";
	}

	public Level GetCreatureLevel(NetID id)
	{
		CreatureInfo creatureInfo;
		if (m_creaturesInfo.TryGetValue(id, out creatureInfo) && creatureInfo != null)
		{
			return creatureInfo.Level;
		}
		// Level.Invalid covers both unknown IDs and entries stored as null.
		return Level.Invalid;
	}
	
	/// <summary>
	/// InfinityTower maps directly, and the listed match types get no missions. For any other type
	/// the checks run in order: toad kill display, a protect script, a rescue script by its mode, a
	/// timer whose time-over result is defeat, and finally Normal combat. The first match wins, so
	/// a stage with both protect and rescue scripts becomes Protect.
	/// </summary>
	private static MapmissionType GetMapmissoinType(KillInfoDisplay killInfoDisplay, CombatTimer combatTimer, ProtectModeScript protectMode, RescueModeScript rescueMode)
	{
		switch (Engine.Engine.Instance.CombatType)
		{
		case global::CombatType.InfinityTower:
			return MapmissionType.InfinityTower;
		case global::CombatType.EliteRaid:
		case global::CombatType.FreeForAll:
		case global::CombatType.PvPLeague:
		case global::CombatType.Tutorial:
		case global::CombatType.AsyncBattle:
		case global::CombatType.Coop:
			return MapmissionType.None;
		default :
			if (killInfoDisplay == KillInfoDisplay.KillToads)
			{
				return MapmissionType.Toads;
			}

			if (protectMode != null)
			{
				return MapmissionType.Protect;
			}

			if (rescueMode != null)
			{
				// A rescue mode other than Escape or Escort falls through to the timer check.
				switch (rescueMode.m_rescueMode)
				{
				case RescueMode.Escape:
					return MapmissionType.Rescue;
				case RescueMode.Escort:
					return MapmissionType.Escort;
				}
			}

			if (combatTimer != null)
			{
				CombatTimer.GameResult gameResultWhenTimeOver = combatTimer.m_gameResultWhenTimeOver;
				if (gameResultWhenTimeOver == CombatTimer.GameResult.Defeat)
				{
					return MapmissionType.Destroy;
				}
			}

			// if not normal stage type then return None
			if (Engine.Engine.Instance.CombatType == global::CombatType.Normal)
			{
				return MapmissionType.NormalStage;
			}
			return MapmissionType.None;
		}
	}
	
	/// <summary>
	/// Shows a time string with the icon and gradient for counting up or down. Null or empty text,
	/// or a missing label, leaves the timer unchanged.
	/// </summary>
	public void SetTimer(bool isAscending, string time)
	{
		if (string.IsNullOrEmpty(time) || (timerLabel == null))
			return;
	// gameobject is not active when interrupted.
	if(timerLabel.gameObject.activeSelf == false)
	{
		timerLabel.gameObject.SetActive(true);
	}
	// Both arrays need at least two entries; with fewer, the icons or the gradient are left as
	// they are.
	if (1 < timerIcons.Length)
		{
			timerIcons[0].gameObject.SetActive(isAscending);
			timerIcons[1].gameObject.SetActive(!isAscending);
		}
		if (1 < timerLabelGradients.Length)
		{
			int index = isAscending ? 0 : 1;
			timerLabel.gradientTop = timerLabelGradients[index].top;
			timerLabel.gradientBottom = timerLabelGradients[index].bottom;
		}
		timerLabel.text = time;
		if(timerLabel.gameObject.activeSelf == false)
	{
		timerLabel.gameObject.SetActive(true);
	}
	}
	
	/// <summary>
	/// Empty text is ignored, so this method cannot clear the label.
	/// </summary>
	public void SetStageInfoLabel(string txt)
	{
		if (string.IsNullOrEmpty(txt) || (stageInfoLabel == null))
			return;
		stageInfoLabel.text = txt;
	}
	
	/// <summary>
	/// 맵미션의 라벨들을 표시 형태를 결정한다.
	/// </summary>
	/// <param name="isShow"></param>
	public void ShowMissionStatusLabel(bool isShow)
	{
		// Hiding also requires a title, so before InitializeMapmissions sets one, neither showing
		// nor hiding has any effect.
		if (mapmissionContainer == null || mapmissions == null || string.IsNullOrEmpty(mapmissionTitle))
			return;

		mapmissionContainer.SetActive(isShow);
		SetMissionTitleLabel(mapmissionTitle);
		for (int index = 0; index < mapmissions.Count; index++)
		{
			// Only rows backed by a mission are switched on; unused rows keep whatever state the
			// scene gave them.
			_mapmissionComponents[index].label.gameObject.SetActive(true);
		}
	}
	
	public void SetMissionTitleLabel(string txt)
	{
		if (missionTitleLabel == null)
			return;
		missionTitleLabel.text = txt;
	}
	
	public void SetMissionStatusfreeForAllContainer(bool chk)
	{
		if (freeForAllContainer == null)
			return;
		freeForAllContainer.SetActive(chk);
		// Init runs on both show and hide, and expects a PartyScoreContainer on the container.
		freeForAllContainer.GetComponent<PartyScoreContainer>().Init();
	}
	
	public void SetPartyData(int _rendererIndex, NetID uniqueID, bool _visible, bool isMySelf, bool isTarget,int rank,int _jobType,int level,string _characterName,float _hpValue,int _damage, System.Action<int> partyCharacterButtonClick)
	{
		// Indices past the bar array are ignored. The NetID is passed on as its raw value.
		if (_rendererIndex >= partyProgressBars.Length)
			return;
		partyProgressBars[_rendererIndex].SetPartyData(_visible, isMySelf, isTarget, rank, uniqueID.RawValue, _jobType, level, _characterName, _hpValue, _damage, partyCharacterButtonClick);
	}

	//자유 대련에서 다른 캐릭터가 죽었을때 알려주는 커맨드
	public void SetDeadInfo(NetID deadCreatureId, NetID attakerId)
	{
		// A notice is queued only when both the victim and the attacker are in the creature table;
		// otherwise it is dropped.
		FreeForAllInfoData list = new FreeForAllInfoData();

		CreatureInfo creatureList = new CreatureInfo();
		bool chkCreature = m_creaturesInfo.TryGetValue(deadCreatureId, out creatureList);
		if(chkCreature == true)
		{
			list.deadCreature = creatureList.CreatureName;
		}
		
		CreatureInfo attakerList = new CreatureInfo();
		bool chkAttaker = m_creaturesInfo.TryGetValue(attakerId, out attakerList);
		if(chkAttaker == true)
		{
			list.attakCreature = attakerList.CreatureName;
		}

		if(chkCreature == true && chkAttaker == true)
		{
			freeForAllInfoDataList.Add(list);
		}

		// The tween is fetched lazily here because onKillInfoSign uses it without a null check.
		if(m_tweener == null)
		{
			m_tweener = stageInfoLabel.GetComponent<TweenAlpha>();
		}
		// Reopens the feed, so Update shows the next queued notice and restarts the tween even if
		// a fade is still running.
		killInfoChk = true;
	}

	//파티정보도 넣는다
	public void OnCreatureInfo(CreatureInfo creatureInfo)
	{
		// Registers the creature for name and level lookups, then passes it to the
		// PartyScoreContainer on freeForAllContainer.
		m_creaturesInfo.Add(creatureInfo.NetID, creatureInfo);
		freeForAllContainer.GetComponent<PartyScoreContainer>().OnStartItemSetting(creatureInfo);
	}
	
	
	#region Update
	void Update()
	{
		// Missions tick only while their container is active in the scene.
		if (mapmissionContainer != null && mapmissionContainer.activeSelf && mapmissions != null)
		{
			for (int index = 0; index < mapmissions.Count; index++)
			{
				AbstractMapmission mapmission = mapmissions[index];
				MapmissionComponent component = _mapmissionComponents[index];
				if (mapmission == null) continue;

				mapmission.UpdateState();
				component.label.text = mapmission.GetStateText();

				// check
				if (component.check.activeSelf == false && mapmission.isSuccess)
				{
					// The check mark and completion effect turn on the first frame a mission
					// reports success. The now-active check then keeps this branch from running
					// again.
					component.check.SetActive(mapmission.isSuccess);
					component.completeEff.SetActive(true);
				}
			}
		}
		
		// killInfoChk is false while a notice is fading in. It turns true again when the fade-in
		// finishes or a new death is reported.
		if(freeForAllInfoDataList != null && killInfoChk == true)
		{
			if(freeForAllInfoDataList.Count > 0)
			{
				onKillInfoSign();
			}
		}
	}

	/// <summary>
	/// True when the kill feed may show the next notice; starts true so the first notice shows at
	/// once.
	/// </summary>
	bool killInfoChk = true;
	
	/// <summary>
	/// Shows the oldest queued notice, removes it from the queue and replays the fade-in from the
	/// start. onTweenFinished on this object is registered as the tween's finish callback.
	/// </summary>
	void onKillInfoSign()
	{
		m_tweener.delay = 0.1f;

		killInfoChk = false;

		FreeForAllInfoData list = freeForAllInfoDataList[0];
		// The bracketed tags are NGUI color markup; the text reads that the attacker defeated the
		// victim.
		stageInfoLabel.text = string.Format("[-][FFE823]{0}[-]님이 [-][5FA3FF] {1}[-]님을 처치", list.attakCreature, list.deadCreature);

		freeForAllInfoDataList.Remove(list);

		m_tweener.ResetToBeginning();
		m_tweener.PlayForward();
		m_tweener.eventReceiver = gameObject;
		m_tweener.delay = 5f;
		m_tweener.callWhenFinished = "onTweenFinished";
	}
	
	/// <summary>
	/// After a fade-in (flag false), this plays the fade-out and reopens the feed. If the tween
	/// reports finishing again with the flag already true, nothing happens.
	/// </summary>
	public void onTweenFinished()
	{
		if(killInfoChk == false)
		{
			m_tweener.PlayReverse();
			m_tweener.delay = 1f;

			killInfoChk = true;
		}
	}
	
	private void onTweenBackFinished()
	{
		killInfoChk = true;
	}

	#endregion Update

	/// <summary>
	/// One queued kill notice, holding the display names of the victim and the attacker.
	/// </summary>
	public class FreeForAllInfoData
	{
		public string deadCreature;
		public string attakCreature;
	}

	/// <summary>
	/// One mission row: a progress label, a check mark and a completion effect.
	/// </summary>
	[System.Serializable]
	private struct MapmissionComponent
	{
		public UILabel label;
		public GameObject check;
		public GameObject completeEff;
	}
	private enum MapmissionType
	{
		None,
		NormalStage,
		Protect,
		Destroy,
		Escort,
		Rescue,
		Toads,
		InfinityTower,
	}

	#region AbstractMapmission
	/// <summary>
	/// Base for a mission with an integer goal and progress, a Doing or Success state, and display
	/// formats indexed by state. Subclass constructors set the goal, the display type and the
	/// formats. Their UpdateState advances current and state, and the panel's Update calls it each
	/// frame.
	/// </summary>
	public abstract class AbstractMapmission
	{
		public enum State
		{
			Doing,
			Success,
		};
		public enum DisplayType
		{
			None,
			Current,
			Remain,
		};

		protected AbstractMapmission()
		{
		}

		protected int goal { get; set; }
		protected int current { get; set; }
		protected State state { get; set; }
		protected DisplayType displayType { get; set; }
		protected string[] displayFormats { get; set; }
		public string goalText { get; protected set; }

		/// <summary>
		/// Once a subclass sets Success it never resets it, so success is permanent.
		/// </summary>
		public bool isSuccess
		{
			get { return (state == State.Success); }
		}

		public abstract void UpdateState();

		public virtual string GetStateText()
		{
			if (displayFormats != null && displayFormats.Length > 0)
			{
				// Doing picks format 0 and Success picks format 1. The clamp keeps a one-format
				// array valid for both states.
				int stateIndex = Mathf.Clamp((int) state, 0, displayFormats.Length - 1);
				switch (displayType)
				{
				case DisplayType.None: return string.Format(displayFormats[stateIndex]);
				case DisplayType.Current: return string.Format(displayFormats[stateIndex], current, goal);
				case DisplayType.Remain:
				// Example: goal 10 and current 3 give Remain arguments (7, 10); Current would give
				// (3, 10).
				default: return string.Format(displayFormats[stateIndex], goal - current, goal);
				}
			}
			return string.Empty;
		}

		public override string ToString()
		{
			return string.Format("state:{0}, progress:{1}/{2}, text:{3}", state, current, goal, GetStateText());
		}
	}

	/// <summary>
	/// Succeeds once the given creature is dead. The success format prefixes the goal text with
	/// NGUI color and strikethrough tags.
	/// </summary>
	private class MapmissionKillOne : AbstractMapmission
	{
		protected readonly ICreatureScript target;

		public MapmissionKillOne(ICreatureScript target)
		{
			this.target = target;

			goalText = UIStringDatas.GetString(UIStringDatas.StringData.MapmissionKillBoss);
			displayFormats = new string[] { goalText, "[ACAAA0][s]" + goalText };
		}

		public override void UpdateState()
		{
			if (state == State.Success) return;

			// A null target never succeeds.
			if (target != null && target.IsDead)
			{
				state = State.Success;
			}
		}
	}

	/// <summary>
	/// Same death check as MapmissionKillOne, but the goal text names the target and replaces the
	/// text the base constructor set.
	/// </summary>
	private class MapmissionDestroy : MapmissionKillOne
	{
		public MapmissionDestroy(ICreatureScript target)
			: base(target)
		{
			goalText = UIStringDatas.GetString(UIStringDatas.StringData.MapmissionDestroy, targetName);
			displayFormats = new string[] { goalText, "[ACAAA0][s]" + goalText };
		}

		public string targetName
		{
			get
			{
				if (target == null) return string.Empty;
				// A null name from NameTable becomes an empty string.
				return NameTable.Get(target.NameID) ?? string.Empty;
			}
		}
	}

	/// <summary>
	/// Counts caught monsters against the recorder's total monster count minus one.
	/// </summary>
	private class MapmissionKillAll : AbstractMapmission
	{
		public MapmissionKillAll()
		{
			displayType = DisplayType.Current;
			// Example: 12 total monsters give a goal of 11.
			goal = Engine.Engine.Instance.CombatRecorder.TotalMonsterCount - 1;
			
			var killMonsters = UIStringDatas.GetStringData(UIStringDatas.StringData.MapmissionKillMonsters);
			displayFormats = new string[] { killMonsters , "[ACAAA0][s]" + killMonsters };
			goalText = UIStringDatas.GetString(UIStringDatas.StringData.MapmissionKillMonstersGoal, goal);
		}

		public override void UpdateState()
		{
			if (state == State.Success) return;
			
			// Skips work while the recorder's count is unchanged since the last frame.
			if (current == Engine.Engine.Instance.CombatRecorder.CatchMonsterCount) return;

			current = Engine.Engine.Instance.CombatRecorder.CatchMonsterCount;
			// Reaching or passing the goal succeeds. With a goal of zero or less, the first
			// changed count succeeds.
			if (goal <= current)
			{
				state = State.Success;
			}
		}
	}

	/// <summary>
	/// Counts rescued hostages against the recorder's total hostage count.
	/// </summary>
	private class MapmissionEscapeAll : AbstractMapmission
	{
		public MapmissionEscapeAll()
		{
			displayType = DisplayType.Current;
			goal = Engine.Engine.Instance.CombatRecorder.TotalHostageCount;
			
			var escape = UIStringDatas.GetStringData(UIStringDatas.StringData.MapmissionEscape);
			displayFormats = new string[] { escape , "[ACAAA0][s]" + escape };
			goalText = UIStringDatas.GetString(UIStringDatas.StringData.MapmissionEscapeGoal, goal);
		}

		public override void UpdateState()
		{
			if (state == State.Success) return;
			
			if (current == Engine.Engine.Instance.CombatRecorder.RescuedHostageCount) return;

			current = Engine.Engine.Instance.CombatRecorder.RescuedHostageCount;
			if (goal <= current)
			{
				state = State.Success;
			}
		}
	}

	/// <summary>
	/// Uses the same hostage counting as MapmissionEscapeAll, with escort strings.
	/// </summary>
	private class MapmissionEscortAll : AbstractMapmission
	{
		public MapmissionEscortAll()
		{
			displayType = DisplayType.Current;
			goal = Engine.Engine.Instance.CombatRecorder.TotalHostageCount;
			
			var escort = UIStringDatas.GetStringData(UIStringDatas.StringData.MapmissionEscort);
			displayFormats = new string[] { escort , "[ACAAA0][s]" + escort };
			goalText = UIStringDatas.GetString(UIStringDatas.StringData.MapmissionEscortGoal, goal);
		}

		public override void UpdateState()
		{
			if (state == State.Success) return;
			
			if (current == Engine.Engine.Instance.CombatRecorder.RescuedHostageCount) return;

			current = Engine.Engine.Instance.CombatRecorder.RescuedHostageCount;
			if (goal <= current)
			{
				state = State.Success;
			}
		}
	}

	/// <summary>
	/// UpdateState is empty, so this mission stays in Doing and its check mark never shows.
	/// </summary>
	private class MapmissionProtectOne : AbstractMapmission
	{
		private readonly ICreatureScript target;
		public MapmissionProtectOne(ICreatureScript target)
		{
			this.target = target;
			
			goalText = UIStringDatas.GetStringData(UIStringDatas.StringData.MapmissionProtect, targetName);
			displayFormats = new string[] { goalText, "[ACAAA0][s]" + goalText };
		}

		public string targetName
		{
			get
			{
				if (target == null) return string.Empty;
				return NameTable.Get(target.NameID) ?? string.Empty;
			}
		}

		public override void UpdateState()
		{
		}
	}

	/// <summary>
	/// Tracks the spawn manager's current group index as floor progress against its total group
	/// count.
	/// </summary>
	private class MapmissionOnFloor : AbstractMapmission
	{
		private readonly MonsterSpawnManagerScript target;

		public MapmissionOnFloor()
		{
			displayType = DisplayType.Current;

			target = GameObject.FindObjectOfType<MonsterSpawnManagerScript>();
			// Without a spawn manager, goal and formats stay unset. GetStateText then returns
			// empty text and UpdateState does nothing.
			if(target == null)
			{
				Debug.LogWarning("failed to find typeof MonsterSpawnManagerScript.");
				return;
			}

			goal = target.TotalMonsterGroupCount;
			
			var infinityTower = UIStringDatas.GetStringData(UIStringDatas.StringData.MapmissionInfinityTower);
			displayFormats = new string[] { infinityTower, "[ACAAA0][s]" + infinityTower };
			goalText = UIStringDatas.GetString(UIStringDatas.StringData.MapmissionInfinityTowerGoal, goal);
		}

		public override void UpdateState()
		{
			if (state == State.Success) return;
			
			if (target == null) return;
			
			if (current == target.CurrentGroupIndex) return;

			current = target.CurrentGroupIndex;
			// The index must pass the goal, not just reach it: with a goal of 5, index 5 is still
			// Doing and index 6 succeeds.
			if (goal < current)
			{
				state = State.Success;
			}
		}

		public override string GetStateText()
		{
			if (displayFormats != null && displayFormats.Length > 0)
			{
				int stateIndex = Mathf.Clamp((int)state, 0, displayFormats.Length - 1);
				// Displays the index plus one, so group index 0 shows as 1 of the goal.
				return string.Format(displayFormats[stateIndex], current + 1, goal);
			}
			return string.Empty;
		}
	}
	
	/// <summary>
	/// Tracks caught monsters for display only. UpdateState never sets Success, so this mission
	/// never completes.
	/// </summary>
	private class MapmissionKillToad : AbstractMapmission
	{
		public MapmissionKillToad()
		{
			displayType = DisplayType.Current;
			goal = Engine.Engine.Instance.CombatRecorder.TotalMonsterCount;
			
			var toad = UIStringDatas.GetStringData(UIStringDatas.StringData.MapmissionToad);
			displayFormats = new string[] { toad , "[ACAAA0][s]" + toad };
			goalText = UIStringDatas.GetString(UIStringDatas.StringData.MapmissionToadGoal);
		}
		
		public override void UpdateState()
		{
			if (state == State.Success) return;
			
			if (current == Engine.Engine.Instance.CombatRecorder.CatchMonsterCount) return;
			
			current = Engine.Engine.Instance.CombatRecorder.CatchMonsterCount;
		}
	}

	#endregion AbstractMapmission

}
