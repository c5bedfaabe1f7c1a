/*
 * Runs one exploration zone's monster respawning. Trigger boxes built in Awake report players
 * entering the zone and its battle area, and the own player's entry sends a zone enter request
 * whose confirm sets host status and restores monster state. While active and host, Update first
 * checks for stage clear. It then spawns standby monsters up to ConcurrentMonsterCount, and after
 * CompleteInterval runs out it refills the standby list from the active subs, falling back to the
 * default subs when none remain. Monsters are pooled per prefab by SpawnMonster, and
 * DestroyMonsters clears them when the own player enters or leaves. Event scripts reconfigure the
 * zone through SetExplorationSubs, SetRespawnInfo, SetGrandMission, SetWarningState and
 * SetSendStageClearPacket.
 */
namespace Assets.Script.Logic.Exploration
{
    using Assets.Script.Engine;
    using ServerLibrary.Packets;
    using System.Collections.Generic;
    using UnityEngine;

    public class ExplorationRespawnManagerScript : MonoBehaviour
    {
        /// <summary>
        /// Zone number sent in the enter and leave requests and stamped on players inside and on
        /// monsters created by SpawnMonster; a player who leaves gets -1.
        /// </summary>
        public int m_zoneID;
        /// <summary>
        /// Subs made active by SetDefaultState.
        /// </summary>
        public ExplorationSubScript[] m_defaultSubs;

        /// <summary>
        /// Cap applied by SetDefaultState; the live cap in ConcurrentMonsterCount starts elsewhere.
        /// </summary>
        public int m_defaultConcurrentMonsterCount = 1;
        /// <summary>
        /// Outer respawn trigger box size; in Factor mode the battle boxes are derived from it.
        /// </summary>
        public Vector3 m_respawnColliderSize = new Vector3(18f, 18f, 18f);
        public float m_respawnColliderRotationY;
        public ExplorationRespawnManagerSizeType m_battleEnterColliderSizeType;

        /// <summary>
        /// In Factor mode the enter box width and depth are m_respawnColliderSize.x and .z times
        /// this, and its height is unchanged; the defaults give 18 × 0.8 = 14.4, so a 14.4 × 18 ×
        /// 14.4 box.
        /// </summary>
        [When("m_battleEnterColliderSizeType", typeof(ExplorationRespawnManagerSizeType), 0, false), Range(0f, 1f)]
        public float m_battleEnterColliderFactor = 0.8f;
        /// <summary>
        /// In Value mode this is used as the enter box size as it stands.
        /// </summary>
        [When("m_battleEnterColliderSizeType", typeof(ExplorationRespawnManagerSizeType), 1, false)]
        public Vector3 m_battleEnterColliderValue = Vector3.zero;
        public ExplorationRespawnManagerSizeType m_battleExitColliderSizeType;
        /// <summary>
        /// Same rule for the exit box; the defaults give 18 × 0.6 = 10.8, so a 10.8 × 18 × 10.8
        /// box, smaller than the enter box.
        /// </summary>
        [When("m_battleExitColliderSizeType", typeof(ExplorationRespawnManagerSizeType), 0, false), Range(0f, 1f)]
        public float m_battleExitColliderFactor = 0.6f;
        [When("m_battleExitColliderSizeType", typeof(ExplorationRespawnManagerSizeType), 1, false)]
        public Vector3 m_battleExitColliderValue = Vector3.zero;
        public string m_audioID;
        public float m_audioFadeTime = 1f;
        /// <summary>
        /// Pooled creatures keyed by prefab instance ID; SpawnMonster fills it and DestroyMonsters
        /// empties it.
        /// </summary>
        private readonly Dictionary<int, List<CreatureScript>> m_monsterPools = new Dictionary<int, List<CreatureScript>>();
        /// <summary>
        /// Only the host runs Update's spawning and comeback, clears previous targets and kills in
        /// ActionMonsterKill.
        /// </summary>
        private bool m_isHost;
        /// <summary>
        /// Seconds spent with no battle players; once it passes 1, a comeback is triggered and it
        /// resets.
        /// </summary>
        private float m_combackElapsedTime;
        /// <summary>
        /// A countdown, not elapsed time: it is decremented while the standby list is empty, and
        /// the list is refilled at 0 or below.
        /// </summary>
        private float m_elapsedCompleteInterval;
        /// <summary>
        /// Running total of spawns from ProcessRespawnMonsters, never reset here; the last Spawn
        /// argument is true only while this total is at most the cap.
        /// </summary>
        private int m_spawnCount;
        private ExplorationAudioScript m_audio;

        /// <summary>
        /// Players inside the outer respawn box, keyed by NetID; SetWarningState switches music
        /// only while the own player is in it.
        /// </summary>
        private readonly Dictionary<NetID, CreatureScript> m_respawnPlayer = new Dictionary<NetID, CreatureScript>();
        /// <summary>
        /// Players inside either battle box; the comeback timer runs only while this is empty.
        /// </summary>
        private readonly Dictionary<NetID, CreatureScript> m_battlePlayers = new Dictionary<NetID, CreatureScript>();
        /// <summary>
        /// Players inside the enter box only; SetGrandMission applies the zone restriction to
        /// these.
        /// </summary>
        private readonly Dictionary<NetID, CreatureScript> m_battleEnterPlayers = new Dictionary<NetID, CreatureScript>();

        /// <summary>
        /// Every child creature definition keyed by NetID, used to resolve the NetIDs in packets.
        /// </summary>
        private readonly Dictionary<NetID, ExplorationCreatureScript> m_monsterInfos = new Dictionary<NetID, ExplorationCreatureScript>();
        private readonly List<ExplorationSubScript> m_explorationSubs = new List<ExplorationSubScript>();
        /// <summary>
        /// Monsters waiting to spawn; ProcessRespawnMonsters drops each one once it has visited it.
        /// </summary>
        private readonly List<ExplorationCreatureScript> m_standbyMonsters = new List<ExplorationCreatureScript>();
        private readonly List<ExplorationBarrierScript> m_barriers = new List<ExplorationBarrierScript>();
        /// <summary>
        /// Monsters that must all be gone before ZoneClearPacket is sent.
        /// </summary>
        private readonly List<ExplorationCreatureScript> m_stageClearMonsters = new List<ExplorationCreatureScript>();
  

        public bool Activate { get; private set; }
        public int EventID { get; set; }
        public float CompleteInterval { get; set; }
        public int RespawnCount { get; set; }
        public int ConcurrentMonsterCount { get; set; }
        public List<ExplorationSubScript> ExplorationActiveSubs { get; private set; }
        public Transform WalkTarget { get; set; }
        public List<Transform> WarpTargets { get; set; }
        /// <summary>
        /// Armed by SetSendStageClearPacket. While true, respawning stops and each host Update
        /// checks for clear; it is reset once the packet goes out.
        /// </summary>
        public bool SendStageClearPacket { get; set; }
        public int MonsterScoreRate { get; set; }
        public bool GrandMission { get; set; }
        public bool WarningState { get; set; }

        private void Awake()
        {
            this.ExplorationActiveSubs = new List<ExplorationSubScript>();

            // Includes inactive children; Dictionary.Add throws if two children share a NetID.
            foreach (var component in this.GetComponentsInChildren<ExplorationCreatureScript>(true))
            {
                m_monsterInfos.Add(component.NetID, component);
            }
            var target = this.GetComponent<DummyTargetScript>();
            // Walk target is this object's own DummyTargetScript, or else this transform.
            this.WalkTarget = target ? target.transform : this.transform;

            this.WarpTargets = new List<Transform>();
            // GetComponentsInChildren also returns this object's own component, which the check
            // below skips because it is the walk target.
            foreach (var component in this.GetComponentsInChildren<DummyTargetScript>(true))
            {
                if (this.WalkTarget.transform == component.transform)
                    continue;
                
                this.WarpTargets.Add(component.transform);
            }

            // Pads the list with this transform so it holds at least 8 entries; for example, 3
            // dummy children give 3 targets plus 5 copies of this transform.
            for (var i = this.WarpTargets.Count; i < 8; i++)
            {
                this.WarpTargets.Add(this.transform);
            }

            m_explorationSubs.AddRange(GetComponentsInChildren<ExplorationSubScript>(true));
            m_barriers.AddRange(GetComponentsInChildren<ExplorationBarrierScript>(true));
            // Subs are switched on whatever their saved active state.
            for (var i = 0; i < m_explorationSubs.Count; i++)
            {
                m_explorationSubs[i].gameObject.SetActive(true);
            }

            // Barriers start hidden; SetGrandMission and OnActivateBattleEnter show them for the
            // own player.
            ShowBarriers(false);

            var group = GetComponentInChildren<ExplorationGroupScript>(true);
            if (group != null)
            {
                group.gameObject.SetActive(true);
            }

            // Builds three trigger children, the outer respawn box, the enter box and the exit
            // box, all with the same Y rotation; the audio component lives on the respawn trigger
            // object.
            var respawnTrigger = this.gameObject.CreateFromName<ExplorationRespawnManagerTriggerScript>();
            respawnTrigger.ColliderSize = m_respawnColliderSize;
            respawnTrigger.transform.localRotation = Quaternion.Euler(new Vector3(0f, m_respawnColliderRotationY, 0f));
            m_audio = respawnTrigger.gameObject.AddComponent<ExplorationAudioScript>();

            var battleEnterTrigger = this.gameObject.CreateFromName<ExplorationBattleEnterTriggerScript>();
            switch (m_battleEnterColliderSizeType)
            {
                case ExplorationRespawnManagerSizeType.Factor:
                    battleEnterTrigger.ColliderSize = new UnityEngine.Vector3(m_respawnColliderSize.x * m_battleEnterColliderFactor, m_respawnColliderSize.y, m_respawnColliderSize.z * m_battleEnterColliderFactor);
                    break;
                case ExplorationRespawnManagerSizeType.Value:
                    battleEnterTrigger.ColliderSize = m_battleEnterColliderValue;
                    break;
            }
            battleEnterTrigger.transform.localRotation = Quaternion.Euler(new Vector3(0f, m_respawnColliderRotationY, 0f));

            var battleExitTrigger = this.gameObject.CreateFromName<ExplorationBattleExitTriggerScript>();
            switch (m_battleExitColliderSizeType)
            {
                case ExplorationRespawnManagerSizeType.Factor:
                    battleExitTrigger.ColliderSize = new UnityEngine.Vector3(m_respawnColliderSize.x * m_battleExitColliderFactor, m_respawnColliderSize.y, m_respawnColliderSize.z * m_battleExitColliderFactor);
                    break;
                case ExplorationRespawnManagerSizeType.Value:
                    battleExitTrigger.ColliderSize = m_battleExitColliderValue;
                    break;
            }
            battleExitTrigger.transform.localRotation = Quaternion.Euler(new Vector3(0f, m_respawnColliderRotationY, 0f));

            // Starting cap until SetRespawnInfo replaces it, for example from OnZoneEnterConfirm
            // or SetDefaultState.
            ConcurrentMonsterCount = 10;
        }

        private void Update()
        {
            if (Assets.Script.Engine.Engine.Instance == null)
            {
                return;
            }

            if (Assets.Script.Engine.Engine.Instance.GameFinish)
            {
                return;
            }
            if (!this.Activate)
            {
                return;
            }

            if (!m_isHost)
            {
                return;
            }
            // The clear check runs before the empty-subs return because the stage-clear event
            // empties the active subs, yet the check must keep running.
            ProcessStageClearCheck();
            if (this.ExplorationActiveSubs.Count == 0)
            {
                return;
            }
            ProcessRespawnMonsters();
            ProcessRespawnMonstersComback();
        }

        private ExplorationCreatureScript FindMonsterInfo(NetID netID)
        {
            return Util.TryGetValue(m_monsterInfos, netID);
        }

        /// <summary>
        /// The timer is not reset when a battle begins, so it resumes from its old value once the
        /// battle boxes are empty again.
        /// </summary>
        private void ProcessRespawnMonstersComback()
        {
            if (m_battlePlayers.Count > 0)
            {
                return;
            }

            m_combackElapsedTime += Assets.Script.Engine.Engine.Instance.DeltaTime;
            if (1f < m_combackElapsedTime)
            {
                this.MonstersComback(true);
                m_combackElapsedTime = 0f;
            }
        }

        private void ProcessRespawnMonsters()
        {
            if (SendStageClearPacket)
            {
                return;
            }
            // When standby monsters remain but the cap is reached, neither branch runs, so the
            // refill countdown stays paused.
            if (0 < m_standbyMonsters.Count && GetActiveMonsterCount() < ConcurrentMonsterCount)
            {
                var removeTargets = new List<ExplorationCreatureScript>();
                for (var i = 0; i < m_standbyMonsters.Count; i++)
                {
                    // The active count is read again on each pass because a Spawn call can raise
                    // it.
                    if (GetActiveMonsterCount() >= ConcurrentMonsterCount)
                    {
                        break;
                    }

                    // Every visited monster is queued for removal, including the ones skipped
                    // below, so it stays out of standby until SetStandbyMonsters rebuilds the
                    // list.
                    removeTargets.Add(m_standbyMonsters[i]);
                    if (m_standbyMonsters[i].RespawnCount <= 0)
                    {
                        continue;
                    }

                    // A monster whose NetID is already active in the repository is not spawned
                    // again.
                    var target = Assets.Script.Engine.Engine.Instance.CreatureRepository.Get(m_standbyMonsters[i].NetID);
                    if (target != null && target.Activate)
                    {
                        continue;
                    }
                    m_spawnCount++;
                    // Spawns at full HP at the stored position and rotation.
                    m_standbyMonsters[i].Spawn(m_isHost, m_standbyMonsters[i].RespawnCount, CommonMath.MaxManPercentValue, true, m_standbyMonsters[i].Position, m_standbyMonsters[i].RotationY, false, m_spawnCount <= ConcurrentMonsterCount);
                }

                // Removal happens after the loop so the indices above stay valid.
                for (var i = 0; i < removeTargets.Count; i++)
                {
                    m_standbyMonsters.Remove(removeTargets[i]);
                }
            }
            else if (m_standbyMonsters.Count == 0)
            {
                // Example: with CompleteInterval 30, about 30 seconds of frames pass after standby
                // empties before the refill.
                m_elapsedCompleteInterval -= Assets.Script.Engine.Engine.Instance.DeltaTime;
                if (m_elapsedCompleteInterval <= 0f)
                {
                    this.SetStandbyMonsters();
                    // No monster in the active subs has a respawn count left, so the zone falls
                    // back to the defaults; SetDefaultState refills standby itself.
                    if (m_standbyMonsters.Count == 0)
                    {
                        this.SetDefaultState();
                    }
                    m_elapsedCompleteInterval = this.CompleteInterval;
                }
            }
        }

        /// <summary>
        /// Called by the respawn trigger for any player entering; a repeat entry overwrites the
        /// NetID slot. Only the own player clears leftover monsters, activates the zone and
        /// requests entry; host status comes later from the confirm.
        /// </summary>
        public void OnActivateRespawn(CreatureScript player)
        {
            m_respawnPlayer[player.NetID] = player;
            player.ExplorationZoneID = m_zoneID;
            if (player.IsMySelf)
            {
                this.DestroyMonsters();
                this.Activate = true;

                Assets.Script.Common.FileLogger.LogFormat(Assets.Script.Common.FileLogger.LogType.ExplorationLog, "ZoneEnterRequestPacket:{0}", m_zoneID);
                Assets.Script.Engine.Engine.Instance.Network.Send(new ZoneEnterRequestPacket(m_zoneID), true);
            }
        }

        /// <summary>
        /// Failed results are ignored. With no monster infos, the current interval, respawn count
        /// and cap are applied again, which pushes the respawn count to every sub.
        /// </summary>
        public void OnZoneEnterConfirm(ZoneEnterConfirmPacket packet)
        {
            if (packet.Result != ZoneEnterConfirmPacket.ResultType.SUCCESS)
            {
                return;
            }

            this.SetHost(packet.IsHost);

            if (Util.IsNullOrEmpty(packet.MonsterInfos))
            {
                SetRespawnInfo(CompleteInterval, RespawnCount, ConcurrentMonsterCount);
            }
            else
            {
                for (var i = 0; i < packet.MonsterInfos.Length; i++)
                {
                    // NetIDs with no child definition are skipped.
                    var monsterInfo = FindMonsterInfo(packet.MonsterInfos[i].NetID);
                    if (monsterInfo == null)
                    {
                        continue;
                    }

                    monsterInfo.RespawnCount = packet.MonsterInfos[i].SpawnCount;
                    // A monster with HP 0 or below gets its respawn count recorded but is not
                    // spawned.
                    if (packet.MonsterInfos[i].HP <= 0)
                    {
                        continue;
                    }
                    monsterInfo.Spawn(m_isHost, packet.MonsterInfos[i].SpawnCount, packet.MonsterInfos[i].HP, false, packet.MonsterInfos[i].Position, packet.MonsterInfos[i].Rotation, true, true);
                }
            }
            // Zeroes the countdown, overriding SetRespawnInfo's value, so the first Update with an
            // empty standby list refills at once.
            m_elapsedCompleteInterval = 0f;
        }

        /// <summary>
        /// Leaving the outer box clears the player's zone and lifts the battle-zone-only
        /// restriction. For the own player it stops Update first, then destroys the monsters, drops
        /// host status and sends the leave request.
        /// </summary>
        public void OnInactiveRespawn(CreatureScript player)
        {
            m_respawnPlayer.Remove(player.NetID);
            player.ExplorationZoneID = -1;
            player.SetEnableOnlyExplorationBattleZone(false);
            if (player.IsMySelf)
            {
                this.Activate = false;
                this.DestroyMonsters();
                // DestroyMonsters has already emptied the pools, so here SetHost only resets the
                // flag.
                this.SetHost(false);
                m_standbyMonsters.Clear();

                Assets.Script.Common.FileLogger.LogFormat(Assets.Script.Common.FileLogger.LogType.ExplorationLog, "ZoneLeaveRequestPacket:{0}", m_zoneID);
                Assets.Script.Engine.Engine.Instance.Network.Send(new ZoneLeaveRequestPacket(m_zoneID), true);
            }
        }

        public void OnZoneLeaveConfirm(ZoneLeaveConfirmPacket packet)
        {
            if (!packet.Success)
            {
                return;
            }
        }

        /// <summary>
        /// Takes over as host, rebuilds standby from the active subs and restarts the countdown at
        /// the full interval.
        /// </summary>
        public void OnExplorationChangeHost(ExplorationChangeHostPacket packet)
        {
            this.SetHost(true);
            this.SetStandbyMonsters();
            m_elapsedCompleteInterval = this.CompleteInterval;
        }

        /// <summary>
        /// Entering a battle box makes the player targetable; the host then calls ComeBack(false)
        /// on the active pooled monsters.
        /// </summary>
        public void OnActivateBattle(CreatureScript player)
        {
            player.ExcludeToBeTarget = false;
            m_battlePlayers[player.NetID] = player;
            if (m_isHost)
            {
                MonstersComback(false);
            }
        }

        /// <summary>
        /// Leaving a battle box makes the player untargetable. The host makes pooled monsters drop
        /// this player as a previous target, and when the last player leaves it triggers a comeback
        /// at once.
        /// </summary>
        public void OnDeactivateBattle(CreatureScript player)
        {
            if (Assets.Script.Engine.Engine.Instance == null)
            {
                return;
            }
            player.ExcludeToBeTarget = true;
            if (m_isHost)
            {
                foreach (var kv in m_monsterPools)
                {
                    var list = kv.Value;
                    for (var i = 0; i < list.Count; ++i)
                    {
                        var creature = list[i];

                        if (creature == null)
                        {
                            continue;
                        }
                        creature.ClearPreviousTarget(player);

                    }
                }

            }
            // The enter and exit boxes share this dictionary keyed by NetID, so leaving either box
            // removes the player.
            m_battlePlayers.Remove(player.NetID);
            if (m_isHost)
            {
                if (m_battlePlayers.Count <= 0)
                {
                    MonstersComback(true);
                }
            }
        }

        /// <summary>
        /// During a grand mission the player is confined to the battle zone, and for the own player
        /// the barriers are shown.
        /// </summary>
        public void OnActivateBattleEnter(CreatureScript player)
        {
            this.OnActivateBattle(player);
            if (this.GrandMission)
            {
                player.SetEnableOnlyExplorationBattleZone(true);
                if (player.IsMySelf)
                {
                    ShowBarriers(true);
                }
            }
            // Recorded so that a later SetGrandMission reaches this player.
            m_battleEnterPlayers[player.NetID] = player;
        }

        public void OnDeactivateBattleEnter(CreatureScript player)
        {
            this.OnDeactivateBattle(player);
            m_battleEnterPlayers.Remove(player.NetID);
        }

        public void OnActivateBattleExit(CreatureScript player)
        {
            this.OnActivateBattle(player);
        }

        public void OnDeactivateBattleExit(CreatureScript player)
        {
            this.OnDeactivateBattle(player);
        }

        /// <summary>
        /// Calls ComeBack(value) on each non-null active pooled creature; the comeback timer and
        /// the last battle player's exit pass true, and a player entering battle passes false.
        /// </summary>
        private void MonstersComback(bool value)
        {
            foreach (var kv in m_monsterPools)
            {
                var list = kv.Value;
                for (var i = 0; i < list.Count; ++i)
                {
                    var creature = list[i];

                    if (creature == null)
                    {
                        continue;
                    }

                    if (!creature.Activate)
                    {
                        continue;
                    }

                    creature.ComeBack(value);
                }
            }
        }

        /// <summary>
        /// The chained assignment starts the countdown at the full interval. The respawn count goes
        /// to every child sub, not only the active ones.
        /// </summary>
        public void SetRespawnInfo(float completeInterval, int respawnCount, int concurrentMonsterCount)
        {
            m_elapsedCompleteInterval = this.CompleteInterval = completeInterval;
            this.RespawnCount = respawnCount;
            this.ConcurrentMonsterCount = concurrentMonsterCount;

            for (var i = 0; i < m_explorationSubs.Count; i++)
            {
                m_explorationSubs[i].SetRespawnCount(respawnCount);
            }
        }

        /// <summary>
        /// Spawns the creature a spawn packet names; an unknown NetID is ignored.
        /// </summary>
        public void OnMonsterSpawn(SpawnPacket packet)
        {
            var monsterInfo = FindMonsterInfo(packet.NetID);
            if (monsterInfo == null)
            {
                return;
            }

            monsterInfo.Spawn(m_isHost, packet.RespawnCount, packet.HP, false, packet.Position, packet.RotationY, true, false);
        }

        /// <summary>
        /// Only creatures whose control flag differs are flipped and get their AI reinitialised.
        /// </summary>
        private void SetHost(bool isHost)
        {
            m_isHost = isHost;
            foreach (var kv in m_monsterPools)
            {
                var list = kv.Value;
                for (var i = 0; i < list.Count; ++i)
                {
                    var creature = list[i];

                    if (creature == null)
                    {
                        continue;
                    }

                    if (isHost == creature.IsUnderMyControl)
                    {
                        continue;
                    }
                    creature.IsUnderMyControl = isHost;
                    creature.InitAI();
                }
            }
        }

        /// <summary>
        /// Rebuilds standby from the active subs in order, keeping only monsters whose respawn
        /// count is above 0.
        /// </summary>
        public void SetStandbyMonsters()
        {
            m_standbyMonsters.Clear();
            for (var i = 0; i < this.ExplorationActiveSubs.Count; i++)
            {
                var subs = this.ExplorationActiveSubs[i];
                foreach (var monster in subs.RespawnMonsters)
                {
                    if (monster.RespawnCount <= 0)
                    {
                        continue;
                    }
                    m_standbyMonsters.Add(monster);
                }
            }
        }

        /// <summary>
        /// Fallback setup: default subs at the map's creature level (Level.Invalid when there is no
        /// map entry), respawn count int.MaxValue, the default cap, and grand mission and warning
        /// off.
        /// </summary>
        public void SetDefaultState()
        {
            var level = ServerLibrary.Packets.Level.Invalid;
            var mapInfo = MapTable.Get(Assets.Script.Engine.Engine.Instance.MapID);
            if (mapInfo != null)
            {
                level = mapInfo.CreatureLevel;
            }
            this.SetExplorationSubs(m_defaultSubs, level);
            this.SetRespawnInfo(this.CompleteInterval, int.MaxValue, m_defaultConcurrentMonsterCount);
            this.SetGrandMission(false);
            this.SetWarningState(false);
        }

        /// <summary>
        /// Null entries are skipped; a null or empty array leaves no active subs, so host Update
        /// stops after the clear check. Standby is rebuilt from the result.
        /// </summary>
        public void SetExplorationSubs(ExplorationSubScript[] actives, Level creatureLevel)
        {
            ExplorationActiveSubs.Clear();

            if (!Util.IsNullOrEmpty(actives))
            {
                for (var i = 0; i < actives.Length; i++)
                {
                    if (actives[i] == null)
                    {
                        continue;
                    }
                    actives[i].SetCreatureLevel(creatureLevel);
                    ExplorationActiveSubs.Add(actives[i]);
                }
            }

            this.SetStandbyMonsters();
        }

        /// <summary>
        /// Removes the player from both battle dictionaries without the targetable or comeback
        /// handling; the respawn player map is left untouched.
        /// </summary>
        public void OnMemberLeave(CreatureScript player)
        {
            if (player == null)
            {
                return;
            }
            m_battlePlayers.Remove(player.NetID);
            m_battleEnterPlayers.Remove(player.NetID);
        }

        /// <summary>
        /// Turning it on confines every enter-box player and shows the barriers only if the own
        /// player is among them; turning it off lifts the restriction and always hides the
        /// barriers.
        /// </summary>
        public void SetGrandMission(bool grandMission)
        {
            this.GrandMission = grandMission;
            if (grandMission)
            {
                foreach (var kv in m_battleEnterPlayers)
                {
                    var player = kv.Value;
                    player.SetEnableOnlyExplorationBattleZone(true);
                }
                if (m_battleEnterPlayers.ContainsKey(Assets.Script.Engine.Engine.Instance.Player.NetID))
                {
                    ShowBarriers(true);
                }
            }
            else
            {
                foreach (var kv in m_battleEnterPlayers)
                {
                    var player = kv.Value;
                    player.SetEnableOnlyExplorationBattleZone(false);
                }
                this.ShowBarriers(false);
            }
        }

        private void ShowBarriers(bool show)
        {
            for (var i = 0; i < m_barriers.Count; i++)
            {
                m_barriers[i].gameObject.SetActive(show);
            }
        }

        public void SetEventID(int eventID)
        {
            this.EventID = eventID;
        }

        /// <summary>
        /// Returns the first non-null inactive creature from this prefab's pool without moving it;
        /// position and rotation apply only to a new instance. Returns null if instantiation fails
        /// or the object has no CreatureScript.
        /// </summary>
        public CreatureScript SpawnMonster(GameObject prefab, NetID netID, Vector3 position, float rotationY)
        {
            var pool = Util.TryGetValue(m_monsterPools, prefab.GetInstanceID());
            if (pool == null)
            {
                pool = new List<CreatureScript>();
                m_monsterPools.Add(prefab.GetInstanceID(), pool);
            }

            var inactivateMonster = pool.Find(it => { return it != null && !it.Activate; });
            if (inactivateMonster != null)
            {
                return inactivateMonster;
            }

            var go = Object.Instantiate(prefab, position, Quaternion.Euler(0, rotationY, 0)) as GameObject;
            if (go == null)
            {
                return null;
            }

            var creature = go.GetComponent<CreatureScript>();
            if (creature == null)
            {
                return null;
            }
            creature.ExplorationZoneID = m_zoneID;
            pool.Add(creature);
            return creature;
        }

        /// <summary>
        /// Marks each pooled creature as not respawning, dead and inactive, then destroys its
        /// GameObject. The pools are cleared so a later SpawnMonster instantiates fresh, and the
        /// combat target HUD objects are switched off.
        /// </summary>
        public void DestroyMonsters()
        {
            foreach (var kv in m_monsterPools)
            {
                var list = kv.Value;
                for (var i = 0; i < list.Count; ++i)
                {
                    var item = list[i];
                    if (item == null)
                    {
                        continue;
                    }
                    item.Respawn = false;
                    item.DestroyNow(false);
                    item.Invalidate();
                    item.IsDead = true;
                    item.Activate = false;
                    Object.Destroy(item.gameObject);
                }
            }
            m_monsterPools.Clear();
            Assets.Script.Engine.Engine.Instance.UIContainer.CombatHUDScene.DeactivateCombatTargetGameObjects();
        }

        public void SetWarningState(bool warningState)
        {
            // Music switches only when the state changes and only for the own player inside the
            // zone. Entering warning plays the warning track, and leaving it plays the background
            // track.
            if (warningState != this.WarningState)
            {
                if (m_respawnPlayer.ContainsKey(Assets.Script.Engine.Engine.Instance.Player.NetID))
                {
                    if (warningState)
                    {
                        m_audio.PlayWarning();
                    }
                    else
                    {
                        m_audio.PlayBGM();
                    }
                }
            }
            // Stored even when no music plays, so the next call compares against the latest state.
            this.WarningState = warningState;
        }

        /// <summary>
        /// Returns early while any check monster still has a respawn count or an active instance; a
        /// monster missing from the repository counts as gone, and an empty list sends at the first
        /// check.
        /// </summary>
        protected void ProcessStageClearCheck()
        {
            if (!SendStageClearPacket)
            {
                return;
            }

            for (var i = 0; i < m_stageClearMonsters.Count; i++)
            {
                if (m_stageClearMonsters[i].RespawnCount > 0)
                {
                    return;
                }
                var activeMonster = Assets.Script.Engine.Engine.Instance.CreatureRepository.Get(m_stageClearMonsters[i].NetID);
                if (activeMonster == null)
                {
                    continue;
                }

                if (activeMonster.Activate)
                {
                    return;
                }
            }
            Assets.Script.Engine.Engine.Instance.Network.Send(new ZoneClearPacket(), true);
            // Disarmed so the packet is sent only once.
            SendStageClearPacket = false;
        }

        /// <summary>
        /// Replaces the check list; a disarm or null checks leave it empty, so with the flag true
        /// and null checks the next host check sends at once.
        /// </summary>
        public void SetSendStageClearPacket(bool sendStageClearPacket, ExplorationSubScript[] checks)
        {
            SendStageClearPacket = sendStageClearPacket;
            m_stageClearMonsters.Clear();

            if (!SendStageClearPacket)
            {
                return;
            }

            if (checks == null)
            {
                return;
            }

            for (var i = 0; i < checks.Length; i++)
            {
                m_stageClearMonsters.AddRange(checks[i].RespawnMonsters);
            }
        }

        public void SetMonsterScoreRate(int monsterScoreRate)
        {
            MonsterScoreRate = monsterScoreRate;
        }

        /// <summary>
        /// The spawn cap is compared against the count the engine's creature repository reports.
        /// </summary>
        private int GetActiveMonsterCount()
        {
            return Assets.Script.Engine.Engine.Instance.CreatureRepository.GetActiveMonsterCount();
        }

        /// <summary>
        /// Host only; kills every repository creature matching a respawn monster in any child sub,
        /// whether that sub is active or not.
        /// </summary>
        public void ActionMonsterKill()
        {
            if (Assets.Script.Engine.Engine.Instance == null)
            {
                return;
            }

            if (Assets.Script.Engine.Engine.Instance.GameFinish)
            {
                return;
            }
            if (!this.Activate)
            {
                return;
            }

            if (!m_isHost)
            {
                return;
            }

            for (var i = 0; i < m_explorationSubs.Count; i++)
            {
                var subs = m_explorationSubs[i];
                for (var j = 0; j < subs.RespawnMonsters.Length; j++)
                {
                    var monster = subs.RespawnMonsters[j];
                    var target = Assets.Script.Engine.Engine.Instance.CreatureRepository.Get(monster.NetID);
                    if (target == null)
                    {
                        continue;
                    }
                    target.Die(DefeatType.None, null, true, true, true);
                }
            }
        }
    }
}
