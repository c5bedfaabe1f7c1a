/*
 * Drives one duel on this map in two modes, told apart by the engine's CombatType. In the league
 * the server matches the fighters, supplies both of them and starts the fight; in the
 * recorded-opponent duel everything starts locally at init. In both modes PrepareToStartGame
 * places the fighters, StartBattle starts the clock and frees input, ProcessFinishLevel or the
 * time limit ends the fight, and ShowResult updates honor and opens the result scene. The league's
 * waiting UI lives from init until member info arrives, or until destroy.
 */
using System.Collections;
using Assets.Script.Common;
using Assets.Script.Engine;
using ServerLibrary;
using ServerLibrary.Packets;
using UnityEngine;

namespace Assets.Script
{
    /// <summary>
    /// The one-on-one stage of the league map. In the league the server matches the opponent in the
    /// waiting room (PvpWaitingUI), sends both fighters and starts the fight; whoever sees it decided
    /// reports the outcome with RankingLeagueEnd, and the other side hears it as
    /// MultiBattlePvpLeagueEnd. The same map loads as AsyncBattle for a duel against the recorded
    /// opponent of AsyncBattleOpponentCreatureInfo, which this device plays as AI and ends with
    /// AsyncBattleEnd.
    /// </summary>
    public class PvPLeagueLogicScript : MultiBattleLogicScript
    {
        /// <summary>
        /// Indexed by PvpSide: SideA's fighter stands at 0, SideB's at 1.
        /// </summary>
        public Transform[] m_spawnPositions;
        /// <summary>
        /// The spot the enemy is moved to for the result camera, as m_stageClearTarget is for the
        /// player.
        /// </summary>
        public DummyTargetScript m_enemyPlayerStageClearTarget;
        public Material m_watingBgMaterial;

        private PvpWaitingUI m_waitingUI;
        private CreatureScript m_enemy;
        private CreatureInfo m_enemyInfo;
        /// <summary>
        /// Holds the input lock taken on member info, so that StartBattle releases exactly that
        /// lock; it is null while no lock is held.
        /// </summary>
        private Handle m_userControlLockHandle;

        protected override CombatType GetCombatType()
        {
            return CombatType.PvPLeague;
        }

        private bool IsLeague
        {
            // Reads the engine's current combat type rather than GetCombatType, which is always
            // PvPLeague, so the same script can tell the league from the duel.
            get { return Engine.Engine.Instance.CombatType == CombatType.PvPLeague; }
        }

        protected override void InitInherit()
        {
            base.InitInherit();
            // Both modes enter the waiting state first; the league stays in it until the start
            // packet arrives.
            WaitingState();

            if (IsLeague)
            {
                Engine.Engine.Instance.HasToSync = SyncTo.GameServer;
                m_waitingUI = new PvpWaitingUI(m_showWindowCameraPrefab, m_watingBgMaterial, m_attachComponent, OnReady, OnExitWaitRoom);
                NotifyLoadingComplete();
            }
            else
            {
                // The duel has no room on the server: the recorded opponent fights as this device's AI.
                PrepareToStartGame(PvpSide.SideA, Engine.Engine.Instance.PlayerInfo, Engine.Engine.Instance.AsyncBattleOpponentCreatureInfo, true);
                StartBattle();
            }
        }

        private void OnReady()
        {
            var boomerang = new PacketBoomerangForGameServer<MatchMakePublicRequestPacket, MatchMakePublicConfirmPacket>(new MatchMakePublicRequestPacket());
            // The confirm handler is empty; matching goes on through the member info and start
            // packets handled in ProcessPacketInherit.
            StartCoroutine(boomerang.Go(this, delegate(MatchMakePublicConfirmPacket packet) { }));
        }

        protected override bool ProcessPacketInherit(IPacket packet)
        {
            // The base class sees every packet first. Only packets it leaves unhandled reach these
            // cases, and any other id returns false.
            if (base.ProcessPacketInherit(packet))
                return true;

            switch (packet.ID)
            {
                case PacketID.MultiBattlePvpLeagueMemberInfo:
                    OnMemberInfo((MultiBattlePvpLeagueMemberInfoPacket)packet);
                    return true;
                case PacketID.MultiBattlePvpLeagueStart:
                    StartBattle();
                    return true;
                case PacketID.MultiBattlePvpLeagueEnd:
                    var end = (MultiBattlePvpLeagueEndPacket)packet;
                    ShowResult(end.Result == MultiBattleResult.Win, end.RankingBattleResult);
                    return true;
                case PacketID.MultiBattleActivicon:
                    // Activicon packets are swallowed once the waiting UI is gone.
                    if (m_waitingUI != null)
                        m_waitingUI.OnReceiveActiviconPacket((MultiBattleActiviconPacket)packet);
                    return true;
                case PacketID.RankingLeagueCancelNotify:
                case PacketID.MatchLobbyDestroyed:
                    // A cancel or a destroyed lobby leaves the mode through OnExit without a
                    // result.
                    OnExit();
                    return true;
            }
            return false;
        }

        private void OnMemberInfo(MultiBattlePvpLeagueMemberInfoPacket packet)
        {
            TicketInfo ticket = new TicketInfo();
            ticket.TicketType = TicketType.PVP;
            ticket.TicketCount = packet.TicketCount;
            ticket.RemainSec = packet.RemainSec;
            // The ticket count and gem total come from the packet before the fight is set up.
            Engine.Engine.Instance.TicketManager.Set(ticket.TicketType, ticket);
            Engine.Engine.Instance.InventoryManager.CurrentGem = packet.Gem;

            if (m_waitingUI != null)
            {
                // The waiting UI is disposed and cleared before the fighters spawn, so the join
                // and leave handlers below stop forwarding.
                m_waitingUI.Dispose();
                m_waitingUI = null;
            }
            PrepareToStartGame(packet.PvpSide, packet.MyInfo, packet.EnemyInfo, packet.AIPlay);

            // Input waits for the server's start.
            m_userControlLockHandle = Engine.Engine.Instance.UserControlHalt.LockHalt();
            SendReadyToStartRequestPacket();
        }

        /// <summary>
        /// Both fighters at their sides' spawn points; an AI enemy is played by this device.
        /// </summary>
        private void PrepareToStartGame(PvpSide side, CreatureInfo myInfo, CreatureInfo enemyInfo, bool aiPlay)
        {
            // SideB takes slot 1 and any other side takes slot 0, with the enemy in the other
            // slot: for SideB the player spawns at index 1 and the enemy at 0.
            int mySlot = side == PvpSide.SideB ? 1 : 0;
            int enemySlot = 1 - mySlot;
            m_enemyInfo = enemyInfo;

            InitBaseUI();
            // Called with the player's slot before the player is created.
            Engine.Engine.Instance.InitDynamicCreatureNetID(mySlot);
            InitPlayer(m_spawnPositions[mySlot].position, m_spawnPositions[mySlot].rotation.eulerAngles.y, myInfo.NetID);
            Engine.Engine.Instance.Player.Spawn(Engine.Engine.Instance.Player.Position, Engine.Engine.Instance.Player.RotationY, null, null, true);

            m_enemy = Engine.Engine.Instance.InstantiateCreature(enemyInfo.ClassID, m_spawnPositions[enemySlot].position, m_spawnPositions[enemySlot].rotation.eulerAngles.y);
            m_enemy.HasNameMark = true;
            m_enemy.InitCreature(enemyInfo, aiPlay, false, false);
            m_enemy.Spawn(m_enemy.Position, m_enemy.RotationY, null, null, true, false);
            if (aiPlay)
            {
                // Only an AI enemy gets a controller here; otherwise it stays as InitCreature set
                // it up.
                m_enemy.InitAI(SystemAIType.PvpPlayer, Vector3.zero);
            }
            SetAutoPlayButton();
        }

        private void StartBattle()
        {
            SetLevelStartTime();
            StartedState();
            // The duel takes no lock, so only the league path unlocks here.
            if (m_userControlLockHandle != null)
            {
                Engine.Engine.Instance.UserControlHalt.UnlockHalt(m_userControlLockHandle);
                m_userControlLockHandle = null;
            }
            if (m_combatTimer != null)
            {
                m_combatTimer.Begin();
                // The time-over handler is added after Begin; without a combat timer this script
                // sets no time limit.
                m_combatTimer.OnTimeOver += OnTimeOver;
            }
        }

        /// <summary>
        /// At the time limit the server weighs what is left of each fighter's HP.
        /// </summary>
        private void OnTimeOver()
        {
            // The duel ignores the time limit, and a fight that has already finished is not
            // reported again.
            if (IsFinishedOrCompletedState() || IsLeague == false)
                return;

            FinishState();
            // Sends both raw HP values, the player's first.
            Engine.Engine.Instance.Network.Send(new PvpLeagueBattleTimeoutPacket(Engine.Engine.Instance.Player.Hp.RawValue, m_enemy.Hp.RawValue), true);
        }

        /// <summary>
        /// The fight is decided when either fighter falls; the outcome goes to the server once.
        /// </summary>
        protected override void ProcessFinishLevel()
        {
            if (State != ProgressState.Started || Util.IsNull(m_enemy))
                return;

            // Only the enemy's death decides a win, so a fight where both fighters are dead counts
            // as a win; with neither dead, nothing happens.
            bool isWin = m_enemy.IsDead;
            if (isWin == false && Engine.Engine.Instance.Player.IsDead == false)
                return;

            FinishState();
            if (IsLeague)
            {
                var boomerang = new PacketBoomerangForGameServer<RankingLeagueEndRequestPacket, RankingLeagueEndConfirmPacket>(new RankingLeagueEndRequestPacket(isWin));
                StartCoroutine(boomerang.Go(this, packet => ShowResult(isWin, packet.RankingBattleResult), true, OnBattleEndFail));
            }
            else
            {
                var boomerang = new PacketBoomerangForGameServer<AsyncBattleEndRequestPacket, AsyncBattleEndConfirmPacket>(new AsyncBattleEndRequestPacket());
                StartCoroutine(boomerang.Go(this, packet =>
                {
                    Engine.Engine.Instance.RestManager.RestTime = packet.RestSeconds;
                    // The duel's reply carries only rest seconds, so the result is built from the
                    // stored league info and the current honor; missing league info gives an empty
                    // one.
                    RankingLeagueInfo league = Engine.Engine.Instance.ChallengeModeDataManager.AsyncPVPLeagueInfo ?? new RankingLeagueInfo();
                    ShowResult(isWin, new RankingBattleResult { Ranking = league.Ranking, CurrentLeagueClass = league.LeagueClass, Successive_win = league.SuccessiveWin, RankScore = league.RankScore, HonorPoint = Engine.Engine.Instance.InventoryManager.CurrentHonor });
                }, true, OnBattleEndFail));
            }
        }

        private void ShowResult(bool isWin, RankingBattleResult result)
        {
            FinishState();
            SetLevelEndTime();
            // Honor is overwritten, not added to. The duel's result passes the current honor, so
            // honor stays the same there.
            Engine.Engine.Instance.InventoryManager.CurrentHonor = result.HonorPoint;
            StartCoroutine(ShowResultUI(isWin, result));
        }

        private IEnumerator ShowResultUI(bool isWin, RankingBattleResult result)
        {
            if (isWin)
                Engine.Engine.Instance.Player.Victory(false, 1);
            // A win gives the victory pose VictoryDelay to play before the result camera moves; a
            // loss waits the same time.
            yield return new WaitForSeconds(VictoryDelay);

            Engine.Engine.Instance.HideInteractiveUI = true;
            Engine.Engine.Instance.UserControlHalt.LockHalt();
            Engine.Engine.Instance.NoDamage.LockHalt();
            Engine.Engine.Instance.BattleHalt.LockHalt();
            Engine.Engine.Instance.GotoResultTarget(m_stageClearTarget, m_disableNavMeshWhenClear, Engine.Engine.Instance.Player);
            if (Util.IsNull(m_enemy) == false)
                Engine.Engine.Instance.GotoResultTarget(m_enemyPlayerStageClearTarget, true, m_enemy);
            Engine.Engine.Instance.PlayResultCameraAnimation(isWin ? BattleResultType.Win : BattleResultType.Lose, CameraAnimationCasting.All, m_enableResultCameraLight, m_resultCameraLightIntensity, m_applyCameraLightToBg);

            // The change in rank score is measured against the stored league info: a stored 1200
            // and a result of 1230 show +30. In the duel both values come from that stored info,
            // so the change shows 0 unless the info changed in between.
            RankingLeagueInfo before = Engine.Engine.Instance.ChallengeModeDataManager.AsyncPVPLeagueInfo ?? new RankingLeagueInfo();
            UIContainer uiContainer = Engine.Engine.Instance.UIContainer;
            uiContainer.SceneChange(UIContainer.SceneType.ScenePVPResult);
            PVPResultScene scene = uiContainer.GetComponentInChildren<PVPResultScene>();
            scene.OnExit = OnExit;
            scene.SetData(isWin,
                UIStringDatas.GetStringData(isWin ? UIStringDatas.StringData.ResultWin : UIStringDatas.StringData.ResultLose),
                before.LeagueClass, before.Ranking, result.Ranking, result.RankScore - before.RankScore, result.Successive_win,
                UIUnitConverter.SecondsToTime(GetLevelElapsedTime()), result.RewardHonorPoint, result.CurrentLeagueClass, m_enemyInfo);
        }

        protected override void OnSendGiveUpPacket()
        {
            // A give-up in the duel sends nothing to the server.
            if (IsLeague)
                base.OnSendGiveUpPacket();
        }

        protected override void OnMemberJoin(MultiBattleMemberJoinPacket packet)
        {
            if (m_waitingUI != null)
                m_waitingUI.OnOtherPlayerJoin(packet.OtherLeagueClass, packet.OtherRanking, packet.OtherSuccessiveWin, packet.OtherMember);
        }

        protected override void OnMemberLeave(MultiBattleMemberLeavePacket packet)
        {
            if (m_waitingUI != null)
                m_waitingUI.OnOtherPlayerLeave();
        }

        /// <summary>
        /// Overrides the base with nothing, so a public room notify has no effect on this map.
        /// </summary>
        protected override void MakePublicRoom(MatchMakePublicNotifyPacket packet)
        {
        }

        protected override void OnDestoryInherit()
        {
            // Disposes the waiting UI when the scene ends before member info arrives.
            if (m_waitingUI != null)
            {
                m_waitingUI.Dispose();
                m_waitingUI = null;
            }
        }
    }
}
