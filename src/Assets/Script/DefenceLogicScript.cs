/*
 * Runs the client side of a cooperative defence battle, driven mostly by server packets.
 * ProcessPacketInherit routes each packet: member info starts a coroutine that waits, builds
 * players and UI, locks user control and sends ready, and the start packet unlocks control and
 * lets the host begin wave 0. While the battle runs, the host advances waves in UpdateInherit and
 * decides failure or clear in ProcessFinishLevel, and some wave starts also move the elevator to
 * the next floor. The end packet is stored so that SetSceneData can later fill the result scene
 * from it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ServerLibrary.Packets;
using Assets.Script.Engine;
using ServerLibrary;
using Assets.Script.Common;

using Assets.Script.Common;
using ServerLibrary;

namespace Assets.Script
{
    public class DefenceLogicScript : AbstractCoopLogicScript
    {
        /// <summary>
        /// Every socket here fires on each floor change. It starts as an empty array, so
        /// ChangeFloor's loop does nothing when the inspector leaves it unset.
        /// </summary>
        public EventReceiveSocket[] m_elevatorMoveEvents = new EventReceiveSocket[0];

        #region  - 수정필요 할 수도 있는 부분 -
        /// <summary>
        /// Seconds of countdown before a wave begins, passed to StartWaveCoroutine. With 3 the HUD
        /// shows 3, 2, 1 after a half-second pause, so monsters begin about 3.5 seconds after
        /// StartWave.
        /// </summary>
        private const int StageWaitTime = 3;
        /// <summary>
        /// Indexed by the spawn index from the member info packet, so it needs an entry for every
        /// index the server can assign.
        /// </summary>
        public Transform[] m_playerSpawns;
        /// <summary>
        /// This client's own spawn index, stored in PrepareToStartGame and reused for every
        /// respawn.
        /// </summary>
        private int m_spawnIndex;

        /// <summary>
        /// Unlike m_elevatorMoveEvents, only one of these fires per floor change, in array order.
        /// </summary>
        public EventReceiveSocket[] m_elevatorMoveEventsInSeq;
        /// <summary>
        /// Advances by one per floor change and stops once it reaches the array length, so later
        /// floor changes fire no sequential event.
        /// </summary>
        private int m_elevatorMoveEventIndex;
        /// <summary>
        /// Wave indices whose start also triggers ChangeFloor. When null, floors never change.
        /// </summary>
        public int[] m_moveStages;

        #endregion

        #region Private && Protedcted && Internal 멤버

        private const int StageGroup = 2;

        /// <summary>
        /// Found at init and may be null, in which case ChangeFloor skips every elevator event and
        /// movement.
        /// </summary>
        private ElevatorLogicScript m_elevatorLogic;
        /// <summary>
        /// Taken from the ProtectModeScript component. CheckProtectModeFinished treats a missing
        /// component as not failed.
        /// </summary>
        private IGameMode m_protectMode;
        /// <summary>
        /// Set by the host just before it starts the next wave and cleared when StartWaveCoroutine
        /// ends. This stops UpdateInherit from starting more waves while a countdown is still
        /// running.
        /// </summary>
        private bool m_waveStartWaiting;

        /// <summary>
        /// Saved by OnDefenceBattleEnd and read by SetSceneData, which dereferences it, so the end
        /// packet must arrive first.
        /// </summary>
        private MultiBattleDefenceEndPacket m_multiBattleDefenceEndPacket;

        /// <summary>
        /// Holds the control lock taken in PrepareToStartGame until OnGameStart releases it. Null
        /// means no lock is held.
        /// </summary>
        private Handle m_userControlLockHandle;
        #endregion

        #region Override 함수

        /// <summary>
        /// 전투모드 종류
        /// </summary>
        /// <returns></returns>
        protected override CombatType GetCombatType()
        {
            return CombatType.Defence;
        }

        /// <summary>
        /// 클라이언트에서만 사용 되는 초기화 함수
        /// </summary>
        protected override void InitInherit()
        {
            base.InitInherit();

            InitSpawnManager();

            m_elevatorLogic = FindObjectOfType<ElevatorLogicScript>();
            // GetComponent returns null when the component is missing, and the field is typed as
            // the IGameMode interface.
            m_protectMode = GetComponent<ProtectModeScript>();

            WaitingState();
            Engine.Engine.Instance.HasToSync = SyncTo.GameServer;

            InitWaitingUI(m_watingBgMaterial);
        }

        /// <summary>
        /// 방어모드 패킷 처리
        /// </summary>
        /// <param name="packet"></param>
        /// <returns></returns>
        protected override bool ProcessPacketInherit(IPacket packet)
        {
            // The base class gets the first chance at each packet, and this switch runs only when
            // it did not handle it.
            if (base.ProcessPacketInherit(packet))
            {
                return true;
            }

            switch (packet.ID)
            {
                case PacketID.DefenceStartWave:
                    OnCoopStartWave((DefenceStartWavePacket)packet);
                    break;

                case PacketID.MultiBattleDefenceModeMemberInfo:
                    // Handled as a coroutine because preparation waits several seconds before
                    // players are created.
                    StartCoroutine(PrepareToStartGame((MultiBattleDefenceModeMemberInfoPacket)packet));
                    break;

                case PacketID.MultiBattleDefenceStart:
                    OnGameStart((MultiBattleDefenceStartPacket)packet);
                    break;

                case PacketID.MatchMakePublicNotify:
                    Engine.Engine.Instance.UIContainer.MultiPlayDialogStateChage();
                    break;

                case PacketID.MultiBattleDefenceEnd:
                    OnDefenceBattleEnd((MultiBattleDefenceEndPacket)packet);
                    break;

                case PacketID.BattleFriendInviteCancel:

                    // The creature name from the packet fills the message's placeholder, and the
                    // notice closes itself after 1.5 seconds.
                    BattleFriendInviteCancelPacket battleCancelpacket = (packet as BattleFriendInviteCancelPacket);

                    Engine.Engine.Instance.UIContainer.CreateNotice(true,
                String.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.GuildBattleJoinFail), battleCancelpacket.CreatureName)
                , null, string.Empty, NoticeWindow.CloseType.Timer, 1.5f);
                    break;

                default:
                    // Returning false tells the caller that this mode did not handle the packet.
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Village packets are ignored in this mode.
        /// </summary>
        protected override void ProcessVillagePacketInherit(IPacket packet)
        {
        }

        private void OnCoopStartWave(DefenceStartWavePacket packet)
        {
            // Enemies still alive from the previous wave are removed before the same wave index is
            // started locally.
            ClearLeakedMonsters();
            StartWave(packet.WaveIndex);
        }

        /// <summary>
        /// Destroys every enemy-type creature that is active and neither dead nor falling. Null,
        /// inactive, dead and falling creatures are left untouched.
        /// </summary>
        private static void ClearLeakedMonsters()
        {
            foreach (var creature in FindObjectsOfType<CreatureScript>())
            {
                if (Util.IsNull(creature))
                {
                    continue;
                }

                if (creature.Activate == false)
                {
                    continue;
                }

                if (creature.CurrentStateType == CreatureStateType.Dead)
                {
                    continue;
                }

                if (creature.CurrentStateType == CreatureStateType.Falling)
                {
                    continue;
                }

                if (CreatureTypeHelper.IsEnemyType(creature.CreatureType))
                {
                    creature.DestroyNow(true);
                }
            }
        }

        private IEnumerator PrepareToStartGame(MultiBattleDefenceModeMemberInfoPacket packet)
        {
            Debug.LogWarning("------------ Is Host : " + packet.IsHost);

            // The buff core follows the combat timer when one exists.
            if (m_buffCore != null)
                m_buffCore.SetTimer(m_combatTimer);

            Engine.Engine.Instance.IsHost = packet.IsHost;


            SyncUIData(
                packet.TicketCount,
                packet.RemainSec,
                packet.Gem,
                packet.Gold,
                packet.Members,
                TicketType.Multi);

            m_waitingUI.Lock(); // 파티 멤버가 모두 들어오면 Unlock 해주어야 한다.
            // Stored before the wait so that respawns and spawn-point lookups use this client's
            // slot.
            m_spawnIndex = packet.spawnIndex;
            m_waitingUI.CountDownStart();
            yield return new WaitForSeconds(5); // 대기시간
            InitBaseUI();
            SetAutoPlayButton();
            Engine.Engine.Instance.TimeOptionManager.ReplaceAll(packet.TimeOptionInfos);
            // This client's player is created at its spawn index before the other party members.
            CreatePlayer(packet.Members, packet.spawnIndex);
            Engine.Engine.Instance.Player.CreateCoopIndicator(); // 파티에서 본인이 누군지 표시
            CreateMySideFriends(packet.Members,m_spawnIndex);
            ApplyHallOfFlame(packet.Members);
            Engine.Engine.Instance.PartyManager.ClearPreviousePlayMember(GetCombatType()); // 마지막 한번만 해야된다.
            // Collects the class IDs used by the party so that asset holders for all other classes
            // can be released.
            var usedClassIDs = new HashSet<int>();
            foreach (var member in packet.Members)
            {
                usedClassIDs.Add(member.ClassID);
                Engine.Engine.Instance.PartyManager.AddPreviousePlayMember(GetCombatType(), member.UserID); // UserID 라는 것은 SlotID이다.
            }

            m_allPlayerAssetHolder.UnHoldUnUsed(usedClassIDs); // 자신이 사용하지 않는 리소스 정리.
            m_waitingUI.Dispose();
            m_waitingUI = null;

            // Dynamic creature net IDs are initialised from this client's spawn index.
            Engine.Engine.Instance.InitDynamicCreatureNetID(packet.spawnIndex);
            // When this client hosts and IsAllAIPlayer holds for the members, sync switches to the
            // reduced SendSomePackets mode.
            if (Engine.Engine.Instance.IsHost && IsAllAIPlayer(packet.Members, packet.spawnIndex))
            {
                Engine.Engine.Instance.HasToSync = SyncTo.GameServerSendSomePackets;
            }

            // Only the host's protect mode is given the core role.
            m_protectMode.SetCore(Engine.Engine.Instance.IsHost);

            m_cameraTargetChanger = new CameraTargetChanger();

            SpawnAllPlayers();
            RefreshUnderMyControl();
            
            // 모두 메이드 되기 전까지, UI를 이용해서 다른 플레이어를 기다리고 있다는 것을 알려준다.
            Engine.Engine.Instance.UIContainer.CreateNotice(true,UIStringDatas.GetStringData(UIStringDatas.StringData.WaitingForOtherPlayer), null, string.Empty, NoticeWindow.CloseType.Timer, 20);
            // User input stays halted until OnGameStart unlocks it with this handle.
            m_userControlLockHandle = Engine.Engine.Instance.UserControlHalt.LockHalt();

            // Ready 를 보내서 게임을 시작할 준비가 되었음을 서버에 알림
            SendReadyToStartRequestPacket();
        }

        /// <summary>
        /// Clears the waiting notice, releases the control lock, records the server start time,
        /// enters the started state and starts the combat timer. Only the host starts wave 0; the
        /// other clients follow the DefenceStartWave packets they receive.
        /// </summary>
        private void OnGameStart(MultiBattleDefenceStartPacket packet)
        {
            Engine.Engine.Instance.UIContainer.KillNotice();

            if (m_userControlLockHandle != null)
            {
                Engine.Engine.Instance.UserControlHalt.UnlockHalt(m_userControlLockHandle);
                m_userControlLockHandle = null;
            }

            SetLevelStartTime(packet.StartTime);
            StartedState();

            CallMultiBattleStartEvents();

            if (m_combatTimer != null)
            {
                m_combatTimer.Begin();
            }

            if (Engine.Engine.Instance.IsHost)
            {
                StartWave(0);
            }
        }

        /// <summary>
        /// Ranked members come first in packet order, each ranked by its position in the list. The
        /// remaining my-side members are then appended with the flag set to true and a score of 0.
        /// For example, rankings A, B with my side A, B, C give A rank 1, B rank 2 and C rank 3
        /// with score 0.
        /// </summary>
        protected override void SetSceneData(BattleResultType brt)
        {
            UIContainer uic = Engine.Engine.Instance.UIContainer;
            uic.SceneChange(UIContainer.SceneType.ScenePVPResult);

            PVPResultScene pResultScene = uic.GetComponentInChildren<PVPResultScene>();

            pResultScene.OnExit = OnExit;

            int elapsedTime = GetLevelElapsedTime(10000);
            string convertedTime = UIUnitConverter.ConvertMilliseconds(elapsedTime);

            // The gold change must be computed before the next line overwrites the current gold
            // with the packet value.
            long changedGold = m_multiBattleDefenceEndPacket.Gold.RawValue - Engine.Engine.Instance.InventoryManager.CurrentGold.RawValue;

            Engine.Engine.Instance.InventoryManager.CurrentGold = m_multiBattleDefenceEndPacket.Gold;

            var list = Util.GetMySidePlayers(m_members);

            var defenceData = new List<DefenceBattleRewardData>();
            foreach (var defenceMode in m_multiBattleDefenceEndPacket.DefenceModeRankings)
            {
                var member = Engine.Engine.Instance.CreatureRepository.Get(defenceMode.NetID);
                defenceData.Add(new DefenceBattleRewardData(
                    member.NetID,
                    member.IsMySelf,
                    false,
                    defenceData.Count + 1,
                    defenceMode.Score));

                // Removing ranked members leaves only the unranked ones for the second loop.
                list.Remove(member);
            }

            for (int i = 0; i < list.Count; i++)
            {
                var member = Engine.Engine.Instance.CreatureRepository.Get(list[i].NetID);
                defenceData.Add(new DefenceBattleRewardData(
                    member.NetID,
                    member.IsMySelf,
                    true,
                    defenceData.Count + 1,
                    0));
            }

            var strategyRate = m_multiBattleDefenceEndPacket.StrategyPoint;
            

            pResultScene.SetData(brt == BattleResultType.Win, convertedTime, changedGold, strategyRate, m_multiBattleDefenceEndPacket.playTime, (int)m_multiBattleDefenceEndPacket.StoneHP, defenceData.ToArray(), m_multiBattleDefenceEndPacket.RewardStackInventoryItem);
        }

        protected override void GetInitialSpawnInfo(int spawnIndex, out Vector3 position, out float rotationY)
        {
            Transform spawn = m_playerSpawns[spawnIndex].transform;
            position = spawn.position;
            // Only the yaw of the spawn transform is used.
            rotationY = spawn.rotation.eulerAngles.y;
        }

        public override void GetRespawnInfo(CreatureScript target, out Vector3 position, out float rotationY)
        {
            // Every respawn returns to this client's own initial spawn point, whatever the target.
            GetInitialSpawnInfo(m_spawnIndex, out position, out rotationY);
        }

        #endregion

        #region Local Method

        /// <summary>
        /// Activates the wave's monster group, changes the floor if the index is listed in
        /// m_moveStages, starts the countdown coroutine and reports the wave index to the server.
        /// </summary>
        private void StartWave(int waveIndex)
        {
            m_monsterSpawnManagerScript.Activate(waveIndex);

            if (m_moveStages != null)
            {
                if (m_moveStages.Contains(waveIndex))
                {
                    ChangeFloor();
                }
            }
            StartCoroutine(StartWaveCoroutine(waveIndex, StageWaitTime));

            var send = new DefenceStartWavePacket(waveIndex);
            Engine.Engine.Instance.Network.Send(send);
        }

        /// <summary>
        /// All broadcast elevator events fire first, then the next sequential one, and then the
        /// elevator moves. The core is healed afterwards even when there is no elevator.
        /// </summary>
        private void ChangeFloor()
        {
            if (m_elevatorLogic != null)
            {
                for (int i = 0; i < m_elevatorMoveEvents.Length; i++)
                {
                    m_elevatorMoveEvents[i].Activate(Engine.Engine.Instance.Player, gameObject);
                }
                if (m_elevatorMoveEventIndex < m_elevatorMoveEventsInSeq.Length)
                {
                    m_elevatorMoveEventsInSeq[m_elevatorMoveEventIndex].Activate(Engine.Engine.Instance.Player, gameObject);
                    m_elevatorMoveEventIndex++;
                }
                m_elevatorLogic.MoveToNextFloor();
            }

            // 임시로 Core 회복시키기
            if (Engine.Engine.Instance.Core != null && !Engine.Engine.Instance.Core.IsDead)
                Engine.Engine.Instance.Core.CureHpPerTT(1000, false);
        }

        /// <summary>
        /// Waits half a second, then shows a per-second countdown unless the group hides the
        /// next-wave UI. It then adjusts the revision table for each other non-null member, begins
        /// the group and clears the waiting flag.
        /// </summary>
        private IEnumerator StartWaveCoroutine(int waveIndex, int delay)
        {
            yield return new WaitForSeconds(0.5f);

            if (m_monsterSpawnManagerScript.CurrentMonsterGroup.HideNextWaveUI == false)
            {
                for (int i = 0; i < delay; ++i)
                {
                    m_combatUI.CombatHUDScene.countDownShow(delay - i);
                    yield return new WaitForSeconds(1);
                }

                ShowWaveChangeUI(waveIndex);
            }

            foreach (var creature in m_members)
            {
                if (Util.IsNull(creature) || creature.IsMySelf)
                {
                    continue;
                }

                m_monsterSpawnManagerScript.AdjustRevisionTableForOthers(creature, waveIndex);
            }
            m_monsterSpawnManagerScript.Begin(waveIndex, false);

            m_waveStartWaiting = false;
        }

        private void ShowWaveChangeUI(int waveIndex)
        {
        }

        /// <summary>
        /// Only the host advances waves, and only while the battle is started, no countdown is
        /// pending and the current group is all dead. The last group never triggers a new wave; its
        /// end is picked up by StageCleared in ProcessFinishLevel.
        /// </summary>
        protected override void UpdateInherit()
        {
            base.UpdateInherit();

            if (State == ProgressState.Started &&
                !m_waveStartWaiting &&
                Engine.Engine.Instance.IsHost &&
                m_monsterSpawnManagerScript.IsCurrentMonsterGroupAllDead() &&
                !m_monsterSpawnManagerScript.IsLastGroup)
            {
                m_monsterSpawnManagerScript.CurrentMonsterGroup.Deactivate();
                m_waveStartWaiting = true;
                StartWave(m_monsterSpawnManagerScript.CurrentGroupIndex + 1);
            }
        }

        /// <summary>
        /// Only the host finishes the level, and only while it is started. Protect-mode failure is
        /// checked before a clear. On failure the camera turns to the core; on a clear the core HP
        /// percentage is sent, where an HpRate of 0.456 becomes 45.6 and the byte cast truncates it
        /// to 45.
        /// </summary>
        protected override void ProcessFinishLevel()
        {
            if (State != ProgressState.Started)
            {
                return;
            }

            if (!Engine.Engine.Instance.IsHost)
            {
                return;
            }

            bool isProtectModeFailed = CheckProtectModeFinished();
            if (isProtectModeFailed)
            {
                FinishState(true);
                Engine.Engine.Instance.Camera.SetTarget(new CameraTarget(Engine.Engine.Instance.Core), false);

            }
            else if (StageCleared)
            {
                FinishState(true);
                float stoneHpRate = Engine.Engine.Instance.Core.HpRate * 100;
                Engine.Engine.Instance.Network.Send(
                    new DefenceModeClearPacket((byte)stoneHpRate));
            }

            // The spawn manager is stopped only when one of the branches above moved the state to
            // Finished.
            if (State == ProgressState.Finished)
            {
                m_monsterSpawnManagerScript.Stop();
            }
        }

        private bool StageCleared
        {
            get
            {
                // The stage counts as cleared when the spawn manager is over or the stage clear
                // script reports a clear.
                return m_monsterSpawnManagerScript.IsOver ||
                       Engine.Engine.Instance.StageClearScript.IsCleared;
            }
        }

        private bool CheckProtectModeFinished()
        {
            return m_protectMode != null && m_protectMode.IsFailed();
        }

        private void OnDefenceBattleEnd(MultiBattleDefenceEndPacket packet)
        {
            // Stored first so that SetSceneData can read it whichever path runs below.
            m_multiBattleDefenceEndPacket = packet;

            // 준비 안된 상태에서 이러한 패킷을 받는다면, 진행 못할 수 있으므로, 패스.
            if (State == ProgressState.NotMade)
            {
                OnExit();
                Engine.Engine.Instance.PacketPopLocker.Locked = true;
                return;
            }

            SetLevelEndTime(packet.EndTime);
            FinishState(true);
            Engine.Engine.Instance.InventoryManager.RefreshStackItem(
                packet.PotionStackItem.StackItemTableID,
                packet.PotionStackItem.Count,
                packet.PotionStackItem.RemainSec,
                false);
            FinishCoop(packet.Result);

            // The ranking info is replaced only when the packet carries a non-empty list, so an
            // empty list keeps the previous rankings.
            if (packet.RankerDefenceModeInfos != null && packet.RankerDefenceModeInfos.Length > 0)
                Engine.Engine.Instance.ChallengeModeDataManager.AbyssDungeonRankingInfo.RankerInfos = packet.RankerDefenceModeInfos;

        }

        /// <summary>
        /// Yields the two elevator arrays under their labels, followed by every pair from the base
        /// class.
        /// </summary>
        public override IEnumerable<KeyValuePair<string, EventReceiveSocket[]>> EventReceiverSocketArrays
        {
            get
            {
                yield return new KeyValuePair<string, EventReceiveSocket[]>("Elevator Move", m_elevatorMoveEvents);
                yield return new KeyValuePair<string, EventReceiveSocket[]>("Elevator Move in Seq",
                    m_elevatorMoveEventsInSeq);
                foreach (var x in base.EventReceiverSocketArrays)
                {
                    yield return x;
                }
            }
        }
        #endregion
    }
}
