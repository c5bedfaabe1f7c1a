/*
 * Stands in for a real server connection by answering outgoing packets locally with made-up
 * replies. Send and SendAndReserveReceive choose a reply from the runtime type of the outgoing
 * packet. Send only appends replies to an internal first-in, first-out list. SendAndReserveReceive
 * hands its main reply back at once inside a reserve handle, and may also append follow-up packets
 * to that same list. StartMultiBattle builds mock team rosters from the engine's player info for
 * the current combat type, and PopSinglePacket drains the list one packet at a time, but only
 * while the shared PacketPopLocker is unlocked.
 */
using System.Collections.Generic;
using ServerLibrary;
using ServerLibrary.Packets;
using ServerLibrary.Packets.GuildBattle;
using ServerLibrary.Packets.GuildWarfare;
using ServerLibrary.Packets.Guild;
using Assets.Script.Engine;
using Assets.Script.Common;

/// <summary>
/// Implements INetwork so that code written against the interface can run without a server;
/// IsGenuine returning false is the way callers can tell this implementation apart.
/// </summary>
public class DummyNetwork : INetwork
{
    /// <summary>
    /// Reserve handle whose reply already exists when it is created, so the packet is available at
    /// once; Abort does nothing, so aborting cannot withdraw a reply that was already built.
    /// </summary>
    private class DummyReserveHandle : IReserveHandle
    {
        public DummyReserveHandle(IPacket packet)
        {
            this.Packet = packet;
        }

        /// <summary>
        /// Null when SendAndReserveReceive did not recognise the request type.
        /// </summary>
        public IPacket Packet
        {
            get;
            private set;
        }

        public void Abort()
        {
        }
    }

    /// <summary>
    /// Supplied by the constructor's caller; only its Locked flag is read, in PopSinglePacket, to
    /// hold back queued packets.
    /// </summary>
    private PacketPopLocker m_packetPopLocker;
    /// <summary>
    /// Inbound queue of made-up packets. Send, SendAndReserveReceive and StartMultiBattle append to
    /// its end, and PopSinglePacket takes from its front, so packets come out in the order they
    /// were produced.
    /// </summary>
    private readonly List<IPacket> m_receivedPackets = new List<IPacket>();

    public DummyNetwork(PacketPopLocker packetPopLocker)
    {
        m_packetPopLocker = packetPopLocker;
    }

    /// <summary>
    /// No connection is opened and ip and port are ignored; all replies come from Send and
    /// SendAndReserveReceive.
    /// </summary>
    public void Connect(string ip, ushort port)
    {
    }

    public void Close()
    {
    }

    /// <summary>
    /// The checks are separate ifs, not else-ifs, and none returns early, so every branch whose
    /// type matches appends its reply. Nothing leaves the process, and a packet of a type not
    /// tested here produces no reply at all.
    /// </summary>
    public void Send(IPacket packet, bool showLog = true)
    {
        if (packet is BattleEndRequestPacket)
        {
            var battleEndReq = packet as BattleEndRequestPacket;
            // Send and SendAndReserveReceive share this builder; on this path the confirm is
            // queued and reaches the caller only through PopSinglePacket.
            m_receivedPackets.Add(CreateBattleEndConfirmPacket(battleEndReq));
        }

        if (packet is TriggerRequestPacket)
        {
            var triggerReq = (TriggerRequestPacket)packet;

            // The invoke packet copies NetID, TriggerID and InteractionCount straight from the
            // request, so the trigger is reported as invoked exactly as requested.
            var triggerInvokePacket = new TriggerInvoketPacket()
            {
                NetID = triggerReq.NetID,
                TriggerID = triggerReq.TriggerID,
                InteractionCount = triggerReq.InteractionCount
            };

            m_receivedPackets.Add(triggerInvokePacket);
        }

        if (packet is CoopSyncPlayersPosPacket)
        {
            // The same packet object is queued back unchanged, so the position sync reappears on
            // the receive side.
            m_receivedPackets.Add(packet);
        }

        // 탐험모드 도전안하기 
        if (packet is DeadPacket)
        {
            // Dead packets are echoed back only when the combat type is Exploration; in every
            // other combat type they are dropped.
            switch (Assets.Script.Engine.Engine.Instance.CombatType)
            {
                case CombatType.Exploration:
                    m_receivedPackets.Add(packet);
                    break;
            }
        }

        if (packet is ExplorationContributionRequestPacket)
        {
            // TotalDamage is reported as zero whatever the request contains.
            var ack = new ExplorationContributionConfirmPacket();
            ack.TotalDamage = 0;
            m_receivedPackets.Add(ack);
        }

        if (packet is ZoneEnterRequestPacket)
        {
            var zoneReq = (ZoneEnterRequestPacket)packet;
            // Every zone entry succeeds, with this client as host and the requested ZoneID echoed
            // back.
            this.m_receivedPackets.Add(new ZoneEnterConfirmPacket()
            {
                Result = ZoneEnterConfirmPacket.ResultType.SUCCESS,
                Success = true,
                IsHost = true,
                ZoneID = zoneReq.ZoneID,
            });
        }

        if (packet is ZoneLeaveRequestPacket)
        {
            var zoneReq = (ZoneLeaveRequestPacket)packet;
            // Leaving a zone always succeeds and echoes the requested ZoneID.
            this.m_receivedPackets.Add(new ZoneLeaveConfirmPacket()
            {
                Success = true,
                ZoneID = zoneReq.ZoneID,
            });
        }

        if (packet is ExplorationMonsterSpawnRequestPacket)
        {
            var mobReq = (ExplorationMonsterSpawnRequestPacket)packet;
            // Spawn requests always succeed for the requested zone; only Result and ZoneID are set
            // on the confirm.
            this.m_receivedPackets.Add(new ExplorationMonsterSpawnConfirmPacket()
            {
                Result = ExplorationMonsterSpawnConfirmPacket.ResultType.SUCCESS,
                ZoneID = mobReq.ZoneID,
            });
        }

        // 멀티배틀, 멤버간 버프 정보 전달
        if (packet is MultiBattleAskBuffTakePacket)
        {
            var request = (MultiBattleAskBuffTakePacket)packet;

            // Two packets are queued in this order, so PopSinglePacket yields the buff request
            // before the show-buff notification. The buff targets the local player's NetID and
            // names the requester's BuffNetID as origin; the type ID, level, probability and other
            // fields are fixed values.
            m_receivedPackets.Add(new RequestBuffPacket
            {
                NetID = Assets.Script.Engine.Engine.Instance.Player.NetID,
                OriginNetID = request.BuffNetID,
                BuffTypeID = new BuffTypeID(16950),
                BuffLevel = 1,
                ProbabilityPerTT = 10000,
                CurrentGeneration = 0,
                SeedDamage = 0
            });

            // Echoes the requested BuffNetID with Shown set to false.
            m_receivedPackets.Add(new MultiBattleShowBuffNotifyPacket()
            {
                BuffNetID = request.BuffNetID,
                Shown = false,
            });
        }
    }

    /// <summary>
    /// Only IsStageCleared and WinExp come from the request. Gold is fixed at 100 in both gold
    /// positions, level, exp, map and clear level are Invalid, and every item array is empty, so
    /// each battle end reports the same fixed rewards.
    /// </summary>
    private static BattleEndConfirmPacket CreateBattleEndConfirmPacket(BattleEndRequestPacket battleEndReq)
    {


        return new BattleEndConfirmPacket(
            BattleEndConfirmPacket.ResultType.SUCCESS,
            battleEndReq.IsStageCleared,
            Level.Invalid,
            Exp.Invalid,
            new Gold(100L),
            battleEndReq.WinExp,
            new Gold(100L),
            new ItemTableID[0],
            new StackInventoryItem[0],
            0,
            0,
            new InventoryItem[0],
            new StackInventoryItem[0],
            new GachaResult(),
            MapID.Invalid,
            MapClearLevel.Invalid,
            // 몬스터 드랍 아이템
            -1,
            0,
            new StackInventoryItem(),
            new StackInventoryItem()
        );
    }

    /// <summary>
    /// Tests the request's runtime type in turn and returns at the first match, so each call builds
    /// exactly one reply. A request type not listed here yields a handle whose Packet is null, so
    /// callers must cope with a null reply.
    /// </summary>
    public IReserveHandle SendAndReserveReceive<TReceive>(IPacket packet)
    {
        if (packet is BattleEndRequestPacket)
        {
            var battleEndReq = packet as BattleEndRequestPacket;
            var battleEndCfn = CreateBattleEndConfirmPacket(battleEndReq);

            return new DummyReserveHandle(battleEndCfn);
        }

        if (packet is MatchMakePublicRequestPacket)
        {
            // The roster packet is queued before the confirm is returned, so it is already waiting
            // when the caller starts popping packets.
            StartMultiBattle();

            return new DummyReserveHandle(new MatchMakePublicConfirmPacket());
        }

        if (packet is RandomFriendRequestPacket)
        {
            // The friend list is an empty array rather than null.
            return new DummyReserveHandle(new RandomFriendConfirmPacket
            {
                RandomFriendInfos = new RandomFriendInfo[0]
            });
        }

        if (packet is PingPacket)
        {
            var ping = packet as PingPacket;
            // The caller's own ping object is turned into the reply by clearing Ask and then
            // handed back, so no new packet is created and the sender's instance is changed.
            ping.Ask = false;

            return new DummyReserveHandle(ping);
        }

        if (packet is MissionStatusUpdateRequestPacket)
        {
            var updateCfn = new MissionStatusUpdateConfirmPacket()
            {
                UpdatedMissions = new MissionSyncData[] { }
            };
            return new DummyReserveHandle(updateCfn);
        }

        if (packet is BattleStartRequestPacket)
        { 
            // Battle start succeeds and reports no boss, semi-boss or golden toad drops, using
            // empty arrays and an empty result rather than nulls.
            var startRequest = new BattleStartConfirmPacket { Result = BattleStartConfirmPacket.ResultType.SUCCESS, BossDropItemIDs = new GachaResult[0], GoldenToadDropInfo = new GachaResult(), SemiBossDropItemIDs = new GachaResult[0] };
            return new DummyReserveHandle(startRequest);
        }

        if (packet is LoadingCompleteRequestPacket)
        {
            var loadingReturn = new LoadingCompleteConfirmPacket { Success = true };
            return new DummyReserveHandle(loadingReturn);
        }

        if (packet is SelectCreatureRequestPacket)
        {
            var createPacket = (SelectCreatureRequestPacket)packet;
            // TicketInfos gets one slot per value of TicketType, but the slots are left at their
            // default value. Every other list is empty, and classID echoes the requested class.
            var userInfoCfn = new SelectCreatureConfirmPacket()
            {
                Success = true,
                classID = createPacket.ClassID,
                InventoryItems = new InventoryItem[] { },
                StackInventoryItems = new StackInventoryItem[] { },
                SkillGrownLockIDs = new SkillGrownLockID[] { },
                MapClearInfos = new MapClearInfo[] { },
                TicketInfos = new TicketInfo[((TicketType[])System.Enum.GetValues(typeof(TicketType))).Length],
                EarnedTitles = new int[] { },
            };

            return new DummyReserveHandle(userInfoCfn);
        }

        if (packet is ReadyToStartRequestPacket)
        {
            // The mode-specific start packet is queued while the confirm itself is returned, so
            // the caller holds the confirm first and sees the start packet on a later pop. Combat
            // types without a case here queue nothing.
            switch (Assets.Script.Engine.Engine.Instance.CombatType)
            {
                case CombatType.Coop:
                    m_receivedPackets.Add(new MultiBattleCoopStartPacket());
                    break;

                case CombatType.EliteRaid:
                    m_receivedPackets.Add(new MultiBattleEliteCoopStartPacket());
                    break;

                case CombatType.Defence:
                    m_receivedPackets.Add(new MultiBattleDefenceStartPacket());
                    break;

                case CombatType.GuildBattle:
                    m_receivedPackets.Add(new MultiGuildBattleStartPacket());
                    break;

                case CombatType.Exploration:
                    m_receivedPackets.Add(new MultiBattleExplorationModeStartPacket());
                    break;

                case CombatType.GuildWarFare:
                    m_receivedPackets.Add(new MultiGuildWarfareStartPacket());
                    break;

            }

            var rtsCfn = new ReadyToStartConfirmPacket();
            return new DummyReserveHandle(rtsCfn);
        }

        // 탐험모드 이동
        if (packet is ZoneEnterRequestPacket)
        {
            // Builds the same confirm as the zone branch in Send, but returns it directly instead
            // of queuing it.
            var zoneReq = (ZoneEnterRequestPacket)packet;
            return new DummyReserveHandle(new ZoneEnterConfirmPacket()
            {
                Result = ZoneEnterConfirmPacket.ResultType.SUCCESS,
                Success = true,
                IsHost = true,
                ZoneID = zoneReq.ZoneID,
            });
        }

        if (packet is ZoneLeaveRequestPacket)
        {
            var zoneReq = (ZoneLeaveRequestPacket)packet;
            return new DummyReserveHandle(new ZoneLeaveConfirmPacket()
            {
                Success = true,
                ZoneID = zoneReq.ZoneID,
            });
        }

        if (packet is ExplorationMonsterSpawnRequestPacket)
        {
            var mobReq = (ExplorationMonsterSpawnRequestPacket)packet;
            return new DummyReserveHandle(new ExplorationMonsterSpawnConfirmPacket()
            {
                Result = ExplorationMonsterSpawnConfirmPacket.ResultType.SUCCESS,
                ZoneID = mobReq.ZoneID,
            });
        }

        // 부활
        if(packet is BattleReviveRequestPacket)
        {
            var reviveCfn = new BattleReviveConfirmPacket();
            // Revive always succeeds and reports a remaining gem balance of 100, whatever the
            // player actually had.
            reviveCfn.RemainGem = new Gem(100);
            reviveCfn.Result = BattleReviveConfirmPacket.ResultType.Success;
            return new DummyReserveHandle(reviveCfn);
        }

        // 아이템 획득하기
        if(packet is ExplorationPickUpItemRequestPacket)
        {
            var explorationPickUpItemConfirmPacket = new ExplorationPickUpItemConfirmPacket();
            explorationPickUpItemConfirmPacket.Result = ExplorationPickUpItemConfirmPacket.ResultType.SUCCESS;
            return new DummyReserveHandle(explorationPickUpItemConfirmPacket);
        }

        // 상자 정보
        if(packet is TreasureBoxInfoRequestPacket)
        {
            TreasureBoxInfoConfirmPacket packetCfn = new TreasureBoxInfoConfirmPacket();
            // Both the info object and its item array are created, so the reply holds an empty box
            // list rather than nulls.
            packetCfn._TreasureBoxInfos = new TreasureBoxInfos();
            packetCfn._TreasureBoxInfos._TreasureBoxItems = new TreasureBoxItem[] { };
            return new DummyReserveHandle(packetCfn);
        }

        if(packet is SequentialShopProductPopupRequestPacket)
        {
            var cnfPacket = new SequentialShopProductPopupConfirmPacket();
            cnfPacket.SequentialShopProducts = new SequentialShopProduct[] { };
            return new DummyReserveHandle(cnfPacket);
        }

        if(packet is CoopEliteBattleMapIDRequestPacket)
        {
            // Succeeds with an empty map ID list.
            CoopEliteBattleMapIDConfirmPacket cnfPacket = new CoopEliteBattleMapIDConfirmPacket();
            cnfPacket.Result = CoopEliteBattleMapIDConfirmPacket.ResultType.SUCCESS;
            cnfPacket.MapIDs = new MapID[] { };
            return new DummyReserveHandle(cnfPacket);
        }

        // Fallback for request types not listed above; the handle's Packet is null.
        return new DummyReserveHandle(null);
    }

    /// <summary>
    /// Builds a roster packet for the engine's current CombatType and queues it; combat types
    /// without a case queue nothing. Each roster puts the engine's PlayerInfo itself in slot 0 and
    /// clones in the other slots. It then numbers NetIDs in slot order and gives every cloned slot
    /// UserID.Invalid.
    /// </summary>
    private void StartMultiBattle()
    {
        switch (Assets.Script.Engine.Engine.Instance.CombatType)
        {
            case CombatType.Defence:
                var defPacket = new MultiBattleDefenceModeMemberInfoPacket()
                {
                    IsHost = true,
                    spawnIndex = 0,
                    Members = new CreatureInfo[]
                {
                    Assets.Script.Engine.Engine.Instance.PlayerInfo,
                    Assets.Script.Engine.Engine.Instance.PlayerInfo.CloneInvalidNetID(),
                    Assets.Script.Engine.Engine.Instance.PlayerInfo.CloneInvalidNetID(),
                    Assets.Script.Engine.Engine.Instance.PlayerInfo.CloneInvalidNetID(),
                },
                    TicketCount = 1,
                    RemainSec = 1
                };
                // NetIDs 0 to 3 follow the array index, and only slot 0 keeps its original UserID.
                defPacket.Members[0].NetID = new NetID(0);
                defPacket.Members[0].CreatureName = "Player1";

                defPacket.Members[1].NetID = new NetID(1);
                defPacket.Members[1].UserID = UserID.Invalid;
                defPacket.Members[1].CreatureName = "Player2";

                defPacket.Members[2].NetID = new NetID(2);
                defPacket.Members[2].UserID = UserID.Invalid;
                defPacket.Members[2].CreatureName = "Player3";

                defPacket.Members[3].NetID = new NetID(3);
                defPacket.Members[3].UserID = UserID.Invalid;
                defPacket.Members[3].CreatureName = "Player4";

                m_receivedPackets.Add(defPacket);
                break;
            case CombatType.Coop:
                var arenaPacket = new MultiBattleCoopMemberInfoPacket
                {
                    IsHost = true,
                    Members = new CreatureInfo[]
                    {
                        Assets.Script.Engine.Engine.Instance.PlayerInfo,
                        Assets.Script.Engine.Engine.Instance.PlayerInfo.CloneInvalidNetID(),
                        Assets.Script.Engine.Engine.Instance.PlayerInfo.CloneInvalidNetID(),
                        Assets.Script.Engine.Engine.Instance.PlayerInfo.CloneInvalidNetID(),
                    },
                    TicketCount = 1,
                    RemainSec = 1,
                    spawnIndex = 0
                };
                // Same numbering as the Defence roster: each index equals its NetID, and the names
                // run from Player1 to Player4.
                arenaPacket.Members[0].NetID = new NetID(0);
                arenaPacket.Members[0].CreatureName = "Player1";

                arenaPacket.Members[1].NetID = new NetID(1);
                arenaPacket.Members[1].UserID = UserID.Invalid;
                arenaPacket.Members[1].CreatureName = "Player2";

                arenaPacket.Members[2].NetID = new NetID(2);
                arenaPacket.Members[2].UserID = UserID.Invalid;
                arenaPacket.Members[2].CreatureName = "Player3";

                arenaPacket.Members[3].NetID = new NetID(3);
                arenaPacket.Members[3].UserID = UserID.Invalid;
                arenaPacket.Members[3].CreatureName = "Player4";

                m_receivedPackets.Add(arenaPacket);
                break;
            case CombatType.EliteRaid:
                var elitePacket = new MultiBattleEliteCoopMemberInfoPacket
                {
                    IsHost = true,
                    Members = new CreatureInfo[]
                    {
                        Assets.Script.Engine.Engine.Instance.PlayerInfo,
                        Assets.Script.Engine.Engine.Instance.PlayerInfo.CloneInvalidNetID(),
                        Assets.Script.Engine.Engine.Instance.PlayerInfo.CloneInvalidNetID(),
                        Assets.Script.Engine.Engine.Instance.PlayerInfo.CloneInvalidNetID(),
                    },
                    TicketCount = 1,
                    RemainSec = 1,
                    spawnIndex = 0
                };
                // Same numbering again: NetIDs 0 to 3 by index, and cloned slots get
                // UserID.Invalid.
                elitePacket.Members[0].NetID = new NetID(0);
                elitePacket.Members[0].CreatureName = "Player1";

                elitePacket.Members[1].NetID = new NetID(1);
                elitePacket.Members[1].UserID = UserID.Invalid;
                elitePacket.Members[1].CreatureName = "Player2";

                elitePacket.Members[2].NetID = new NetID(2);
                elitePacket.Members[2].UserID = UserID.Invalid;
                elitePacket.Members[2].CreatureName = "Player3";

                elitePacket.Members[3].NetID = new NetID(3);
                elitePacket.Members[3].UserID = UserID.Invalid;
                elitePacket.Members[3].CreatureName = "Player4";
                m_receivedPackets.Add(elitePacket);
                break;
            case CombatType.GuildBattle:
                // Guild battle uses four per side. The own team has spawn indexes 0 to 3 and the
                // enemy team 4 to 7, and these match the NetIDs given below.
                var guildBattlePacket = new GuildBattleMemberInfoPacket()
                {
                    IsHost = true,
                    MyCreaturePos = 0,
                    MyCreatureInfos = new CreatureInfo[]
                    {
                        Assets.Script.Engine.Engine.Instance.PlayerInfo,
                        Assets.Script.Engine.Engine.Instance.PlayerInfo.CloneInvalidNetID(),
                        Assets.Script.Engine.Engine.Instance.PlayerInfo.CloneInvalidNetID(),
                        Assets.Script.Engine.Engine.Instance.PlayerInfo.CloneInvalidNetID(),
                    },
                    TargetCreatureInfos = new CreatureInfo[]
                    {
                        Assets.Script.Engine.Engine.Instance.PlayerInfo.CloneInvalidNetID(),
                        Assets.Script.Engine.Engine.Instance.PlayerInfo.CloneInvalidNetID(),
                        Assets.Script.Engine.Engine.Instance.PlayerInfo.CloneInvalidNetID(),
                        Assets.Script.Engine.Engine.Instance.PlayerInfo.CloneInvalidNetID(),
                    },
                    MyTeamSpawnIndexs = new int[] { 0, 1, 2, 3 },
                    TargetTeamSpawnIndexs = new int[] { 4, 5, 6, 7 },
                    MyTeamType = TeamType.Red,
                    TargetTeamType = TeamType.Blue,
                    TicketCount = 1,
                    Gold = Gold.Invalid,
                    Gem = new Gem(1000),
                };
                guildBattlePacket.MyCreatureInfos[0].NetID = new NetID(0);
                guildBattlePacket.MyCreatureInfos[0].CreatureName = "MyPlayer";

                // Slots 1 to 3 get a NetID equal to the index and names Player1 to Player3; for
                // example i = 2 gives NetID 2 and "Player2".
                for (int i = 1; i < 4; i++)
                {
                    guildBattlePacket.MyCreatureInfos[i].NetID = new NetID(0 + i);
                    guildBattlePacket.MyCreatureInfos[i].UserID = UserID.Invalid;
                    guildBattlePacket.MyCreatureInfos[i].CreatureName = string.Format("Player{0}", i);
                }

                // Enemy NetIDs continue after the own team at 4 + i. For example, i = 0 gives
                // NetID 4 named "Enemy1", and i = 3 gives NetID 7 named "Enemy4".
                for (int i = 0; i < 4; i++)
                {
                    guildBattlePacket.TargetCreatureInfos[i].NetID = new NetID(4 + i);
                    guildBattlePacket.TargetCreatureInfos[i].UserID = UserID.Invalid;
                    guildBattlePacket.TargetCreatureInfos[i].CreatureName = string.Format("Enemy{0}", i + 1);
                }
                m_receivedPackets.Add(guildBattlePacket);
                break;
            case CombatType.GuildWarFare:
                // Warfare uses five per side. Own slots 1 to 4 clone GetPlayerInfo(0) to
                // GetPlayerInfo(3), and the enemy slots clone GetPlayerInfo(4), (5), (0), (1) and
                // (2), so three enemies are built from the same infos as allies.
                var guildWarfarePacket = new GuildWarfareMemberInfoPacket()
                {
                    IsHost = true,
                    MyCreaturePos = 0,
                    MyCreatureInfos = new CreatureInfo[]
                    {
                        Assets.Script.Engine.Engine.Instance.PlayerInfo,
                        Assets.Script.Engine.Engine.Instance.GetPlayerInfo(0).CloneInvalidNetID(),
                        Assets.Script.Engine.Engine.Instance.GetPlayerInfo(1).CloneInvalidNetID(),
                        Assets.Script.Engine.Engine.Instance.GetPlayerInfo(2).CloneInvalidNetID(),
                        Assets.Script.Engine.Engine.Instance.GetPlayerInfo(3).CloneInvalidNetID(),
                    },
                    TargetCreatureInfos = new CreatureInfo[]
                    {
                        Assets.Script.Engine.Engine.Instance.GetPlayerInfo(4).CloneInvalidNetID(),
                        Assets.Script.Engine.Engine.Instance.GetPlayerInfo(5).CloneInvalidNetID(),
                        Assets.Script.Engine.Engine.Instance.GetPlayerInfo(0).CloneInvalidNetID(),
                        Assets.Script.Engine.Engine.Instance.GetPlayerInfo(1).CloneInvalidNetID(),
                        Assets.Script.Engine.Engine.Instance.GetPlayerInfo(2).CloneInvalidNetID(),
                    },
                    MyTeamSpawnIndexs = new int[] { 0, 1, 2, 3, 4 },
                    TargetTeamSpawnIndexs = new int[] { 5, 6, 7, 8, 9 },
                    MyTeamType = TeamType.Red,
                    TargetTeamType = TeamType.Blue,
                    TicketCount = 1,
                    Gold = Gold.Invalid,
                    Gem = new Gem(1000),
                };
                guildWarfarePacket.MyCreatureInfos[0].NetID = new NetID(0);
                guildWarfarePacket.MyCreatureInfos[0].CreatureName = "MyPlayer";

                // Own slots 1 to 4 get NetIDs 1 to 4 and names Player1 to Player4.
                for (int i = 1; i < 5; i++)
                {
                    guildWarfarePacket.MyCreatureInfos[i].NetID = new NetID(0 + i);
                    guildWarfarePacket.MyCreatureInfos[i].UserID = UserID.Invalid;
                    guildWarfarePacket.MyCreatureInfos[i].CreatureName = string.Format("Player{0}", i);
                }

                // Enemy NetIDs start at 5; i = 4 gives NetID 9 named "Enemy5", matching the last
                // target spawn index.
                for (int i = 0; i < 5; i++)
                {
                    guildWarfarePacket.TargetCreatureInfos[i].NetID = new NetID(5 + i);
                    guildWarfarePacket.TargetCreatureInfos[i].UserID = UserID.Invalid;
                    guildWarfarePacket.TargetCreatureInfos[i].CreatureName = string.Format("Enemy{0}", i + 1);
                }
                m_receivedPackets.Add(guildWarfarePacket);
                break;

        }
    }

    /// <summary>
    /// Returns null in two cases, locked or empty, so null does not prove the queue is empty. While
    /// the locker is locked nothing is removed, so packets wait until it is released.
    /// </summary>
    public IPacket PopSinglePacket()
    {
        if (m_packetPopLocker.Locked)
        {
            return null;
        }

        if (m_receivedPackets.Count == 0)
        {
            return null;
        }

        // Taking index 0 keeps first-in, first-out order; RemoveAt(0) shifts the remaining entries
        // down by one.
        IPacket ret = m_receivedPackets[0];
        m_receivedPackets.RemoveAt(0);
        return ret;
    }

    /// <summary>
    /// No system packets are ever produced, so this always returns null.
    /// </summary>
    public IPacket PopSystemPacket()
    {
        return null;
    }

    public bool Alive
    {
        // Always true, since there is no connection that could drop.
        get { return true; }
    }

    /// <summary>
    /// Send never holds outgoing data, so there is nothing to flush.
    /// </summary>
    public void FlushSend()
    {
    }

    public bool IsGenuine
    {
        get { return false; }
    }
}
