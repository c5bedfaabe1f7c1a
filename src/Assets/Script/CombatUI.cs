/*
 * Drives the combat HUD for one battle. The constructor switches the UI to the combat HUD scene
 * and hooks its events. Update, called repeatedly, refreshes skill buttons, HP and EXP until
 * Disable stops it. ShowResult ends the battle view: it locks the engine halts, plays the result
 * camera and creates the result dialog. World map, quest, shop, inventory and reward dialogs are
 * opened from here, and world map and reward dialogs first fetch mission status from the game
 * server through coroutines run on logicScript. The result dialog, world map dialogs and camera
 * culling mask are kept in fields, so opening the inventory can hide them and later restore them.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using Assets.Script.Engine;
using Assets.Script.Engine.Option;
using Assets.Script.Logic;
using ServerLibrary.Packets;

namespace Assets.Script
{
	public class CombatUI
	{
		/// <summary>
		/// Created lazily in OnPlayerCreated; while it is null, Update skips both button handling
		/// and skill button status.
		/// </summary>
		CombatButtonHandler m_combatButtonHandler;

		/// <summary>
		/// Set by Disable at the start of ShowResult; once true, Update stops right after the
		/// inventory flag refresh.
		/// </summary>
		bool m_disabled;

		/// <summary>
		/// 충돌을 피하는 홈 아이템 이벤트가 존재하여 logicScript 는 CombatUI클래스 밖에서 사용할 수가 없었음.
		/// 결국 CombatUI 동작 자체를 막지 않고 동일한 동작을 하는 방식으로 변경.
		/// </summary>
		public readonly BaseLogicScript logicScript;

		/// <summary>
		/// Assigned in ShowResult; SetResultDialogActive does nothing while it is null, so the
		/// inventory hides a result dialog only after a result has been shown.
		/// </summary>
		private ResultDialog m_resultDialog = null;

		/// <summary>
		/// 전투장 이탈시 월드맵을 바로 띄워줄 필요가 있다.
		/// 이 필드를 이용해서 게임오버를 Hide하기 전에 미리 띄워놨다가 애니메이션 종료후 보여준다.
		/// </summary>
		private WorldMapDialog m_worldMapDialog = null;
		/// <summary>
		/// Created once by CreateEliteWorldMapDialog; later calls return early instead of creating
		/// a second one.
		/// </summary>
		private WorldMapDialog m_eliteWorldMapDialog = null;
        /// <summary>
        /// Fetched in the constructor so its inventory callback can be pointed at
        /// ShowInventoryDialog.
        /// </summary>
        private SelectWorldAction m_selectWorldMap = null;
		/// <summary>
		/// Once set, CreateWorldMapRewardDialog ends without sending a request or opening another
		/// reward dialog.
		/// </summary>
		private WorldMapRewardDialog m_worldMapRewardDialog = null;

		/// <summary>
		/// Main camera culling mask saved when the inventory opens over the result dialog; it is
		/// null until then, and the restore is skipped while it has no value.
		/// </summary>
		private int? mainCamcullingMask = null;

		private int m_AllieLeagueRank;
		private int m_enemyLeagueRank;

		/// <summary>
		/// Becomes true once ShowResult has created the result dialog; nothing in this class sets
		/// it back.
		/// </summary>
		public bool IsResult;

		public event Action OnGiveUpAndReserveGotoVillage;			// CombatUI 가 전투 시작전에 메모리에 로딩되어 있을 수 있기 때문에, LogicScript 를 연결할 방법이 필요하다.


		/// <summary>
		/// The scene change runs before the CombatHUDScene events are subscribed, and onEndGame is
		/// added straight to the scene's end-game event.
		/// </summary>
		public CombatUI(Action onEndGame, BaseLogicScript logic)
		{
			logicScript = logic;

			Engine.Engine.Instance.UIContainer.SceneChange(UIContainer.SceneType.SceneCombatHUD);
			CombatHUDScene.OnGoToVillageEvent += GiveUpAndReserveGotoVillage;
			CombatHUDScene.OnEndGameEvent += onEndGame;
            CombatHUDScene.OnOpenInventory += OnCreateInventory;
            CombatHUDScene.OnOpenWorldMap += OnOpenWorldMap;

			m_selectWorldMap = Engine.Engine.Instance.ContentsLogicManager.Get<SelectWorldAction>();
			// Lets the world selection logic open the inventory through this class, which also
			// hands logicScript to the inventory manager.
			m_selectWorldMap.OnShowInventoryDialog = ShowInventoryDialog;
		}

		/// <summary>
		/// Builds the start notice. A tutorial shows nothing, and a non-regular start shows a fixed
		/// subtitle. Otherwise the subtitle is the MapTable name: a map with Category 2,
		/// DisplayName "A" and MapName "B" gives "A. B", while Category 0 gives just "B".
		/// </summary>
		public static void CreateRoomNameDisplay()
		{
			if (Engine.Engine.Instance.CombatType == CombatType.Tutorial)
				return;

			if (Engine.Engine.Instance.IsRegularStart == false) {
				CreateRoomNameDisplay(UIStringDatas.GetStringData(UIStringDatas.StringData.CombatStart), "에디터에서 실행중입니다.");
				return;
			}

			MapTable.MapInfo info = MapTable.Get(Engine.Engine.Instance.MapID);

			string strMapName = string.Empty;

			if (info != null) {
				strMapName = info.Category > 0 ? info.DisplayName + ". " : string.Empty;
				strMapName += info.MapName;
			}

			// Infinity Tower and Defence put the map name on the stage info label and pass an
			// empty subtitle. Without a CombatHUDScene they return and show no notice.
			if (Engine.Engine.Instance.CombatType == CombatType.InfinityTower || Engine.Engine.Instance.CombatType == CombatType.Defence) {
				strMapName = string.Empty;

				CombatHUDScene scene = Engine.Engine.Instance.UIContainer.GetComponentInChildren<CombatHUDScene>();
				if (scene == null)
					return;

				if (info != null)
					scene.SetStageInfoLabel(info.MapName);

			}

			CreateRoomNameDisplay(UIStringDatas.GetStringData(UIStringDatas.StringData.CombatStart), strMapName);
		}

		/// <summary>
		/// Does nothing when no CombatHUDScene is found among the UI container's children.
		/// </summary>
		public static void CreateRoomNameDisplay (string mapName, string subTitle)
		{
			CombatHUDScene scene = Engine.Engine.Instance.UIContainer.GetComponentInChildren<CombatHUDScene>();
			if (scene == null)
				return;
			const float effParmA = 0.5f;
			scene.setNoticeLabel(mapName, subTitle, effParmA);
		}

		/// <summary>
		/// Sets the HUD job from the player's class and creates the button handler on the first
		/// call only. The support skill button is shown only when RoyalRank is above 1: rank 2
		/// shows it, rank 1 hides it.
		/// </summary>
		public void OnPlayerCreated()
		{
			CombatHUDScene.SetPcJob (Engine.Engine.Instance.Player.ClassID);

			if (m_combatButtonHandler == null) {
				m_combatButtonHandler = new CombatButtonHandler (CombatHUDScene);
			}

			bool visibleSupportButton = Engine.Engine.Instance.PlayerInfo.RoyalRank > 1;
			CombatHUDScene.SetButtonVisible(CombatButtonType.SupportSkill, visibleSupportButton);
			if (visibleSupportButton)
				CombatHUDScene.SetSupportSkillIcon();

		}

		/// <summary>
		/// Disables the respawn gauge and forwards only when OnGiveUpAndReserveGotoVillage has a
		/// subscriber; with no subscriber the request has no effect.
		/// </summary>
		void GiveUpAndReserveGotoVillage()
		{
			if (OnGiveUpAndReserveGotoVillage != null) {
				Engine.Engine.Instance.UIContainer.CombatHUDScene.DisableRespawnGauge();
				OnGiveUpAndReserveGotoVillage();
			}
		}

		public CombatHUDScene CombatHUDScene { get { return Engine.Engine.Instance.UIContainer.CombatHUDScene; } }
		/// <summary>
		/// The inventory flag is refreshed on every call, even while disabled or without a HUD. HP
		/// and EXP update only after those checks pass, and skill button status also needs the
		/// button handler.
		/// </summary>
		public void Update()
		{
			Engine.Engine.Instance.InventoryManager.UpdateFlag ();

			if (m_disabled)
				return;

			if (CombatHUDScene == null)
				return;

		    if (m_combatButtonHandler != null)
		    {
		        m_combatButtonHandler.Update();

                UpdateSkillButtonStatus();
		    }

			UpdateHPButton ();
			UpdateExpBar ();
		}

		/// <summary>
		/// Reports a full gauge at the maximum class level (exact match) or at or above the maximum
		/// guardian level. Otherwise it passes the ratio Exp / NextLevelExp.
		/// </summary>
		void UpdateExpBar()
		{
			if (Engine.Engine.Instance.Player.Stat.Level.RawValue == FormulaTable.Get(FormulaDataTitle.Max_Class_Level).Value || Engine.Engine.Instance.Player.Stat.Level.GuardianValue >= FormulaTable.Get(FormulaDataTitle.Max_Class_GuardianLevel).Value) {
				// 최대 레벨
				CombatHUDScene.SetEXPGauge(1);
			} else {
				CombatHUDScene.SetEXPGauge (Engine.Engine.Instance.Player.Stat.Exp / Engine.Engine.Instance.Player.Stat.NextLevelExp);
			}
		}

        /// <summary>
        /// Each button is enabled only when its own condition and use count both allow it. Skill1
        /// and Skill2 also check the mapped skill's required level and pass that level for the lock
        /// display. Command and SupportSkill pass unlocked with required level 0.
        /// </summary>
        void UpdateSkillButtonStatus()
        {
			CreatureScript player = Engine.Engine.Instance.Player;

			{
				int requiredLevel;
				bool levelCorrect = player.CheckSkillRequireLevel (CombatButtonType.Skill1, player.ButtonMapping.Skill1, out requiredLevel);
				bool skillUseEnabled = player.CheckSkillUseCount (CombatButtonType.Skill1);
				SetButtonStatus(CombatButtonType.Skill1, levelCorrect && skillUseEnabled, player.CheckSkillCoolTime(CombatButtonType.Skill1), levelCorrect, requiredLevel);
			}

			{
				int requiredLevel;
				bool levelCorrect = player.CheckSkillRequireLevel (CombatButtonType.Skill2, player.ButtonMapping.Skill2, out requiredLevel);
				bool skillUseEnabled = player.CheckSkillUseCount (CombatButtonType.Skill2);
                SetButtonStatus(CombatButtonType.Skill2, levelCorrect && skillUseEnabled, player.CheckSkillCoolTime (CombatButtonType.Skill2), levelCorrect, requiredLevel);
			}

			{
				bool skillUseEnabled = player.CheckSkillUseCount (CombatButtonType.Command);
				SetButtonStatus (CombatButtonType.Command, player.CommandSkillManager.ButtonEnabled && skillUseEnabled, player.CheckSkillCoolTime (CombatButtonType.Command), true, 0);
			}

			{
				bool canUsable = CanUseSupportButton();
				bool skillUseEnabled = player.CheckSkillUseCount(CombatButtonType.SupportSkill);
				SetButtonStatus(CombatButtonType.SupportSkill, canUsable && skillUseEnabled, player.CheckSkillCoolTime(CombatButtonType.SupportSkill), true, 0);
			}

			// Guard is reported as allowed with cooldown not ready and enabledWhenCooling set. It
			// therefore always takes the cooling branch and stays enabled while showing its
			// remaining time.
			SetButtonStatus(CombatButtonType.Guard, true, false, true, 0, true);
		}
		
		/// <summary>
		/// The support skill is unusable while the player is dead or in any listed state; every
		/// other state allows it.
		/// </summary>
		bool CanUseSupportButton()
		{
			if (Engine.Engine.Instance.Player.IsDead)
				return false;

			switch (Engine.Engine.Instance.Player.CurrentStateType) {
				case CreatureStateType.Revive:
				case CreatureStateType.Falling:
				case CreatureStateType.Acting:
				case CreatureStateType.Victory:
				case CreatureStateType.Lose:
				case CreatureStateType.Spawn:
				case CreatureStateType.ClimbingSpawn:
				case CreatureStateType.Dead:
				case CreatureStateType.DeepSleep:
					return false;
			}

			return true;
		}

		/// <summary>
		/// checkCoolTime true means the cooldown is ready. Ready and allowed: enabled, full gauge,
		/// no text. Still cooling: the gauge shows the elapsed fraction and the label the remaining
		/// seconds, and the button is enabled only if enabledWhenCooling. Ready but not allowed:
		/// disabled with a full gauge. The available charge count is sent in every case.
		/// </summary>
		void SetButtonStatus(CombatButtonType buttonType, bool checkCondition, bool checkCoolTime, bool levelLockFree, int requiredLevel, bool enabledWhenCooling = false)
		{
			if (CombatHUDScene == null)
				return;

			CooltimeManager cooltimeMan = Engine.Engine.Instance.Player.CooltimeManager;

			if (checkCondition && checkCoolTime) {
				CombatHUDScene.SetButtonStatus(buttonType, true, string.Empty, 1f, levelLockFree, requiredLevel);
			}
			else if (!checkCoolTime) {
				float coolingTime = cooltimeMan.GetCoolingTime(buttonType);
				float totalCoolingTime = cooltimeMan.GetCoolTimeInfo(buttonType).TotalCoolTime.Float;

				float guage = 0;
				// Avoids division by zero: with 2.4 s left of 10 s, the gauge is 1 - 0.24 = 0.76,
				// and a zero total leaves it at 0.
				if (totalCoolingTime > 0)
					guage = 1f - coolingTime / totalCoolingTime;

				string remainTime = string.Empty;
				// Rounds up, so 2.4 s shows "3"; a result of 0 leaves the label empty.
				int remainSec = Mathf.CeilToInt(coolingTime);
                if (remainSec != 0)
					remainTime = remainSec.ToString("0");

				CombatHUDScene.SetButtonStatus(buttonType, enabledWhenCooling, remainTime, guage, levelLockFree, requiredLevel);
			}
			else {
				CombatHUDScene.SetButtonStatus(buttonType, false, string.Empty, 1f, levelLockFree, requiredLevel);
			}

			CombatHUDScene.setSkillChargeData(buttonType, cooltimeMan.GetAvailableCount(buttonType));
		}

        void UpdateHPButton()
        {
			// The gauge takes HpRate, and the label shows raw HP over total max HP.
			CombatHUDScene.SetHPGauge(Engine.Engine.Instance.Player.HpRate);
			CombatHUDScene.SetHPLabel(Engine.Engine.Instance.Player.Hp.RawValue, Engine.Engine.Instance.Player.Stat.TotalMaxHp.Int);
        }

		public void ShowGachaDialog(GachaResult[] gachaDatas, Action<GachaResult[]> onComplete, bool noRetry = false)
		{
			// Looks up the AttachComponent under the UI root on each call to create the gacha
			// dialog.
			AttachComponent attachComponent = Engine.Engine.Instance.UIRoot.GetComponentInChildren<AttachComponent>();
			attachComponent.CreateGachaDialog(gachaDatas, onComplete, noRetry);

			// 뽑기가 시작하면 캐릭터 마크를 내린다.
			Engine.Engine.Instance.UIContainer.GetCretureMarkContainer().SetContainerVisibleMode(false, 0.2f);
		}

		/// <summary>
		/// The order is kept deliberately. HUD updates are disabled and the respawn dialog is
		/// destroyed first. Rewards are then converted and filtered, notices killed, interactive UI
		/// hidden and the control, character mark, damage and battle halts locked before the result
		/// camera plays. onTransactionUnLock runs only after the dialog exists, and chat is reset
		/// last.
		/// </summary>
		public void ShowResult(ItemTableID[] itemTableIDs, 
			StackInventoryItem[] stackItemTableIDs, 
			BattleResultType brt, 
			string spentTime, 
			Exp _rewardExp, 
			int _rewardGold, 
			bool _revivalEnabled, 
			DummyTargetScript stageClearTarget,
			bool disableNavMeshWhenClear,
			sbyte mapClearLevel,
			Action onRevival,
			Action onExit,
			Action onTransactionUnLock,
			GachaResult gachaDatas,
			bool enableResultCameraLight,
			float resultCameraLightIntensity,
			bool applyCameraLightToBg,
			bool isShowNewStageNotice = false
			)
		{
			Disable ();
			Engine.Engine.Instance.UIContainer.DestroyRespawnDialog ();

			string _s = string.Empty;
			// Any other result type leaves the title empty.
			switch ( brt )
			{
			case BattleResultType.Win:
				_s = UIStringDatas.GetStringData( UIStringDatas.StringData.ResultWin);
				break;
			case BattleResultType.Fail:
				_s = UIStringDatas.GetStringData( UIStringDatas.StringData.ResultLose);
				break;
			case BattleResultType.Dead:
				_s = UIStringDatas.GetStringData( UIStringDatas.StringData.Dead);
				break;
			}

			GachaResult[] itemGachaInfo = UIUnitConverter.ItemTableIDToGachaTypeInfo(itemTableIDs);
			GachaResult[] stackItemGachaInfo = UIUnitConverter.StackItemTableIDToGachaTypeInfo(stackItemTableIDs);
			// Capacity covers both arrays. Entries with Value -1 are dropped, so 3 items plus 2
			// stack items, one of them -1, yield 4 rewards.
			List<GachaResult> rewardItemGachaInfo = new List<GachaResult>(itemGachaInfo.Length + stackItemGachaInfo.Length);

			AddValidItems(rewardItemGachaInfo, itemGachaInfo);
			AddValidItems(rewardItemGachaInfo, stackItemGachaInfo);

			Engine.Engine.Instance.UIContainer.KillNotice();

			Engine.Engine.Instance.HideInteractiveUI = true;
			Engine.Engine.Instance.UserControlHalt.LockHalt();
			Engine.Engine.Instance.HideCharacterMark.LockHalt();
			Engine.Engine.Instance.NoDamage.LockHalt();
			Engine.Engine.Instance.BattleHalt.LockHalt();

			// Only non-Dead results move to the stage clear target.
			if(brt != BattleResultType.Dead)
				Engine.Engine.Instance.GotoResultTarget(stageClearTarget, disableNavMeshWhenClear);

			Engine.Engine.Instance.PlayResultCameraAnimation(brt, CameraAnimationCasting.MyselfAndBoss, enableResultCameraLight, resultCameraLightIntensity, applyCameraLightToBg);

			AttachComponent attachComponent = Engine.Engine.Instance.UIRoot.GetComponentInChildren<AttachComponent>();
			string deadCountFormat = UIStringDatas.GetStringData(UIStringDatas.StringData.CountNumberText);
			string monsterCountFormat = UIStringDatas.GetStringData(UIStringDatas.StringData.CountMonsterText);

            // The two format strings are used as numeric format strings for the death and monster
            // counts.
            m_resultDialog = attachComponent.CreateResultDialog(_s, mapClearLevel, spentTime, Engine.Engine.Instance.CombatRecorder.BattleResult.PlayerDeadCount.ToString(deadCountFormat), Engine.Engine.Instance.CombatRecorder.CatchMonsterCount.ToString(monsterCountFormat), _rewardExp, _rewardGold, _revivalEnabled, onRevival, onExit, rewardItemGachaInfo.ToArray(), gachaDatas, isShowNewStageNotice);
            IsResult = true;

			// Only repeat-current-level auto play in a normal combat takes the auto play progress
			// dialog out of its modal state.
			if (Engine.Engine.Instance.CombatType == CombatType.Normal && Engine.Engine.Instance.AutoGameMode == AutoGameMode.RepeatCurrentLevel) {
				attachComponent.AutoPlayProgressDialogModalState(false);
			}

			Engine.Engine.Instance.UserControlHalt.LockHalt();

			// 결과창 뜨면 전투 숨김 애니메이션 출력 시키기
			CombatHUDScene.CombatHUDSceneEndState();

			onTransactionUnLock();
			InitChat();
		}

		/// <summary>
		/// Appends, in input order, only the entries whose Value is not -1; an empty input adds
		/// nothing.
		/// </summary>
		private void AddValidItems(List<GachaResult> output, GachaResult[] input)
		{
			for (int i = 0; i < input.Length; ++i) {
				if (input[i].Value != -1) {
					output.Add(input[i]);
				}
			}
		}

		private void InitChat () {
			// Chat is reinitialised with the all, village, whisper and guild channels.
			ChatType[] chatType = new ChatType[] { ChatType.All, ChatType.Village, ChatType.Whisper, ChatType.Guild };
			Engine.Engine.Instance.UIContainer.InitChat (chatType, 1);
		}

		/// <summary>
		/// Maps each reward item one-to-one to an Item-type gacha entry holding the raw item table
		/// ID, so the output length equals the input length.
		/// </summary>
		GachaResult[] RewardItemInfoToGachaTypeInfo(RewardItemInfo[] value)
		{
			GachaResult[] gachaDatas = new GachaResult[value.Length];

			for(int i = 0; i < value.Length; i++)
			{
				RewardItemInfo item = value[i];
				gachaDatas[i] = new GachaResult() { GachaType = GachaType.Item, Value = item.ItemTableID.RawValue };
			}

			return gachaDatas;
		}

        /// <summary>
        /// Matches SelectWorldAction's inventory callback and passes its dispose callback through.
        /// </summary>
        void ShowInventoryDialog(Action onDispose)
        {
            OnCreateInventory(onDispose);
        }

        /// <summary>
        /// The inventory dialog receives SetResultDialogActive to toggle the result view. onDispose
        /// is null when this is called from the HUD or world map events.
        /// </summary>
        void OnCreateInventory(Action onDispose = null)
        {
            Engine.Engine.Instance.UIContainer.CreateInventoryDialog(SetResultDialogActive, onDispose);
            Engine.Engine.Instance.InventoryManager.SetLogicScript(logicScript);
        }
	
		/// <summary>
		/// true means the inventory is opening: the culling mask is saved, set to -1 (every layer),
		/// and the result dialog is hidden. false restores the saved mask and shows the dialog
		/// again.
		/// </summary>
		void SetResultDialogActive (bool state)
		{
			if(m_resultDialog == null)
				return;

			UnityEngine.Camera cam = UnityEngine.Camera.main;

			if (state) {
				if (cam != null) {
					mainCamcullingMask = cam.cullingMask;
					cam.cullingMask = -1;
				}
			}
			else {
				if (cam != null && mainCamcullingMask.HasValue)
					cam.cullingMask = mainCamcullingMask.Value;
			}

			m_resultDialog.gameObject.SetActive(!state);

			// 결과창과 함께 월드맵이 생성되었다면, 함께 NGUI 페이드 아웃 시킨다.
			if (m_worldMapDialog != null || m_eliteWorldMapDialog != null) {
                // The alpha target is 0 when the inventory opens and 1 when it closes. The fade
                // out waits 0.05 s, while the fade in starts at once. When both world maps exist,
                // only the normal one is faded.
                int to = (int)(state ? 0.0f : 1.0f);

                const float fadeTime = 0.05f;
                float delay = (state ? fadeTime : 0.0f);
				if (m_worldMapDialog != null) {
	                TweenAlpha.Begin(m_worldMapDialog.gameObject, delay, to);
				} else {
	                TweenAlpha.Begin(m_eliteWorldMapDialog.gameObject, delay, to);
				}
            }
		}

		void OpenWorldMap(int type, int value0 = 0, int value1 = -1)
		{
			// QuestDialog opens the quest dialog, GoAnotherWorldMap opens the normal world map,
			// and any other action opens the elite one.
			switch (type) {
			case (int)UIScriptAction.QuestDialog:
				OpenQuestDialog();
				break;
			case (int)UIScriptAction.GoAnotherWorldMap:
				OnOpenWorldMap(false);
				break;
			default:
				OnOpenWorldMap(true);
				break;
			}
		}

        /// <summary>
        /// Returns without a dialog when the shown world map type is neither NormalStage nor
        /// NormalStage2, or when the current MapID has no MapTable entry. The category comes from
        /// the shown world map, not from the current map.
        /// </summary>
        public void OpenQuestDialog()
        {
            bool isEliteMap = (WorldMapCategorySelector.NowShowType.MapDisplayType == WorldMapDisplayType.NormalStage || WorldMapCategorySelector.NowShowType.MapDisplayType == WorldMapDisplayType.NormalStage2) == false;

            if (isEliteMap)
            {
                return;
            }

			MapTable.MapInfo selectMapTable = MapTable.Get(Engine.Engine.Instance.MapID);
			if (selectMapTable == null) {
				return;
			}

			int category = WorldMapCategorySelector.NowShowType.MapInfoKey.Category;
			Engine.Engine.Instance.UIContainer.CreateQuestDialog(category, onDungeonAction);
        }
        /// <summary>
        /// Handed to the quest dialog as its selection callback; it enters the chosen map through
        /// SelectWorldAction.
        /// </summary>
        public void onDungeonAction(MapID mapID)
        {
			SelectWorldAction selectWorldMap = Engine.Engine.Instance.ContentsLogicManager.Get<SelectWorldAction>();

			// 선택시 마을 이동 다시 하는 로직이라서 바로 입장 할 수 있도록 바꿈.
			selectWorldMap.OnSelect(mapID);
        }

		/// <summary>
		/// true leads to CreateEliteWorldMapDialog and false to CreateWorldMapDialog, each called
		/// back once the mission request finishes on logicScript.
		/// </summary>
		void OnOpenWorldMap(bool type)
		{
			MissionStatusUpdateRequestPacket request = new MissionStatusUpdateRequestPacket();
			PacketBoomerangForGameServer<MissionStatusUpdateRequestPacket, MissionStatusUpdateConfirmPacket> boomerang = new PacketBoomerangForGameServer<MissionStatusUpdateRequestPacket, MissionStatusUpdateConfirmPacket>(request);

			if (type) {
				logicScript.StartCoroutine(boomerang.Go(logicScript, CreateEliteWorldMapDialog));   // 미션 최신정보를 불러오는 것을 요청한 후에 콜백을 통해서 월드맵 달력 정보에 뿌림
			}
			else {
				logicScript.StartCoroutine(boomerang.Go(logicScript, CreateWorldMapDialog));        // 미션 최신정보를 불러오는 것을 요청한 후에 콜백을 통해서 월드맵 달력 정보에 뿌림
			}
		}

		/// <summary>
		/// Applies the mission updates and removes the world map choice dialog. An existing normal
		/// world map is only switched to the shown category. Otherwise one is created, and its
		/// quest, shop, star reward and inventory events are wired to this class.
		/// </summary>
		private void CreateWorldMapDialog(MissionStatusUpdateConfirmPacket packet) {
			OnMissionStatusUpdateConfirmPacket(packet);

			Engine.Engine.Instance.UIContainer.DestroyWorldMapChoiceDialog();

			if (m_worldMapDialog != null) {
				m_worldMapDialog.setWorldMapNumber (WorldMapCategorySelector.NowShowType.MapInfoKey.Category);
			} else {
				m_worldMapDialog = Engine.Engine.Instance.UIContainer.CreateWorldmapDialogSwitchingType ();
				m_worldMapDialog.ShowQuestDialog += OpenWorldMap;
				m_worldMapDialog.ShowShopDialog += CreateShopDialog;
				m_worldMapDialog.ShowStarRewardsDialogDelegate += TryShowWorldMapRewardDialog;
				m_worldMapDialog.OnCreateInventory += OnCreateInventory;
			}
		}

		/// <summary>
		/// Unlike the normal map, an existing elite map dialog is left unchanged.
		/// </summary>
		private void CreateEliteWorldMapDialog(MissionStatusUpdateConfirmPacket packet) {
			OnMissionStatusUpdateConfirmPacket(packet);

			Engine.Engine.Instance.UIContainer.DestroyWorldMapChoiceDialog();

			if (m_eliteWorldMapDialog != null)
				return;

			m_eliteWorldMapDialog = Engine.Engine.Instance.UIContainer.CreateWorldmapDialogSwitchingType();
			m_eliteWorldMapDialog.ShowQuestDialog += OpenWorldMap;
			m_eliteWorldMapDialog.ShowShopDialog += CreateShopDialog;
			m_eliteWorldMapDialog.ShowStarRewardsDialogDelegate += TryShowWorldMapRewardDialog;
			m_eliteWorldMapDialog.OnCreateInventory += OnCreateInventory;
		}

		void CreateShopDialog(int value)
		{
            // 상점 크리에이트 다이얼로그호출
			Engine.Engine.Instance.UIContainer.CreateShopDialog(value);
		}

		public void TryShowWorldMapRewardDialog(MapInfoKey worldMapCategory)
		{
			// A Category of -1 means the world map category currently shown.
			if (worldMapCategory.Category == -1)
				worldMapCategory = WorldMapCategorySelector.NowShowType.MapInfoKey;

			logicScript.StartCoroutine(CreateWorldMapRewardDialog(worldMapCategory));
		}

		/// <summary>
		/// Refreshes missions from the server first, and ends without a dialog when the request
		/// does not succeed.
		/// </summary>
		IEnumerator CreateWorldMapRewardDialog(MapInfoKey worldMapCategory)
		{
			if (m_worldMapRewardDialog != null) {
				yield break;
			}

			MissionStatusUpdateRequestPacket packet = new MissionStatusUpdateRequestPacket();
			PacketBoomerangForGameServer<MissionStatusUpdateRequestPacket, MissionStatusUpdateConfirmPacket> boomerang = new PacketBoomerangForGameServer<MissionStatusUpdateRequestPacket, MissionStatusUpdateConfirmPacket>(packet);

			yield return logicScript.StartCoroutine(boomerang.Go(logicScript, OnMissionStatusUpdateConfirmPacket));
			if (boomerang.Result != PacketBoomerangResult.Success)
				yield break;

			m_worldMapRewardDialog = Engine.Engine.Instance.UIContainer.CreateWorldMapRewardDialog(worldMapCategory);
		}

		/// <summary>
		/// Merges the server's updated missions into MissionTable; every mission request in this
		/// class uses it.
		/// </summary>
		void OnMissionStatusUpdateConfirmPacket(MissionStatusUpdateConfirmPacket packet)
		{
			ServerLibrary.Packets.MissionSyncData[] updated = packet.UpdatedMissions;
			MissionTable.AppendOrRefreshSyncData(updated);
		}

		/// <summary>
		/// Enables the four stage blesses for normal combat before loading the level for the given
		/// stage and ticket.
		/// </summary>
		void CreateRoomStartEvent(bool bless1, bool bless2, bool bless3, bool bless4, MapID stageindex, CombatTicketType ticketType)
		{
			Engine.Engine.Instance.SetStageBlessEnable(bless1, bless2, bless3, bless4, CombatType.Normal);
			Engine.Engine.Instance.LoadCombatLevel(stageindex, ticketType, true);
		}

		public void OnRequestCharacterInfo(UserID userId, ClassID classId) {
			logicScript.RequestCharacterInfo(userId, classId);
		}

		/// <summary>
		/// Called first by ShowResult; after this, Update only refreshes the inventory flag.
		/// </summary>
		public void Disable()
		{
			m_disabled = true;
		}

		void Enable()
		{
			m_disabled = false;
		}

		public void SetNoticeLabel(int i, string value)
		{
			// Passes null as the third argument, where CreateRoomNameDisplay passes 0.5.
			CombatHUDScene.setNoticeLabel(i, value, null);
		}

		public void ShowMultiKill(int killCount)
		{
			CombatHUDScene.ShowMultiKillEffect(killCount);
		}

		/// <summary>
		/// Does nothing until OnPlayerCreated has created the button handler.
		/// </summary>
		public void RefreshCombatButton()
		{
			if (m_combatButtonHandler != null) {
				m_combatButtonHandler.Refresh();
			}
		}
	}
}
