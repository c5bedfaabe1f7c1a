/*
 * Runs the client side of a red-versus-blue guild warfare match: a waiting room, match setup from
 * server packets, a running battle over gates, tanks and relics, and a delayed result screen.
 * InitInherit gives stage objects fixed net IDs, opens the waiting UI and subscribes to combat
 * callbacks. ProcessPacketInherit routes server packets: GuildWarfareJoinNotify stores emblems and
 * warfare skills, which PrepareToStartGame later reads to spawn both teams, set object stats and
 * send the ready request, and MultiGuildWarfareStart then unlocks control. While State is Started,
 * UpdateInherit drives revive timers, the minimap and HUD gauges each frame. Damage, death and
 * revive callbacks become team-labelled notices, and MultiGuildWarfareEnd leads to the result
 * presentation.
 */
using Assets.Script.Common;
using Assets.Script.Engine;
using ServerLibrary;
using ServerLibrary.Packets;
using ServerLibrary.Packets.Guild;
using ServerLibrary.Packets.GuildWarfare;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Script
{
    public class GuildWarFareLogicScript : MultiBattleLogicScript
    {
        /// <summary>
        /// Pairs a player creature with a dead-time accumulator; only m_myPlayerInfo's timer is
        /// advanced and reset, in ProcessMyRevive.
        /// </summary>
        public class PlayerInfo
        {
            public CreatureScript m_creature;
            public float m_elapsedDeadTime;

            public PlayerInfo(CreatureScript creature)
            {
                this.m_creature = creature;
            }
        }

        /// <summary>
        /// Pairs a tank with a timer that ProcessTankRevive advances while the tank is in deep
        /// sleep and resets to zero once it is awake again.
        /// </summary>
        public class TankInfo
        {
            public CreatureScript m_creature;
            public float m_elapsedDeadTime;

            public TankInfo(CreatureScript creature)
            {
                this.m_creature = creature;
            }
        }

        /// <summary>
        /// Fixed net IDs for the stage objects, so every client gives the same scene object the
        /// same ID. Red uses 1010 (gate), 1011 (tank) and 1012–1014 (relics); blue uses 1020, 1021
        /// and 1022–1024. InitInherit adds a relic's array index to the RELIC_0 value, so the names
        /// cover three relics per team.
        /// </summary>
        public enum StageNetID
        {
            CORE = 1000,
            RED_GATE = 1010,
            RED_TANK,
            RED_RELIC_0,
            RED_RELIC_1,
            RED_RELIC_2,
            BLUE_GATE = 1020,
            BLUE_TANK,
            BLUE_RELIC_0,
            BLUE_RELIC_1,
            BLUE_RELIC_2
        }

        private const float m_notifyDamageGateTick = 3f;

        /// <summary>
        /// Indexed by the spawn indexes in the member info packet; the same index is reused when
        /// the local player revives on the timer.
        /// </summary>
        public Transform[] m_spawnPositions;

        /// <summary>
        /// In ShowResultUI the local player goes to m_stageClearTarget, and every other player,
        /// teammates included, is sent to this target.
        /// </summary>
        public DummyTargetScript m_enemyPlayerStageClearTarget;

        public Material m_watingBgMaterial;

        /// <summary>
        /// Exists from InitInherit until PrepareToStartGame or a MatchLobbyDestroyed packet
        /// disposes it. GuildForceLeaveNotifyPacket uses its null state to tell the waiting room
        /// from a running battle.
        /// </summary>
        private GuildWarFareWaitingUI m_waitingUI;

        /// <summary>
        /// Always the first entry added to m_playerInfos, ahead of the other players.
        /// </summary>
        private GuildWarFareLogicScript.PlayerInfo m_myPlayerInfo;

        /// <summary>
        /// Filled by OnMemberJoin only while State is Waiting, then handed to the waiting UI and
        /// cleared by the next UpdateInherit.
        /// </summary>
        private readonly List<CreatureInfo> m_joinedMembers = new List<CreatureInfo>();

        /// <summary>
        /// Holds the local player plus each creature that InstantiateCreatures spawns for both
        /// teams. OnMemberLeave removes an entry by NetID before destroying that creature.
        /// </summary>
        private readonly List<GuildWarFareLogicScript.PlayerInfo> m_playerInfos = new List<GuildWarFareLogicScript.PlayerInfo>();

        /// <summary>
        /// Held in InitInherit, reduced to the class IDs in the match by PrepareToStartGame, and
        /// released in OnDestoryInherit.
        /// </summary>
        private readonly AllPlayerAssetHolder m_allPlayerAssetHolder = new AllPlayerAssetHolder();

        /// <summary>
        /// Taken in PrepareToStartGame so the player cannot act during the intro, and released and
        /// cleared in StartBattle.
        /// </summary>
        private Handle m_userControlLockHandle;

        [Header("Only Editor&Single")]
        public bool m_gateAttakable = true;

        public GameObject m_guildFlagBlue;

        public GameObject m_guildFlagRed;

        /// <summary>
        /// Both emblem fields are filled by OnGuildInfoData and read by SetGuildFlag during
        /// PrepareToStartGame, so the join notify has to arrive before the member info packet.
        /// </summary>
        private GuildEmblemInfo m_myGuildEmblemInfo;

        private GuildEmblemInfo m_targetGuildEmblemInfo;

        private CombatHUDLeftBlockGuildWarFare m_combatHudLeftBlock;

        /// <summary>
        /// Filled in InitInherit from the serialized fields, red before blue; lookups such as Find
        /// therefore return the red entry first.
        /// </summary>
        private readonly List<CreatureScript> m_gates = new List<CreatureScript>();

        private readonly List<GuildWarFareLogicScript.TankInfo> m_tankInfos = new List<GuildWarFareLogicScript.TankInfo>();

        private readonly List<GuildWarFareRelicScript> m_relics = new List<GuildWarFareRelicScript>();
        /// <summary>
        /// Scene references; any that are left null are skipped in InitInherit and SetStageInfo, so
        /// a stage may lack some objects.
        /// </summary>
        public CreatureScript m_redTeamGate;
        public CreatureScript m_blueTeamGate;
        public CreatureScript m_redTeamTank;
        public CreatureScript m_blueTeamTank;
        public GuildWarFareRelicScript[] m_redTeamRelic;
        public GuildWarFareRelicScript[] m_blueTeamRelic;
        /// <summary>
        /// Gets the CORE net ID; ProcessShowBuffNotify turns it on and off from server packets.
        /// </summary>
        public FreeForAllBuffObjectScript m_freeForAllBuffObjectScript;

        [Header("MiniMap Setting")]
        public Transform m_miniMapLeftTopPosition;
        public Transform m_miniMapRightBottomPosition;
        public string m_mapTextureName;

        /// <summary>
        /// Cleared on the first damage to this client's own gate, and nothing here sets it back, so
        /// the gate attack notice appears once per match.
        /// </summary>
        private bool m_notifyDamageGate = true;

        /// <summary>
        /// Null until PrepareToStartGame has finished its intro waits and created the minimap.
        /// </summary>
        public GuildWarFareMiniMapUI MiniMapUI
        {
            get
            {
                return this.m_miniMap;
            }
        }

        /// <summary>
        /// Recorded in OnPlayerDead; a paid revive puts the player back near this point instead of
        /// at the spawn point.
        /// </summary>
        private Vector3 m_playerDeadPosition;

        /// <summary>
        /// Both skill arrays come from GuildWarfareJoinNotify and feed SetStageInfo and the intro
        /// dialog; GetSkillLevelValue falls back to level 1 when one is null.
        /// </summary>
        private WarfareSkillInfo[] m_myTeamWarfareSkills;

        private WarfareSkillInfo[] m_targetTeamWarfareSkills;

        private GuildWarFareMiniMapUI m_miniMap;

        /// <summary>
        /// One dialog serves the intro (flags, start data, skills) and the end result (SetEndData
        /// and the OnExit hookup).
        /// </summary>
        private static GuildWarfareInGameDialog GuildBattleInGameDialog
        {
            get { return Engine.Engine.Instance.UIContainer.GuildBattleWarfareDialog; }
        }

        protected override CombatType GetCombatType()
        {
            return CombatType.GuildWarFare;
        }

        /// <summary>
        /// Prepares the stage on load: net IDs and object lists first, then the waiting state, the
        /// server sync target, the waiting UI and asset hold, and finally the loading-complete
        /// notice and the combat callbacks.
        /// </summary>
        protected override void InitInherit()
        {
            base.InitInherit();

            // Net IDs are set before any packet is handled, because the damage and dead callbacks
            // find gates, tanks and relics by NetID.
            if (m_redTeamGate != null)
            {
                m_redTeamGate.m_netID = (int)StageNetID.RED_GATE;
                m_gates.Add(m_redTeamGate);
            }

            if (m_blueTeamGate != null)
            {
                m_blueTeamGate.m_netID = (int)StageNetID.BLUE_GATE;
                m_gates.Add(m_blueTeamGate);
            }

            if (m_redTeamTank != null)
            {
                m_redTeamTank.m_netID = (int)StageNetID.RED_TANK;
                m_tankInfos.Add(new TankInfo(m_redTeamTank));
            }

            if (m_blueTeamTank != null)
            {
                m_blueTeamTank.m_netID = (int)StageNetID.BLUE_TANK;
                m_tankInfos.Add(new TankInfo(m_blueTeamTank));
            }

            if (m_redTeamRelic != null)
            {
                for (int i = 0; i < m_redTeamRelic.Length; ++i)
                {
                    // Example: the red relic at index 2 gets 1012 + 2 = 1014 (RED_RELIC_2), and
                    // blue index 0 gets 1022.
                    m_redTeamRelic[i].NetID = new NetID((int)StageNetID.RED_RELIC_0 + i);
                    m_relics.Add(m_redTeamRelic[i]);
                }
            }

            if (m_blueTeamRelic != null)
            {
                for (int i = 0; i < m_blueTeamRelic.Length; ++i)
                {
                    m_blueTeamRelic[i].NetID = new NetID((int)StageNetID.BLUE_RELIC_0 + i);
                    m_relics.Add(m_blueTeamRelic[i]);
                }
            }

            // Uses Unity's object-to-bool conversion, so both an empty and a destroyed reference
            // skip the assignment.
            if (m_freeForAllBuffObjectScript)
            {
                m_freeForAllBuffObjectScript.NetID = new NetID((int)StageNetID.CORE);
            }


            Engine.Engine.Instance.IsCombatLevel = true;
            Engine.Engine.Instance.IsAutoPlay = false;

            // Waiting state is needed for OnMemberJoin to accept joins before the match is built.
            WaitingState();

            Engine.Engine.Instance.HasToSync = SyncTo.GameServer;

            InitWaitingUI();

            // Holds all player assets until the member info packet shows which classes are
            // actually in the match.
            m_allPlayerAssetHolder.Hold();

            NotifyLoadingComplete();

            // From here on every damage, death and revive in the combat system reaches this class,
            // which filters the events by NetID.
            Engine.Engine.Instance.CombatAction.OnDamageCallback += OnDamageCallback;
            Engine.Engine.Instance.CombatAction.OnDeadCallback += OnDeadCallback;
            Engine.Engine.Instance.CombatAction.OnReviveCallback += OnReviveCallback;
        }

        /// <summary>
        /// If the base class handled the packet, a Dead packet also updates the HUD's dead info,
        /// and true is returned without checking the list below. Otherwise the packet is matched
        /// here, and false means nobody handled it.
        /// </summary>
        protected override bool ProcessPacketInherit(IPacket packet)
        {
            if (base.ProcessPacketInherit(packet))
            {
                switch (packet.ID)
                {
                    case PacketID.Dead: OnDeadInfo((DeadPacket)packet); break;
                };

                return true;
            }

            switch (packet.ID)
            {
                case PacketID.MultiBattleActivicon: m_waitingUI.OnReceiveActiviconPacket((MultiBattleActiviconPacket)packet); return true;
                // The waiting UI is disposed only if it still exists, and the client then leaves
                // through OnExit.
                case PacketID.MatchLobbyDestroyed: if (m_waitingUI != null) { m_waitingUI.Dispose(); m_waitingUI = null; } OnExit(); return true;
                case PacketID.MultiBattleNoOpponent: m_waitingUI.MultiBattleNoOpponent(); return true;

                // Runs as a coroutine because the intro waits several seconds before the ready
                // request goes out.
                case PacketID.GuildWarfareMemberInfo: StartCoroutine(PrepareToStartGame((GuildWarfareMemberInfoPacket)packet)); return true;
                case PacketID.GuildWarfareJoinNotify: OnGuildInfoData((GuildWarfareJoinNotifyPacket)packet); return true;
                case PacketID.MultiGuildWarfareStart: StartCoroutine(StartBattle()); return true;
                case PacketID.MultiGuildWarfareEnd: OnMultiGuildBattleEnd((MultiGuildWarfareEndPacket)packet); return true;
                case PacketID.CoopChangeHost: OnChangeHost((CoopChangeHostPacket)packet); return true;
                case PacketID.MultiBattleGuildBattleScoreNotify: ProcessFreeForAllScoreNotify((MultiBattleGuildBattleScoreNotifyPacket)packet); return true;
                case PacketID.MultiBattleFreeForAllSerialKillNotify: ProcessFreeForAllSerialKillNotify((MultiBattleFreeForAllSerialKillNotifyPacket)packet); return true;
                case PacketID.BattleFriendInviteCancel:
                    // The notice puts the cancelling creature's name into the join-fail string and
                    // closes itself after 1.5 seconds.
                    var packetInfo = packet as BattleFriendInviteCancelPacket;
                    Engine.Engine.Instance.UIContainer.CreateNotice(
                    true,
                    string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.GuildBattleJoinFail), packetInfo.CreatureName),
                    null,
                    string.Empty,
                    NoticeWindow.CloseType.Timer,
                    1.5f);
                    return true;
                case PacketID.GuildBattleSearchResultNotify: OnGuildBattleMatchingFail(); return true;
                case PacketID.MultiBattleShowBuffNotify: ProcessShowBuffNotify((MultiBattleShowBuffNotifyPacket)packet); return true;
            }

            return false;
        }

        /// <summary>
        /// Ignores packets meant for another buff object. It shows or hides the buff object and its
        /// minimap mark, and posts a notice only when the object appears.
        /// </summary>
        private void ProcessShowBuffNotify(MultiBattleShowBuffNotifyPacket packet)
        {
            if (m_freeForAllBuffObjectScript == null)
            {
                return;
            }

            if (m_freeForAllBuffObjectScript.NetID != packet.BuffNetID)
            {
                return;
            }

            m_freeForAllBuffObjectScript.SetEnable(packet.Shown);
            UpdateBuffObjectInMinimap(packet.Shown);

            if (packet.Shown)
            {
                string message = UIStringDatas.GetStringData(UIStringDatas.StringData.WarFareBlessNotice2);
                Engine.Engine.Instance.CreateNotice(true, message);
            }
        }

        /// <summary>
        /// After the base handling, a battle in progress (waiting UI already gone) returns to the
        /// village, while the waiting room closes through OnExitWaitRoom.
        /// </summary>
        protected override void GuildForceLeaveNotifyPacket(IPacket packet)
        {
            base.GuildForceLeaveNotifyPacket(packet);

            if (m_waitingUI == null)
            {
                OnGotoVillage();
            }
            else
            {
                OnExitWaitRoom();
            }
        }

        private void OnGuildBattleMatchingFail()
        {
            m_waitingUI.MultiPlayDialogMatchingFail();
            // The match-failed flag is raised before leaving so the village side can see why the
            // client came back.
            Engine.Engine.Instance.IsMatchFailed = true;
            OnGotoVillage();
        }

        /// <summary>
        /// Builds the match from the member info packet: it trims assets, spawns the local player
        /// and then everyone else, sets flags and stage stats, applies HP, offence and defence
        /// revisions, and plays a timed intro before asking the server to start.
        /// </summary>
        private IEnumerator PrepareToStartGame(GuildWarfareMemberInfoPacket packet)
        {
            GuildBattleInGameDialog.gameObject.SetActive(false);

            Engine.Engine.Instance.IsHost = packet.IsHost;

            m_waitingUI.Lock();
            m_waitingUI.MatchingWaitingDialogEnd();

            // The union of class IDs from both teams; assets held for any other class are
            // released.
            HashSet<int> usedClassIDs = new HashSet<int>();
            foreach (var member in packet.MyCreatureInfos)
            {
                usedClassIDs.Add(member.ClassID);
            }
            foreach (var member in packet.TargetCreatureInfos)
            {
                usedClassIDs.Add(member.ClassID);
            }

            m_allPlayerAssetHolder.UnHoldUnUsed(usedClassIDs);

            m_waitingUI.Dispose();
            m_waitingUI = null;

            InitBaseUI();


            Engine.Engine.Instance.IsAutoPlay = false;

            // Example: with MyTeamSpawnIndexs {3, 5, 7} and MyCreaturePos 1, the local player uses
            // spawn index 5.
            int mySpawnIndex = packet.MyTeamSpawnIndexs[packet.MyCreaturePos];

            Engine.Engine.Instance.InitDynamicCreatureNetID(mySpawnIndex);


            // Looks the spawn index up again; with distinct indexes this yields MyCreaturePos (1
            // in the example), which selects the local player's CreatureInfo.
            int index = Array.FindIndex(packet.MyTeamSpawnIndexs, it => it == mySpawnIndex);
            var creatureInfo = packet.MyCreatureInfos[index];
            var spawnPosition = m_spawnPositions[mySpawnIndex];

            InitPlayer(spawnPosition.position, spawnPosition.rotation.eulerAngles.y, creatureInfo.NetID);
            Engine.Engine.Instance.Player.Spawn(spawnPosition.position, spawnPosition.rotation.eulerAngles.y, null, null, true);
            Engine.Engine.Instance.Player.CreateGuildBattleIndicator();
            // SpawnIndex must be set before InstantiateCreatures runs, because that method skips
            // any entry whose spawn index matches the local player's.
            Engine.Engine.Instance.Player.SpawnIndex = mySpawnIndex;

            m_myPlayerInfo = new GuildWarFareLogicScript.PlayerInfo(Engine.Engine.Instance.Player);
            m_playerInfos.Add(m_myPlayerInfo);


            // The as-cast leaves this null when the current HUD block is of another kind; each
            // later use checks for null.
            m_combatHudLeftBlock = CombatHUDScene.GetValidCombatHudLeftBlock() as CombatHUDLeftBlockGuildWarFare;

            if (m_combatHudLeftBlock != null)
            {
                m_combatHudLeftBlock.SetData(packet.MyTeamType,
                                             packet.TargetCreatureInfos,
                                             packet.MyCreatureInfos);
                m_combatHudLeftBlock.AddCreatureInfo(creatureInfo);
            }

            // SetGuildFlag takes the blue emblem first, so the local guild's emblem goes on the
            // flag of the local team's colour.
            if (packet.MyTeamType == TeamType.Blue)
            {
                SetGuildFlag(m_myGuildEmblemInfo, m_targetGuildEmblemInfo);
            }
            else
            {
                SetGuildFlag(m_targetGuildEmblemInfo, m_myGuildEmblemInfo);
            }


            InstantiateCreatures(true,
                                    packet.MyCreatureInfos,
                                    packet.MyTeamSpawnIndexs);

            InstantiateCreatures(false,
                                    packet.TargetCreatureInfos,
                                    packet.TargetTeamSpawnIndexs);

            Engine.Engine.Instance.TicketManager.Set(UserTicketType.Coop, packet.TicketCount);

            Engine.Engine.Instance.InventoryManager.CurrentGem = packet.Gem;
            Engine.Engine.Instance.InventoryManager.CurrentGold = packet.Gold;

            // SetStageInfo expects red skills first and blue second, so the local and target
            // arrays swap places depending on the local team.
            if (packet.MyTeamType == TeamType.Red)
            {
                SetStageInfo(packet.MyTeamType, m_myTeamWarfareSkills, m_targetTeamWarfareSkills);
            }
            else
            {
                SetStageInfo(packet.MyTeamType, m_targetTeamWarfareSkills, m_myTeamWarfareSkills);
            }
            
            // Must follow SetStageInfo, because SetStageBless finds the opposing gate by each
            // gate's IsMyTeam, which SetStageInfo sets.
            SetStageBless();

            List<CreatureScript> players = new List<CreatureScript>();
            for (int i = 0; i < m_playerInfos.Count; ++i)
            {
                GuildWarFareLogicScript.PlayerInfo playerInfo = m_playerInfos[i];
                players.Add(playerInfo.m_creature);
            }
            // HP is equalized across every spawned player of both teams, using the factor from
            // DataManager.
            EqualizeHp(players.ToArray(), Engine.Engine.Instance.DataManager.m_guildWarFareHpOffenceFactor);

            for (int i = 0; i < m_playerInfos.Count; ++i)
            {
                GuildWarFareLogicScript.PlayerInfo playerInfo = m_playerInfos[i];

                // Finds the first tank on the other side from this player, using the team flags
                // set in SetStageInfo, and adds the player to that tank's HitIgnoreTargets.
                var targetTank = m_tankInfos.Find(it => it.m_creature.IsMyTeam != playerInfo.m_creature.IsMyTeam);

                if (targetTank != null)
                {
                    targetTank.m_creature.HitIgnoreTargets.Add(playerInfo.m_creature);
                }


                ReviseOffence(playerInfo.m_creature, Engine.Engine.Instance.DataManager.m_guildWarFareOffenceFactor);
                ReviseDefence(playerInfo.m_creature, Engine.Engine.Instance.DataManager.m_guildWarFareDefenceFactor);
            }

            m_userControlLockHandle = Engine.Engine.Instance.UserControlHalt.LockHalt();

            // Intro timeline: 2 seconds with control locked, the start dialog for 5 seconds, then
            // a 20-second waiting notice that StartBattle clears with KillNotice.
            yield return new WaitForSeconds(2f);

            GuildBattleInGameDialog.gameObject.SetActive(true);

            GuildBattleInGameDialog.SetStartData(packet.MyCreatureInfos, packet.TargetCreatureInfos, packet.MyTeamType);

            if (packet.MyTeamType == TeamType.Red)
            {
                GuildBattleInGameDialog.SetSkillDatas(m_myTeamWarfareSkills, m_targetTeamWarfareSkills);
            }
            else
            {
                GuildBattleInGameDialog.SetSkillDatas(m_targetTeamWarfareSkills, m_myTeamWarfareSkills);
            }

            yield return new WaitForSeconds(5f);

            GuildBattleInGameDialog.OnGuildFlagObjectDelect();
            GuildBattleInGameDialog.gameObject.SetActive(false);

            Engine.Engine.Instance.UIContainer.CreateNotice(
                        false,
                        UIStringDatas.GetStringData(UIStringDatas.StringData.WaitingForOtherPlayer),
                        null,
                        string.Empty,
                        NoticeWindow.CloseType.Timer,
                        20f);

            // The minimap is created only now, so ProcessMiniMapData does nothing during the
            // intro.
            m_miniMap = new GuildWarFareMiniMapUI(m_miniMapLeftTopPosition.position, m_miniMapRightBottomPosition.position, m_mapTextureName);


            // From here the match waits for MultiGuildWarfareStart, which runs StartBattle.
            SendReadyToStartRequestPacket();
        }

        /// <summary>
        /// Turns a stage object (gate, tank or relic creature) into an initialized creature. It
        /// builds a CreatureInfo from the object's own class, net ID and max HP, uses the map's
        /// creature level or Level.Invalid when the map is not in MapTable, hides the HP gauge, and
        /// moves the object to the scene root.
        /// </summary>
        public void InitMonster(CreatureScript monster)
        {
            if (monster == null)
            {
                return;
            }

            var creatureLevel = Level.Invalid;

            {
                var mapInfo = MapTable.Get(Engine.Engine.Instance.MapID);

                if (mapInfo != null)
                    creatureLevel = mapInfo.CreatureLevel;
            }

            monster.ShouldShowHpGauge = false;
            monster.Activate = true;

            // Name comes from NameTable through m_nameID, experience is zero, and the skill,
            // option and elemental arrays are empty.
            var copyData = new CreatureInfo(monster.CreatureType,
                                    string.Empty,
                                    NameTable.GetFullName(monster.m_nameID),
                                    monster.ClassID,
                                    monster.NetID,
                                    monster.Stat.m_maxHp,
                                    creatureLevel,
                                    Exp.Zero,
                                    null,
                                    new SkillGrownID[0],
                                    new TimeOptionInfo[0],
                                    ElementalType.None,
                                    new ElementalInfo[0]);
            
            monster.InitCreature(
                copyData,
                false,
                false,
                monster.IsMyTeam,
                true,
                CreatureShaderUtil.LightQuality.OnePixelLight,
                true);
            monster.transform.parent = null;
        }

        /// <summary>
        /// The skill parameters are by colour, red then blue, not local then target. It sets team
        /// flags first, initializes every object through InitMonster (which reads IsMyTeam), then
        /// overwrites gate and tank stats from the warfare skill level table.
        /// </summary>
        private void SetStageInfo(TeamType myTeamType,
                                        WarfareSkillInfo[] redTeamSkillIDs,
                                        WarfareSkillInfo[] blueTeamSkillIDs)
        {
            if (m_redTeamGate != null)
            {
                // Example: with myTeamType Blue, the blue gate, tank and relics count as the local
                // team and the red ones as the enemy.
                m_redTeamGate.IsMyTeam = myTeamType == TeamType.Red ? true : false;
            }

            if (m_blueTeamGate != null)
            {
                m_blueTeamGate.IsMyTeam = myTeamType == TeamType.Blue ? true : false;
            }

            if (m_redTeamTank != null)
            {
                m_redTeamTank.IsMyTeam = myTeamType == TeamType.Red ? true : false;
            }

            if (m_blueTeamTank != null)
            {
                m_blueTeamTank.IsMyTeam = myTeamType == TeamType.Blue ? true : false;
            }

            if (m_redTeamRelic != null)
            {
                Util.ForEach(m_redTeamRelic, (it) =>
                {
                    if (it != null)
                    {
                        it.Init(myTeamType == TeamType.Red ? true : false);
                    }
                });
            }

            if (m_blueTeamRelic != null)
            {
                Util.ForEach(m_blueTeamRelic, (it) =>
                {
                    if (it != null)
                    {
                        it.Init(myTeamType == TeamType.Blue ? true : false);
                    }
                });
            }

            // Runs after the team flags are set, because InitMonster hands monster.IsMyTeam to
            // InitCreature.
            for (int i = 0; i < m_tankInfos.Count; ++i)
            {
                if (m_tankInfos[i] == null)
                {
                    continue;
                }

                InitMonster(m_tankInfos[i].m_creature);
            }

            for (int i = 0; i < m_gates.Count; ++i)
            {
                if (m_gates[i] == null)
                {
                    continue;
                }

                InitMonster(m_gates[i]);
            }

            for (int i = 0; i < m_relics.Count; ++i)
            {
                if (m_relics[i] == null)
                {
                    continue;
                }

                InitMonster(m_relics[i].Creature);
            }


            if (m_redTeamGate != null)
            {
                // Each stat is cleared before the table value is stacked, so the skill level
                // decides the base rather than adding to it; FillHpToMax follows, so the gate
                // starts full at the new maximum.
                m_redTeamGate.Stat.TotalMaxHp.Clear();
                m_redTeamGate.Stat.TotalMaxHp.StackIntBase(GetSkillLevelValue(redTeamSkillIDs, WarfareSkillType.GateHP));
                m_redTeamGate.FillHpToMax();

                m_redTeamGate.Stat.TotalDefence.Clear();
                m_redTeamGate.Stat.TotalDefence.StackIntBase(GetSkillLevelValue(redTeamSkillIDs, WarfareSkillType.GateDefense));
            }

            if (m_blueTeamGate != null)
            {
                m_blueTeamGate.Stat.TotalMaxHp.Clear();
                m_blueTeamGate.Stat.TotalMaxHp.StackIntBase(GetSkillLevelValue(blueTeamSkillIDs, WarfareSkillType.GateHP));
                m_blueTeamGate.FillHpToMax();

                m_blueTeamGate.Stat.TotalDefence.Clear();
                m_blueTeamGate.Stat.TotalDefence.StackIntBase(GetSkillLevelValue(blueTeamSkillIDs, WarfareSkillType.GateDefense));
            }

            if (m_redTeamTank != null)
            {
                m_redTeamTank.Stat.TotalOffence.Clear();
                m_redTeamTank.Stat.TotalOffence.StackIntBase(GetSkillLevelValue(redTeamSkillIDs, WarfareSkillType.TankAttack));

                m_redTeamTank.Stat.TotalDefence.Clear();
                m_redTeamTank.Stat.TotalDefence.StackIntBase(GetSkillLevelValue(redTeamSkillIDs, WarfareSkillType.TankDefense));

                m_redTeamTank.Stat.TotalMaxHp.Clear();
                m_redTeamTank.Stat.TotalMaxHp.StackIntBase(GetSkillLevelValue(redTeamSkillIDs, WarfareSkillType.TankHP));
                m_redTeamTank.FillHpToMax();

                m_redTeamTank.Stat.MoveSpeed.Clear();
                // The table holds speed scaled by 1000: a value of 1500 gives a base move speed of
                // 1.5.
                m_redTeamTank.Stat.MoveSpeed.StackFloatBase(GetSkillLevelValue(redTeamSkillIDs, WarfareSkillType.TankSpeed) / 1000f);

                // Each tank gets a TankTargetScript aimed at the opposing gate; OnEnterTank and
                // OnDeadRelic later pause or resume it.
                var targetScript = m_redTeamTank.gameObject.AddComponent<TankTargetScript>();

                targetScript.Target = m_blueTeamGate;
            }

            if (m_blueTeamTank != null)
            {
                m_blueTeamTank.Stat.TotalOffence.Clear();
                m_blueTeamTank.Stat.TotalOffence.StackIntBase(GetSkillLevelValue(blueTeamSkillIDs, WarfareSkillType.TankAttack));

                m_blueTeamTank.Stat.TotalDefence.Clear();
                m_blueTeamTank.Stat.TotalDefence.StackIntBase(GetSkillLevelValue(blueTeamSkillIDs, WarfareSkillType.TankDefense));

                m_blueTeamTank.Stat.TotalMaxHp.Clear();
                m_blueTeamTank.Stat.TotalMaxHp.StackIntBase(GetSkillLevelValue(blueTeamSkillIDs, WarfareSkillType.TankHP));
                m_blueTeamTank.FillHpToMax();

                m_blueTeamTank.Stat.MoveSpeed.Clear();
                m_blueTeamTank.Stat.MoveSpeed.StackFloatBase(GetSkillLevelValue(blueTeamSkillIDs, WarfareSkillType.TankSpeed) / 1000f);

                var targetScript = m_blueTeamTank.gameObject.AddComponent<TankTargetScript>();

                targetScript.Target = m_redTeamGate;
            }
        }

        /// <summary>
        /// Returns the table value for the level of the first entry of the requested type; a null
        /// array or a missing type falls back to level 1. Example: entries {GateHP level 3} asked
        /// for GateDefense give the level-1 GateDefense value.
        /// </summary>
        private int GetSkillLevelValue(WarfareSkillInfo[] skills, WarfareSkillType conditionType)
        {
            if (skills == null)
            {
                return GuildWarFareSkillLevelTable.GetValue(conditionType, 1);
            }

            int index = Array.FindIndex(skills, it => it.WarfareSkillType == conditionType);

            if (index == -1)
            {
                return GuildWarFareSkillLevelTable.GetValue(conditionType, 1);
            }

            return GuildWarFareSkillLevelTable.GetValue(conditionType, skills[index].Level);
        }

        /// <summary>
        /// Outside an editor single run, any player whose IsGateAttackable is false gets the first
        /// opposing gate added to their HitIgnoreTargets. In an editor single run the same happens
        /// only when m_gateAttakable is also false.
        /// </summary>
        private void SetStageBless()
        {
            bool editorSingle = Util.IsEditor && !Engine.Engine.Instance.IsRegularStart;

            for (int i = 0; i < m_playerInfos.Count; ++i)
            {
                var playerInfo = m_playerInfos[i];

                var gate = m_gates.Find(it => it.IsMyTeam != playerInfo.m_creature.IsMyTeam);

                if (gate == null)
                {
                    continue;
                }

                if (!editorSingle)
                {
                    if (!playerInfo.m_creature.IsGateAttackable)
                    {
                        playerInfo.m_creature.HitIgnoreTargets.Add(gate);
                    }
                }
                else
                {
                    if (!m_gateAttakable && !playerInfo.m_creature.IsGateAttackable)
                    {
                        playerInfo.m_creature.HitIgnoreTargets.Add(gate);
                    }
                }
            }
        }

        /// <summary>
        /// Emblem colours are stored as ints and turned into Colors by Util.IntToColor; each flag
        /// is painted only if its object and GuildFlagScirpt component exist.
        /// </summary>
        private void SetGuildFlag(GuildEmblemInfo blueInfo,GuildEmblemInfo redInfo)
        {
            if (m_guildFlagBlue != null)
            {
                var flag = m_guildFlagBlue.GetComponent<GuildFlagScirpt>();

                if (flag != null)
                {
                    flag.SetFlagKey(blueInfo.BaseIndex);
                    flag.SetFlagBaseColor(Util.IntToColor(blueInfo.BaseInnerColor));
                    flag.SetFlagLineColor(Util.IntToColor(blueInfo.BaseOutterColor));
                    flag.SetFlagMainMarkKey(blueInfo.MainIndex);
                    flag.SetFlagMainMarkColor(Util.IntToColor(blueInfo.MainColor));
                    flag.SetFlagSubMarkKey(blueInfo.SubIndex);
                    flag.SetFlagSubMarkColor(Util.IntToColor(blueInfo.SubColor));
                }
            }

            if (m_guildFlagRed != null)
            {
                var flag = m_guildFlagRed.GetComponent<GuildFlagScirpt>();

                if (flag != null)
                {
                    flag.SetFlagKey(redInfo.BaseIndex);
                    flag.SetFlagBaseColor(Util.IntToColor(redInfo.BaseInnerColor));
                    flag.SetFlagLineColor(Util.IntToColor(redInfo.BaseOutterColor));
                    flag.SetFlagMainMarkKey(redInfo.MainIndex);
                    flag.SetFlagMainMarkColor(Util.IntToColor(redInfo.MainColor));
                    flag.SetFlagSubMarkKey(redInfo.SubIndex);
                    flag.SetFlagSubMarkColor(Util.IntToColor(redInfo.SubColor));
                }
            }
        }

        /// <summary>
        /// Spawns one team's players from parallel arrays. Mismatched lengths log an error and
        /// spawn nobody; each spawned creature gets a name mark, the team flag, its stage bless, a
        /// PlayerInfo entry and a HUD entry.
        /// </summary>
        private void InstantiateCreatures(bool isMyTeam,CreatureInfo[] creatureInfos, int[] spawnIndexes)
        {
            if (creatureInfos.Length != spawnIndexes.Length)
            {
                Debug.LogError("InstantiateCreatures -> members.Length != spawnIndexes.Length");
                return;
            }

            for (int i = 0; i < creatureInfos.Length; ++i)
            {
                var copyData = creatureInfos[i];
                int spawnIndex = spawnIndexes[i];
                var spawnPosition = m_spawnPositions[spawnIndex];

                // The local player was already spawned by PrepareToStartGame, so its spawn index
                // is skipped here.
                if (spawnIndex == Engine.Engine.Instance.Player.SpawnIndex)
                {
                    continue;
                }

                var creatureScript = Engine.Engine.Instance.InstantiateCreature(copyData.ClassID,
                                                                                spawnPosition.position,
                                                                                spawnPosition.rotation.eulerAngles.y);
                creatureScript.HasNameMark = true;
                creatureScript.InitCreature(copyData,
                                                false,
                                                false,
                                                isMyTeam,
                                                true,
                                                CreatureShaderUtil.LightQuality.OnePixelLight,
                                                true);
                // InstantiateCreature has already placed the creature at the spawn transform, so
                // Spawn reuses its current position and rotation.
                creatureScript.Spawn(creatureScript.Position,
                                            creatureScript.RotationY,
                                            null,
                                            null,
                                            false);

                creatureScript.CreateGuildBattleIndicator();
                creatureScript.SpawnIndex = spawnIndex;


                Engine.Engine.Instance.ApplyStageBless(creatureScript, copyData.UsingBless);

                m_playerInfos.Add(new GuildWarFareLogicScript.PlayerInfo(creatureScript));

                if (m_combatHudLeftBlock != null)
                {
                    m_combatHudLeftBlock.AddCreatureInfo(creatureInfos[i]);
                }
            }
        }

        /// <summary>
        /// Yields one frame before acting; it then releases the intro control lock, clears the
        /// waiting notice, enters Started (which turns on the per-frame processing) and starts the
        /// timer.
        /// </summary>
        private IEnumerator StartBattle()
        {
            yield return null;

            if (m_userControlLockHandle != null)
            {
                Engine.Engine.Instance.UserControlHalt.UnlockHalt(m_userControlLockHandle);
                m_userControlLockHandle = null;
            }

            Engine.Engine.Instance.UIContainer.KillNotice();

            StartedState();

            if (m_combatTimer != null)
            m_combatTimer.Begin();

            // The host takes control of its side's gates, tanks and relics only once the battle
            // has started.
            RefreshUnderMyControl();
        }

        /// <summary>
        /// Order per frame: revive timers, minimap, HUD gauges, dead flags, then any queued member
        /// joins for the waiting UI.
        /// </summary>
        protected override void UpdateInherit()
        {
            base.UpdateInherit();

            ProcessMyRevive();
            ProcessOtherRevive();
            ProcessTankRevive();
            ProcessMiniMapData();
            UpdateInGameHUDInformation();

            CheckDead();

            if (m_joinedMembers.Count > 0)
            {
                m_waitingUI.OnMemberJoin(m_joinedMembers.ToArray());

                m_joinedMembers.Clear();
            }
        }

        /// <summary>
        /// Gauges are labelled from this client's view: its own gate and tank report as Blue and
        /// the enemy's as Red, whatever the actual team colours.
        /// </summary>
        private void UpdateInGameHUDInformation()
        {
            if (State != ProgressState.Started)
            {
                return;
            }

            for (int i = 0; i < m_gates.Count; ++i)
            {
                m_combatHudLeftBlock.SetGateGauge(m_gates[i].IsMyTeam ? TeamType.Blue : TeamType.Red,
                                                    m_gates[i].HpRate);
            }

            for (int i = 0; i < m_tankInfos.Count; ++i)
            {
                m_combatHudLeftBlock.SetTankGauge(m_tankInfos[i].m_creature.IsMyTeam ? TeamType.Blue : TeamType.Red,
                                                    m_tankInfos[i].m_creature.HpRate);
            }
        }

        /// <summary>
        /// Counts death time with unscaled delta time, so time-scale changes do not lengthen the
        /// wait. Example: with a 10-second revive wait at 60 fps, about 600 dead frames pass before
        /// the player revives at its own spawn point. Being alive resets the timer.
        /// </summary>
        private void ProcessMyRevive()
        {
            if (State != ProgressState.Started)
            {
                return;
            }

            if (!Engine.Engine.Instance.Player.IsDead)
            {
                m_myPlayerInfo.m_elapsedDeadTime = 0.0f;
                return;
            }

            m_myPlayerInfo.m_elapsedDeadTime += Engine.Engine.Instance.UnscaledDeltaTime;

            if (m_myPlayerInfo.m_elapsedDeadTime < FormulaTable.GetReviveWaitTime(CombatType.GuildWarFare))
            {
                return;
            }

            var spawnPosition = m_spawnPositions[Engine.Engine.Instance.Player.SpawnIndex];

            ReviveCreature(Engine.Engine.Instance.Player, spawnPosition.position, spawnPosition.rotation.eulerAngles.y);
        }

        private void ProcessOtherRevive()
        {
        }

        /// <summary>
        /// Only tanks this client controls are revived. Deep sleep counts as dead, and after the
        /// formula-table time the tank revives where it stopped; its timer drops back to zero on
        /// the next frame once it is awake.
        /// </summary>
        private void ProcessTankRevive()
        {
            if (State != ProgressState.Started)
            {
                return;
            }

            for (int i = 0; i < m_tankInfos.Count; ++i)
            {
                var tankInfo = m_tankInfos[i];

                if (!tankInfo.m_creature.IsUnderMyControl)
                {
                    continue;
                }

                if (!tankInfo.m_creature.IsDeepSleep)
                {
                    tankInfo.m_elapsedDeadTime = 0f;
                    continue;
                }

                tankInfo.m_elapsedDeadTime += Engine.Engine.Instance.UnscaledDeltaTime;

                if (tankInfo.m_elapsedDeadTime < FormulaTable.Get(FormulaDataTitle.GuildWarFare_TankRevive_Time).Value)
                {
                    continue;
                }

                tankInfo.m_creature.Revive(tankInfo.m_creature.Position,
                                                tankInfo.m_creature.RotationY,
                                                10000);
            }
        }

        /// <summary>
        /// Pushes the positions of all players, gates, tanks and relic creatures to the minimap by
        /// NetID every frame, skipping relics that are missing or have no creature.
        /// </summary>
        private void ProcessMiniMapData()
        {
            if (m_miniMap == null)
            {
                return;
            }

            for (int i = 0; i < m_playerInfos.Count; ++i)
            {
                var player = m_playerInfos[i].m_creature;
                m_miniMap.UpdatePlayers(player.NetID, player);
            }

            for (int i = 0; i < m_gates.Count; ++i)
            {
                var gate = m_gates[i];
                m_miniMap.UpdateGates(gate.NetID, gate);
            }

            for (int i = 0; i < m_tankInfos.Count; ++i)
            {
                var tank = m_tankInfos[i].m_creature;
                m_miniMap.UpdateTanks(tank.NetID, tank);
            }

            for (int i = 0; i < m_relics.Count; ++i)
            {
                var relic = m_relics[i];
                if (relic != null && relic.Creature != null)
                {
                    m_miniMap.UpdateRelic(relic.NetID, relic.Creature);
                }
            }
        }

        void UpdateBuffObjectInMinimap(bool isEnable)
        {
            if (m_freeForAllBuffObjectScript != null)
            {
                m_miniMap.UpdateBuffObject(m_freeForAllBuffObjectScript.NetID, m_freeForAllBuffObjectScript.transform.position, isEnable);
            }
        }

        /// <summary>
        /// Saves the death position and builds an attacker label of readable level plus name, empty
        /// if the attacker is no longer in the repository, then opens the respawn gauge with the
        /// paid-revive callbacks.
        /// </summary>
        protected override void OnPlayerDead()
        {
            m_playerDeadPosition = Engine.Engine.Instance.Player.Position;

            var attacker = Engine.Engine.Instance.CreatureRepository.Get(Engine.Engine.Instance.Player.AttackerNetID);
            string attackerString = attacker != null ? String.Format("{0} {1}",
                                                                        Util.MakeReadableLevel(attacker.Stat.Level),
                                                                        attacker.Name) : string.Empty;

            if (Engine.Engine.Instance.UIContainer.CombatHUDScene != null)
            {
                Engine.Engine.Instance.UIContainer.CombatHUDScene.setRespawnGauge(CombatType.GuildWarFare,
                                                                                    OnReviveYes,
                                                                                    OnReviveNo,
                                                                                    attackerString);
                m_combatUI.RefreshCombatButton();
            }
        }

        private void OnReviveNo()
        {
        }

        /// <summary>
        /// Asks the game server for a paid revive; OnBattleReviveConfirm runs when the confirm
        /// packet comes back.
        /// </summary>
        private void OnReviveYes()
        {
            BattleReviveRequestPacket packet = new BattleReviveRequestPacket();
            PacketBoomerangForGameServer<BattleReviveRequestPacket, BattleReviveConfirmPacket> boomerang
                                = new PacketBoomerangForGameServer<BattleReviveRequestPacket, BattleReviveConfirmPacket>(packet);
            StartCoroutine(boomerang.Go(this, OnBattleReviveConfirm, true, null, false));
        }

        /// <summary>
        /// Only a Success result revives the player, at a walkable point near the saved death
        /// position, and sets the gem count to the server's remaining value.
        /// </summary>
        private void OnBattleReviveConfirm(BattleReviveConfirmPacket packet)
        {
            if (packet.Result == BattleReviveConfirmPacket.ResultType.Success)
            {
                var creatureScript = Engine.Engine.Instance.Player;

                ReviveCreature(creatureScript, Util.GetValidWalkablePosition(m_playerDeadPosition), creatureScript.RotationY);
                Engine.Engine.Instance.InventoryManager.CurrentGem = packet.RemainGem;
            }
        }

        /// <summary>
        /// Shared by timed and paid revives: the local player's respawn gauge is removed first,
        /// then the creature revives and its state is forced on.
        /// </summary>
        private void ReviveCreature(CreatureScript creatureScript,Vector3 revivePosition, float reviveRotationY)
        {
            if (creatureScript.IsMySelf)
            {
                if (Engine.Engine.Instance.UIContainer.CombatHUDScene != null)
                {
                    Engine.Engine.Instance.UIContainer.CombatHUDScene.respawnGaugeDestroy();
                }
            }

            creatureScript.Revive(revivePosition, reviveRotationY, 10000);
            creatureScript.ForceNextState(false);
        }

        /// <summary>
        /// Reports every player's dead flag to the party score container each frame, skipping
        /// creatures that have already been destroyed.
        /// </summary>
        private void CheckDead()
        {
            if (m_playerInfos == null)
            {
                return;
            }

            for (int i = 0; i < m_playerInfos.Count; ++i)
            {
                var playerInfo = m_playerInfos[i];

                if (Util.IsNull(playerInfo.m_creature))
                {
                    continue;
                }

                CombatHUDScene.GetMultiBattlePartyScoreContainer().OnSetDeed(playerInfo.m_creature.NetID, playerInfo.m_creature.IsDead);
            }
        }

        /// <summary>
        /// Overrides the base step with nothing; the match ends only through OnMultiGuildBattleEnd.
        /// </summary>
        protected override void ProcessFinishLevel()
        {
        }

        /// <summary>
        /// Joins are queued only in the waiting state; UpdateInherit delivers them to the waiting
        /// UI.
        /// </summary>
        protected override void OnMemberJoin(MultiBattleMemberJoinPacket packet)
        {
            if (State != ProgressState.Waiting)
            {
                return;
            }

            m_joinedMembers.Add(packet.OtherMember);
        }

        protected override void OnMemberLeave(MultiBattleMemberLeavePacket packet)
        {
            if (m_waitingUI != null)
            {
                m_waitingUI.OnMemberLeave(packet.NetID);
            }

            var target = Engine.Engine.Instance.CreatureRepository.Get(packet.NetID);

            // GuildWarFare는 Player의 Member를 따로 갖고 있으므로 따로 삭제 시켜줘야 된다.

            if (Util.IsNull(target))
            {
                return;
            }

            // The leaving player's name goes into the notice before the creature is destroyed.
            Engine.Engine.Instance.CreateNotice(true, UIStringDatas.GetStringData(UIStringDatas.StringData.PartyMemberChangeAI, target.Name));

            // Removing the entry before DestroyNow keeps the per-frame loops over m_playerInfos
            // away from the destroyed creature.
            m_playerInfos.RemoveAll(it => it.m_creature.NetID == target.NetID);

            target.DestroyNow(true);

            if (m_miniMap != null)
            {
                m_miniMap.RemoveMark(packet.NetID);
            }
        }

        protected void OnDeadInfo(DeadPacket packet)
        {
            CombatHUDScene.SetMultiBattleDeadInfo(packet.NetID, packet.AttackerNetID);
        }

        /// <summary>
        /// Fires for every damaged creature; only gate damage is acted on.
        /// </summary>
        void OnDamageCallback(CreatureScript victim, NetID attackerNetID, int damage)
        {
            OnDamageGate(victim);
        }

        /// <summary>
        /// Damage to the local team's gate posts a notice once per match; damage to any gate
        /// triggers the minimap damage effect.
        /// </summary>
        void OnDamageGate(CreatureScript victim)
        {
            var gate = m_gates.Find(it => it.NetID == victim.NetID);

            if (gate == null)
            {
                return;
            }

            if (gate.IsMyTeam)
            {
                if (m_notifyDamageGate)
                {
                    m_notifyDamageGate = false;
                    ShowEventMessage(UIStringDatas.StringData.GateAttackNotice, true);

                }
            }

            m_miniMap.OnEnableGateDamagedEffect(gate.NetID);
        }

        /// <summary>
        /// Each handler looks the victim up in its own list and returns when it is not of that
        /// kind.
        /// </summary>
        void OnDeadCallback(CreatureScript victim, NetID attackerNetID)
        {
            OnDeadRelic(victim, attackerNetID);
            OnDeadTank(victim);
            OnDeadGate(victim);
        }

        /// <summary>
        /// A destroyed relic passes to the attacker's side, or simply flips sides when the attacker
        /// is unknown. A tank parked on it is then paused if the relic now belongs to the other
        /// side and resumed if it now belongs to the tank's side. Example: an enemy tank sits on a
        /// relic and the enemy captures it, so the tank moves again.
        /// </summary>
        void OnDeadRelic(CreatureScript victim, NetID attackerNetID)
        {
            var relic = m_relics.Find(it => it.NetID == victim.NetID);

            if (relic == null)
            {
                return;
            }

            var attacker = Engine.Engine.Instance.CreatureRepository.Get(attackerNetID);

            if (!Util.IsNull(attacker))
            {
                relic.ChangeMyTeam(attacker.IsMyTeam);
            }
            else
            {
                relic.ChangeMyTeam(!relic.IsMyTeam);
            }

            if (relic.m_enterTank != null)
            {
                var tankTargetScript = relic.m_enterTank.GetComponent<TankTargetScript>();

                if (tankTargetScript != null)
                {
                    if (relic.IsMyTeam != relic.m_enterTank.IsMyTeam)
                    {
                        tankTargetScript.Pause = true;

                        ShowEventMessage(UIStringDatas.StringData.RelicFallNotice, !relic.IsMyTeam);
                    }
                    else
                    {
                        tankTargetScript.Pause = false;
                        ShowEventMessage(UIStringDatas.StringData.TankRemovingNotice, relic.IsMyTeam);
                    }
                }
            }
            else
            {
                ShowEventMessage(UIStringDatas.StringData.WarFareRelicNotice, !relic.IsMyTeam);
            }
        }

        /// <summary>
        /// A tank in siege mode (set by entering a gate area) gets the under-attack stop notice.
        /// Otherwise the notice depends on whether the tank was parked on a relic owned by the
        /// other side.
        /// </summary>
        void OnDeadTank(CreatureScript victim)
        {
            var tank = m_tankInfos.Find(it => it.m_creature.NetID == victim.NetID);

            if (tank == null)
            {
                return;
            }

            if (!tank.m_creature.IsTankSiegeMode)
            {
                // 평모일때는 아군유닛 탑승에 관련있는 메세지를 보여줌

                var relic = m_relics.Find(it => it.m_enterTank != null && it.m_enterTank.NetID == tank.m_creature.NetID);

                if (relic != null && relic.IsMyTeam != tank.m_creature.IsMyTeam)
                {
                    ShowEventMessage(UIStringDatas.StringData.WarFareBlessNotice1, tank.m_creature.IsMyTeam);
                }
                else
                {
                    ShowEventMessage(UIStringDatas.StringData.TankStopNotice, tank.m_creature.IsMyTeam);
                }
            }
            else
            {
                ShowEventMessage(UIStringDatas.StringData.TankStopUnderAttack, tank.m_creature.IsMyTeam);
            }
        }

        void OnDeadGate(CreatureScript victim)
        {
            var gate = m_gates.Find(it => it.NetID == victim.NetID);

            if (gate == null)
            {
                return;
            }
        }

        void OnReviveCallback(CreatureScript reive)
        {
            OnReviveTank(reive);
        }

        /// <summary>
        /// Picks the revive notice by siege mode, then by whether the tank sits on a relic its own
        /// side owns.
        /// </summary>
        void OnReviveTank(CreatureScript reive)
        {
            var tank = m_tankInfos.Find(it => it.m_creature.NetID == reive.NetID);

            if (tank == null)
            {
                return;
            }

            // 평모일때는 아군유닛 탑승에 관련있는 메세지를 보여줌

            var relic = m_relics.Find(it => it.m_enterTank != null && it.m_enterTank.NetID == reive.NetID);

            if (tank.m_creature.IsTankSiegeMode)
            {
                ShowEventMessage(UIStringDatas.StringData.TankRefresh3, tank.m_creature.IsMyTeam);
            }
            else
            {
                if (relic != null && relic.IsMyTeam == tank.m_creature.IsMyTeam)
                {
                    ShowEventMessage(UIStringDatas.StringData.TankRefresh2, tank.m_creature.IsMyTeam);
                }
                else
                {
                    ShowEventMessage(UIStringDatas.StringData.TankRefresh, tank.m_creature.IsMyTeam);
                }
            }
        }

        /// <summary>
        /// A win plays the first victory step at once; a loss plays Lose only if the player is
        /// still alive. The result screen follows after a delay.
        /// </summary>
        protected void OnMultiGuildBattleEnd(MultiGuildWarfareEndPacket packet)
        {
            FinishState(false);

            if (packet.Result == MultiBattleResult.Win)
            {
                Engine.Engine.Instance.Player.Victory(false, 1);
            }
            else if (!Engine.Engine.Instance.Player.IsDead)
            {
                Engine.Engine.Instance.Player.Lose();
            }
            StartCoroutine(ShowResultUI(packet));
        }

        protected void InitWaitingUI()
        {
            // The waiting UI calls OnReady to start public matchmaking and OnExitWaitRoom to
            // leave.
            m_waitingUI = new GuildWarFareWaitingUI(m_showWindowCameraPrefab,
                                                        m_watingBgMaterial,
                                                        OnReady,
                                                        OnExitWaitRoom);
        }

        /// <summary>
        /// Sends a public match-make request; MatchMakeComplete ignores a failed reply and
        /// otherwise switches the dialog state and exit button.
        /// </summary>
        private void OnReady()
        {
            MatchMakePublicRequestPacket requestPacket = new MatchMakePublicRequestPacket();
            PacketBoomerangForGameServer<MatchMakePublicRequestPacket, MatchMakePublicConfirmPacket> boomerang =
                new PacketBoomerangForGameServer<MatchMakePublicRequestPacket, MatchMakePublicConfirmPacket>(requestPacket);
            StartCoroutine(boomerang.Go(this, MatchMakeComplete, true, null, false));
            
        }

        private void MatchMakeComplete(MatchMakePublicConfirmPacket packet)
        {
            if (!packet.IsSuccess)
            {
                return;
            }

            Engine.Engine.Instance.UIContainer.MultiPlayDialogStateChage();
            Engine.Engine.Instance.UIContainer.MultiPlayDialogExitButton();
        }

        protected override void MakePublicRoom(MatchMakePublicNotifyPacket packet)
        {
            m_waitingUI.MultiPlayDialogGuildMakePublicRoom();
        }

        /// <summary>
        /// After 5 seconds it closes any active in-game notice, locks control, character marks,
        /// damage and battle (these lock handles are not kept), moves players to the result
        /// targets, plays the result camera and shows the end dialog. The camera always uses
        /// BattleResultType.Win; only the second Victory step depends on the result.
        /// </summary>
        private IEnumerator ShowResultUI(MultiGuildWarfareEndPacket packet)
        {
            yield return new WaitForSeconds(5f);

            if (Engine.Engine.Instance.UIContainer.GetIngameNoticeWindow() != null
                && Engine.Engine.Instance.UIContainer.GetIngameNoticeWindow().gameObject.activeInHierarchy)
            {
                Destroy(Engine.Engine.Instance.UIContainer.GetIngameNoticeWindow().gameObject);
            }

            Engine.Engine.Instance.HideInteractiveUI = true;

            Engine.Engine.Instance.UserControlHalt.LockHalt();
            Engine.Engine.Instance.HideCharacterMark.LockHalt();
            Engine.Engine.Instance.NoDamage.LockHalt();
            Engine.Engine.Instance.BattleHalt.LockHalt();

            Engine.Engine.Instance.GotoResultTarget(m_stageClearTarget, m_disableNavMeshWhenClear, Engine.Engine.Instance.Player);

            for (int i = 0; i < m_playerInfos.Count; ++i)
            {
                GuildWarFareLogicScript.PlayerInfo playerInfo = m_playerInfos[i];

                if (playerInfo.m_creature.IsMySelf)
                {
                    continue;
                }

                Engine.Engine.Instance.GotoResultTarget(m_enemyPlayerStageClearTarget, true, playerInfo.m_creature);
            }

            Engine.Engine.Instance.PlayResultCameraAnimation(
                BattleResultType.Win,
                CameraAnimationCasting.All,
                m_enableResultCameraLight,
                m_resultCameraLightIntensity,
                m_applyCameraLightToBg);

            if (packet.Result == MultiBattleResult.Win)
            {
                Engine.Engine.Instance.Player.Victory(true, 2);
            }

            Engine.Engine.Instance.UIContainer.CombatHUDScene.gameObject.SetActive(false);
            GuildBattleInGameDialog.gameObject.SetActive(true);

            GuildBattleInGameDialog.OnExit += OnExit;

            GuildBattleInGameDialog.SetEndData(packet.Result, packet.Ranking, packet.Score, packet.TicketCount, packet.TotalGuildGold, packet.TotalGuildPoint,packet.AllScores);

            // Up to three expiry notices may follow, each closing after 1.5 seconds.
            if (Engine.Engine.Instance.InventoryManager.IsExistExpiredEquipItems())
            {
                Engine.Engine.Instance.UIContainer.CreateNotice(
                            false,
                            UIStringDatas.GetStringData(UIStringDatas.StringData.LimitedPopUpMessage),
                            null,
                            string.Empty,
                            NoticeWindow.CloseType.Timer,
                            1.5f);
            }

            if (Engine.Engine.Instance.InventoryManager.IsExistExpiredSocket())
            {
                Engine.Engine.Instance.UIContainer.CreateNotice(
                            false,
                            UIStringDatas.GetStringData(UIStringDatas.StringData.LimitedPopUpMessage01),
                            null,
                            string.Empty,
                            NoticeWindow.CloseType.Timer,
                            1.5f);
            }

            if (Engine.Engine.Instance.InventoryManager.IsExistExpiredSealedBookSocket())
            {
                Engine.Engine.Instance.UIContainer.CreateNotice(
                            false,
                            UIStringDatas.GetStringData(UIStringDatas.StringData.LimitedPopUpMessage02),
                            null,
                            string.Empty,
                            NoticeWindow.CloseType.Timer,
                            1.5f);
            }
        }

        /// <summary>
        /// Stores emblems and warfare skills for PrepareToStartGame and passes emblems and rankings
        /// to the in-game dialog.
        /// </summary>
        void OnGuildInfoData(GuildWarfareJoinNotifyPacket packet)
        {
            m_myGuildEmblemInfo = packet.MyGuildEmblemInfo;
            m_targetGuildEmblemInfo = packet.TargetGuildEmblemInfo;
            GuildBattleInGameDialog.OnGuildEmblemInfo(packet.MyGuildEmblemInfo, packet.TargetGuildEmblemInfo);
            GuildBattleInGameDialog.OnGuildRankingInfo(packet.MyTeamRanking, packet.TargetTeamRanking);
            m_myTeamWarfareSkills = packet.MyTeamWarfareSkillInfos;
            m_targetTeamWarfareSkills = packet.TargetTeamWarfareSkillInfos;
        }

        protected override void OnDestoryInherit()
        {
            m_allPlayerAssetHolder.UnHold();
        }

        /// <summary>
        /// When this client becomes host it takes over control of its side's stage objects.
        /// </summary>
        private void OnChangeHost(CoopChangeHostPacket packet)
        {
            Engine.Engine.Instance.IsHost = true;
            RefreshUnderMyControl();
        }

        /// <summary>
        /// Host only, and safe to call again because already-controlled entries are skipped.
        /// Normally the host takes its own gates and tanks, and relics by their original team, so a
        /// captured relic stays with the side that owned it first. An editor single run also takes
        /// both enemy sides and the players.
        /// </summary>
        private void RefreshUnderMyControl()
        {
            if (!Engine.Engine.Instance.IsHost)
            {
                return;
            }

            // 싱글플레이에서는 동맹원 AI 활성
            bool editorSingle = Util.IsEditor && !Engine.Engine.Instance.IsRegularStart;

            if (editorSingle)
            {
                for (int i = 0; i < m_playerInfos.Count; ++i)
                {
                     var playerInfo = m_playerInfos[i];

                    if (playerInfo.m_creature.IsUnderMyControl)
                    {
                        continue;
                    }

                    playerInfo.m_creature.IsUnderMyControl = true;
                    playerInfo.m_creature.InitAI(SystemAIType.PvpPlayer, Vector3.zero, 0);
                }
            }

            for (int i = 0; i < m_gates.Count; ++i)
            {
                if (m_gates[i] == null)
                {
                    continue;
                }

                if (!m_gates[i].IsMyTeam && !editorSingle)
                {
                    continue;
                }

                if (m_gates[i].IsUnderMyControl)
                {
                    continue;
                }

                m_gates[i].IsUnderMyControl = true;

                // Gate는 InitAI를 호출하면 안된다!
            }


            for (int i = 0; i < m_tankInfos.Count; ++i)
            {
                if (m_tankInfos[i] == null)
                {
                    continue;
                }

                if (!m_tankInfos[i].m_creature.IsMyTeam && !editorSingle)
                {
                    continue;
                }

                if (m_tankInfos[i].m_creature.IsUnderMyControl)
                {
                    continue;
                }

                // Tanks alone among the stage objects get AI when control is taken.
                m_tankInfos[i].m_creature.IsUnderMyControl = true;
                m_tankInfos[i].m_creature.InitAI();
            }

            for (int i = 0; i < m_relics.Count; ++i)
            {
                if (m_relics[i] == null)
                {
                    continue;
                }

                if (!m_relics[i].IsOrgMyTeam && !editorSingle)
                {
                    continue;
                }

                if (m_relics[i].IsUnderMyControl)
                {
                    continue;
                }

                m_relics[i].IsUnderMyControl = true;

                // Relic는 InitAI를 호출하면 안된다!
            }
        }

        void ProcessFreeForAllSerialKillNotify(MultiBattleFreeForAllSerialKillNotifyPacket packet)
        {
            m_combatUI.ShowMultiKill(packet.SerialKillCount);
        }

        void ProcessFreeForAllScoreNotify(MultiBattleGuildBattleScoreNotifyPacket packet)
        {
        }

        /// <summary>
        /// First frees any relic already holding this tank, disabling it and its minimap mark, so a
        /// tank sits on at most one relic. Entering a relic area parks the tank there and pauses it
        /// if the relic belongs to the other side; entering a gate area puts it in siege mode,
        /// which nothing in this class turns off.
        /// </summary>
        public void OnEnterTank(GuildWarFareAreaScript area,CreatureScript tank)
        {
            m_relics.ForEach(it =>
            {
                if (it.m_enterTank != null && it.m_enterTank.NetID == tank.NetID)
                {
                    it.m_enterTank = null;
                    it.OnDisableRelic();
                    m_miniMap.OnDisableRelic(it.NetID);
                }
            });

            switch (area.m_type)
            {
                case GuildWarFareAreaScript.EType.Relic:

                    // An area whose relic is not in m_relics ends the call without parking the
                    // tank.
                    var relic = m_relics.Find(it => it == area.m_relic);

                    if (relic == null)
                    {
                        return;
                    }

                    relic.m_enterTank = tank;

                    if (relic.IsMyTeam != relic.m_enterTank.IsMyTeam)
                    {
                        var targetScript = relic.m_enterTank.GetComponent<TankTargetScript>();

                        if (targetScript != null)
                        {
                            targetScript.Pause = true;
                            ShowEventMessage(UIStringDatas.StringData.RelicFallNotice, !relic.IsMyTeam);
                        }
                    }

                    break;

                case GuildWarFareAreaScript.EType.Gate:

                    tank.IsTankSiegeMode = true;

                    break;
            }
        }

        string GetMyTeamString(bool isMyTeam)
        {
            var messageId = (isMyTeam == true) ? UIStringDatas.StringData.MyTeam : UIStringDatas.StringData.EnemyTeam;
            return UIStringDatas.GetStringData(messageId);
        }

        /// <summary>
        /// The team word (my team or enemy team) is formatted into the message; isMyTeamMessage
        /// chooses which word is used.
        /// </summary>
        void ShowEventMessage(UIStringDatas.StringData messageType,bool isMyTeamMessage)
        {
            string team = GetMyTeamString(isMyTeamMessage);
            string message = UIStringDatas.GetStringData(messageType, team);
            Engine.Engine.Instance.CreateNotice(true, message);
        }
    }
}
