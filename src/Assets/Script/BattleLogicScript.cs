/*
 * Runs the shared flow of a combat scene, which concrete subclasses complete by implementing
 * OnSendGiveUpPacket and ProcessFinishLevel. A state value (Waiting, Started, Finished, Completed)
 * gates the per-frame UpdateInherit. That update drives the combat timer, one-time start events,
 * gold-threshold events, the UI, player death detection and the subclass finish check. A player
 * death ends in one of three ways: a free revive rolled from the player's stat option, a gem
 * revive confirmed by the game server, or game over. Level times are kept in DateTime ticks, and
 * recommended-stat adjustments are kept per NetID as disposable handles so they can be removed
 * again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Assets.Script.Common;
using Assets.Script.Engine;
using UnityEngine;
using ServerLibrary;
using ServerLibrary.Packets;

namespace Assets.Script
{
    public abstract class BattleLogicScript : BaseLogicScript, IEventReceiverContainer
    {
        #region Inspector Fields
        /// <summary>
        /// Prefab of a camera for showing post>process window
        /// </summary>
        public GameObject m_showWindowCameraPrefab = null;

        public EventReceiveSocket[] m_startEvents = new EventReceiveSocket[0];
        public EventReceiveSocket[] m_buttonEvents = new EventReceiveSocket[0];
        /// <summary>
        /// Each entry fires once, when the recorded total gold won reaches its m_winGold;
        /// CallWinGoldEvents marks it used.
        /// </summary>
        public EventReceiveSocketByWinGold[] m_winGoldEvents = new EventReceiveSocketByWinGold[0];

        /// <summary>
        /// Handed to the HUD together with m_eventCoolTime when InitInherit sets up the event
        /// button.
        /// </summary>
        public int m_eventLaunchCount = -1;

        /// <summary>
        /// 스테이지 클리어 지점.
        /// </summary>
        public DummyTargetScript m_stageClearTarget = null;

        public bool m_disableNavMeshWhenClear;

        public KillInfoDisplay m_killInfoDisplay;

        /// <summary>
        /// Seconds that EnterCoroutine keeps the player hidden and input halted before spawning; 0
        /// or less skips the wait.
        /// </summary>
        public float m_spawnDelay = 0.3f;

        public float m_eventCoolTime = 0f;

        public bool m_hideWeatherWhenResult = false;
        #endregion

        #region Private Members
        protected CombatTimer m_combatTimer;

        public bool m_doNotSpawnPlayer = false;
        public bool m_doNotDisplayRoomName = false;
        long m_levelStartTime;
        long m_levelEndTime;
        protected long m_levelMaxTime = long.MaxValue; // 초*10000000L (1tick = 100nsec)

        public bool m_enableResultCameraLight = false;
        [When("m_enableResultCameraLight", true)]
        public bool m_applyCameraLightToBg = false;
        [When("m_enableResultCameraLight", true)]
        public float m_resultCameraLightIntensity = 1.0f;

        SelectDungeonAction m_selectDungeon;

        /// <summary>
        /// Starts as Started, so a subclass that never calls WaitingState runs UpdateInherit from
        /// the first frame.
        /// </summary>
        ProgressState m_state = ProgressState.Started;
        protected enum ProgressState
        {
            Waiting, Started, Finished, Completed,
            /// <summary>
            /// Aliases with the same underlying value as Waiting, so any check against Waiting
            /// matches them too.
            /// </summary>
            None = Waiting,
            NotMade = Waiting,
        }

        /// <summary>
        /// Defaults to Village. OnEndGame switches it to SelectPC, and OnExit reads it to pick the
        /// destination.
        /// </summary>
        ExitScene m_reservedExitScene = ExitScene.Village;
        protected enum ExitScene
        {
            SelectPC, Village,
        }

        PlayerDeadAliveEventCaller m_playerDeadAliveEventCaller;
        private bool m_gameOverCauseDeath;

        protected int m_prevMonsterKillInfo = -1;

        /// <summary>
        /// Set on the first attempt whether or not the stat roll succeeds, so the free option
        /// revive is tried once per level.
        /// </summary>
        protected bool m_revivedByOption;
        #endregion

        #region Properties
        protected void SetLevelStartTime()
        {
            m_levelStartTime = DateTime.Now.Ticks;
        }

        protected void SetLevelStartTime(long value)
        {
            m_levelStartTime = value;
        }

        protected void SetLevelEndTime()
        {
            m_levelEndTime = DateTime.Now.Ticks;
        }

        protected void SetLevelEndTime(long value)
        {
            m_levelEndTime = value;
        }

        protected void SetLevelMaxTime(long second)
        {
            // Converts seconds to 100-nanosecond ticks in long arithmetic; 60 becomes 600000000.
            m_levelMaxTime = second * 10000000;
        }

        /// <summary>
        /// Clamps the tick span into 0..m_levelMaxTime before dividing. An end time still at 0 or
        /// earlier than the start therefore gives 0. With the default unit of 10000000 ticks the
        /// result is whole seconds, truncated: 95000000 ticks gives 9.
        /// </summary>
        protected int GetLevelElapsedTime(int baseUnit = 10000000)
        {
            long value = m_levelEndTime - m_levelStartTime;
            value = Math.Min(m_levelMaxTime, Math.Max(0, value));
            return (int)(value / baseUnit);
        }

		protected override SceneLogicType GetSceneLogicType()
        {
			return SceneLogicType.Combat;
		}

        protected ProgressState State
        {
            get { return m_state; }
        }
        #endregion

        #region Methods
        protected void WaitingState()
        {
            m_state = ProgressState.Waiting;
        }

        protected void StartedState()
        {
            m_state = ProgressState.Started;
        }

        /// <summary>
        /// Also raises the engine-wide GameFinish flag; passing stopTimer false keeps the combat
        /// timer running after the finish.
        /// </summary>
        protected void FinishState(bool stopTimer = true)
        {
            Engine.Engine.Instance.GameFinish = true;
            m_state = ProgressState.Finished;
            if (stopTimer && m_combatTimer != null) m_combatTimer.Stop();
        }

        /// <summary>
        /// Unlike FinishState this leaves GameFinish alone and always stops the timer.
        /// </summary>
        protected void CompletedState()
        {
            m_state = ProgressState.Completed;
            if (m_combatTimer != null) m_combatTimer.Stop();
        }

        protected bool IsFinishedOrCompletedState()
        {
            if (m_state == ProgressState.Finished) return true;
            if (m_state == ProgressState.Completed) return true;
            return false;
        }

        /// <summary>
        /// Sends a loading-complete request. A failed exchange (the delegate) or a confirm whose
        /// IsSuccess is false both end in OnExit, which leaves toward the reserved exit scene.
        /// </summary>
        protected void NotifyLoadingComplete()
        {
            PacketBoomerangForGameServer<LoadingCompleteRequestPacket, LoadingCompleteConfirmPacket> boomerang = new PacketBoomerangForGameServer<LoadingCompleteRequestPacket, LoadingCompleteConfirmPacket>(new LoadingCompleteRequestPacket());
            StartCoroutine(boomerang.Go(this, OnLoadingCompletSuccess, true,
                delegate(PacketBoomerangResult obj)
                {
                    OnExit();
                },
                false));
        }

        protected virtual void OnLoadingCompletSuccess(LoadingCompleteConfirmPacket packet)
        {
            if (!packet.IsSuccess)
            {
                OnExit();
            }
        }

        protected bool GameOverCauseDeath
        {
            get { return m_gameOverCauseDeath; }
        }

        protected void PlayerEnter()
        {
            StartCoroutine(this.EnterCoroutine());
        }

        /// <summary>
        /// Hides the player and locks user control for m_spawnDelay seconds, and releases the halt
        /// handle before showing the player again. With m_doNotSpawnPlayer the player just stands
        /// in place and the room name is shown directly, instead of through the OnSpawnEnd callback
        /// given to Spawn.
        /// </summary>
        IEnumerator EnterCoroutine()
        {
            CreatureScript player = Engine.Engine.Instance.Player;

            Engine.Engine.Instance.Player.Hide(CreatureHide.All, CreatureHidePriority.Neutral);

            Handle userControlHaltHandle = Engine.Engine.Instance.UserControlHalt.LockHalt();
            if(m_spawnDelay > 0)
                yield return new WaitForSeconds(m_spawnDelay);
            Engine.Engine.Instance.UserControlHalt.UnlockHalt(userControlHaltHandle);

            Engine.Engine.Instance.Player.Hide(CreatureHide.None, CreatureHidePriority.Neutral);

            if (m_doNotSpawnPlayer == false)
            {
                player.Spawn(player.Position, player.RotationY, player.DealsWhenSpawn, OnSpawnEnd, false, false);
            }
            else
            {
                player.Stand();

                if(m_doNotDisplayRoomName == false) CombatUI.CreateRoomNameDisplay();
            }
        }

        /// <summary>
        /// Returns null when the room name is suppressed, so Spawn gets no end callback; otherwise
        /// it builds a new delegate on each read.
        /// </summary>
        protected Action OnSpawnEnd
        {
            get
            {
                if (m_doNotDisplayRoomName) return null;
                return delegate()
                {
                    CombatUI.CreateRoomNameDisplay();
                };
            }
        }

        /// <summary>
        /// Reuses a CombatTimer already on the object or adds one. The event button is enabled only
        /// when button events exist, and its press goes through EventButtonAction.
        /// </summary>
        protected override void InitInherit()
        {
            m_playerDeadAliveEventCaller = new PlayerDeadAliveEventCaller();
            m_playerDeadAliveEventCaller.OnPlayerDead +=
                delegate()
                {
                    this.OnPlayerDead();
                };

            m_combatTimer = gameObject.GetComponent<CombatTimer>();
            if(m_combatTimer == null)  m_combatTimer = gameObject.AddComponent<CombatTimer>();

            if (m_buttonEvents.Length > 0)
            {
                Engine.Engine.Instance.UIContainer.CombatHUDScene.SetEventButtonState(true,
                delegate() {
                    EventButtonAction();
                },
                m_eventCoolTime, m_eventLaunchCount);
            }
        }

        /// <summary>
        /// Ignored outside Started, so pressing the button while waiting or after the finish does
        /// nothing.
        /// </summary>
        void EventButtonAction()
        {
            if (State != ProgressState.Started) return;
            foreach (EventReceiveSocket ev in m_buttonEvents)
            {
                ev.Activate(Engine.Engine.Instance.Player, gameObject);
            }
        }

        /// <summary>
        /// Stops the timer, then picks the outcome. In combat types without revive it only flags
        /// game over. Otherwise the free option revive is tried first. If that fails and the stage
        /// is not already decided as cleared, the gem revive dialog opens only when the player can
        /// pay and is under the revive limit. If not, OnReviveNo ends the game.
        /// </summary>
        protected virtual void OnPlayerDead()
        {
            if(m_combatTimer != null)
                m_combatTimer.Stop();

            if(CombatTypeHelper.IsRevivePossible(Engine.Engine.Instance.CombatType))
            {
                if (ReviveCheckByOption() == false)
                {
                    if (Engine.Engine.Instance.StageClearScript.DecidedToBeCleard)
                    {
                        // Clear already decided: no dialog and no game-over flag are raised, and
                        // the timer stays stopped.
                        return;
                    }

                    Gem currentGem = Engine.Engine.Instance.InventoryManager.CurrentGem;
                    FormulaData data = FormulaTable.Get(FormulaDataTitle.Revive_Using_Gem);
                    // With a cost of 30 and 29 gems, or a limit of 2 and ReviveCount already 2,
                    // the dialog is skipped and the game ends.
                    if (currentGem.RawValue < data.Value || Engine.Engine.Instance.Player.ReviveCount >= FormulaTable.GetReviveCount(Engine.Engine.Instance.CombatType))
                    {
                        OnReviveNo();
                        return;
                    }

                    IEngine engine = Engine.Engine.Instance;
                    
                    UIContainer uiContainer = engine.UIRoot.GetComponentInChildren<UIContainer>();
                    uiContainer.CreateRespawnDialog(engine.CombatType, OnReviveYes, OnReviveNo, null);

                    if (engine.AutoGameMode == AutoGameMode.RepeatCurrentLevel &&
                        engine.CombatType == CombatType.Normal)
                    {
                        // Hides the auto-repeat progress dialog while the revive choice is open;
                        // OnBattleReviveConfirm shows it again after a successful paid revive.
                        uiContainer.AutoPlayProgressDialogVisible(false);
                    }

                    CombatHUDScene combatUI = uiContainer.CombatHUDScene;
                    if (combatUI == null) return;

                    // Releases every combat button so input held at the moment of death does not
                    // stay pressed behind the dialog.
                    combatUI.ForceButtonRelease(CombatButtonType.NormalAttack);
                    combatUI.ForceButtonRelease(CombatButtonType.Guard);
                    combatUI.ForceButtonRelease(CombatButtonType.Skill1);
                    combatUI.ForceButtonRelease(CombatButtonType.Skill2);
                    combatUI.ForceButtonRelease(CombatButtonType.Command);
                }
            }
            else
            {
                m_gameOverCauseDeath = true;
            }
        }

        /// <summary>
        /// Returns true only when the free revive actually happened. On success the timer restarts
        /// and the player revives in place, with ReviveRecoveryPercent cast to int as the recovery
        /// amount.
        /// </summary>
        bool ReviveCheckByOption()
        {
            if (m_revivedByOption)
            {
                return false;
            }

            m_revivedByOption = true;

            if (Util.RandomSuccessMan(Engine.Engine.Instance.Player.Stat.ReviveChancePercent.Raw) == false)
            {
                return false;
            }

            if(m_combatTimer != null) m_combatTimer.Begin();

            Engine.Engine.Instance.Player.Revive(
                Engine.Engine.Instance.Player.Position, 
                Engine.Engine.Instance.Player.RotationY, 
                (int)Engine.Engine.Instance.Player.Stat.ReviveRecoveryPercent.Raw);
            return true;
        }

        #region Revive

        /// <summary>
        /// The paid revive is settled by the server; the outcome arrives in OnBattleReviveConfirm.
        /// </summary>
        void OnReviveYes()
        {
            BattleReviveRequestPacket packet = new BattleReviveRequestPacket();
            PacketBoomerangForGameServer<BattleReviveRequestPacket, BattleReviveConfirmPacket> boomerang = new PacketBoomerangForGameServer<BattleReviveRequestPacket, BattleReviveConfirmPacket>(packet);
            StartCoroutine(boomerang.Go(this, OnBattleReviveConfirm, true, null, false));
        }

        /// <summary>
        /// Flags game over. In normal combat with auto repeat it also destroys the progress dialog
        /// and turns auto mode off, so the repeat does not continue.
        /// </summary>
        void OnReviveNo()
        {
            m_gameOverCauseDeath = true;

            IEngine engine = Engine.Engine.Instance;
            if (engine.CombatType == CombatType.Normal &&
                engine.AutoGameMode == AutoGameMode.RepeatCurrentLevel)
            {
                engine.UIContainer.AutoPlayProgressDialogDestroy();
                engine.AutoGameMode = AutoGameMode.None;
            }
        }

        /// <summary>
        /// Any result other than Success means game over. On success the gem count is taken from
        /// the packet rather than reduced locally, the timer restarts, and the player revives in
        /// place with a fixed recovery value of 10000.
        /// </summary>
        void OnBattleReviveConfirm(BattleReviveConfirmPacket packet)
        {
            if (packet.Result != BattleReviveConfirmPacket.ResultType.Success)
            {
                m_gameOverCauseDeath = true;
            }
            else
            {
                IEngine engine = Engine.Engine.Instance;
                if (engine.CombatType == CombatType.Normal &&
                    engine.AutoGameMode == AutoGameMode.RepeatCurrentLevel)
                {
                    engine.UIContainer.AutoPlayProgressDialogVisible(true);
                }
                if(m_combatTimer != null) m_combatTimer.Begin();
                engine.InventoryManager.CurrentGem = packet.RemainGem;
                engine.Player.Revive(Engine.Engine.Instance.Player.Position, Engine.Engine.Instance.Player.RotationY, 10000);
            }
        }

        #endregion

        /// <summary>
        /// Creates the combat UI with OnEndGame as its end callback and subscribes the give-up
        /// handler. IsAgainResult is reset here, and CheckQuitButton reads it later.
        /// </summary>
        protected override HUDScene InitUI()
        {
            this.m_combatUI = new CombatUI(OnEndGame, this);
            this.m_combatUI.OnGiveUpAndReserveGotoVillage += OnGiveUpAndReserveGotoVillage;

            m_selectDungeon = Engine.Engine.Instance.ContentsLogicManager.Get<SelectDungeonAction>();
            m_selectDungeon.IsAgainResult = false;
            return this.m_combatUI.CombatHUDScene;
        }

        protected void OnRevival()
        {
        }

        /// <summary>
        /// Goes to character selection only when SelectPC was reserved; every other case goes to
        /// the village.
        /// </summary>
        protected void OnExit()
        {
            if (m_reservedExitScene == ExitScene.SelectPC)
            {
                OnGotoSelectPC();
            }
            else
            {
                OnGotoVillage();
            }
        }

        /// <summary>
        /// Waiting skips the whole frame, including the timer and death detection. Finished and
        /// Completed still run every step, so the UI, back button and finish check keep working
        /// after the result.
        /// </summary>
        protected override void UpdateInherit()
        {
            if (State == ProgressState.Waiting)
            {
                return;
            }

            if(m_combatTimer != null) m_combatTimer.Process();

            CallStartEvents();
            CallWinGoldEvents();
            m_combatUI.Update();
            
            m_playerDeadAliveEventCaller.Update();
            this.ProcessFinishLevel();
            this.CheckQuitButton();
        }

        /// <summary>
        /// Acts only on going into the background. It shows the system dialog for the listed combat
        /// types, unless a tutorial is running or a finished stage has a stage tutorial to play
        /// next.
        /// </summary>
        void OnApplicationPause(bool pause)
        {
            if (pause == false)
            {
                return;
            }

            TutorialGuideManager tutorialManager = Engine.Engine.Instance.TutorialGuideManager;
            if (tutorialManager.TutorialStarted)
            {
                return;
            }

            if (m_state == ProgressState.Finished &&
                tutorialManager.CanPlayNext(TutorialGuideInfo.GuideForType.Stage))
            {
                return;
            }

            if (Engine.Engine.Instance.CombatType == CombatType.Normal ||
                Engine.Engine.Instance.CombatType == CombatType.InfinityTower ||
                Engine.Engine.Instance.CombatType == CombatType.Tutorial ||
                Engine.Engine.Instance.CombatType == CombatType.WeekdayDungeon||
                Engine.Engine.Instance.CombatType == CombatType.AsyncBattle
            )
            {
                m_combatUI.CombatHUDScene.ShowSystemDialog(Engine.Engine.Instance.HasToSync != SyncTo.VillageServer);
            }
        }

        /// <summary>
        /// Handles the back button. It returns early when there is no HUD and no again-result, or
        /// when a tutorial blocks it. Otherwise DialogManager.PopList runs first. The system dialog
        /// opens only when PopList returns true, no result is showing, the HUD exists and the
        /// combat is not a guild battle.
        /// </summary>
        protected override void CheckQuitButton()
        {
            if (IsPressBackButton() == false)
            {
                return;
            }

            if (m_combatUI.CombatHUDScene == null && m_selectDungeon.IsAgainResult == false)
            {
                return;
            }

            TutorialGuideManager tutorialManager = Engine.Engine.Instance.TutorialGuideManager;
            if (m_state == ProgressState.Finished &&
                tutorialManager.CanPlayNext(TutorialGuideInfo.GuideForType.Stage))
            {
                return;
            }

			if (Engine.Engine.Instance.TutorialGuideManager.TutorialStarted)
            {
                return;
            }

            bool releaseDialog = DialogManager.PopList();
            if (releaseDialog && 
                m_combatUI.IsResult == false &&
                m_combatUI.CombatHUDScene != null &&
                Engine.Engine.Instance.CombatType != CombatType.GuildBattle)
            {
                m_combatUI.CombatHUDScene.ShowSystemDialog(Engine.Engine.Instance.HasToSync != SyncTo.VillageServer);
            }
        }

        /// <summary>
        /// Checks the recorded gold total against every unused threshold each frame. With
        /// thresholds 100 and 500 and a jump to 600 gold, both fire in the same frame, each only
        /// once.
        /// </summary>
        void CallWinGoldEvents()
        {
            foreach (EventReceiveSocketByWinGold winGoldEvent in m_winGoldEvents)
            {
                if (winGoldEvent.m_used)
                {
                    continue;
                }

                if (Engine.Engine.Instance.CombatRecorder.GetTotalWinGold().RawValue >=
                    winGoldEvent.m_winGold)
                {
                    winGoldEvent.m_used = true;
                    winGoldEvent.m_receiveSocket.Activate(Engine.Engine.Instance.Player, gameObject);
                }
            }
        }

        /// <summary>
        /// Latches after the first frame spent in Started, so start events fire once even if the
        /// state later returns to Started.
        /// </summary>
        bool m_startEventCalled;

        void CallStartEvents()
        {
            if (m_startEventCalled)
            {
                return;
            }

            if (State != ProgressState.Started)
            {
                return;
            }

            m_startEventCalled = true;

            foreach (var ev in m_startEvents)
            {
                ev.Activate(Engine.Engine.Instance.Player, gameObject);
            }
        }

        protected override bool ProcessPacketInherit(IPacket packet)
        {
            return false;
        }

        /// <summary>
        /// Reserves the village as the later exit, then lets the subclass send its give-up packet.
        /// </summary>
        void OnGiveUpAndReserveGotoVillage()
        {
            m_reservedExitScene = ExitScene.Village;
            OnSendGiveUpPacket();
        }

        protected abstract void OnSendGiveUpPacket();

        /// <summary>
        /// Same give-up packet as the give-up button, but reserves character selection for OnExit.
        /// </summary>
        protected override void OnEndGame()
        {
            m_reservedExitScene = ExitScene.SelectPC;
            OnSendGiveUpPacket();
        }

        protected void OnGiveUpTransactionUnLock()
        {
        }

        protected abstract void ProcessFinishLevel();
        
        /// <summary>
        /// Yields a label for each socket group: start, event button, then one single-socket array
        /// per gold event labelled with its threshold, such as "Win Gold500". The pairs are built
        /// anew on each enumeration.
        /// </summary>
        public virtual IEnumerable<KeyValuePair<string, EventReceiveSocket[]>> EventReceiverSocketArrays
        {
            get
            {
                yield return new KeyValuePair<string, EventReceiveSocket[]>("Start", m_startEvents);
                yield return new KeyValuePair<string, EventReceiveSocket[]>("Event Button", m_buttonEvents);

                foreach (var data in m_winGoldEvents)
                {
                    string name = string.Format("Win Gold{0}", data.m_winGold);
                    yield return new KeyValuePair<string, EventReceiveSocket[]>(name, new[] { data.m_receiveSocket });
                }
            }
        }

        /// <summary>
        /// Goes through the virtual property, so groups added by an override are cleaned as well.
        /// </summary>
        public void EventReceiverSocketsCleaning()
        {
            foreach (var data in EventReceiverSocketArrays)
            {
                EventReceiverSocketsCleaner.Cleaning(data.Value);
            }
        }

        /// <summary>
        /// Does nothing for maps missing from MapTable. On a start that is not regular, the
        /// player's level, exp, offence and defence are first set to the map's recommended values.
        /// The previous adjustment for this NetID is removed before new percent modifiers are
        /// attached, so calls do not stack and Dictionary.Add does not throw on an existing key. If
        /// the adjusted defence exceeds maxValue, the defence modifier is dropped, TotalDefence is
        /// cleared and base defence is set to maxValue.
        /// </summary>
        protected void AdjustMapRecommandGap(CreatureScript player)
        {
            MapTable.MapInfo map = MapTable.Get(Engine.Engine.Instance.MapID);
            if (map == null)
            {
                return;
            }

            NetID playerNetID = player.NetID;

            if (Engine.Engine.Instance.IsRegularStart == false)
            {
                player.Stat.DecideLevelAndExp(new Level(map.RecommendInfo.RecommendLevel), Exp.Zero);
                player.Stat.m_offence = map.RecommendInfo.RecommendOffence;
                player.Stat.m_defence = map.RecommendInfo.RecommendDeffence;
            }

            ClearMapHudleHandle(playerNetID);

            RecommendInfo recommendInfo = map.RecommendInfo;
            int offenceGapPercentage, defenceGapPercentage, maxValue;
            recommendInfo.AdjustMapRecommandGap(player.Stat, out offenceGapPercentage, out defenceGapPercentage, out maxValue);

            m_offenceHandle.Add(playerNetID, player.Stat.TotalOffence.AddIntPercent(offenceGapPercentage));
            m_defenceHandle.Add(playerNetID, player.Stat.TotalDefence.AddIntPercent(defenceGapPercentage));
            if (player.Stat.TotalDefence.Int > maxValue)
            {
                m_defenceHandle[playerNetID].Dispose();
                m_defenceHandle.Remove(playerNetID);
                player.Stat.TotalDefence.Clear();
                player.Stat.m_defence = maxValue;
            }

            StringBuilder sb = new StringBuilder();
            sb.AppendLine("- Adjusted Offence : " + player.Stat.FinalOffenceValue);
            sb.AppendLine("- Adjusted Defence : " + player.Stat.FinalDefenceValue);
        }

        /// <summary>
        /// Disposes and forgets both modifiers for the NetID; a NetID with no entries is skipped,
        /// so the call then does nothing.
        /// </summary>
        protected void ClearMapHudleHandle(NetID netID)
        {
            if (m_offenceHandle.ContainsKey(netID))
            {
                m_offenceHandle[netID].Dispose();
                m_offenceHandle.Remove(netID);
            }

            if (m_defenceHandle.ContainsKey(netID))
            {
                m_defenceHandle[netID].Dispose();
                m_defenceHandle.Remove(netID);
            }
        }

        /// <summary>
        /// Every class case and the default return 5 seconds, so the delay is the same for all
        /// classes.
        /// </summary>
        protected float VictoryDelay
        {
            get
            {
                switch (Engine.Engine.Instance.PCClassID)
                {
                    case PCClassType.Alicia: return 5.0f;
                    case PCClassType.Ellone: return 5.0f;
                    case PCClassType.William: return 5.0f;
                }
                return  5.0f;
            }
        }
        #endregion

        /// <summary>
        /// Per-NetID handles for the percent modifiers attached in AdjustMapRecommandGap, kept so
        /// ClearMapHudleHandle can dispose them later.
        /// </summary>
        private readonly Dictionary<NetID, IAttachValueHandle> m_offenceHandle = new Dictionary<NetID, IAttachValueHandle>();
        private readonly Dictionary<NetID, IAttachValueHandle> m_defenceHandle = new Dictionary<NetID, IAttachValueHandle>();

        public override VillageUserState CurrentVillageUserState
        {
            get { return VillageUserState.BATTLE; }
        }

        public enum KillInfoDisplay
        {
            Kill,
            Remain,
            RescueHostages,
            KillToads,
            /// <summary>
            /// None is pinned to 100, apart from the values 0 to 3 of the other members.
            /// </summary>
            None = 100,
        }
    }
}
