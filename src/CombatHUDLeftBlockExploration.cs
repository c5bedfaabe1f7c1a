/*
 * Drives the left exploration combat HUD: a mission list and a user list in two tabs,
 * grand-mission progress with reward points, and a raid countdown. The exploration logic pushes
 * condition updates into RefreshMissionData and contribution data into RefreshUserData and
 * SetDamageDatas. Mission renderers are kept in m_missionDatas by condition ID and re-sorted on
 * every grid reposition. In auto-play the HUD picks a mission and asks ExplorationLogicScript to
 * move there. It tracks one target at a time through three fields: a manually selected condition,
 * an auto-chosen condition or a followed user, and StopAutoMove clears them before a new target is
 * set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Assets.Script.Engine;
using Assets.Script.Logic.Exploration;
using ServerLibrary.Packets;

public class CombatHUDLeftBlockExploration : CombatHUDLeftBlockBase
{
	/// <summary>
	/// Pairs a joined creature with the damage last reported for it by SetDamageDatas, for ranking
	/// in the user list.
	/// </summary>
	public class ExplorationUserInfo
	{
		public CreatureScript creatureScript;
		public long damageValue;
	}
	
	[System.Serializable]
	public class GrandMissionState
	{
		public UISprite lockSprite;
		public GameObject openObject;
		public GameObject successObject;
		public GameObject failObject;
		
		[HideInInspector]
		public ExplorationConditionData.STATE state;
	}
	
	private const float m_progressPosGapPixel = 139f;
	private const float m_additionalProgressGap = 0.1f;
	private const float m_missionDelaySecond = 0.8f;

	public UILabel titleLabel;
	public TabContainer tabContainer;
	public UISprite missionTimerProgressBar;
	public GameObject missionTimerHighLight;
	public UILabel missionTimerLabel;

	[Header("대전략 진행도")]
	public UISprite missionProgressBarContainer;
	public UIProgressBar missionProgressBar;
	public GrandMissionState[] grandMissionStateObjects;
	public UILabel rewardPointLabel;

	[Header("미션 리스트")]
	public UIPanel missionListPanel;
	public ExplorationInGameMissionRenderer missionRendererPrefab;
	public UIScrollView missionListScrollView;
	public UIGrid missionListGrid;
	public GameObject missionListScrollRange;

	[Header("유저 리스트")]
	public UIPanel userListPanel;
	public ExplorationInGameUserRenderer userRendererPrefab;
	public UIScrollView UserListScrollView;
	public UIGrid userListGrid;
	public GameObject userListScrollRange;

	private int m_totalDamage;
	private bool m_isLastGrandMission;
	/// <summary>
	/// Live mission renderers keyed by condition ID; entries are removed as soon as a mission
	/// completes or fails, even while the renderer plays its end effect.
	/// </summary>
	private Dictionary<int, ExplorationInGameMissionRenderer> m_missionDatas = new Dictionary<int, ExplorationInGameMissionRenderer>();
	private Dictionary<NetID, ExplorationUserInfo> m_userDatas = new Dictionary<NetID, ExplorationUserInfo>();
	/// <summary>
	/// User renderers bound by position, not by NetID; SetUserDatas reassigns them in sorted order,
	/// so this list needs at least as many entries as m_userDatas.
	/// </summary>
	private List<ExplorationInGameUserRenderer> m_userList = new List<ExplorationInGameUserRenderer>();
	private ExplorationLogicScript m_logic;

	/// <summary>
	/// Stays -1 until the first timed raid update arrives, which stores the raid's full duration
	/// here and starts the countdown once.
	/// </summary>
	private float m_raidTotalTime = -1f;
	/// <summary>
	/// First total seen per grand mission level, with -1 meaning none has arrived yet; later totals
	/// for the same level are ignored.
	/// </summary>
	private readonly int[] m_grandMissionTotalValues = new int[3] { -1, -1, -1 };

	/// <summary>
	/// Bar fraction for one grand mission segment; it is widened once when level 1 first reports
	/// progress, so later bar math uses the new value.
	/// </summary>
	private float m_progressPosGap = 0.23f;		// 픽셀이 아닌 서포팅 스크립트 0 ~ 1 값 확인
	private bool m_isNeedSetGameTimer;
	private int m_userCnt;

	/// <summary>
	/// Zone of the mission the player is fighting in, or -1; while set, Update stops movement if
	/// the player leaves that zone.
	/// </summary>
	private int m_currentCombatZoneID = -1;

	private int m_prevSelectedTabIndex = -1;			// 0:미션 / 1:유저
	/// <summary>
	/// Manually chosen mission, or -1.
	/// </summary>
	private int _selectedConditionID = -1;
	/// <summary>
	/// Mission picked by auto-play, or -1; at most one of this and _selectedConditionID is set by
	/// AutoMoveToMission at a time.
	/// </summary>
	private int _autoMoveConditionID = -1;
	private NetID _selectedNetID = NetID.Invalid;
	/// <summary>
	/// True until the first batch of missions has been created; afterwards new missions are queued
	/// and appear with a delay.
	/// </summary>
	private bool _isFirstMissionState = true;
	/// <summary>
	/// True until the final grand mission opens the raid popup; after that only last grand mission
	/// renderers are created.
	/// </summary>
	private bool _isOpenRaidPopup = true;
	private readonly List<int> m_standByMissionList = new List<int>();		// 순차로 미션이 생성되야하니 감시미션은 대기

	/// <summary>
	/// Marks levels whose notice was already queued, so each grand mission announces itself once.
	/// </summary>
	private readonly bool[] _openGrandMission = new bool[3];

	private float m_remainRaidCombatSec = -1f;

	/// <summary>
	/// Sets grand mission 0 to PROCESSING so no level counts as finished in the progress math until
	/// a real state arrives.
	/// </summary>
	private void Awake()
	{
		MapTable.MapInfo mapInfo = MapTable.Get(Engine.Instance.MapID);

		if (mapInfo != null)
			titleLabel.text = string.Format("{0} ({1})", mapInfo.DisplayName, mapInfo.MapName);

		SetTabContainer();
		grandMissionStateObjects[0].state = ExplorationConditionData.STATE.PROCESSING;
		m_logic = FindObjectOfType<ExplorationLogicScript>();
		rewardPointLabel.text = "0";
	}

	private void SetTabContainer()
	{
		string[] tapping = new string[]
		{
			UIStringDatas.GetStringData(UIStringDatas.StringData.ExplorationInGameMissionList),
			UIStringDatas.GetStringData(UIStringDatas.StringData.ExplorationInGameUserList)
		};

		tabContainer.SetTabbuttonText(tapping, false, true);
		tabContainer.OnTabSelected += OnClickTabButton;
	}

	/// <summary>
	/// Hides the inactive list by almost zero alpha and a lower depth instead of deactivating it,
	/// and enables only the visible list's scroll range.
	/// </summary>
	private void OnClickTabButton(int index)
	{
		if (index == m_prevSelectedTabIndex)
			return;

		missionListPanel.alpha = index == 0 ? 1f : 0.005f;
		userListPanel.alpha = index == 1 ? 1f : 0.005f;

		missionListPanel.depth = index == 0 ? 6 : 5;
		userListPanel.depth = index == 1 ? 6 : 5;

		missionListScrollRange.SetActive(index == 0);
		userListScrollRange.SetActive(index == 1);

		// Leaving a tab clears its new badge, so the badge stays until the user has viewed that
		// tab and moved away.
		if (m_prevSelectedTabIndex != -1 && tabContainer.tabbuttons[m_prevSelectedTabIndex].newIconVisible)
			tabContainer.tabbuttons[m_prevSelectedTabIndex].newIconVisible = false;

		m_prevSelectedTabIndex = index;
		
		// Re-sorting on return to the mission tab is skipped after the raid popup, when other
		// missions are being failed.
		if (index == 0 && !_isOpenRaidPopup)
			RepositionMissionGrid();
	}

	private void Update()
	{
		// The user list is rebuilt every frame while the user tab is shown, so rankings follow
		// live damage and HP.
		if (tabContainer.selectedTabbuttonIndex == 1)
			SetUserDatas();

		if (m_currentCombatZoneID != -1)
			CheckCurrentCombatZoneID();
	}

	/// <summary>
	/// Each condition first updates grand mission progress and the timer, then, if it is a shown
	/// mission, updates, creates or ends its renderer.
	/// </summary>
	public void RefreshMissionData(params ExplorationConditionData[] conditionDatas)
	{
		bool bNeedReposition = false;

		if (conditionDatas == null)
			return;

		for (int i = 0; i < conditionDatas.Length; i++)
		{
			ExploreConditionTable exploreConditionTableInfo = ExploreConditionTable.Get(conditionDatas[i].ConditionID);
			
			if (exploreConditionTableInfo == null)
				continue;

			CheckGrandMissionProgress(exploreConditionTableInfo, conditionDatas[i]);

			if (exploreConditionTableInfo.EventType == ExploreConditionTable.ExploreEventType.EndTime_12)
				m_logic.SetCombatTimer(conditionDatas[i].ExplorationConditionValue[0]);

			if (!exploreConditionTableInfo.IsShowMission())
				continue;

			// Existing renderers get fresh values even when the state switch below does not change
			// them.
			if (m_missionDatas.ContainsKey(conditionDatas[i].ConditionID) && m_missionDatas[conditionDatas[i].ConditionID] != null)
				m_missionDatas[conditionDatas[i].ConditionID].SetData(conditionDatas[i], AutoMoveToMission, true, 0f);

			switch (conditionDatas[i].State)
			{
				case ExplorationConditionData.STATE.PROCESSING:
					// A timed raid mission feeds the countdown; only the first such update
					// initializes it, and later ones just overwrite the remaining seconds that the
					// running coroutine reads.
					if (exploreConditionTableInfo.EventType == ExploreConditionTable.ExploreEventType.RaidMission_133 && exploreConditionTableInfo.GetText(conditionDatas[i].ExplorationConditionValue).Contains(ExploreConditionTable.TimeConditionString))
					{
						m_remainRaidCombatSec = conditionDatas[i].ExplorationConditionValue[0];

						if (m_raidTotalTime <= 0f)
						{
							tabContainer.selectedTabbuttonIndex = 1;
							m_isLastGrandMission = true;
							m_raidTotalTime = conditionDatas[i].ExplorationConditionValue[0];

							// When the exploration time left is already at or under the table's
							// threshold, the raid countdown replaces the main game timer text and
							// the combat timer stops.
							if (m_logic.explorationRemainSecond <= exploreConditionTableInfo.ConditionValue1)
							{
								m_isNeedSetGameTimer = true;
								m_logic.StopCombatTimer();
							}

							StartCoroutine(SetRemainRaidTimer());
						}
					}

					if (!m_missionDatas.ContainsKey(conditionDatas[i].ConditionID))
					{
						// After the raid popup, non-final missions are not created, and any queued
						// entry is dropped so its delayed coroutine skips it.
						if (!_isOpenRaidPopup && !exploreConditionTableInfo.IsLastGrandMission())
						{
							if (m_standByMissionList.Contains(conditionDatas[i].ConditionID))
								m_standByMissionList.Remove(conditionDatas[i].ConditionID);

							break;
						}
							
						// The first batch is created at once and sorted after the loop; later
						// missions wait in the standby list.
						if (_isFirstMissionState)
						{
							bNeedReposition = true;
							CreateMissionRenderer(conditionDatas[i], 0f);
						}
						else
						{
							m_standByMissionList.Add(conditionDatas[i].ConditionID);
							StartCoroutine(CreateNextMissionRenderer(conditionDatas[i]));
						}
					}

					break;

				case ExplorationConditionData.STATE.COMPLETE:
				case ExplorationConditionData.STATE.FAIL:
					// Removing the standby entry cancels a pending delayed creation for a mission
					// that ended before it appeared.
					if (m_standByMissionList.Contains(conditionDatas[i].ConditionID))
						m_standByMissionList.Remove(conditionDatas[i].ConditionID);

					CheckAutoMovingState(conditionDatas[i].ConditionID);
					OnDestroyMissionRenderer(conditionDatas[i].ConditionID, conditionDatas[i].State == ExplorationConditionData.STATE.COMPLETE);

					break;
			}
		}

		if (bNeedReposition)
		{
			RepositionMissionGrid();
			_isFirstMissionState = false;
		}
	}

	/// <summary>
	/// Counts down once per second from m_remainRaidCombatSec; for example 150 left of 300 gives a
	/// fill of 0.5 and a highlight rotated 180 degrees, and the loop ends when the value reaches
	/// zero.
	/// </summary>
	private IEnumerator SetRemainRaidTimer()
	{
		while (m_remainRaidCombatSec > 0f)
		{
			string currentTime = Util.GetTimeString((int)m_remainRaidCombatSec);
			missionTimerLabel.text = currentTime;

			if (m_isNeedSetGameTimer)
				timerLabel.text = currentTime;

			float rate = m_remainRaidCombatSec / m_raidTotalTime;
			missionTimerProgressBar.fillAmount = rate;
			missionTimerHighLight.transform.rotation = Quaternion.Euler(0f, 0f, 360f * rate);

			yield return new WaitForSeconds(1f);

			m_remainRaidCombatSec -= 1f;
		}
	}

	/// <summary>
	/// Creates the renderer only if the condition is still queued after the delay, so missions that
	/// completed, failed or were blocked meanwhile never appear.
	/// </summary>
	private IEnumerator CreateNextMissionRenderer(ExplorationConditionData conditionData)
	{
		yield return new WaitForSeconds(m_missionDelaySecond);

		if (m_standByMissionList.Contains(conditionData.ConditionID))
		{
			CreateMissionRenderer(conditionData, m_missionDelaySecond);
			StartCoroutine(RepositionMissionGrid(m_additionalProgressGap));
			tabContainer.tabbuttons[0].newIconVisible = true;
			m_standByMissionList.Remove(conditionData.ConditionID);
		}
	}

	/// <summary>
	/// Duplicate condition IDs are ignored, so one renderer exists per condition.
	/// </summary>
	private void CreateMissionRenderer(ExplorationConditionData conditionData, float delaySecond)
	{
		if (m_missionDatas.ContainsKey(conditionData.ConditionID))
			return;

		ExplorationInGameMissionRenderer renderer = Instantiate(missionRendererPrefab);
		renderer.transform.parent = missionListGrid.transform;
		renderer.transform.localPosition = Vector3.zero;
		renderer.transform.localScale = Vector3.one;

		renderer.SetData(conditionData, AutoMoveToMission, false, delaySecond);

		m_missionDatas.Add(conditionData.ConditionID, renderer);
	}

	/// <summary>
	/// The renderer is told to play its end effect and dropped from the map now, while the grid
	/// re-sorts one second later.
	/// </summary>
	private void OnDestroyMissionRenderer(int conditionID, bool isComplete)
	{
		if (!m_missionDatas.ContainsKey(conditionID))
			return;

		if (m_missionDatas[conditionID] == null)
			return;

		if (isComplete)
			m_missionDatas[conditionID].OnCompleteMission();
		else
			m_missionDatas[conditionID].OnFailMission();

		m_missionDatas.Remove(conditionID);
		StartCoroutine(RepositionMissionGrid(1f));
	}

	/// <summary>
	/// Orders grand missions first, then next-grand-mission types, then the selected mission; all
	/// other pairs compare equal.
	/// </summary>
	private int SortMissionRenderer(Transform x, Transform y)
	{
		ExplorationInGameMissionRenderer componentX = x.GetComponent<ExplorationInGameMissionRenderer>();
		ExplorationInGameMissionRenderer componentY = y.GetComponent<ExplorationInGameMissionRenderer>();

		if (componentX == null || componentY == null)
			return 0;

		if (componentX.exploreConditionTableInfo.IsGrandMission() && !componentY.exploreConditionTableInfo.IsGrandMission())
			return -1;

		if (!componentX.exploreConditionTableInfo.IsGrandMission() && componentY.exploreConditionTableInfo.IsGrandMission())
			return 1;

		if (componentX.exploreConditionTableInfo.IsNextGrandMissionType() && !componentY.exploreConditionTableInfo.IsNextGrandMissionType())
			return -1;

		if (!componentX.exploreConditionTableInfo.IsNextGrandMissionType() && componentY.exploreConditionTableInfo.IsNextGrandMissionType())
			return 1;

		if (componentX.IsSelectedMission && !componentY.IsSelectedMission)
			return -1;

		if (!componentX.IsSelectedMission && componentY.IsSelectedMission)
			return 1;

		return 0;
	}

	private IEnumerator RepositionMissionGrid(float second)
	{
		yield return new WaitForSeconds(second);
		RepositionMissionGrid();
	}

	/// <summary>
	/// Setting repositionNow as well as calling Reposition lets the grid lay out again on its next
	/// update.
	/// </summary>
	private void RepositionMissionGrid()
	{
		missionListGrid.onCustomSort = SortMissionRenderer;
		missionListGrid.Reposition();
		missionListGrid.repositionNow = true;

		// After the first batch, lists longer than three entries are scrolled back to the top
		// before auto-move picks a target.
		if (!_isFirstMissionState && missionListGrid.GetChildList().Count > 3)
			missionListScrollView.SetDragAmount(0f, 0f, false);

		MoveToFirstMission();
	}

	/// <summary>
	/// Only in auto-play, with no followed user and no manual selection, does this choose a
	/// mission. A still-existing auto target is kept, and is only re-checked against grand missions
	/// when not fighting in a zone.
	/// </summary>
	public void MoveToFirstMission()
	{
		if (!Engine.Instance.IsAutoPlay)
			return;

		if (missionListGrid.transform.childCount <= 0)
			return;

		if (_selectedNetID != NetID.Invalid)
			return;

		if (_selectedConditionID != -1)
			return;

		if (_autoMoveConditionID != -1)
		{
			if (m_missionDatas.ContainsKey(_autoMoveConditionID))
			{
				if (m_currentCombatZoneID == -1)
					StartCoroutine(DelayMoveToFirstMission(true));

				return;
			}

			_autoMoveConditionID = -1;
		}
		
		StartCoroutine(DelayMoveToFirstMission(false));		// 최초 실행시 1프레임 늦은 판단
	}

	/// <summary>
	/// Returns early in only-grand mode when the top entry is an ordinary mission, so an existing
	/// auto target is replaced only by a grand mission.
	/// </summary>
	public IEnumerator DelayMoveToFirstMission(bool isOnlyCheckGrandMission)
	{
		yield return null;

		int selectedIndex = 0;
		// Indexes are taken after a one-frame wait, because the sort from RepositionMissionGrid
		// has then been applied to the children.
		int lastIndex = missionListGrid.GetChildList().Count - 1;

		ExplorationInGameMissionRenderer targetMission = missionListGrid.GetChild(selectedIndex).GetComponent<ExplorationInGameMissionRenderer>();

		if (!targetMission.exploreConditionTableInfo.IsGrandMission() && !targetMission.exploreConditionTableInfo.IsNextGrandMissionType())
		{
			if (isOnlyCheckGrandMission)
				yield break;

			selectedIndex = GetTargetMissionIndex(lastIndex);

			if (selectedIndex == -1)
				yield break;

			targetMission = missionListGrid.GetChild(selectedIndex).GetComponent<ExplorationInGameMissionRenderer>();
		}

		// Choosing the current auto target again would toggle it off in AutoMoveToMission, so that
		// case stops here.
		if (targetMission.exploreConditionTableInfo.ConditionID == _autoMoveConditionID)
			yield break;

		AutoMoveToMission(targetMission.exploreConditionTableInfo.ConditionID, targetMission.exploreConditionTableInfo.ZoneID, true);

		// Scroll fraction for targets beyond the first three rows; for example index 4 of last
		// index 8 gives 0.5, while indexes 0 to 2 stay at the top.
		float dragVal = selectedIndex > 2 && lastIndex > 2 ? (float)selectedIndex / lastIndex : 0f;

		missionListPanel.transform.localPosition = new Vector3(-451f, -307f, 0f);		// 그리드 Reposition할때마다 리셋되고 있음
		missionListPanel.clipOffset = new Vector2(0f, 0f);

		if (dragVal > 0f)
			missionListScrollView.SetDragAmount(0f, dragVal, false);
	}

	/// <summary>
	/// Collects every child that allows auto-move and picks one uniformly, returning -1 when none
	/// qualify.
	/// </summary>
	private int GetTargetMissionIndex(int lastIndex)
	{
		List<int> targetIndexes = new List<int>();		// 이동가능한 인덱스 정렬 된 상태이므로 -> GM > 나머지미션

		for (int i = 0; i <= lastIndex; i++)		// 이동할 수 있는 미션 인덱스 뽑기
		{
			ExplorationInGameMissionRenderer target = missionListGrid.GetChild(i).GetComponent<ExplorationInGameMissionRenderer>();

			if (target.exploreConditionTableInfo.IsCanMoveAutoMission())
				targetIndexes.Add(i);
		}

		int selectIndex = -1;

		if (targetIndexes.Count > 0)		// 뽑힌 인덱스 랜덤
		{
			// The int overload of Random.Range excludes its max, giving an index from 0 to Count -
			// 1.
			int randomIndex = Random.Range(0, targetIndexes.Count);		// Range의 Max값을 포함 시키기 위해서
			selectIndex = targetIndexes[randomIndex];
		}

		return selectIndex;
	}

	/// <summary>
	/// Picking the current manual or auto target again only stops the logic's movement; the stored
	/// IDs and effects are left as they are. Otherwise old targets are cleared before the new one
	/// is stored as manual or auto by isAuto.
	/// </summary>
	public void AutoMoveToMission(int conditionID, int zoneID, bool isAuto)
	{
		if (m_logic == null)
			m_logic = FindObjectOfType<ExplorationLogicScript>();

		if (_selectedConditionID == conditionID || _autoMoveConditionID == conditionID)
		{
			m_logic.StopAutoMove();
			return;
		}

		StopAutoMove(false);

		if (!m_missionDatas.ContainsKey(conditionID))
			return;

		m_missionDatas[conditionID].SetMovingEffectState(true);
		m_logic.m_miniMapUI.SetTargetEventEffect(true, conditionID);

		// A new move ends any combat-zone watch from a previous target.
		m_currentCombatZoneID = -1;

		if (!isAuto)
			_selectedConditionID = conditionID;
		else
			_autoMoveConditionID = conditionID;

		m_logic.MoveToMission(zoneID);
	}

	/// <summary>
	/// Called when a mission completes or fails: clears whichever target ID it was and turns off
	/// its combat effect.
	/// </summary>
	private void CheckAutoMovingState(int conditionID)			// 전투중 컨디션 이벤트 이상 없이 클리어
	{
		bool needReSetState = false;

		if (_selectedConditionID == conditionID)
		{
			_selectedConditionID = -1;
			needReSetState = true;
		}
		else if(_autoMoveConditionID == conditionID)
		{
			_autoMoveConditionID = -1;
			needReSetState = true;
		}

		if (!needReSetState)
			return;

		if (!m_missionDatas.ContainsKey(conditionID))
			return;

		m_missionDatas[conditionID].SetCombatEffectState(false);
	}

	/// 새로들어온 유저인지 판단하기위해
	public void RefreshUserData(bool showNewBadge, Dictionary<NetID, CreatureScript> creatureScripts)
	{
		// Only NetIDs not yet known get a renderer; nothing is removed here.
		bool needRepos = false;

		foreach (KeyValuePair<NetID, CreatureScript> creature in creatureScripts)	// NetID, CreatureScript
		{
			if (m_userDatas.ContainsKey(creature.Key))
				continue;

			needRepos = true;

			CreateUserRenderer(creature.Key, creature.Value);

			if (showNewBadge)
				tabContainer.tabbuttons[1].newIconVisible = true;
		}

		if (needRepos)
			userListGrid.repositionNow = true;
	}

	/// <summary>
	/// Names run USER000, USER001 and so on from a counter that never goes down, so names stay
	/// unique after removals.
	/// </summary>
	private void CreateUserRenderer(NetID netID, CreatureScript creatureScript)
	{
		ExplorationInGameUserRenderer renderer = Instantiate(userRendererPrefab);
		renderer.transform.parent = userListGrid.transform;
		renderer.transform.localPosition = Vector3.zero;
		renderer.transform.localScale = Vector3.one;
		renderer.name = string.Format("USER{0}", m_userCnt.ToString("000"));

		renderer.OnMoveToTarget = OnMoveToTarget;
		m_userCnt++;
		m_userList.Add(renderer);

		ExplorationUserInfo newUserInfo = new ExplorationUserInfo();
		newUserInfo.creatureScript = creatureScript;
		newUserInfo.damageValue = 0;
		m_userDatas.Add(netID, newUserInfo);

		SetUserDatas();
	}

	private void SetUserDatas()
	{
		// m_totalDamage is the divisor for each user's score; at zero the list keeps dictionary
		// order unsorted.
		int remainHp = m_totalDamage;

		List<ExplorationUserInfo> usersData = new List<ExplorationUserInfo>();

		foreach (KeyValuePair<NetID, ExplorationUserInfo> userData in m_userDatas)
			usersData.Add(userData.Value);

		if (remainHp != 0)
			usersData.Sort(SortUserDatas);

		for (int i = 0; i < usersData.Count; i++)
		{
			int score = Util.DamageToPercent((int)usersData[i].damageValue, remainHp);
			// Ranks and the current-target mark are shown only in the last grand mission;
			// otherwise the rank is -1.
			int ranking = m_isLastGrandMission ? i + 1 : -1;
			bool bTarget = m_isLastGrandMission && usersData[i].creatureScript.NetID == Engine.Instance.CurrentTargetNetID;
			
			m_userList[i].SetData(usersData[i].creatureScript, score, ranking, _selectedNetID == usersData[i].creatureScript.NetID, bTarget);
		}
	}

	/// <summary>
	/// Destroys the last renderer rather than one tied to netID; since SetUserDatas rebinds
	/// renderers by position, counts stay matched.
	/// </summary>
	public void RemoveUser(NetID netID)
	{
		m_userDatas.Remove(netID);
		int removeIndex = m_userList.Count - 1;
		Destroy(m_userList[removeIndex].gameObject);
		m_userList.RemoveAt(removeIndex);
	}

	/// <summary>
	/// Outside the last grand mission, users at or below 0.1 HP rate come first; then higher damage
	/// comes first, for example 500 before 300.
	/// </summary>
	private int SortUserDatas(ExplorationUserInfo x, ExplorationUserInfo y)
	{
		if (!m_isLastGrandMission)
		{
			if (x.creatureScript.HpRate <= m_additionalProgressGap && y.creatureScript.HpRate > m_additionalProgressGap)
				return -1;

			if (x.creatureScript.HpRate > m_additionalProgressGap && y.creatureScript.HpRate <= m_additionalProgressGap)
				return 1;
		}

		if (x.damageValue > y.damageValue)
			return -1;

		if (x.damageValue < y.damageValue)
			return 1;

		return 0;
	}

	/// <summary>
	/// The total is stored even when datas is null; entries for NetIDs without a renderer are
	/// ignored.
	/// </summary>
	public void SetDamageDatas(long totalDamage, ExplorationContributionData[] datas)
	{
		m_totalDamage = (int)totalDamage;

		if (datas == null)
			return;

		for (int i = 0; i < datas.Length; i++)
		{
			if (m_userDatas.ContainsKey(datas[i].NetID))
				m_userDatas[datas[i].NetID].damageValue = datas[i].Damage;
		}
	}

	/// <summary>
	/// Toggles following: choosing the followed user again stops and hands control back to auto
	/// mission choice. _selectedNetID is cleared before StopAutoMove so that call does not start
	/// its own re-pick.
	/// </summary>
	private void OnMoveToTarget(CreatureScript creatureScript)
	{
		if (m_logic == null)
			m_logic = FindObjectOfType<ExplorationLogicScript>();

		NetID selectedUserNetID = _selectedNetID;
		_selectedNetID = NetID.Invalid;
		StopAutoMove(false);

		if (selectedUserNetID == creatureScript.NetID)
		{
			m_logic.StopAutoMove();
			MoveToFirstMission();
			return;
		}

		_selectedNetID = creatureScript.NetID;
		m_logic.FollowToMaster(creatureScript);
	}

	/// <summary>
	/// Maps event types to levels 0 to 2; unlock events drive the bar and reward points, mission
	/// events drive level icons, with boss and raid events marked as last so completion shows
	/// success.
	/// </summary>
	private void CheckGrandMissionProgress(ExploreConditionTable tableInfo, ExplorationConditionData data)
	{
		switch (tableInfo.EventType)
		{
			case ExploreConditionTable.ExploreEventType.UnlockGrandMission1_31:
				SetGrandMissionProgressBar(data.State, 0, tableInfo.ConditionValue1, data.ExplorationConditionValue[0]);
				break;

			case ExploreConditionTable.ExploreEventType.UnlockGrandMission2_32:
				SetGrandMissionProgressBar(data.State, 1, tableInfo.ConditionValue1, data.ExplorationConditionValue[0]);
				break;

			case ExploreConditionTable.ExploreEventType.UnlockGrandMission3_33:
				SetGrandMissionProgressBar(data.State, 2, tableInfo.ConditionValue1, data.ExplorationConditionValue[0]);
				break;

			case ExploreConditionTable.ExploreEventType.GrandMission1_111:
				SetGrandMissionState(data.State, 0, false);
				break;

			case ExploreConditionTable.ExploreEventType.GrandMission2_121:
				SetGrandMissionState(data.State, 1, false);
				break;

			case ExploreConditionTable.ExploreEventType.GrandMission3_131:
				// The first PROCESSING update of grand mission 3 opens the raid popup once, stops
				// movement, and after five seconds fails every other mission.
				if (data.State == ExplorationConditionData.STATE.PROCESSING && _isOpenRaidPopup)
				{
					_isOpenRaidPopup = false;
					StopAutoMove(false);
					Engine.Instance.UIContainer.CreateExplorationRaidPopupDialog(tableInfo.ZoneID);
					StartCoroutine(DestroyAllMissionsWithoutLastGrandMission());
				}

				SetGrandMissionState(data.State, 2, false);
				break;

			case ExploreConditionTable.ExploreEventType.GrandBossMission1_113:
				SetGrandMissionState(data.State, 0, true);
				break;

			case ExploreConditionTable.ExploreEventType.GrandBossMission2_123:
				SetGrandMissionState(data.State, 1, true);
				break;

			case ExploreConditionTable.ExploreEventType.RaidMission_133:
				SetGrandMissionState(data.State, 2, true);
				break;
		}
	}

	/// <summary>
	/// Reward points add the totals of earlier levels no longer PROCESSING; for example totals 100
	/// and 200 with level 0 done and 50 at level 1 show 150.
	/// </summary>
	private void SetGrandMissionProgressBar(ExplorationConditionData.STATE state, int levelIndex, int totalValue, int currentValue)
	{
		if (m_grandMissionTotalValues[levelIndex] == -1)
			m_grandMissionTotalValues[levelIndex] = totalValue;

		int prevTotalValue = 0;
		int missionCount = 0;

		for (int i = 0; i < levelIndex; i++)
		{
			if (grandMissionStateObjects[i].state == ExplorationConditionData.STATE.PROCESSING)
				continue;

			if (m_grandMissionTotalValues[i] == -1)
				continue;

			prevTotalValue += m_grandMissionTotalValues[i];
			missionCount += 1;
		}

		// The bar is updated before this level's state is stored, so the level's previous state
		// decides the branch taken.
		SetGrandMissionProgressBarState(levelIndex, totalValue, currentValue, missionCount);
		grandMissionStateObjects[levelIndex].state = state;
		int currentTotalValue = currentValue + prevTotalValue;

		switch (state)
		{
			case ExplorationConditionData.STATE.PROCESSING:
				rewardPointLabel.text = currentTotalValue.ToString();
				break;

			case ExplorationConditionData.STATE.COMPLETE:
				// At level 2 completion points are capped at earlier totals plus level 2's total,
				// for example 300 plus 200 caps at 500.
				if (levelIndex == 2 && m_grandMissionTotalValues[2] != -1)
				{
					int maxTotalValue = prevTotalValue + m_grandMissionTotalValues[2];
					rewardPointLabel.text = currentTotalValue > maxTotalValue ? maxTotalValue.ToString() : currentTotalValue.ToString();
				}
				else
				{
					rewardPointLabel.text = currentTotalValue.ToString();
				}

				break;

			case ExplorationConditionData.STATE.FAIL:
				rewardPointLabel.text = currentTotalValue.ToString();
				break;
		}
	}

	/// <summary>
	/// Positions the shared bar. Level 0 uses 0.23 times its ratio, so 50 of 100 gives 0.115. The
	/// first level 1 update while level 0 is PROCESSING hides the level 0 lock, shifts the level 1
	/// lock and widens the gap to 0.495. A finished earlier level at the original gap puts half of
	/// a segment at 0.23 times 0.5 plus 0.33.
	/// </summary>
	private void SetGrandMissionProgressBarState(int levelIndex, int totalValue, int currentValue, int missionCount)
	{
		if (levelIndex == 0)
		{
			missionProgressBar.value = m_progressPosGap * ((float)currentValue / totalValue);
		}
		else
		{
			if (grandMissionStateObjects[levelIndex - 1].state == ExplorationConditionData.STATE.PROCESSING)
			{
				if (levelIndex == 1)
				{
					if (grandMissionStateObjects[0].lockSprite.gameObject.activeSelf)
					{
						grandMissionStateObjects[0].lockSprite.gameObject.SetActive(false);

						Vector3 oriPos = grandMissionStateObjects[1].lockSprite.transform.localPosition;
						grandMissionStateObjects[1].lockSprite.transform.localPosition = new Vector3(oriPos.x - m_progressPosGapPixel / 2f, oriPos.y, oriPos.z);

						m_progressPosGap = m_progressPosGap / 2f + m_progressPosGap + m_additionalProgressGap / 2f + m_additionalProgressGap;
					}

					// With the widened gap the factor is 0.495 times 2 plus 0.1, which is 1.09.
					float gap = m_progressPosGap * 2 + m_additionalProgressGap;
					missionProgressBar.value = gap * ((float)currentValue / totalValue);
				}
				else
				{
					if (grandMissionStateObjects[0].lockSprite.gameObject.activeSelf)
					{
						grandMissionStateObjects[0].lockSprite.gameObject.SetActive(false);
						grandMissionStateObjects[1].lockSprite.gameObject.SetActive(false);
					}

					missionProgressBar.value = 0.9f * currentValue / totalValue;
				}
			}
			else
			{
				float gap = missionCount * m_progressPosGap + missionCount * m_additionalProgressGap;
				missionProgressBar.value = m_progressPosGap * ((float)currentValue / totalValue) + gap;
			}
		}
	}

	private void ShowGrandMissionNotice()
	{
		if (m_logic == null)
			m_logic = FindObjectOfType<ExplorationLogicScript>();

		string notice = UIStringDatas.GetStringData(UIStringDatas.StringData.ExplorationGrandMissionNotice);
		m_logic.m_uiNotice.AddNoticeQueue(notice);
	}

	/// <summary>
	/// Lifts the bar to at least the start of this level; with level 0 no longer PROCESSING, level
	/// 1 gets 2 times 0.33, so 0.66.
	/// </summary>
	private void SetGrandMissionState(ExplorationConditionData.STATE state, int levelIndex, bool isLastMission)
	{
		if (state == ExplorationConditionData.STATE.PROCESSING && !_openGrandMission[levelIndex])
		{
			_openGrandMission[levelIndex] = true;
			ShowGrandMissionNotice();
		}

		grandMissionStateObjects[levelIndex].lockSprite.enabled = false;
		grandMissionStateObjects[levelIndex].openObject.SetActive(state == ExplorationConditionData.STATE.PROCESSING);
		grandMissionStateObjects[levelIndex].successObject.SetActive(isLastMission && state == ExplorationConditionData.STATE.COMPLETE);
		grandMissionStateObjects[levelIndex].failObject.SetActive(state == ExplorationConditionData.STATE.FAIL);

		int prevCount = grandMissionStateObjects[0].state == ExplorationConditionData.STATE.PROCESSING ? levelIndex : levelIndex + 1;
		float gap = prevCount * m_progressPosGap + prevCount * m_additionalProgressGap;

		if (missionProgressBar.value < gap)
			missionProgressBar.value = gap;
	}

	/// <summary>
	/// Renderers failed here stay in m_missionDatas until their condition ends.
	/// </summary>
	private IEnumerator DestroyAllMissionsWithoutLastGrandMission()
	{
		yield return new WaitForSeconds(5f);

		foreach (KeyValuePair<int, ExplorationInGameMissionRenderer> mission in m_missionDatas)
		{
			if (mission.Value.exploreConditionTableInfo.IsLastGrandMission())
				continue;
			
			mission.Value.OnFailMission();
		}

		StartCoroutine(RepositionMissionGrid(1f));
	}

	/// <summary>
	/// Stops both mission targets, then, if a user was being followed, drops it and lets auto-play
	/// choose a mission.
	/// </summary>
	public void StopAutoMove(bool isCombat)
	{
		SetStopMovingSelectedMissionRenderer(isCombat);
		SetStopAutoMovingMissionRenderer(isCombat);

		if (_selectedNetID != NetID.Invalid)
		{
			_selectedNetID = NetID.Invalid;
			MoveToFirstMission();
		}
	}

	/// <summary>
	/// With isCombat the selection is kept and its zone recorded so Update can watch it; without it
	/// the selection is cleared.
	/// </summary>
	public void SetStopMovingSelectedMissionRenderer(bool isCombat)
	{
		if (_selectedConditionID == -1)
			return;

		if (m_missionDatas.ContainsKey(_selectedConditionID))
		{
			m_missionDatas[_selectedConditionID].SetMovingEffectState(false);
			m_missionDatas[_selectedConditionID].SetCombatEffectState(isCombat);
			m_logic.m_miniMapUI.SetTargetEventEffect(false, _selectedConditionID);

			m_currentCombatZoneID = isCombat ? m_missionDatas[_selectedConditionID].exploreConditionTableInfo.ZoneID : -1;
		}

		if (!isCombat)
			_selectedConditionID = -1;
	}

	public void SetStopAutoMovingMissionRenderer(bool isCombat)
	{
		if (_autoMoveConditionID == -1)
			return;

		if (m_missionDatas.ContainsKey(_autoMoveConditionID))
		{
			m_missionDatas[_autoMoveConditionID].SetMovingEffectState(false);
			m_missionDatas[_autoMoveConditionID].SetCombatEffectState(isCombat);
			m_logic.m_miniMapUI.SetTargetEventEffect(false, _autoMoveConditionID);

			m_currentCombatZoneID = isCombat ? m_missionDatas[_autoMoveConditionID].exploreConditionTableInfo.ZoneID : -1;
		}

		if (!isCombat)
			_autoMoveConditionID = -1;
	}

	// 전투진행중 이동가능 맵으로 이동한 경우
	private void CheckCurrentCombatZoneID()
	{
		if (m_logic == null)
			return;

		int currentZoneID = m_logic.GetCurrentZoneID();

		if (m_currentCombatZoneID == currentZoneID)
			return;

		StopAutoMove(false);
		m_currentCombatZoneID = -1;
	}

	public void ResetInGameTimer()
	{
		timerLabel.text = "00:00";
	}

	/// <summary>
	/// Clears both mission targets as not in combat, then lets auto-play choose again.
	/// </summary>
	public void CheckAutoMoveState()
	{
		SetStopMovingSelectedMissionRenderer(false);
		SetStopAutoMovingMissionRenderer(false);
		MoveToFirstMission();
	}

	/// <summary>
	/// Showing the progress bar hides the raid timer label; hiding the bar fades it and shows the
	/// timer label only during a raid.
	/// </summary>
	public void SetActiveMissionProgressBar(bool isActive, bool isOnRaid)
	{
		if (isActive)
		{
			if (missionTimerLabel.gameObject.activeSelf)
				missionTimerLabel.gameObject.SetActive(false);

			if (missionProgressBarContainer.alpha < 1f)
				missionProgressBarContainer.alpha = 1f;
		}
		else
		{
			if (missionProgressBarContainer.alpha > 0.005f)
				missionProgressBarContainer.alpha = 0.005f;

			if (!isOnRaid)
				return;

			if (!missionTimerLabel.gameObject.activeSelf)
				missionTimerLabel.gameObject.SetActive(true);
		}
	}
}
