/*
 * Turns a packet ID and a reader over the message body into one decoded packet object. ReadPacket
 * is a single switch on ServerLibrary.PacketID. Each case passes the reader to the ReadStream
 * overload whose out parameter has one concrete packet type, and returns the filled value as
 * IPacket. Nothing is kept between calls; all state lives in the reader passed in. The returned
 * object does not carry the ID, so a caller that needs it keeps packetID. An ID without a case
 * throws instead of returning.
 */
using System;

using ServerLibrary.Packets;

using ServerLibrary.Packets.Guild;
using ServerLibrary.Packets.GuildBattle;
using ServerLibrary.Packets.GuildWarfare;
using ServerLibrary.Packets.InfinityTower;
using ServerLibrary.Packets.Item;
using ServerLibrary.Packets.KingdomStone;
using ServerLibrary.Packets.SharedStorage;
using ServerLibrary.Packets.LoginServer;
using ServerLibrary.Packets.Elemental;

namespace ServerLibrary.Packets;

internal static partial class PacketReader
{
    /// <summary>
    /// Decodes one message body whose kind is already known from packetID and returns it as
    /// ServerLibrary.IPacket. Every case follows the same three steps: declare a local of the
    /// concrete packet type, call ReadStream with it as an out argument, and return it. Which
    /// ReadStream overload runs is decided at compile time by the declared type of that local, not
    /// by the case label. The local's type therefore decides how many bytes are consumed and how
    /// they are interpreted. Putting the wrong type under a label compiles without error but
    /// misreads the data.
    /// </summary>
    public static ServerLibrary.IPacket ReadPacket(ServerLibrary.PacketID packetID, ServerLibrary.Packets.Reader reader)
    {
        // Every case ends in a return, so no case falls through. Case order has no effect on which
        // branch runs. Adding a label that is already present is a compile error. A PacketID value
        // with no case reaches the default branch and throws.
        switch (packetID)
        {
            // To add a packet kind, add a case here and a ReadStream overload for its type.
            // Without the case, the new ID falls into the default branch and throws.
            case ServerLibrary.PacketID.AbusingAlarmConfirm:
                // The local needs no initial value because an out argument is definitely assigned
                // once ReadStream returns, which is what lets the next line return it. No case
                // catches anything, so an exception from ReadStream leaves ReadPacket unchanged.
                AbusingAlarmConfirmPacket pAbusingAlarmConfirm;
                ReadStream(reader, out pAbusingAlarmConfirm);
                return pAbusingAlarmConfirm;
            // A variable declared in one case section is in scope for the whole switch block in
            // C#, so every local here shares one declaration space. That is why each local gets a
            // name unique to its case, p plus the label's stem. Reusing a name from any other
            // case, however far away, fails to compile.
            case ServerLibrary.PacketID.AbusingAlarmRequest:
                AbusingAlarmRequestPacket pAbusingAlarmRequest;
                ReadStream(reader, out pAbusingAlarmRequest);
                return pAbusingAlarmRequest;
            // A DividedPacket is read and returned like any other message. Nothing here joins its
            // pieces or reads further packets from its contents; any reassembly happens with the
            // returned object.
            case ServerLibrary.PacketID.DividedPacketID:
                DividedPacket pDivided;
                ReadStream(reader, out pDivided);
                return pDivided;
            // An out argument must have exactly the parameter's type, and no conversion is
            // applied. The local's type therefore has to match one ReadStream overload precisely,
            // and an overload taking a base type would not accept a local of a derived type.
            case ServerLibrary.PacketID.AccrueRewardUpdateConfirm:
                AccrueRewardUpdateConfirmPacket pAccrueRewardUpdateConfirm;
                ReadStream(reader, out pAccrueRewardUpdateConfirm);
                return pAccrueRewardUpdateConfirm;
            case ServerLibrary.PacketID.AccrueRewardReceiveConfirm:
                AccrueRewardReceiveConfirmPacket pAccrueRewardReceiveConfirm;
                ReadStream(reader, out pAccrueRewardReceiveConfirm);
                return pAccrueRewardReceiveConfirm;
            case ServerLibrary.PacketID.AccrueRewardReceiveRequest:
                AccrueRewardReceiveRequestPacket pAccrueRewardReceiveRequest;
                ReadStream(reader, out pAccrueRewardReceiveRequest);
                return pAccrueRewardReceiveRequest;
            case ServerLibrary.PacketID.AccrueRewardUpdateRequest:
                AccrueRewardUpdateRequestPacket pAccrueRewardUpdateRequest;
                ReadStream(reader, out pAccrueRewardUpdateRequest);
                return pAccrueRewardUpdateRequest;
            // ActiviconPacket here and MultiBattleActiviconPacket further down are separate types
            // under separate labels. Decoding one with the other's type would read the wrong
            // layout.
            case ServerLibrary.PacketID.Activicon:
                ActiviconPacket pActivicon;
                ReadStream(reader, out pActivicon);
                return pActivicon;
            // AddBuff, RemoveBuff and RequestBuff are three kinds with three types. The last two
            // sit much further down, among the R labels.
            case ServerLibrary.PacketID.AddBuff:
                AddBuffPacket pAddBuff;
                ReadStream(reader, out pAddBuff);
                return pAddBuff;
            case ServerLibrary.PacketID.Advance:
                AdvancePacket pAdvance;
                ReadStream(reader, out pAdvance);
                return pAdvance;
            // AggroDataSync is one of several sync kinds, alongside AttackSync, HpSync,
            // PositionSync and CoopSyncPlayersPos. Each is read by its own overload, so their
            // bodies need not share a layout.
            case ServerLibrary.PacketID.AggroDataSync:
                AggroDataSyncPacket pAggroDataSync;
                ReadStream(reader, out pAggroDataSync);
                return pAggroDataSync;
            // Both the request and the confirm of a pair are decoded here, so this one method
            // handles either kind of message. The concrete type of the returned object is what
            // tells a caller which one it got.
            case ServerLibrary.PacketID.AlarmSettingRequest:
                AlarmSettingRequestPacket pAlarmSettingRequest;
                ReadStream(reader, out pAlarmSettingRequest);
                return pAlarmSettingRequest;
            case ServerLibrary.PacketID.AlarmSettingConfirm:
                AlarmSettingConfirmPacket pAlarmSettingConfirm;
                ReadStream(reader, out pAlarmSettingConfirm);
                return pAlarmSettingConfirm;
            // The six AsyncBattle labels are their own family, separate from BattleStart and
            // BattleEnd below and from the coop, party and guild battle labels. Label, type and
            // local share the same stem in each of them.
            case ServerLibrary.PacketID.AsyncBattleConfirm:
                AsyncBattleConfirmPacket pAsyncBattleConfirm;
                ReadStream(reader, out pAsyncBattleConfirm);
                return pAsyncBattleConfirm;
            case ServerLibrary.PacketID.AsyncBattleEndConfirm:
                AsyncBattleEndConfirmPacket pAsyncBattleEndConfirm;
                ReadStream(reader, out pAsyncBattleEndConfirm);
                return pAsyncBattleEndConfirm;
            case ServerLibrary.PacketID.AsyncBattleEndRequest:
                AsyncBattleEndRequestPacket pAsyncBattleEndRequest;
                ReadStream(reader, out pAsyncBattleEndRequest);
                return pAsyncBattleEndRequest;
            case ServerLibrary.PacketID.AsyncBattleRequest:
                AsyncBattleRequestPacket pAsyncBattleRequest;
                ReadStream(reader, out pAsyncBattleRequest);
                return pAsyncBattleRequest;
            case ServerLibrary.PacketID.AsyncBattleStartConfirm:
                AsyncBattleStartConfirmPacket pAsyncBattleStartConfirm;
                ReadStream(reader, out pAsyncBattleStartConfirm);
                return pAsyncBattleStartConfirm;
            case ServerLibrary.PacketID.AsyncBattleStartRequest:
                AsyncBattleStartRequestPacket pAsyncBattleStartRequest;
                ReadStream(reader, out pAsyncBattleStartRequest);
                return pAsyncBattleStartRequest;
            // The attack kinds are AttackMiss, AttackStart, AttackSync and AttackerDealDamage. The
            // last one begins with Attacker, so a search for the prefix Attack also matches it.
            case ServerLibrary.PacketID.AttackMiss:
                AttackMissPacket pAttackMiss;
                ReadStream(reader, out pAttackMiss);
                return pAttackMiss;
            case ServerLibrary.PacketID.AttackStart:
                AttackStartPacket pAttackStart;
                ReadStream(reader, out pAttackStart);
                return pAttackStart;
            case ServerLibrary.PacketID.AttackSync:
                AttackSyncPacket pAttackSync;
                ReadStream(reader, out pAttackSync);
                return pAttackSync;
            case ServerLibrary.PacketID.AttackerDealDamage:
                AttackerDealDamagePacket pAttackerDealDamage;
                ReadStream(reader, out pAttackerDealDamage);
                return pAttackerDealDamage;
            // Cases are grouped by topic rather than sorted by name, so searching for a label
            // finds it more reliably than looking for its alphabetical place.
            case ServerLibrary.PacketID.EnterAuctionRequest:
                EnterAuctionRequestPacket pEnterAuctionRequest;
                ReadStream(reader, out pEnterAuctionRequest);
                return pEnterAuctionRequest;
            case ServerLibrary.PacketID.EnterAuctionConfirm:
                EnterAuctionConfirmPacket pEnterAuctionConfirm;
                ReadStream(reader, out pEnterAuctionConfirm);
                return pEnterAuctionConfirm;
            case ServerLibrary.PacketID.GemInfoNotify:
                GemInfoNotifyPacket pGemInfoNotify;
                ReadStream(reader, out pGemInfoNotify);
                return pGemInfoNotify;
            // InventoryInfoNotify sits with the auction cases, away from InventoryRequest,
            // InventoryConfirm and the InventoryExpansion pair further down. All of them are
            // separate labels with separate types.
            case ServerLibrary.PacketID.InventoryInfoNotify:
                InventoryInfoNotifyPacket pInventoryInfoNotify;
                ReadStream(reader, out pInventoryInfoNotify);
                return pInventoryInfoNotify;
            case ServerLibrary.PacketID.LeaveAuctionRequest:
                LeaveAuctionRequestPacket pLeaveAuctionRequest;
                ReadStream(reader, out pLeaveAuctionRequest);
                return pLeaveAuctionRequest;
            case ServerLibrary.PacketID.LeaveAuctionConfirm:
                LeaveAuctionConfirmPacket pLeaveAuctionConfirm;
                ReadStream(reader, out pLeaveAuctionConfirm);
                return pLeaveAuctionConfirm;
            // StackItemInfoNotify is separate from StackItemEquip and StackItemSell, which come
            // much later. Each has its own overload.
            case ServerLibrary.PacketID.StackItemInfoNotify:
                StackItemInfoNotifyPacket pStackItemInfoNotify;
                ReadStream(reader, out pStackItemInfoNotify);
                return pStackItemInfoNotify;
            // AuthorizeConfirm, AuthorizeVillageConfirm and ReconnectAuthorizeConfirm are three
            // labels with three types. The names share a stem, so a search for one lists the
            // others too.
            case ServerLibrary.PacketID.AuthorizeConfirm:
                AuthorizeConfirmPacket pAuthorizeConfirm;
                ReadStream(reader, out pAuthorizeConfirm);
                return pAuthorizeConfirm;
            case ServerLibrary.PacketID.AuthorizeRequest:
                AuthorizeRequestPacket pAuthorizeRequest;
                ReadStream(reader, out pAuthorizeRequest);
                return pAuthorizeRequest;
            // BattleEnd, BattleRevive and BattleStart here are distinct from AsyncBattle,
            // CoopBattle, PartyBattle and GuildBattle labels. A new battle kind needs its own
            // label, case and overload.
            case ServerLibrary.PacketID.BattleEndConfirm:
                BattleEndConfirmPacket pBattleEndConfirm;
                ReadStream(reader, out pBattleEndConfirm);
                return pBattleEndConfirm;
            case ServerLibrary.PacketID.BattleEndRequest:
                BattleEndRequestPacket pBattleEndRequest;
                ReadStream(reader, out pBattleEndRequest);
                return pBattleEndRequest;
            case ServerLibrary.PacketID.BattleReviveConfirm:
                BattleReviveConfirmPacket pBattleReviveConfirm;
                ReadStream(reader, out pBattleReviveConfirm);
                return pBattleReviveConfirm;
            case ServerLibrary.PacketID.BattleReviveRequest:
                BattleReviveRequestPacket pBattleReviveRequest;
                ReadStream(reader, out pBattleReviveRequest);
                return pBattleReviveRequest;
            case ServerLibrary.PacketID.BattleStartConfirm:
                BattleStartConfirmPacket pBattleStartConfirm;
                ReadStream(reader, out pBattleStartConfirm);
                return pBattleStartConfirm;
            case ServerLibrary.PacketID.BattleStartRequest:
                BattleStartRequestPacket pBattleStartRequest;
                ReadStream(reader, out pBattleStartRequest);
                return pBattleStartRequest;
            // Blocked and Blocking differ only in their endings, yet they are separate labels and
            // types, and each declares its own local.
            case ServerLibrary.PacketID.Blocked:
                BlockedPacket pBlocked;
                ReadStream(reader, out pBlocked);
                return pBlocked;
            case ServerLibrary.PacketID.Blocking:
                BlockingPacket pBlocking;
                ReadStream(reader, out pBlocking);
                return pBlocking;
            // This enum member's name ends in "Packet", unlike the other labels. The type declared
            // below is still the one that drives ReadStream.
            case ServerLibrary.PacketID.ChangeHpWithBuffPacket:
                ChangeHpWithBuffPacket pChangeHpWithBuff;
                ReadStream(reader, out pChangeHpWithBuff);
                return pChangeHpWithBuff;
            // NameChange is distinct from GuildNameChange further down. Each pair has its own
            // request and confirm types.
            case ServerLibrary.PacketID.NameChangeConfirm:
                NameChangeConfirmPacket pNameChangeConfirm;
                ReadStream(reader, out pNameChangeConfirm);
                return pNameChangeConfirm;
            case ServerLibrary.PacketID.NameChangeRequest:
                NameChangeRequestPacket pNameChangeRequest;
                ReadStream(reader, out pNameChangeRequest);
                return pNameChangeRequest;
            // Whisper has a request, a confirm and a notify label, three types read by three
            // overloads.
            case ServerLibrary.PacketID.WhisperRequest:
                WhisperRequestPacket pWhisperRequest;
                ReadStream(reader, out pWhisperRequest);
                return pWhisperRequest;
            case ServerLibrary.PacketID.WhisperConfirm:
                WhisperConfirmPacket pWhisperConfirm;
                ReadStream(reader, out pWhisperConfirm);
                return pWhisperConfirm;
            case ServerLibrary.PacketID.WhisperNotify:
                WhisperNotifyPacket pWhisperNotify;
                ReadStream(reader, out pWhisperNotify);
                return pWhisperNotify;
            // Many chat-like kinds exist: Chat, MultiBattleChat, VillageChat, VillageSendChat,
            // GuildChattingNotify, PartyChatNotify and PartyChatFromServerNotify. Only the ID
            // decides which type reads the body, so they are not interchangeable.
            case ServerLibrary.PacketID.Chat:
                ChatPacket pChat;
                ReadStream(reader, out pChat);
                return pChat;
            // A CipherPacket is returned as read. This method neither decrypts it nor decodes a
            // packet from inside it.
            case ServerLibrary.PacketID.CipherPacketID:
                CipherPacket pCipher;
                // Like every other case, this one returns whatever ReadStream produced. No case
                // passes a packet back into ReadPacket.
                ReadStream(reader, out pCipher);
                return pCipher;
            // A Notify label without a request partner is read exactly like any request or
            // confirm. The suffix makes no difference to this method.
            case ServerLibrary.PacketID.ClientUpdaterNotify:
                ClientUpdaterNotifyPacket pClientUpdaterNotify;
                ReadStream(reader, out pClientUpdaterNotify);
                return pClientUpdaterNotify;
            case ServerLibrary.PacketID.ConnectKeepRewardRequest:
                ConnectKeepRewardRequestPacket pConnectKeepRewardRequest;
                ReadStream(reader, out pConnectKeepRewardRequest);
                return pConnectKeepRewardRequest;
            case ServerLibrary.PacketID.ConnectKeepRewardConfirm:
                ConnectKeepRewardConfirmPacket pConnectKeepRewardConfirm;
                ReadStream(reader, out pConnectKeepRewardConfirm);
                return pConnectKeepRewardConfirm;
            // CoopBattleStart, CoopEliteBattleStart, MultiBattleCoopStart and
            // MultiBattleEliteCoopStart are four labels that each name a different type, so the
            // elite and multi-battle variants cannot share a case.
            case ServerLibrary.PacketID.CoopBattleStartConfirm:
                CoopBattleStartConfirmPacket pCoopBattleStartConfirm;
                ReadStream(reader, out pCoopBattleStartConfirm);
                return pCoopBattleStartConfirm;
            case ServerLibrary.PacketID.CoopBattleStartRequest:
                CoopBattleStartRequestPacket pCoopBattleStartRequest;
                ReadStream(reader, out pCoopBattleStartRequest);
                return pCoopBattleStartRequest;
            case ServerLibrary.PacketID.CoopChangeHost:
                CoopChangeHostPacket pCoopChangeHost;
                ReadStream(reader, out pCoopChangeHost);
                return pCoopChangeHost;
            case ServerLibrary.PacketID.CoopEliteBattleFriendScoreConfirm:
                CoopEliteBattleFriendScoreConfirmPacket pCoopEliteBattleFriendScoreConfirm;
                ReadStream(reader, out pCoopEliteBattleFriendScoreConfirm);
                return pCoopEliteBattleFriendScoreConfirm;
            case ServerLibrary.PacketID.CoopEliteBattleFriendScoreRequest:
                CoopEliteBattleFriendScoreRequestPacket pCoopEliteBattleFriendScoreRequest;
                ReadStream(reader, out pCoopEliteBattleFriendScoreRequest);
                return pCoopEliteBattleFriendScoreRequest;
            case ServerLibrary.PacketID.CoopEliteBattleInfoConfirm:
                CoopEliteBattleInfoConfirmPacket pCoopEliteBattleInfoConfirm;
                ReadStream(reader, out pCoopEliteBattleInfoConfirm);
                return pCoopEliteBattleInfoConfirm;
            case ServerLibrary.PacketID.CoopEliteBattleInfoRequest:
                CoopEliteBattleInfoRequestPacket pCoopEliteBattleInfoRequest;
                ReadStream(reader, out pCoopEliteBattleInfoRequest);
                return pCoopEliteBattleInfoRequest;
            case ServerLibrary.PacketID.CoopEliteBattleMapIDConfirm:
                CoopEliteBattleMapIDConfirmPacket pCoopEliteBattleMapIDConfirm;
                ReadStream(reader, out pCoopEliteBattleMapIDConfirm);
                return pCoopEliteBattleMapIDConfirm;
            case ServerLibrary.PacketID.CoopEliteBattleMapIDRequest:
                CoopEliteBattleMapIDRequestPacket pCoopEliteBattleMapIDRequest;
                ReadStream(reader, out pCoopEliteBattleMapIDRequest);
                return pCoopEliteBattleMapIDRequest;
            case ServerLibrary.PacketID.CoopEliteBattleStartConfirm:
                CoopEliteBattleStartConfirmPacket pCoopEliteBattleStartConfirm;
                ReadStream(reader, out pCoopEliteBattleStartConfirm);
                return pCoopEliteBattleStartConfirm;
            case ServerLibrary.PacketID.CoopEliteBattleStartRequest:
                CoopEliteBattleStartRequestPacket pCoopEliteBattleStartRequest;
                ReadStream(reader, out pCoopEliteBattleStartRequest);
                return pCoopEliteBattleStartRequest;
            // CoopLevelClear is one of several clear kinds, with DefenceModeClear and ZoneClear.
            // Each has its own type.
            case ServerLibrary.PacketID.CoopLevelClear:
                CoopLevelClearPacket pCoopLevelClear;
                ReadStream(reader, out pCoopLevelClear);
                return pCoopLevelClear;
            case ServerLibrary.PacketID.CoopSyncPlayersPos:
                CoopSyncPlayersPosPacket pCoopSyncPlayersPos;
                ReadStream(reader, out pCoopSyncPlayersPos);
                return pCoopSyncPlayersPos;
            // CoopTimeoutNotify and PvpLeagueBattleTimeout, further down, are separate timeout
            // kinds with separate overloads.
            case ServerLibrary.PacketID.CoopTimeoutNotify:
                CoopTimeoutNotifyPacket pCoopTimeoutNotify;
                ReadStream(reader, out pCoopTimeoutNotify);
                return pCoopTimeoutNotify;
            // Defence is spelled with a c in every label and type that uses it, including
            // DefenceBattleStart, MultiBattleDefence and RankingDefenceMode, so searches must use
            // that spelling.
            case ServerLibrary.PacketID.DefenceStartWave:
                DefenceStartWavePacket pDefenceStartWave;
                ReadStream(reader, out pDefenceStartWave);
                return pDefenceStartWave;
            case ServerLibrary.PacketID.DefenceWaveMonsterSpawn:
                DefenceWaveMonsterSpawnPacket pDefenceWaveMonsterSpawn;
                ReadStream(reader, out pDefenceWaveMonsterSpawn);
                return pDefenceWaveMonsterSpawn;
            // MultiBattleCoop and MultiBattleEliteCoop each have Start, MemberInfo and End labels.
            // The two sets do not share types.
            case ServerLibrary.PacketID.MultiBattleCoopEnd:
                MultiBattleCoopEndPacket pMultiBattleCoopEnd;
                ReadStream(reader, out pMultiBattleCoopEnd);
                return pMultiBattleCoopEnd;
            case ServerLibrary.PacketID.MultiBattleCoopMemberInfo:
                MultiBattleCoopMemberInfoPacket pMultiBattleCoopMemberInfo;
                ReadStream(reader, out pMultiBattleCoopMemberInfo);
                return pMultiBattleCoopMemberInfo;
            case ServerLibrary.PacketID.MultiBattleCoopStart:
                MultiBattleCoopStartPacket pMultiBattleCoopStart;
                ReadStream(reader, out pMultiBattleCoopStart);
                return pMultiBattleCoopStart;
            case ServerLibrary.PacketID.MultiBattleEliteCoopEnd:
                MultiBattleEliteCoopEndPacket pMultiBattleEliteCoopEnd;
                ReadStream(reader, out pMultiBattleEliteCoopEnd);
                return pMultiBattleEliteCoopEnd;
            case ServerLibrary.PacketID.MultiBattleEliteCoopMemberInfo:
                MultiBattleEliteCoopMemberInfoPacket pMultiBattleEliteCoopMemberInfo;
                ReadStream(reader, out pMultiBattleEliteCoopMemberInfo);
                return pMultiBattleEliteCoopMemberInfo;
            case ServerLibrary.PacketID.MultiBattleEliteCoopStart:
                MultiBattleEliteCoopStartPacket pMultiBattleEliteCoopStart;
                ReadStream(reader, out pMultiBattleEliteCoopStart);
                return pMultiBattleEliteCoopStart;
            // MultiBattleNoOpponent has no request or confirm partner and is read on its own.
            case ServerLibrary.PacketID.MultiBattleNoOpponent:
                MultiBattleNoOpponentPacket pMultiBattleNoOpponent;
                ReadStream(reader, out pMultiBattleNoOpponent);
                return pMultiBattleNoOpponent;
            case ServerLibrary.PacketID.CouponRegisterConfirm:
                CouponRegisterConfirmPacket pCouponRegisterConfirm;
                ReadStream(reader, out pCouponRegisterConfirm);
                return pCouponRegisterConfirm;
            case ServerLibrary.PacketID.CouponRegisterRequest:
                CouponRegisterRequestPacket pCouponRegisterRequest;
                ReadStream(reader, out pCouponRegisterRequest);
                return pCouponRegisterRequest;
            // CreateCreature, SelectCreature, UserCreatureInfo, TopRankerCreatureInfo and
            // ReturnToCreatureSelect are separate label families spread through the switch.
            case ServerLibrary.PacketID.CreateCreatureRequest:
                CreateCreatureRequestPacket pCreateCreatureRequest;
                ReadStream(reader, out pCreateCreatureRequest);
                return pCreateCreatureRequest;
            case ServerLibrary.PacketID.CreateCreatureConfirm:
                CreateCreatureConfirmPacket pCreateCreatureConfirm;
                ReadStream(reader, out pCreateCreatureConfirm);
                return pCreateCreatureConfirm;
            case ServerLibrary.PacketID.CreatureTransform:
                CreatureTransformPacket pCreatureTransform;
                ReadStream(reader, out pCreatureTransform);
                return pCreatureTransform;
            case ServerLibrary.PacketID.Dead:
                DeadPacket pDead;
                ReadStream(reader, out pDead);
                return pDead;
            case ServerLibrary.PacketID.DealResult:
                DealResultPacket pDealResult;
                ReadStream(reader, out pDealResult);
                return pDealResult;
            // DeepSleep and TankDeepSleep, much further down, are separate labels and types.
            case ServerLibrary.PacketID.DeepSleep:
                DeepSleepPacket pDeepSleep;
                ReadStream(reader, out pDeepSleep);
                return pDeepSleep;
            // Groggy kinds are spread through the switch: DefeatOnGroggy here, GroggyRaid and
            // GroggySkillFail below, and three NotifyGroggy labels later. Each is read by its own
            // overload.
            case ServerLibrary.PacketID.DefeatOnGroggy:
                DefeatOnGroggyPacket pDefeatOnGroggy;
                ReadStream(reader, out pDefeatOnGroggy);
                return pDefeatOnGroggy;
            case ServerLibrary.PacketID.DisassembleConfirm:
                DisassembleConfirmPacket pDisassembleConfirm;
                ReadStream(reader, out pDisassembleConfirm);
                return pDisassembleConfirm;
            case ServerLibrary.PacketID.DisassembleRequest:
                DisassembleRequestPacket pDisassembleRequest;
                ReadStream(reader, out pDisassembleRequest);
                return pDisassembleRequest;
            // Dispatch comes as Info, Start and End pairs. The Request and Confirm of each pair
            // have their own types.
            case ServerLibrary.PacketID.DispatchInfoRequest:
                DispatchInfoRequestPacket pDispatchInfoRequest;
                ReadStream(reader, out pDispatchInfoRequest);
                return pDispatchInfoRequest;
            case ServerLibrary.PacketID.DispatchInfoConfirm:
                DispatchInfoConfirmPacket pDispatchInfoConfirm;
                ReadStream(reader, out pDispatchInfoConfirm);
                return pDispatchInfoConfirm;
            case ServerLibrary.PacketID.DispatchStartRequest:
                DispatchStartRequestPacket pDispatchStartRequest;
                ReadStream(reader, out pDispatchStartRequest);
                return pDispatchStartRequest;
            case ServerLibrary.PacketID.DispatchStartConfirm:
                DispatchStartConfirmPacket pDispatchStartConfirm;
                ReadStream(reader, out pDispatchStartConfirm);
                return pDispatchStartConfirm;
            case ServerLibrary.PacketID.DispatchEndRequest:
                DispatchEndRequestPacket pDispatchEndRequest;
                ReadStream(reader, out pDispatchEndRequest);
                return pDispatchEndRequest;
            case ServerLibrary.PacketID.DispatchEndConfirm:
                DispatchEndConfirmPacket pDispatchEndConfirm;
                ReadStream(reader, out pDispatchEndConfirm);
                return pDispatchEndConfirm;
            // This label and the next begin with Request instead of ending with it, so a search
            // for labels ending in Request misses them. ElectricShock after them has no such
            // prefix.
            case ServerLibrary.PacketID.RequestElectricShock:
                RequestElectricShockPacket pRequestElectricShock;
                ReadStream(reader, out pRequestElectricShock);
                return pRequestElectricShock;
            case ServerLibrary.PacketID.RequestElectricShockEnd:
                RequestElectricShockEndPacket pRequestElectricShockEnd;
                ReadStream(reader, out pRequestElectricShockEnd);
                return pRequestElectricShockEnd;
            case ServerLibrary.PacketID.ElectricShock:
                ElectricShockPacket pElectricShock;
                ReadStream(reader, out pElectricShock);
                return pElectricShock;
            case ServerLibrary.PacketID.ElementalChangeRequest:
                ElementalChangeRequestPacket pElementalChangeRequest;
                ReadStream(reader, out pElementalChangeRequest);
                return pElementalChangeRequest;
            case ServerLibrary.PacketID.ElementalChangeConfirm:
                ElementalChangeConfirmPacket pElementalChangeConfirm;
                ReadStream(reader, out pElementalChangeConfirm);
                return pElementalChangeConfirm;
            // Levelup is written with a lowercase u here, as in ItemLevelup and
            // KingdomStoneLevelup, while RoyalRankUp uses a capital U. Matching these names needs
            // the exact casing.
            case ServerLibrary.PacketID.ElementalLevelupRequest:
                ElementalLevelupRequestPacket pElementalLevelupRequest;
                ReadStream(reader, out pElementalLevelupRequest);
                return pElementalLevelupRequest;
            case ServerLibrary.PacketID.ElementalLevelupConfirm:
                ElementalLevelupConfirmPacket pElementalLevelupConfirm;
                ReadStream(reader, out pElementalLevelupConfirm);
                return pElementalLevelupConfirm;
            case ServerLibrary.PacketID.EventNotify:
                EventNotifyPacket pEventNotify;
                ReadStream(reader, out pEventNotify);
                return pEventNotify;
            // The label is ZoneChangeHost, but the value is decoded as
            // ExplorationChangeHostPacket. The declared type is what counts for reading, so both
            // names must be kept in step when either is renamed.
            case ServerLibrary.PacketID.ZoneChangeHost:
                ExplorationChangeHostPacket pExplorationChangeHost;
                ReadStream(reader, out pExplorationChangeHost);
                return pExplorationChangeHost;
            // The Exploration family continues here, with several Request and Confirm pairs and
            // two Notify labels. Label, type and local share their stem in each of these cases.
            case ServerLibrary.PacketID.ExplorationConditionUpdateNotify:
                ExplorationConditionUpdateNotifyPacket pExplorationConditionUpdateNotify;
                ReadStream(reader, out pExplorationConditionUpdateNotify);
                return pExplorationConditionUpdateNotify;
            case ServerLibrary.PacketID.ExplorationContributionConfirm:
                ExplorationContributionConfirmPacket pExplorationContributionConfirm;
                ReadStream(reader, out pExplorationContributionConfirm);
                return pExplorationContributionConfirm;
            case ServerLibrary.PacketID.ExplorationContributionRequest:
                ExplorationContributionRequestPacket pExplorationContributionRequest;
                ReadStream(reader, out pExplorationContributionRequest);
                return pExplorationContributionRequest;
            case ServerLibrary.PacketID.ExplorationGachaNotify:
                ExplorationGachaNotifyPacket pExplorationGachaNotify;
                ReadStream(reader, out pExplorationGachaNotify);
                return pExplorationGachaNotify;
            case ServerLibrary.PacketID.ExplorationInfoConfirm:
                ExplorationInfoConfirmPacket pExplorationInfoConfirm;
                ReadStream(reader, out pExplorationInfoConfirm);
                return pExplorationInfoConfirm;
            case ServerLibrary.PacketID.ExplorationInfoRequest:
                ExplorationInfoRequestPacket pExplorationInfoRequest;
                ReadStream(reader, out pExplorationInfoRequest);
                return pExplorationInfoRequest;
            case ServerLibrary.PacketID.ExplorationMonsterSpawnConfirm:
                ExplorationMonsterSpawnConfirmPacket pExplorationMonsterSpawnConfirm;
                ReadStream(reader, out pExplorationMonsterSpawnConfirm);
                return pExplorationMonsterSpawnConfirm;
            case ServerLibrary.PacketID.ExplorationMonsterSpawnRequest:
                ExplorationMonsterSpawnRequestPacket pExplorationMonsterSpawnRequest;
                ReadStream(reader, out pExplorationMonsterSpawnRequest);
                return pExplorationMonsterSpawnRequest;
            case ServerLibrary.PacketID.ExplorationPickUpItemConfirm:
                ExplorationPickUpItemConfirmPacket pExplorationPickUpItemConfirm;
                ReadStream(reader, out pExplorationPickUpItemConfirm);
                return pExplorationPickUpItemConfirm;
            case ServerLibrary.PacketID.ExplorationPickUpItemRequest:
                ExplorationPickUpItemRequestPacket pExplorationPickUpItemRequest;
                ReadStream(reader, out pExplorationPickUpItemRequest);
                return pExplorationPickUpItemRequest;
            case ServerLibrary.PacketID.ExplorationStartConfirm:
                ExplorationStartConfirmPacket pExplorationStartConfirm;
                ReadStream(reader, out pExplorationStartConfirm);
                return pExplorationStartConfirm;
            case ServerLibrary.PacketID.ExplorationStartRequest:
                ExplorationStartRequestPacket pExplorationStartRequest;
                ReadStream(reader, out pExplorationStartRequest);
                return pExplorationStartRequest;
            // MultiBattleExplorationModeStart and MultiBattleExplorationModeEnd carry Mode in
            // their names, unlike MultiBattleCoopStart. The type names follow the labels exactly.
            case ServerLibrary.PacketID.MultiBattleExplorationMemberInfo:
                MultiBattleExplorationMemberInfoPacket pMultiBattleExplorationMemberInfo;
                ReadStream(reader, out pMultiBattleExplorationMemberInfo);
                return pMultiBattleExplorationMemberInfo;
            case ServerLibrary.PacketID.MultiBattleExplorationModeEnd:
                MultiBattleExplorationModeEndPacket pMultiBattleExplorationModeEnd;
                ReadStream(reader, out pMultiBattleExplorationModeEnd);
                return pMultiBattleExplorationModeEnd;
            case ServerLibrary.PacketID.MultiBattleExplorationModeStart:
                MultiBattleExplorationModeStartPacket pMultiBattleExplorationModeStart;
                ReadStream(reader, out pMultiBattleExplorationModeStart);
                return pMultiBattleExplorationModeStart;
            // ZoneEnter and ZoneLeave are read as Zone types that match their labels. Of the Zone
            // labels, only ZoneChangeHost above takes an Exploration type.
            case ServerLibrary.PacketID.ZoneEnterConfirm:
                ZoneEnterConfirmPacket pZoneEnterConfirm;
                ReadStream(reader, out pZoneEnterConfirm);
                return pZoneEnterConfirm;
            case ServerLibrary.PacketID.ZoneEnterRequest:
                ZoneEnterRequestPacket pZoneEnterRequest;
                ReadStream(reader, out pZoneEnterRequest);
                return pZoneEnterRequest;
            case ServerLibrary.PacketID.ZoneLeaveConfirm:
                ZoneLeaveConfirmPacket pZoneLeaveConfirm;
                ReadStream(reader, out pZoneLeaveConfirm);
                return pZoneLeaveConfirm;
            case ServerLibrary.PacketID.ZoneLeaveRequest:
                ZoneLeaveRequestPacket pZoneLeaveRequest;
                ReadStream(reader, out pZoneLeaveRequest);
                return pZoneLeaveRequest;
            // Extinct has three Request and Confirm pairs, StageCheck, Stage and TicketAdd.
            // StageCheck and Stage are separate kinds despite the shared stem.
            case ServerLibrary.PacketID.ExtinctStageCheckConfirm:
                ExtinctStageCheckConfirmPacket pExtinctStageCheckConfirm;
                ReadStream(reader, out pExtinctStageCheckConfirm);
                return pExtinctStageCheckConfirm;
            case ServerLibrary.PacketID.ExtinctStageCheckRequest:
                ExtinctStageCheckRequestPacket pExtinctStageCheckRequest;
                ReadStream(reader, out pExtinctStageCheckRequest);
                return pExtinctStageCheckRequest;
            case ServerLibrary.PacketID.ExtinctStageConfirm:
                ExtinctStageConfirmPacket pExtinctStageConfirm;
                ReadStream(reader, out pExtinctStageConfirm);
                return pExtinctStageConfirm;
            case ServerLibrary.PacketID.ExtinctStageRequest:
                ExtinctStageRequestPacket pExtinctStageRequest;
                ReadStream(reader, out pExtinctStageRequest);
                return pExtinctStageRequest;
            case ServerLibrary.PacketID.ExtinctTicketAddConfirm:
                ExtinctTicketAddConfirmPacket pExtinctTicketAddConfirm;
                ReadStream(reader, out pExtinctTicketAddConfirm);
                return pExtinctTicketAddConfirm;
            case ServerLibrary.PacketID.ExtinctTicketAddRequest:
                ExtinctTicketAddRequestPacket pExtinctTicketAddRequest;
                ReadStream(reader, out pExtinctTicketAddRequest);
                return pExtinctTicketAddRequest;
            case ServerLibrary.PacketID.Falling:
                FallingPacket pFalling;
                ReadStream(reader, out pFalling);
                return pFalling;
            case ServerLibrary.PacketID.FlyingDefeatResult:
                FlyingDefeatResultPacket pFlyingDefeatResult;
                ReadStream(reader, out pFlyingDefeatResult);
                return pFlyingDefeatResult;
            // ForceDisconnect is only read and returned here, and this method takes no action on
            // any connection.
            case ServerLibrary.PacketID.ForceDisconnect:
                ForceDisconnectPacket pForceDisconnect;
                ReadStream(reader, out pForceDisconnect);
                return pForceDisconnect;
            // Several modes have a FriendScore pair: CoopEliteBattle, FreeForAll, InfinityTower,
            // RankingDefenceMode and RankingLeague. Each pair has its own types, so the bodies are
            // read by different overloads.
            case ServerLibrary.PacketID.FreeForAllFriendScoreRequest:
                FreeForAllFriendScoreRequestPacket pFreeForAllFriendScoreRequest;
                ReadStream(reader, out pFreeForAllFriendScoreRequest);
                return pFreeForAllFriendScoreRequest;
            case ServerLibrary.PacketID.FreeForAllFriendScoreConfirm:
                FreeForAllFriendScoreConfirmPacket pFreeForAllFriendScoreConfirm;
                ReadStream(reader, out pFreeForAllFriendScoreConfirm);
                return pFreeForAllFriendScoreConfirm;
            case ServerLibrary.PacketID.FreeForAllInfoRequest:
                FreeForAllInfoRequestPacket pFreeForAllInfoRequest;
                ReadStream(reader, out pFreeForAllInfoRequest);
                return pFreeForAllInfoRequest;
            // The label is spelled FreeForallInfoConfirm, with a lowercase "a", while the type is
            // FreeForAllInfoConfirmPacket. Searching for one name will not find the other.
            case ServerLibrary.PacketID.FreeForallInfoConfirm:
                FreeForAllInfoConfirmPacket pFreeForAllInfoConfirm;
                ReadStream(reader, out pFreeForAllInfoConfirm);
                return pFreeForAllInfoConfirm;
            case ServerLibrary.PacketID.FreeForAllStartConfirm:
                FreeForAllStartConfirmPacket pFreeForAllStartConfirm;
                ReadStream(reader, out pFreeForAllStartConfirm);
                return pFreeForAllStartConfirm;
            case ServerLibrary.PacketID.FreeForAllStartRequest:
                FreeForAllStartRequestPacket pFreeForAllStartRequest;
                ReadStream(reader, out pFreeForAllStartRequest);
                return pFreeForAllStartRequest;
            // MultiBattleAskBuffTake and MultiBattleShowBuffNotify sit among the FreeForAll cases
            // but have no FreeForAll in their names.
            case ServerLibrary.PacketID.MultiBattleAskBuffTake:
                MultiBattleAskBuffTakePacket pMultiBattleAskBuffTake;
                ReadStream(reader, out pMultiBattleAskBuffTake);
                return pMultiBattleAskBuffTake;
            case ServerLibrary.PacketID.MultiBattleFreeForAllEnd:
                MultiBattleFreeForAllEndPacket pMultiBattleFreeForAllEnd;
                ReadStream(reader, out pMultiBattleFreeForAllEnd);
                return pMultiBattleFreeForAllEnd;
            case ServerLibrary.PacketID.MultiBattleFreeForAllMemberInfo:
                MultiBattleFreeForAllMemberInfoPacket pMultiBattleFreeForAllMemberInfo;
                ReadStream(reader, out pMultiBattleFreeForAllMemberInfo);
                return pMultiBattleFreeForAllMemberInfo;
            // The score and serial-kill notifies are two labels read by two overloads.
            case ServerLibrary.PacketID.MultiBattleFreeForAllScoreNotify:
                MultiBattleFreeForAllScoreNotifyPacket pMultiBattleFreeForAllScoreNotify;
                ReadStream(reader, out pMultiBattleFreeForAllScoreNotify);
                return pMultiBattleFreeForAllScoreNotify;
            case ServerLibrary.PacketID.MultiBattleFreeForAllSerialKillNotify:
                MultiBattleFreeForAllSerialKillNotifyPacket pMultiBattleFreeForAllSerialKillNotify;
                ReadStream(reader, out pMultiBattleFreeForAllSerialKillNotify);
                return pMultiBattleFreeForAllSerialKillNotify;
            case ServerLibrary.PacketID.MultiBattleFreeForAllStart:
                MultiBattleFreeForAllStartPacket pMultiBattleFreeForAllStart;
                ReadStream(reader, out pMultiBattleFreeForAllStart);
                return pMultiBattleFreeForAllStart;
            case ServerLibrary.PacketID.MultiBattleShowBuffNotify:
                MultiBattleShowBuffNotifyPacket pMultiBattleShowBuffNotify;
                ReadStream(reader, out pMultiBattleShowBuffNotify);
                return pMultiBattleShowBuffNotify;
            // The BattleFriendInvite labels are distinct from the FriendInvite labels below, so
            // BattleFriendInviteConfirm and FriendInviteConfirm name different types.
            case ServerLibrary.PacketID.BattleFriendInviteCancel:
                BattleFriendInviteCancelPacket pBattleFriendInviteCancel;
                ReadStream(reader, out pBattleFriendInviteCancel);
                return pBattleFriendInviteCancel;
            case ServerLibrary.PacketID.BattleFriendInviteConfirm:
                BattleFriendInviteConfirmPacket pBattleFriendInviteConfirm;
                ReadStream(reader, out pBattleFriendInviteConfirm);
                return pBattleFriendInviteConfirm;
            case ServerLibrary.PacketID.BattleFriendInviteNotify:
                BattleFriendInviteNotifyPacket pBattleFriendInviteNotify;
                ReadStream(reader, out pBattleFriendInviteNotify);
                return pBattleFriendInviteNotify;
            case ServerLibrary.PacketID.BattleFriendInviteRequest:
                BattleFriendInviteRequestPacket pBattleFriendInviteRequest;
                ReadStream(reader, out pBattleFriendInviteRequest);
                return pBattleFriendInviteRequest;
            // FriendAcceptNotify is separate from the RequestFriendAccept pair further down.
            case ServerLibrary.PacketID.FriendAcceptNotify:
                FriendAcceptNotifyPacket pFriendAcceptNotify;
                ReadStream(reader, out pFriendAcceptNotify);
                return pFriendAcceptNotify;
            case ServerLibrary.PacketID.FriendCancelInviteConfirm:
                FriendCancelInviteConfirmPacket pFriendCancelInviteConfirm;
                ReadStream(reader, out pFriendCancelInviteConfirm);
                return pFriendCancelInviteConfirm;
            case ServerLibrary.PacketID.FriendCancelInviteRequest:
                FriendCancelInviteRequestPacket pFriendCancelInviteRequest;
                ReadStream(reader, out pFriendCancelInviteRequest);
                return pFriendCancelInviteRequest;
            case ServerLibrary.PacketID.FriendDeleteConfirm:
                FriendDeleteConfirmPacket pFriendDeleteConfirm;
                ReadStream(reader, out pFriendDeleteConfirm);
                return pFriendDeleteConfirm;
            case ServerLibrary.PacketID.FriendDeleteRequest:
                FriendDeleteRequestPacket pFriendDeleteRequest;
                ReadStream(reader, out pFriendDeleteRequest);
                return pFriendDeleteRequest;
            // FriendDeletedNotify ends in Deleted and is a separate kind from the FriendDelete
            // pair above it.
            case ServerLibrary.PacketID.FriendDeletedNotify:
                FriendDeletedNotifyPacket pFriendDeletedNotify;
                ReadStream(reader, out pFriendDeletedNotify);
                return pFriendDeletedNotify;
            case ServerLibrary.PacketID.FriendInviteCanceledNotify:
                FriendInviteCanceledNotifyPacket pFriendInviteCanceledNotify;
                ReadStream(reader, out pFriendInviteCanceledNotify);
                return pFriendInviteCanceledNotify;
            case ServerLibrary.PacketID.FriendInviteConfirm:
                FriendInviteConfirmPacket pFriendInviteConfirm;
                ReadStream(reader, out pFriendInviteConfirm);
                return pFriendInviteConfirm;
            case ServerLibrary.PacketID.FriendInviteNotify:
                FriendInviteNotifyPacket pFriendInviteNotify;
                ReadStream(reader, out pFriendInviteNotify);
                return pFriendInviteNotify;
            case ServerLibrary.PacketID.FriendInviteRequest:
                FriendInviteRequestPacket pFriendInviteRequest;
                ReadStream(reader, out pFriendInviteRequest);
                return pFriendInviteRequest;
            case ServerLibrary.PacketID.FriendOnlineInfoConfirm:
                FriendOnlineInfoConfirmPacket pFriendOnlineInfoConfirm;
                ReadStream(reader, out pFriendOnlineInfoConfirm);
                return pFriendOnlineInfoConfirm;
            case ServerLibrary.PacketID.FriendOnlineInfoRequest:
                FriendOnlineInfoRequestPacket pFriendOnlineInfoRequest;
                ReadStream(reader, out pFriendOnlineInfoRequest);
                return pFriendOnlineInfoRequest;
            case ServerLibrary.PacketID.FriendSendTicketConfirm:
                FriendSendTicketConfirmPacket pFriendSendTicketConfirm;
                ReadStream(reader, out pFriendSendTicketConfirm);
                return pFriendSendTicketConfirm;
            case ServerLibrary.PacketID.FriendSendTicketRequest:
                FriendSendTicketRequestPacket pFriendSendTicketRequest;
                ReadStream(reader, out pFriendSendTicketRequest);
                return pFriendSendTicketRequest;
            // MoveFriendVillage is separate from VillageMove near the end of the switch.
            case ServerLibrary.PacketID.MoveFriendVillageRequest:
                MoveFriendVillageRequestPacket pMoveFriendVillageRequest;
                ReadStream(reader, out pMoveFriendVillageRequest);
                return pMoveFriendVillageRequest;
            case ServerLibrary.PacketID.MoveFriendVillageConfirm:
                MoveFriendVillageConfirmPacket pMoveFriendVillageConfirm;
                ReadStream(reader, out pMoveFriendVillageConfirm);
                return pMoveFriendVillageConfirm;
            case ServerLibrary.PacketID.RandomFriendConfirm:
                RandomFriendConfirmPacket pRandomFriendConfirm;
                ReadStream(reader, out pRandomFriendConfirm);
                return pRandomFriendConfirm;
            case ServerLibrary.PacketID.RandomFriendRequest:
                RandomFriendRequestPacket pRandomFriendRequest;
                ReadStream(reader, out pRandomFriendRequest);
                return pRandomFriendRequest;
            // These labels begin with Request and still end in Confirm or Request, as in
            // RequestFriendAcceptRequest. The type names repeat that exact word order.
            case ServerLibrary.PacketID.RequestFriendAcceptConfirm:
                RequestFriendAcceptConfirmPacket pRequestFriendAcceptConfirm;
                ReadStream(reader, out pRequestFriendAcceptConfirm);
                return pRequestFriendAcceptConfirm;
            case ServerLibrary.PacketID.RequestFriendAcceptRequest:
                RequestFriendAcceptRequestPacket pRequestFriendAcceptRequest;
                ReadStream(reader, out pRequestFriendAcceptRequest);
                return pRequestFriendAcceptRequest;
            case ServerLibrary.PacketID.RequestFriendCancelConfirm:
                RequestFriendCancelConfirmPacket pRequestFriendCancelConfirm;
                ReadStream(reader, out pRequestFriendCancelConfirm);
                return pRequestFriendCancelConfirm;
            case ServerLibrary.PacketID.RequestFriendCancelRequest:
                RequestFriendCancelRequestPacket pRequestFriendCancelRequest;
                ReadStream(reader, out pRequestFriendCancelRequest);
                return pRequestFriendCancelRequest;
            // SearchUserName is separate from GuildSearch. Both have a request and a confirm type.
            case ServerLibrary.PacketID.SearchUserNameConfirm:
                SearchUserNameConfirmPacket pSearchUserNameConfirm;
                ReadStream(reader, out pSearchUserNameConfirm);
                return pSearchUserNameConfirm;
            case ServerLibrary.PacketID.SearchUserNameRequest:
                SearchUserNameRequestPacket pSearchUserNameRequest;
                ReadStream(reader, out pSearchUserNameRequest);
                return pSearchUserNameRequest;
            case ServerLibrary.PacketID.UserCampMoveConfirm:
                UserCampMoveConfirmPacket pUserCampMoveConfirm;
                ReadStream(reader, out pUserCampMoveConfirm);
                return pUserCampMoveConfirm;
            case ServerLibrary.PacketID.UserCampMoveRequest:
                UserCampMoveRequestPacket pUserCampMoveRequest;
                ReadStream(reader, out pUserCampMoveRequest);
                return pUserCampMoveRequest;
            case ServerLibrary.PacketID.UserCreatureInfoConfirm:
                UserCreatureInfoConfirmPacket pUserCreatureInfoConfirm;
                ReadStream(reader, out pUserCreatureInfoConfirm);
                return pUserCreatureInfoConfirm;
            case ServerLibrary.PacketID.UserCreatureInfoRequest:
                UserCreatureInfoRequestPacket pUserCreatureInfoRequest;
                ReadStream(reader, out pUserCreatureInfoRequest);
                return pUserCreatureInfoRequest;
            // GiveBirth has no request or confirm partner.
            case ServerLibrary.PacketID.GiveBirth:
                GiveBirthPacket pGiveBirth;
                ReadStream(reader, out pGiveBirth);
                return pGiveBirth;
            case ServerLibrary.PacketID.GroggyRaid:
                GroggyRaidPacket pGroggyRaid;
                ReadStream(reader, out pGroggyRaid);
                return pGroggyRaid;
            case ServerLibrary.PacketID.GroggySkillFail:
                GroggySkillFailPacket pGroggySkillFail;
                ReadStream(reader, out pGroggySkillFail);
                return pGroggySkillFail;
            // GuardCounter and GuardStart are two kinds. GuardianReborn, which follows, is a
            // separate pair despite the shared prefix.
            case ServerLibrary.PacketID.GuardCounter:
                GuardCounterPacket pGuardCounter;
                ReadStream(reader, out pGuardCounter);
                return pGuardCounter;
            case ServerLibrary.PacketID.GuardStart:
                GuardStartPacket pGuardStart;
                ReadStream(reader, out pGuardStart);
                return pGuardStart;
            case ServerLibrary.PacketID.GuardianRebornRequest:
                GuardianRebornRequestPacket pGuardianRebornRequest;
                ReadStream(reader, out pGuardianRebornRequest);
                return pGuardianRebornRequest;
            case ServerLibrary.PacketID.GuardianRebornConfirm:
                GuardianRebornConfirmPacket pGuardianRebornConfirm;
                ReadStream(reader, out pGuardianRebornConfirm);
                return pGuardianRebornConfirm;
            // Rquest is spelled the same way in the label and in the type
            // AgitShopActiveRquestPacket, so the case matches, but a search for Request will not
            // find it.
            case ServerLibrary.PacketID.AgitShopActiveRquest:
                AgitShopActiveRquestPacket pAgitShopActiveRquest;
                ReadStream(reader, out pAgitShopActiveRquest);
                return pAgitShopActiveRquest;
            case ServerLibrary.PacketID.AgitShopActiveConfirm:
                AgitShopActiveConfirmPacket pAgitShopActiveConfirm;
                ReadStream(reader, out pAgitShopActiveConfirm);
                return pAgitShopActiveConfirm;
            // The Guild cases run through GuildShopOpenConfirm. Most of them are request and
            // confirm pairs. A few are single Notify labels, such as GuildAcceptNotify,
            // GuildChattingNotify, GuildForceLeaveNotify and GuildInfoUpdateNotify.
            case ServerLibrary.PacketID.GuildAcceptCancelRequest:
                GuildAcceptCancelRequestPacket pGuildAcceptCancelRequest;
                ReadStream(reader, out pGuildAcceptCancelRequest);
                return pGuildAcceptCancelRequest;
            case ServerLibrary.PacketID.GuildAcceptCancelConfirm:
                GuildAcceptCancelConfirmPacket pGuildAcceptCancelConfirm;
                ReadStream(reader, out pGuildAcceptCancelConfirm);
                return pGuildAcceptCancelConfirm;
            case ServerLibrary.PacketID.GuildAcceptNotify:
                GuildAcceptNotifyPacket pGuildAcceptNotify;
                ReadStream(reader, out pGuildAcceptNotify);
                return pGuildAcceptNotify;
            case ServerLibrary.PacketID.GuildAcceptRequest:
                GuildAcceptRequestPacket pGuildAcceptRequest;
                ReadStream(reader, out pGuildAcceptRequest);
                return pGuildAcceptRequest;
            case ServerLibrary.PacketID.GuildAcceptConfirm:
                GuildAcceptConfirmPacket pGuildAcceptConfirm;
                ReadStream(reader, out pGuildAcceptConfirm);
                return pGuildAcceptConfirm;
            case ServerLibrary.PacketID.GuildAttendRequest:
                GuildAttendRequestPacket pGuildAttendRequest;
                ReadStream(reader, out pGuildAttendRequest);
                return pGuildAttendRequest;
            case ServerLibrary.PacketID.GuildAttendConfirm:
                GuildAttendConfirmPacket pGuildAttendConfirm;
                ReadStream(reader, out pGuildAttendConfirm);
                return pGuildAttendConfirm;
            case ServerLibrary.PacketID.GuildAttendRewardRequest:
                GuildAttendRewardRequestPacket pGuildAttendRewardRequest;
                ReadStream(reader, out pGuildAttendRewardRequest);
                return pGuildAttendRewardRequest;
            case ServerLibrary.PacketID.GuildAttendRewardConfirm:
                GuildAttendRewardConfirmPacket pGuildAttendRewardConfirm;
                ReadStream(reader, out pGuildAttendRewardConfirm);
                return pGuildAttendRewardConfirm;
            case ServerLibrary.PacketID.GuildChattingNotify:
                GuildChattingNotifyPacket pGuildChattingNotify;
                ReadStream(reader, out pGuildChattingNotify);
                return pGuildChattingNotify;
            case ServerLibrary.PacketID.GuildContributionRewardRequest:
                GuildContributionRewardRequestPacket pGuildContributionRewardRequest;
                ReadStream(reader, out pGuildContributionRewardRequest);
                return pGuildContributionRewardRequest;
            case ServerLibrary.PacketID.GuildContributionRewardConfirm:
                GuildContributionRewardConfirmPacket pGuildContributionRewardConfirm;
                ReadStream(reader, out pGuildContributionRewardConfirm);
                return pGuildContributionRewardConfirm;
            case ServerLibrary.PacketID.GuildCreateRequest:
                GuildCreateRequestPacket pGuildCreateRequest;
                ReadStream(reader, out pGuildCreateRequest);
                return pGuildCreateRequest;
            case ServerLibrary.PacketID.GuildCreateConfirm:
                GuildCreateConfirmPacket pGuildCreateConfirm;
                ReadStream(reader, out pGuildCreateConfirm);
                return pGuildCreateConfirm;
            case ServerLibrary.PacketID.GuildEmblemChangeRequest:
                GuildEmblemChangeRequestPacket pGuildEmblemChangeRequest;
                ReadStream(reader, out pGuildEmblemChangeRequest);
                return pGuildEmblemChangeRequest;
            case ServerLibrary.PacketID.GuildEmblemChangeConfirm:
                GuildEmblemChangeConfirmPacket pGuildEmblemChangeConfirm;
                ReadStream(reader, out pGuildEmblemChangeConfirm);
                return pGuildEmblemChangeConfirm;
            case ServerLibrary.PacketID.GuildForceLeaveRequest:
                GuildForceLeaveRequestPacket pGuildForceLeaveRequest;
                ReadStream(reader, out pGuildForceLeaveRequest);
                return pGuildForceLeaveRequest;
            case ServerLibrary.PacketID.GuildForceLeaveConfirm:
                GuildForceLeaveConfirmPacket pGuildForceLeaveConfirm;
                ReadStream(reader, out pGuildForceLeaveConfirm);
                return pGuildForceLeaveConfirm;
            case ServerLibrary.PacketID.GuildForceLeaveNotify:
                GuildForceLeaveNotifyPacket pGuildForceLeaveNotify;
                ReadStream(reader, out pGuildForceLeaveNotify);
                return pGuildForceLeaveNotify;
            // The longest names in the switch are repeated in full in the type and the local.
            // Shortening any one of them means renaming all three.
            case ServerLibrary.PacketID.GuildGetOnlinePartyInviteMemberInfoRequest:
                GuildGetOnlinePartyInviteMemberInfoRequestPacket pGuildGetOnlinePartyInviteMemberInfoRequest;
                ReadStream(reader, out pGuildGetOnlinePartyInviteMemberInfoRequest);
                return pGuildGetOnlinePartyInviteMemberInfoRequest;
            case ServerLibrary.PacketID.GuildGetOnlinePartyInviteMemberInfoConfirm:
                GuildGetOnlinePartyInviteMemberInfoConfirmPacket pGuildGetOnlinePartyInviteMemberInfoConfirm;
                ReadStream(reader, out pGuildGetOnlinePartyInviteMemberInfoConfirm);
                return pGuildGetOnlinePartyInviteMemberInfoConfirm;
            case ServerLibrary.PacketID.GuildGradeChangeRequest:
                GuildGradeChangeRequestPacket pGuildGradeChangeRequest;
                ReadStream(reader, out pGuildGradeChangeRequest);
                return pGuildGradeChangeRequest;
            case ServerLibrary.PacketID.GuildGradeChangeConfirm:
                GuildGradeChangeConfirmPacket pGuildGradeChangeConfirm;
                ReadStream(reader, out pGuildGradeChangeConfirm);
                return pGuildGradeChangeConfirm;
            case ServerLibrary.PacketID.GuildInfoRequest:
                GuildInfoRequestPacket pGuildInfoRequest;
                ReadStream(reader, out pGuildInfoRequest);
                return pGuildInfoRequest;
            case ServerLibrary.PacketID.GuildInfoConfirm:
                GuildInfoConfirmPacket pGuildInfoConfirm;
                ReadStream(reader, out pGuildInfoConfirm);
                return pGuildInfoConfirm;
            case ServerLibrary.PacketID.GuildInfoUpdateNotify:
                GuildInfoUpdateNotifyPacket pGuildInfoUpdateNotify;
                ReadStream(reader, out pGuildInfoUpdateNotify);
                return pGuildInfoUpdateNotify;
            case ServerLibrary.PacketID.GuildInsertNoticeBoardRequest:
                GuildInsertNoticeBoardRequestPacket pGuildInsertNoticeBoardRequest;
                ReadStream(reader, out pGuildInsertNoticeBoardRequest);
                return pGuildInsertNoticeBoardRequest;
            case ServerLibrary.PacketID.GuildInsertNoticeBoardConfirm:
                GuildInsertNoticeBoardConfirmPacket pGuildInsertNoticeBoardConfirm;
                ReadStream(reader, out pGuildInsertNoticeBoardConfirm);
                return pGuildInsertNoticeBoardConfirm;
            case ServerLibrary.PacketID.GuildJoinCancelRequest:
                GuildJoinCancelRequestPacket pGuildJoinCancelRequest;
                ReadStream(reader, out pGuildJoinCancelRequest);
                return pGuildJoinCancelRequest;
            case ServerLibrary.PacketID.GuildJoinCancelConfirm:
                GuildJoinCancelConfirmPacket pGuildJoinCancelConfirm;
                ReadStream(reader, out pGuildJoinCancelConfirm);
                return pGuildJoinCancelConfirm;
            case ServerLibrary.PacketID.GuildJoinInfoRequest:
                GuildJoinInfoRequestPacket pGuildJoinInfoRequest;
                ReadStream(reader, out pGuildJoinInfoRequest);
                return pGuildJoinInfoRequest;
            case ServerLibrary.PacketID.GuildJoinInfoConfirm:
                GuildJoinInfoConfirmPacket pGuildJoinInfoConfirm;
                ReadStream(reader, out pGuildJoinInfoConfirm);
                return pGuildJoinInfoConfirm;
            case ServerLibrary.PacketID.GuildJoinRequest:
                GuildJoinRequestPacket pGuildJoinRequest;
                ReadStream(reader, out pGuildJoinRequest);
                return pGuildJoinRequest;
            case ServerLibrary.PacketID.GuildJoinConfirm:
                GuildJoinConfirmPacket pGuildJoinConfirm;
                ReadStream(reader, out pGuildJoinConfirm);
                return pGuildJoinConfirm;
            case ServerLibrary.PacketID.GuildLeaderChangeRequest:
                GuildLeaderChangeRequestPacket pGuildLeaderChangeRequest;
                ReadStream(reader, out pGuildLeaderChangeRequest);
                return pGuildLeaderChangeRequest;
            case ServerLibrary.PacketID.GuildLeaderChangeConfirm:
                GuildLeaderChangeConfirmPacket pGuildLeaderChangeConfirm;
                ReadStream(reader, out pGuildLeaderChangeConfirm);
                return pGuildLeaderChangeConfirm;
            case ServerLibrary.PacketID.GuildLeaveRequest:
                GuildLeaveRequestPacket pGuildLeaveRequest;
                ReadStream(reader, out pGuildLeaveRequest);
                return pGuildLeaveRequest;
            case ServerLibrary.PacketID.GuildLeaveConfirm:
                GuildLeaveConfirmPacket pGuildLeaveConfirm;
                ReadStream(reader, out pGuildLeaveConfirm);
                return pGuildLeaveConfirm;
            case ServerLibrary.PacketID.GuildNameChangeRequest:
                GuildNameChangeRequestPacket pGuildNameChangeRequest;
                ReadStream(reader, out pGuildNameChangeRequest);
                return pGuildNameChangeRequest;
            case ServerLibrary.PacketID.GuildNameChangeConfirm:
                GuildNameChangeConfirmPacket pGuildNameChangeConfirm;
                ReadStream(reader, out pGuildNameChangeConfirm);
                return pGuildNameChangeConfirm;
            case ServerLibrary.PacketID.GuildNoticeBoardRequest:
                GuildNoticeBoardRequestPacket pGuildNoticeBoardRequest;
                ReadStream(reader, out pGuildNoticeBoardRequest);
                return pGuildNoticeBoardRequest;
            case ServerLibrary.PacketID.GuildNoticeBoardConfirm:
                GuildNoticeBoardConfirmPacket pGuildNoticeBoardConfirm;
                ReadStream(reader, out pGuildNoticeBoardConfirm);
                return pGuildNoticeBoardConfirm;
            case ServerLibrary.PacketID.GuildNotifyChangeRequest:
                GuildNotifyChangeRequestPacket pGuildNotifyChangeRequest;
                ReadStream(reader, out pGuildNotifyChangeRequest);
                return pGuildNotifyChangeRequest;
            case ServerLibrary.PacketID.GuildNotifyChangeConfirm:
                GuildNotifyChangeConfirmPacket pGuildNotifyChangeConfirm;
                ReadStream(reader, out pGuildNotifyChangeConfirm);
                return pGuildNotifyChangeConfirm;
            // GuildNotifyUpdateGuildInfo puts Notify in the middle of its name, unlike
            // GuildInfoUpdateNotify above. They are two labels and two types.
            case ServerLibrary.PacketID.GuildNotifyUpdateGuildInfo:
                GuildNotifyUpdateGuildInfoPacket pGuildNotifyUpdateGuildInfo;
                ReadStream(reader, out pGuildNotifyUpdateGuildInfo);
                return pGuildNotifyUpdateGuildInfo;
            case ServerLibrary.PacketID.GuildProveMethodChangeRequest:
                GuildProveMethodChangeRequestPacket pGuildProveMethodChangeRequest;
                ReadStream(reader, out pGuildProveMethodChangeRequest);
                return pGuildProveMethodChangeRequest;
            case ServerLibrary.PacketID.GuildProveMethodChangeConfirm:
                GuildProveMethodChangeConfirmPacket pGuildProveMethodChangeConfirm;
                ReadStream(reader, out pGuildProveMethodChangeConfirm);
                return pGuildProveMethodChangeConfirm;
            case ServerLibrary.PacketID.GuildRandomRequest:
                GuildRandomRequestPacket pGuildRandomRequest;
                ReadStream(reader, out pGuildRandomRequest);
                return pGuildRandomRequest;
            case ServerLibrary.PacketID.GuildRandomConfirm:
                GuildRandomConfirmPacket pGuildRandomConfirm;
                ReadStream(reader, out pGuildRandomConfirm);
                return pGuildRandomConfirm;
            case ServerLibrary.PacketID.GuildSearchRequest:
                GuildSearchRequestPacket pGuildSearchRequest;
                ReadStream(reader, out pGuildSearchRequest);
                return pGuildSearchRequest;
            case ServerLibrary.PacketID.GuildSearchConfirm:
                GuildSearchConfirmPacket pGuildSearchConfirm;
                ReadStream(reader, out pGuildSearchConfirm);
                return pGuildSearchConfirm;
            case ServerLibrary.PacketID.GuildShopOpenNotify:
                GuildShopOpenNotifyPacket pGuildShopOpenNotify;
                ReadStream(reader, out pGuildShopOpenNotify);
                return pGuildShopOpenNotify;
            case ServerLibrary.PacketID.GuildShopOpenRequest:
                GuildShopOpenRequestPacket pGuildShopOpenRequest;
                ReadStream(reader, out pGuildShopOpenRequest);
                return pGuildShopOpenRequest;
            case ServerLibrary.PacketID.GuildShopOpenConfirm:
                GuildShopOpenConfirmPacket pGuildShopOpenConfirm;
                ReadStream(reader, out pGuildShopOpenConfirm);
                return pGuildShopOpenConfirm;
            // The six GuildBattleBuffZone labels have no request or confirm suffix, and each is
            // read by its own overload.
            case ServerLibrary.PacketID.GuildBattleBuffZoneEnter:
                GuildBattleBuffZoneEnterPacket pGuildBattleBuffZoneEnter;
                ReadStream(reader, out pGuildBattleBuffZoneEnter);
                return pGuildBattleBuffZoneEnter;
            case ServerLibrary.PacketID.GuildBattleBuffZoneLeave:
                GuildBattleBuffZoneLeavePacket pGuildBattleBuffZoneLeave;
                ReadStream(reader, out pGuildBattleBuffZoneLeave);
                return pGuildBattleBuffZoneLeave;
            case ServerLibrary.PacketID.GuildBattleBuffZoneActivate:
                GuildBattleBuffZoneActivatePacket pGuildBattleBuffZoneActivate;
                ReadStream(reader, out pGuildBattleBuffZoneActivate);
                return pGuildBattleBuffZoneActivate;
            case ServerLibrary.PacketID.GuildBattleBuffZoneStart:
                GuildBattleBuffZoneStartPacket pGuildBattleBuffZoneStart;
                ReadStream(reader, out pGuildBattleBuffZoneStart);
                return pGuildBattleBuffZoneStart;
            case ServerLibrary.PacketID.GuildBattleBuffZoneComplete:
                GuildBattleBuffZoneCompletePacket pGuildBattleBuffZoneComplete;
                ReadStream(reader, out pGuildBattleBuffZoneComplete);
                return pGuildBattleBuffZoneComplete;
            case ServerLibrary.PacketID.GuildBattleBuffZoneCancel:
                GuildBattleBuffZoneCancelPacket pGuildBattleBuffZoneCancel;
                ReadStream(reader, out pGuildBattleBuffZoneCancel);
                return pGuildBattleBuffZoneCancel;
            case ServerLibrary.PacketID.GuildBattleJoinNotify:
                GuildBattleJoinNotifyPacket pGuildBattleJoinNotify;
                ReadStream(reader, out pGuildBattleJoinNotify);
                return pGuildBattleJoinNotify;
            case ServerLibrary.PacketID.GuildBattleMemberInfo:
                GuildBattleMemberInfoPacket pGuildBattleMemberInfo;
                ReadStream(reader, out pGuildBattleMemberInfo);
                return pGuildBattleMemberInfo;
            case ServerLibrary.PacketID.GuildBattleSearchResultNotify:
                GuildBattleSearchResultNotifyPacket pGuildBattleSearchResultNotify;
                ReadStream(reader, out pGuildBattleSearchResultNotify);
                return pGuildBattleSearchResultNotify;
            case ServerLibrary.PacketID.GuildBattleStartRequest:
                GuildBattleStartRequestPacket pGuildBattleStartRequest;
                ReadStream(reader, out pGuildBattleStartRequest);
                return pGuildBattleStartRequest;
            case ServerLibrary.PacketID.GuildBattleStartConfirm:
                GuildBattleStartConfirmPacket pGuildBattleStartConfirm;
                ReadStream(reader, out pGuildBattleStartConfirm);
                return pGuildBattleStartConfirm;
            case ServerLibrary.PacketID.GuildBattleWeeklyRewardRequest:
                GuildBattleWeeklyRewardRequestPacket pGuildBattleWeeklyRewardRequest;
                ReadStream(reader, out pGuildBattleWeeklyRewardRequest);
                return pGuildBattleWeeklyRewardRequest;
            case ServerLibrary.PacketID.GuildBattleWeeklyRewardConfirm:
                GuildBattleWeeklyRewardConfirmPacket pGuildBattleWeeklyRewardConfirm;
                ReadStream(reader, out pGuildBattleWeeklyRewardConfirm);
                return pGuildBattleWeeklyRewardConfirm;
            case ServerLibrary.PacketID.GuildRankingInfoRequest:
                GuildRankingInfoRequestPacket pGuildRankingInfoRequest;
                ReadStream(reader, out pGuildRankingInfoRequest);
                return pGuildRankingInfoRequest;
            case ServerLibrary.PacketID.GuildRankingInfoConfirm:
                GuildRankingInfoConfirmPacket pGuildRankingInfoConfirm;
                ReadStream(reader, out pGuildRankingInfoConfirm);
                return pGuildRankingInfoConfirm;
            // MultiGuildBattleStart and MultiGuildBattleEnd begin with MultiGuild, while the score
            // label between them begins with MultiBattleGuild, so searches need both prefixes.
            case ServerLibrary.PacketID.MultiGuildBattleStart:
                MultiGuildBattleStartPacket pMultiGuildBattleStart;
                ReadStream(reader, out pMultiGuildBattleStart);
                return pMultiGuildBattleStart;
            case ServerLibrary.PacketID.MultiBattleGuildBattleScoreNotify:
                MultiBattleGuildBattleScoreNotifyPacket pMultiBattleGuildBattleScoreNotify;
                ReadStream(reader, out pMultiBattleGuildBattleScoreNotify);
                return pMultiBattleGuildBattleScoreNotify;
            case ServerLibrary.PacketID.MultiGuildBattleEnd:
                MultiGuildBattleEndPacket pMultiGuildBattleEnd;
                ReadStream(reader, out pMultiGuildBattleEnd);
                return pMultiGuildBattleEnd;
            // Regist is used instead of Register in the GuildWarfareRegist label and its type, as
            // in SkillMasteryRegist later.
            case ServerLibrary.PacketID.GuildWarfareBaseInfosRequest:
                GuildWarfareBaseInfosRequestPacket pGuildWarfareBaseInfosRequest;
                ReadStream(reader, out pGuildWarfareBaseInfosRequest);
                return pGuildWarfareBaseInfosRequest;
            case ServerLibrary.PacketID.GuildWarfareBaseInfosConfirm:
                GuildWarfareBaseInfosConfirmPacket pGuildWarfareBaseInfosConfirm;
                ReadStream(reader, out pGuildWarfareBaseInfosConfirm);
                return pGuildWarfareBaseInfosConfirm;
            case ServerLibrary.PacketID.GuildWarfareInfoRequest:
                GuildWarfareInfoRequestPacket pGuildWarfareInfoRequest;
                ReadStream(reader, out pGuildWarfareInfoRequest);
                return pGuildWarfareInfoRequest;
            case ServerLibrary.PacketID.GuildWarfareInfoConfirm:
                GuildWarfareInfoConfirmPacket pGuildWarfareInfoConfirm;
                ReadStream(reader, out pGuildWarfareInfoConfirm);
                return pGuildWarfareInfoConfirm;
            case ServerLibrary.PacketID.GuildWarfareJoinNotify:
                GuildWarfareJoinNotifyPacket pGuildWarfareJoinNotify;
                ReadStream(reader, out pGuildWarfareJoinNotify);
                return pGuildWarfareJoinNotify;
            case ServerLibrary.PacketID.GuildWarfareMemberInfo:
                GuildWarfareMemberInfoPacket pGuildWarfareMemberInfo;
                ReadStream(reader, out pGuildWarfareMemberInfo);
                return pGuildWarfareMemberInfo;
            case ServerLibrary.PacketID.GuildWarfareRegistRequest:
                GuildWarfareRegistRequestPacket pGuildWarfareRegistRequest;
                ReadStream(reader, out pGuildWarfareRegistRequest);
                return pGuildWarfareRegistRequest;
            case ServerLibrary.PacketID.GuildWarfareRegistConfirm:
                GuildWarfareRegistConfirmPacket pGuildWarfareRegistConfirm;
                ReadStream(reader, out pGuildWarfareRegistConfirm);
                return pGuildWarfareRegistConfirm;
            case ServerLibrary.PacketID.GuildWarfareStartRequest:
                GuildWarfareStartRequestPacket pGuildWarfareStartRequest;
                ReadStream(reader, out pGuildWarfareStartRequest);
                return pGuildWarfareStartRequest;
            case ServerLibrary.PacketID.GuildWarfareStartConfirm:
                GuildWarfareStartConfirmPacket pGuildWarfareStartConfirm;
                ReadStream(reader, out pGuildWarfareStartConfirm);
                return pGuildWarfareStartConfirm;
            case ServerLibrary.PacketID.MultiGuildWarfareStart:
                MultiGuildWarfareStartPacket pMultiGuildWarfareStart;
                ReadStream(reader, out pMultiGuildWarfareStart);
                return pMultiGuildWarfareStart;
            case ServerLibrary.PacketID.MultiGuildWarfareEnd:
                MultiGuildWarfareEndPacket pMultiGuildWarfareEnd;
                ReadStream(reader, out pMultiGuildWarfareEnd);
                return pMultiGuildWarfareEnd;
            // TerritoryReward and the Warfare labels after it do not start with Guild.
            // WarfareWeeklyReward is distinct from GuildBattleWeeklyReward above.
            case ServerLibrary.PacketID.TerritoryRewardRequest:
                TerritoryRewardRequestPacket pTerritoryRewardRequest;
                ReadStream(reader, out pTerritoryRewardRequest);
                return pTerritoryRewardRequest;
            case ServerLibrary.PacketID.TerritoryRewardConfirm:
                TerritoryRewardConfirmPacket pTerritoryRewardConfirm;
                ReadStream(reader, out pTerritoryRewardConfirm);
                return pTerritoryRewardConfirm;
            case ServerLibrary.PacketID.WarfareSkillDonationRequest:
                WarfareSkillDonationRequestPacket pWarfareSkillDonationRequest;
                ReadStream(reader, out pWarfareSkillDonationRequest);
                return pWarfareSkillDonationRequest;
            case ServerLibrary.PacketID.WarfareSkillDonationConfirm:
                WarfareSkillDonationConfirmPacket pWarfareSkillDonationConfirm;
                ReadStream(reader, out pWarfareSkillDonationConfirm);
                return pWarfareSkillDonationConfirm;
            case ServerLibrary.PacketID.WarfareSkillInfoNotify:
                WarfareSkillInfoNotifyPacket pWarfareSkillInfoNotify;
                ReadStream(reader, out pWarfareSkillInfoNotify);
                return pWarfareSkillInfoNotify;
            case ServerLibrary.PacketID.WarfareWeeklyRewardRequest:
                WarfareWeeklyRewardRequestPacket pWarfareWeeklyRewardRequest;
                ReadStream(reader, out pWarfareWeeklyRewardRequest);
                return pWarfareWeeklyRewardRequest;
            case ServerLibrary.PacketID.WarfareWeeklyRewardConfirm:
                WarfareWeeklyRewardConfirmPacket pWarfareWeeklyRewardConfirm;
                ReadStream(reader, out pWarfareWeeklyRewardConfirm);
                return pWarfareWeeklyRewardConfirm;
            // HalidomAskActivate and HallOfFameActivateHalidom are separate pairs despite sharing
            // words.
            case ServerLibrary.PacketID.HalidomAskActivateConfirm:
                HalidomAskActivateConfirmPacket pHalidomAskActivateConfirm;
                ReadStream(reader, out pHalidomAskActivateConfirm);
                return pHalidomAskActivateConfirm;
            case ServerLibrary.PacketID.HalidomAskActivateRequest:
                HalidomAskActivateRequestPacket pHalidomAskActivateRequest;
                ReadStream(reader, out pHalidomAskActivateRequest);
                return pHalidomAskActivateRequest;
            case ServerLibrary.PacketID.HallOfFameActivateHalidomConfirm:
                HallOfFameActivateHalidomConfirmPacket pHallOfFameActivateHalidomConfirm;
                ReadStream(reader, out pHallOfFameActivateHalidomConfirm);
                return pHallOfFameActivateHalidomConfirm;
            case ServerLibrary.PacketID.HallOfFameActivateHalidomRequest:
                HallOfFameActivateHalidomRequestPacket pHallOfFameActivateHalidomRequest;
                ReadStream(reader, out pHallOfFameActivateHalidomRequest);
                return pHallOfFameActivateHalidomRequest;
            case ServerLibrary.PacketID.HallOfFameCheerConfirm:
                HallOfFameCheerConfirmPacket pHallOfFameCheerConfirm;
                ReadStream(reader, out pHallOfFameCheerConfirm);
                return pHallOfFameCheerConfirm;
            case ServerLibrary.PacketID.HallOfFameCheerRequest:
                HallOfFameCheerRequestPacket pHallOfFameCheerRequest;
                ReadStream(reader, out pHallOfFameCheerRequest);
                return pHallOfFameCheerRequest;
            case ServerLibrary.PacketID.HallOfFameSpeechBubbleConfirm:
                HallOfFameSpeechBubbleConfirmPacket pHallOfFameSpeechBubbleConfirm;
                ReadStream(reader, out pHallOfFameSpeechBubbleConfirm);
                return pHallOfFameSpeechBubbleConfirm;
            case ServerLibrary.PacketID.HallOfFameSpeechBubbleRequest:
                HallOfFameSpeechBubbleRequestPacket pHallOfFameSpeechBubbleRequest;
                ReadStream(reader, out pHallOfFameSpeechBubbleRequest);
                return pHallOfFameSpeechBubbleRequest;
            case ServerLibrary.PacketID.HallOfFameTouchHalidomConfirm:
                HallOfFameTouchHalidomConfirmPacket pHallOfFameTouchHalidomConfirm;
                ReadStream(reader, out pHallOfFameTouchHalidomConfirm);
                return pHallOfFameTouchHalidomConfirm;
            case ServerLibrary.PacketID.HallOfFameTouchHalidomRequest:
                HallOfFameTouchHalidomRequestPacket pHallOfFameTouchHalidomRequest;
                ReadStream(reader, out pHallOfFameTouchHalidomRequest);
                return pHallOfFameTouchHalidomRequest;
            // LastWeekRank is separate from WeekReward and the WeekdayDungeon labels near the end.
            case ServerLibrary.PacketID.LastWeekRankConfirm:
                LastWeekRankConfirmPacket pLastWeekRankConfirm;
                ReadStream(reader, out pLastWeekRankConfirm);
                return pLastWeekRankConfirm;
            case ServerLibrary.PacketID.LastWeekRankRequest:
                LastWeekRankRequestPacket pLastWeekRankRequest;
                ReadStream(reader, out pLastWeekRankRequest);
                return pLastWeekRankRequest;
            case ServerLibrary.PacketID.HpSync:
                HpSyncPacket pHpSync;
                ReadStream(reader, out pHpSync);
                return pHpSync;
            // IAP is all capitals in both the labels and the types.
            case ServerLibrary.PacketID.IAPEndConfirm:
                IAPEndConfirmPacket pIAPEndConfirm;
                ReadStream(reader, out pIAPEndConfirm);
                return pIAPEndConfirm;
            case ServerLibrary.PacketID.IAPEndRequest:
                IAPEndRequestPacket pIAPEndRequest;
                ReadStream(reader, out pIAPEndRequest);
                return pIAPEndRequest;
            case ServerLibrary.PacketID.IAPStartConfirm:
                IAPStartConfirmPacket pIAPStartConfirm;
                ReadStream(reader, out pIAPStartConfirm);
                return pIAPStartConfirm;
            case ServerLibrary.PacketID.IAPStartRequest:
                IAPStartRequestPacket pIAPStartRequest;
                ReadStream(reader, out pIAPStartRequest);
                return pIAPStartRequest;
            // IamAlive uses the same casing in label and type. Ping and MultiBattlePing are other,
            // separate kinds.
            case ServerLibrary.PacketID.IamAlive:
                IamAlivePacket pIamAlive;
                ReadStream(reader, out pIamAlive);
                return pIamAlive;
            case ServerLibrary.PacketID.InTheAir:
                InTheAirPacket pInTheAir;
                ReadStream(reader, out pInTheAir);
                return pInTheAir;
            // The InfinityTower cases cover End, FriendScore, Info and Start pairs.
            case ServerLibrary.PacketID.InfinityTowerEndConfirm:
                InfinityTowerEndConfirmPacket pInfinityTowerEndConfirm;
                ReadStream(reader, out pInfinityTowerEndConfirm);
                return pInfinityTowerEndConfirm;
            case ServerLibrary.PacketID.InfinityTowerEndRequest:
                InfinityTowerEndRequestPacket pInfinityTowerEndRequest;
                ReadStream(reader, out pInfinityTowerEndRequest);
                return pInfinityTowerEndRequest;
            // The "_2_" variants are separate enum values with their own packet types. They are
            // decoded independently of InfinityTowerEndConfirm and InfinityTowerEndRequest above.
            case ServerLibrary.PacketID.InfinityTowerEnd_2_Confirm:
                InfinityTowerEnd_2_ConfirmPacket pInfinityTowerEnd_2_Confirm;
                ReadStream(reader, out pInfinityTowerEnd_2_Confirm);
                return pInfinityTowerEnd_2_Confirm;
            case ServerLibrary.PacketID.InfinityTowerEnd_2_Request:
                InfinityTowerEnd_2_RequestPacket pInfinityTowerEnd_2_Request;
                ReadStream(reader, out pInfinityTowerEnd_2_Request);
                return pInfinityTowerEnd_2_Request;
            case ServerLibrary.PacketID.InfinityTowerFriendScoreConfirm:
                InfinityTowerFriendScoreConfirmPacket pInfinityTowerFriendScoreConfirm;
                ReadStream(reader, out pInfinityTowerFriendScoreConfirm);
                return pInfinityTowerFriendScoreConfirm;
            case ServerLibrary.PacketID.InfinityTowerFriendScoreRequest:
                InfinityTowerFriendScoreRequestPacket pInfinityTowerFriendScoreRequest;
                ReadStream(reader, out pInfinityTowerFriendScoreRequest);
                return pInfinityTowerFriendScoreRequest;
            case ServerLibrary.PacketID.InfinityTowerInfoConfirm:
                InfinityTowerInfoConfirmPacket pInfinityTowerInfoConfirm;
                ReadStream(reader, out pInfinityTowerInfoConfirm);
                return pInfinityTowerInfoConfirm;
            case ServerLibrary.PacketID.InfinityTowerInfoRequest:
                InfinityTowerInfoRequestPacket pInfinityTowerInfoRequest;
                ReadStream(reader, out pInfinityTowerInfoRequest);
                return pInfinityTowerInfoRequest;
            case ServerLibrary.PacketID.InfinityTowerStartConfirm:
                InfinityTowerStartConfirmPacket pInfinityTowerStartConfirm;
                ReadStream(reader, out pInfinityTowerStartConfirm);
                return pInfinityTowerStartConfirm;
            case ServerLibrary.PacketID.InfinityTowerStartRequest:
                InfinityTowerStartRequestPacket pInfinityTowerStartRequest;
                ReadStream(reader, out pInfinityTowerStartRequest);
                return pInfinityTowerStartRequest;
            // TopRankerCreatureInfo sits with InfinityTower but is its own pair of types.
            case ServerLibrary.PacketID.TopRankerCreatureInfoConfirm:
                TopRankerCreatureInfoConfirmPacket pTopRankerCreatureInfoConfirm;
                ReadStream(reader, out pTopRankerCreatureInfoConfirm);
                return pTopRankerCreatureInfoConfirm;
            case ServerLibrary.PacketID.TopRankerCreatureInfoRequest:
                TopRankerCreatureInfoRequestPacket pTopRankerCreatureInfoRequest;
                ReadStream(reader, out pTopRankerCreatureInfoRequest);
                return pTopRankerCreatureInfoRequest;
            // InventoryExpansion and Inventory are two pairs. InventoryInfoNotify is handled far
            // above with the auction cases.
            case ServerLibrary.PacketID.InventoryExpansionRequest:
                InventoryExpansionRequestPacket pInventoryExpansionRequest;
                ReadStream(reader, out pInventoryExpansionRequest);
                return pInventoryExpansionRequest;
            case ServerLibrary.PacketID.InventoryExpansionConfirm:
                InventoryExpansionConfirmPacket pInventoryExpansionConfirm;
                ReadStream(reader, out pInventoryExpansionConfirm);
                return pInventoryExpansionConfirm;
            case ServerLibrary.PacketID.InventoryRequest:
                InventoryRequestPacket pInventoryRequest;
                ReadStream(reader, out pInventoryRequest);
                return pInventoryRequest;
            case ServerLibrary.PacketID.InventoryConfirm:
                InventoryConfirmPacket pInventoryConfirm;
                ReadStream(reader, out pInventoryConfirm);
                return pInventoryConfirm;
            case ServerLibrary.PacketID.InviteMemberOnlineInfoConfirm:
                InviteMemberOnlineInfoConfirmPacket pInviteMemberOnlineInfoConfirm;
                ReadStream(reader, out pInviteMemberOnlineInfoConfirm);
                return pInviteMemberOnlineInfoConfirm;
            case ServerLibrary.PacketID.InviteMemberOnlineInfoRequest:
                InviteMemberOnlineInfoRequestPacket pInviteMemberOnlineInfoRequest;
                ReadStream(reader, out pInviteMemberOnlineInfoRequest);
                return pInviteMemberOnlineInfoRequest;
            // AccessoriesSelect and EquipmentSlotGroupChange come before the Item labels and
            // follow the usual stem pattern.
            case ServerLibrary.PacketID.AccessoriesSelectRequest:
                AccessoriesSelectRequestPacket pAccessoriesSelectRequest;
                ReadStream(reader, out pAccessoriesSelectRequest);
                return pAccessoriesSelectRequest;
            case ServerLibrary.PacketID.AccessoriesSelectConfirm:
                AccessoriesSelectConfirmPacket pAccessoriesSelectConfirm;
                ReadStream(reader, out pAccessoriesSelectConfirm);
                return pAccessoriesSelectConfirm;
            case ServerLibrary.PacketID.EquipmentSlotGroupChangeConfirm:
                EquipmentSlotGroupChangeConfirmPacket pEquipmentSlotGroupChangeConfirm;
                ReadStream(reader, out pEquipmentSlotGroupChangeConfirm);
                return pEquipmentSlotGroupChangeConfirm;
            case ServerLibrary.PacketID.EquipmentSlotGroupChangeRequest:
                EquipmentSlotGroupChangeRequestPacket pEquipmentSlotGroupChangeRequest;
                ReadStream(reader, out pEquipmentSlotGroupChangeRequest);
                return pEquipmentSlotGroupChangeRequest;
            // The Item cases keep the exact casing of their labels, UnEquip with a capital E and
            // Levelup with a lowercase u, and the types match that casing.
            case ServerLibrary.PacketID.ItemComposeRequest:
                ItemComposeRequestPacket pItemComposeRequest;
                ReadStream(reader, out pItemComposeRequest);
                return pItemComposeRequest;
            case ServerLibrary.PacketID.ItemComposeConfirm:
                ItemComposeConfirmPacket pItemComposeConfirm;
                ReadStream(reader, out pItemComposeConfirm);
                return pItemComposeConfirm;
            case ServerLibrary.PacketID.ItemLevelupConfirm:
                ItemLevelupConfirmPacket pItemLevelupConfirm;
                ReadStream(reader, out pItemLevelupConfirm);
                return pItemLevelupConfirm;
            case ServerLibrary.PacketID.ItemLevelupRequest:
                ItemLevelupRequestPacket pItemLevelupRequest;
                ReadStream(reader, out pItemLevelupRequest);
                return pItemLevelupRequest;
            case ServerLibrary.PacketID.ItemLockConfirm:
                ItemLockConfirmPacket pItemLockConfirm;
                ReadStream(reader, out pItemLockConfirm);
                return pItemLockConfirm;
            case ServerLibrary.PacketID.ItemLockRequest:
                ItemLockRequestPacket pItemLockRequest;
                ReadStream(reader, out pItemLockRequest);
                return pItemLockRequest;
            case ServerLibrary.PacketID.ItemOptionChangeConfirm:
                ItemOptionChangeConfirmPacket pItemOptionChangeConfirm;
                ReadStream(reader, out pItemOptionChangeConfirm);
                return pItemOptionChangeConfirm;
            case ServerLibrary.PacketID.ItemOptionChangeRequest:
                ItemOptionChangeRequestPacket pItemOptionChangeRequest;
                ReadStream(reader, out pItemOptionChangeRequest);
                return pItemOptionChangeRequest;
            case ServerLibrary.PacketID.ItemProducedConfirm:
                ItemProducedConfirmPacket pItemProducedConfirm;
                ReadStream(reader, out pItemProducedConfirm);
                return pItemProducedConfirm;
            case ServerLibrary.PacketID.ItemProducedRequest:
                ItemProducedRequestPacket pItemProducedRequest;
                ReadStream(reader, out pItemProducedRequest);
                return pItemProducedRequest;
            case ServerLibrary.PacketID.ItemSelectedRequest:
                ItemSelectedRequestPacket pItemSelectedRequest;
                ReadStream(reader, out pItemSelectedRequest);
                return pItemSelectedRequest;
            case ServerLibrary.PacketID.ItemSelectedConfirm:
                ItemSelectedConfirmPacket pItemSelectedConfirm;
                ReadStream(reader, out pItemSelectedConfirm);
                return pItemSelectedConfirm;
            case ServerLibrary.PacketID.ItemSellConfirm:
                ItemSellConfirmPacket pItemSellConfirm;
                ReadStream(reader, out pItemSellConfirm);
                return pItemSellConfirm;
            case ServerLibrary.PacketID.ItemSellRequest:
                ItemSellRequestPacket pItemSellRequest;
                ReadStream(reader, out pItemSellRequest);
                return pItemSellRequest;
            case ServerLibrary.PacketID.ItemUnEquipConfirm:
                ItemUnEquipConfirmPacket pItemUnEquipConfirm;
                ReadStream(reader, out pItemUnEquipConfirm);
                return pItemUnEquipConfirm;
            // ItemUnEquipMany is a separate kind from ItemUnEquip. Its pair sits between
            // ItemUnEquipConfirm and ItemUnEquipRequest.
            case ServerLibrary.PacketID.ItemUnEquipManyConfirm:
                ItemUnEquipManyConfirmPacket pItemUnEquipManyConfirm;
                ReadStream(reader, out pItemUnEquipManyConfirm);
                return pItemUnEquipManyConfirm;
            case ServerLibrary.PacketID.ItemUnEquipManyRequest:
                ItemUnEquipManyRequestPacket pItemUnEquipManyRequest;
                ReadStream(reader, out pItemUnEquipManyRequest);
                return pItemUnEquipManyRequest;
            case ServerLibrary.PacketID.ItemUnEquipRequest:
                ItemUnEquipRequestPacket pItemUnEquipRequest;
                ReadStream(reader, out pItemUnEquipRequest);
                return pItemUnEquipRequest;
            case ServerLibrary.PacketID.ItemUpgradeConfirm:
                ItemUpgradeConfirmPacket pItemUpgradeConfirm;
                ReadStream(reader, out pItemUpgradeConfirm);
                return pItemUpgradeConfirm;
            case ServerLibrary.PacketID.ItemUpgradeRequest:
                ItemUpgradeRequestPacket pItemUpgradeRequest;
                ReadStream(reader, out pItemUpgradeRequest);
                return pItemUpgradeRequest;
            case ServerLibrary.PacketID.ItemValueChangeConfirm:
                ItemValueChangeConfirmPacket pItemValueChangeConfirm;
                ReadStream(reader, out pItemValueChangeConfirm);
                return pItemValueChangeConfirm;
            case ServerLibrary.PacketID.ItemValueChangeRequest:
                ItemValueChangeRequestPacket pItemValueChangeRequest;
                ReadStream(reader, out pItemValueChangeRequest);
                return pItemValueChangeRequest;
            // RuneChange and RuneUpgrade begin with Rune, while SelectedRune begins with Selected,
            // so a search by prefix misses it.
            case ServerLibrary.PacketID.RuneChangeConfirm:
                RuneChangeConfirmPacket pRuneChangeConfirm;
                ReadStream(reader, out pRuneChangeConfirm);
                return pRuneChangeConfirm;
            case ServerLibrary.PacketID.RuneChangeRequest:
                RuneChangeRequestPacket pRuneChangeRequest;
                ReadStream(reader, out pRuneChangeRequest);
                return pRuneChangeRequest;
            case ServerLibrary.PacketID.RuneUpgradeConfirm:
                RuneUpgradeConfirmPacket pRuneUpgradeConfirm;
                ReadStream(reader, out pRuneUpgradeConfirm);
                return pRuneUpgradeConfirm;
            case ServerLibrary.PacketID.RuneUpgradeRequest:
                RuneUpgradeRequestPacket pRuneUpgradeRequest;
                ReadStream(reader, out pRuneUpgradeRequest);
                return pRuneUpgradeRequest;
            // SelectedRune is separate from the ItemSelected pair above it.
            case ServerLibrary.PacketID.SelectedRuneRequest:
                SelectedRuneRequestPacket pSelectedRuneRequest;
                ReadStream(reader, out pSelectedRuneRequest);
                return pSelectedRuneRequest;
            case ServerLibrary.PacketID.SelectedRuneConfirm:
                SelectedRuneConfirmPacket pSelectedRuneConfirm;
                ReadStream(reader, out pSelectedRuneConfirm);
                return pSelectedRuneConfirm;
            // SocketItem labels are separate from the SealedBook socket and stone labels further
            // down.
            case ServerLibrary.PacketID.SocketItemAppendConfirm:
                SocketItemAppendConfirmPacket pSocketItemAppendConfirm;
                ReadStream(reader, out pSocketItemAppendConfirm);
                return pSocketItemAppendConfirm;
            case ServerLibrary.PacketID.SocketItemAppendRequest:
                SocketItemAppendRequestPacket pSocketItemAppendRequest;
                ReadStream(reader, out pSocketItemAppendRequest);
                return pSocketItemAppendRequest;
            case ServerLibrary.PacketID.SocketItemRemoveConfirm:
                SocketItemRemoveConfirmPacket pSocketItemRemoveConfirm;
                ReadStream(reader, out pSocketItemRemoveConfirm);
                return pSocketItemRemoveConfirm;
            case ServerLibrary.PacketID.SocketItemRemoveRequest:
                SocketItemRemoveRequestPacket pSocketItemRemoveRequest;
                ReadStream(reader, out pSocketItemRemoveRequest);
                return pSocketItemRemoveRequest;
            // StackItemEquip and StackItemSell are separate from ItemEquip and ItemSell, and each
            // is read by its own overload.
            case ServerLibrary.PacketID.StackItemEquipConfirm:
                StackItemEquipConfirmPacket pStackItemEquipConfirm;
                ReadStream(reader, out pStackItemEquipConfirm);
                return pStackItemEquipConfirm;
            case ServerLibrary.PacketID.StackItemEquipRequest:
                StackItemEquipRequestPacket pStackItemEquipRequest;
                ReadStream(reader, out pStackItemEquipRequest);
                return pStackItemEquipRequest;
            case ServerLibrary.PacketID.StackItemSellConfirm:
                StackItemSellConfirmPacket pStackItemSellConfirm;
                ReadStream(reader, out pStackItemSellConfirm);
                return pStackItemSellConfirm;
            case ServerLibrary.PacketID.StackItemSellRequest:
                StackItemSellRequestPacket pStackItemSellRequest;
                ReadStream(reader, out pStackItemSellRequest);
                return pStackItemSellRequest;
            case ServerLibrary.PacketID.TradeRequest:
                TradeRequestPacket pTradeRequest;
                ReadStream(reader, out pTradeRequest);
                return pTradeRequest;
            case ServerLibrary.PacketID.TradeConfirm:
                TradeConfirmPacket pTradeConfirm;
                ReadStream(reader, out pTradeConfirm);
                return pTradeConfirm;
            // UseBuffItem is a request and confirm pair, separate from the AddBuff, RemoveBuff and
            // RequestBuff kinds.
            case ServerLibrary.PacketID.UseBuffItemConfirm:
                UseBuffItemConfirmPacket pUseBuffItemConfirm;
                ReadStream(reader, out pUseBuffItemConfirm);
                return pUseBuffItemConfirm;
            case ServerLibrary.PacketID.UseBuffItemRequest:
                UseBuffItemRequestPacket pUseBuffItemRequest;
                ReadStream(reader, out pUseBuffItemRequest);
                return pUseBuffItemRequest;
            // UserLevelChangePotion is separate from UseHpPotion, UseMpPotion and UseSpecialPotion
            // near the end.
            case ServerLibrary.PacketID.UserLevelChangePotionRequest:
                UserLevelChangePotionRequestPacket pUserLevelChangePotionRequest;
                ReadStream(reader, out pUserLevelChangePotionRequest);
                return pUserLevelChangePotionRequest;
            case ServerLibrary.PacketID.UserLevelChangePotionConfirm:
                UserLevelChangePotionConfirmPacket pUserLevelChangePotionConfirm;
                ReadStream(reader, out pUserLevelChangePotionConfirm);
                return pUserLevelChangePotionConfirm;
            // ItemEquipRequest and ItemEquipConfirm sit apart from the other Item cases. A search
            // for ItemEquip also matches StackItemEquip.
            case ServerLibrary.PacketID.ItemEquipRequest:
                ItemEquipRequestPacket pItemEquipRequest;
                ReadStream(reader, out pItemEquipRequest);
                return pItemEquipRequest;
            case ServerLibrary.PacketID.ItemEquipConfirm:
                ItemEquipConfirmPacket pItemEquipConfirm;
                ReadStream(reader, out pItemEquipConfirm);
                return pItemEquipConfirm;
            // KingdomStone has Conversion, Info and Levelup pairs, each with its own types.
            case ServerLibrary.PacketID.KingdomStoneConversionConfirm:
                KingdomStoneConversionConfirmPacket pKingdomStoneConversionConfirm;
                ReadStream(reader, out pKingdomStoneConversionConfirm);
                return pKingdomStoneConversionConfirm;
            case ServerLibrary.PacketID.KingdomStoneConversionRequest:
                KingdomStoneConversionRequestPacket pKingdomStoneConversionRequest;
                ReadStream(reader, out pKingdomStoneConversionRequest);
                return pKingdomStoneConversionRequest;
            case ServerLibrary.PacketID.KingdomStoneInfoConfirm:
                KingdomStoneInfoConfirmPacket pKingdomStoneInfoConfirm;
                ReadStream(reader, out pKingdomStoneInfoConfirm);
                return pKingdomStoneInfoConfirm;
            case ServerLibrary.PacketID.KingdomStoneInfoRequest:
                KingdomStoneInfoRequestPacket pKingdomStoneInfoRequest;
                ReadStream(reader, out pKingdomStoneInfoRequest);
                return pKingdomStoneInfoRequest;
            case ServerLibrary.PacketID.KingdomStoneLevelupConfirm:
                KingdomStoneLevelupConfirmPacket pKingdomStoneLevelupConfirm;
                ReadStream(reader, out pKingdomStoneLevelupConfirm);
                return pKingdomStoneLevelupConfirm;
            case ServerLibrary.PacketID.KingdomStoneLevelupRequest:
                KingdomStoneLevelupRequestPacket pKingdomStoneLevelupRequest;
                ReadStream(reader, out pKingdomStoneLevelupRequest);
                return pKingdomStoneLevelupRequest;
            case ServerLibrary.PacketID.LoadingCompleteRequest:
                LoadingCompleteRequestPacket pLoadingCompleteRequest;
                ReadStream(reader, out pLoadingCompleteRequest);
                return pLoadingCompleteRequest;
            case ServerLibrary.PacketID.LoadingCompleteConfirm:
                LoadingCompleteConfirmPacket pLoadingCompleteConfirm;
                ReadStream(reader, out pLoadingCompleteConfirm);
                return pLoadingCompleteConfirm;
            // Login is separate from the AddLoginAccount and ReconnectAuthorize pairs further
            // down.
            case ServerLibrary.PacketID.LoginConfirm:
                LoginConfirmPacket pLoginConfirm;
                ReadStream(reader, out pLoginConfirm);
                return pLoginConfirm;
            case ServerLibrary.PacketID.LoginRequest:
                LoginRequestPacket pLoginRequest;
                ReadStream(reader, out pLoginRequest);
                return pLoginRequest;
            case ServerLibrary.PacketID.NewUserNameCheckConfirm:
                NewUserNameCheckConfirmPacket pNewUserNameCheckConfirm;
                ReadStream(reader, out pNewUserNameCheckConfirm);
                return pNewUserNameCheckConfirm;
            case ServerLibrary.PacketID.NewUserNameCheckRequest:
                NewUserNameCheckRequestPacket pNewUserNameCheckRequest;
                ReadStream(reader, out pNewUserNameCheckRequest);
                return pNewUserNameCheckRequest;
            // Logout is a single label with no request or confirm partner.
            case ServerLibrary.PacketID.Logout:
                LogoutPacket pLogout;
                ReadStream(reader, out pLogout);
                return pLogout;
            // The enum members use the spelling "Recive", but the packet types use "Receive". For
            // this label the type name also orders the words differently (ReceiveRequestAll), so
            // each label must be matched to its type by hand.
            case ServerLibrary.PacketID.MailItemReciveAllRequest:
                MailItemReceiveRequestAllPacket pMailItemReceiveAllRequest;
                ReadStream(reader, out pMailItemReceiveAllRequest);
                return pMailItemReceiveAllRequest;
            case ServerLibrary.PacketID.MailItemReciveAllConfirm:
                MailItemReceiveAllConfirmPacket pMailItemReceiveAllConfirm;
                ReadStream(reader, out pMailItemReceiveAllConfirm);
                return pMailItemReceiveAllConfirm;
            case ServerLibrary.PacketID.MailItemReciveConfirm:
                MailItemReceiveConfirmPacket pMailItemReceiveConfirm;
                ReadStream(reader, out pMailItemReceiveConfirm);
                return pMailItemReceiveConfirm;
            case ServerLibrary.PacketID.MailItemReciveRequest:
                MailItemReceiveRequestPacket pMailItemReceiveRequest;
                ReadStream(reader, out pMailItemReceiveRequest);
                return pMailItemReceiveRequest;
            // NewMail is separate from the MailItem labels above it.
            case ServerLibrary.PacketID.NewMailConfirm:
                NewMailConfirmPacket pNewMailConfirm;
                ReadStream(reader, out pNewMailConfirm);
                return pNewMailConfirm;
            case ServerLibrary.PacketID.NewMailRequest:
                NewMailRequestPacket pNewMailRequest;
                ReadStream(reader, out pNewMailRequest);
                return pNewMailRequest;
            // Marble has Info, Reward and Throw pairs.
            case ServerLibrary.PacketID.MarbleInfoRequest:
                MarbleInfoRequestPacket pMarbleInfoRequest;
                ReadStream(reader, out pMarbleInfoRequest);
                return pMarbleInfoRequest;
            case ServerLibrary.PacketID.MarbleInfoConfirm:
                MarbleInfoConfirmPacket pMarbleInfoConfirm;
                ReadStream(reader, out pMarbleInfoConfirm);
                return pMarbleInfoConfirm;
            case ServerLibrary.PacketID.MarbleRewardRequest:
                MarbleRewardRequestPacket pMarbleRewardRequest;
                ReadStream(reader, out pMarbleRewardRequest);
                return pMarbleRewardRequest;
            case ServerLibrary.PacketID.MarbleRewardConfirm:
                MarbleRewardConfirmPacket pMarbleRewardConfirm;
                ReadStream(reader, out pMarbleRewardConfirm);
                return pMarbleRewardConfirm;
            case ServerLibrary.PacketID.MarbleThrowRequest:
                MarbleThrowRequestPacket pMarbleThrowRequest;
                ReadStream(reader, out pMarbleThrowRequest);
                return pMarbleThrowRequest;
            case ServerLibrary.PacketID.MarbleThrowConfirm:
                MarbleThrowConfirmPacket pMarbleThrowConfirm;
                ReadStream(reader, out pMarbleThrowConfirm);
                return pMarbleThrowConfirm;
            case ServerLibrary.PacketID.MileageRewardRequest:
                MileageRewardRequestPacket pMileageRewardRequest;
                ReadStream(reader, out pMileageRewardRequest);
                return pMileageRewardRequest;
            case ServerLibrary.PacketID.MileageRewardConfirm:
                MileageRewardConfirmPacket pMileageRewardConfirm;
                ReadStream(reader, out pMileageRewardConfirm);
                return pMileageRewardConfirm;
            // Mission has one update label and two request and confirm pairs.
            case ServerLibrary.PacketID.MissionAvailableRewardUpdate:
                MissionAvailableRewardUpdatePacket pMissionAvailableRewardUpdate;
                ReadStream(reader, out pMissionAvailableRewardUpdate);
                return pMissionAvailableRewardUpdate;
            case ServerLibrary.PacketID.MissionRewardConfirm:
                MissionRewardConfirmPacket pMissionRewardConfirm;
                ReadStream(reader, out pMissionRewardConfirm);
                return pMissionRewardConfirm;
            case ServerLibrary.PacketID.MissionRewardRequest:
                MissionRewardRequestPacket pMissionRewardRequest;
                ReadStream(reader, out pMissionRewardRequest);
                return pMissionRewardRequest;
            case ServerLibrary.PacketID.MissionStatusUpdateConfirm:
                MissionStatusUpdateConfirmPacket pMissionStatusUpdateConfirm;
                ReadStream(reader, out pMissionStatusUpdateConfirm);
                return pMissionStatusUpdateConfirm;
            case ServerLibrary.PacketID.MissionStatusUpdateRequest:
                MissionStatusUpdateRequestPacket pMissionStatusUpdateRequest;
                ReadStream(reader, out pMissionStatusUpdateRequest);
                return pMissionStatusUpdateRequest;
            // Movement kinds such as MoveDirection, Turn, Stand and Retreat are spread through the
            // switch, each with its own type.
            case ServerLibrary.PacketID.MoveDirection:
                MoveDirectionPacket pMoveDirection;
                ReadStream(reader, out pMoveDirection);
                return pMoveDirection;
            // ActiveForground is used with the same spelling in both the enum member and the type
            // name. Renaming one side alone breaks the build.
            case ServerLibrary.PacketID.ActiveForground:
                ActiveForgroundPacket pActiveForground;
                ReadStream(reader, out pActiveForground);
                return pActiveForground;
            case ServerLibrary.PacketID.DefenceBattleStartConfirm:
                DefenceBattleStartConfirmPacket pDefenceBattleStartConfirm;
                ReadStream(reader, out pDefenceBattleStartConfirm);
                return pDefenceBattleStartConfirm;
            case ServerLibrary.PacketID.DefenceBattleStartRequest:
                DefenceBattleStartRequestPacket pDefenceBattleStartRequest;
                ReadStream(reader, out pDefenceBattleStartRequest);
                return pDefenceBattleStartRequest;
            case ServerLibrary.PacketID.DefenceModeClear:
                DefenceModeClearPacket pDefenceModeClear;
                ReadStream(reader, out pDefenceModeClear);
                return pDefenceModeClear;
            // MatchLobbyDestroyed and the MatchMakePublic labels follow the usual stem pattern.
            case ServerLibrary.PacketID.MatchLobbyDestroyed:
                MatchLobbyDestroyedPacket pMatchLobbyDestroyed;
                ReadStream(reader, out pMatchLobbyDestroyed);
                return pMatchLobbyDestroyed;
            case ServerLibrary.PacketID.MatchMakePublicRequest:
                MatchMakePublicRequestPacket pMatchMakePublicRequest;
                ReadStream(reader, out pMatchMakePublicRequest);
                return pMatchMakePublicRequest;
            case ServerLibrary.PacketID.MatchMakePublicConfirm:
                MatchMakePublicConfirmPacket pMatchMakePublicConfirm;
                ReadStream(reader, out pMatchMakePublicConfirm);
                return pMatchMakePublicConfirm;
            case ServerLibrary.PacketID.MatchMakePublicNotify:
                MatchMakePublicNotifyPacket pMatchMakePublicNotify;
                ReadStream(reader, out pMatchMakePublicNotify);
                return pMatchMakePublicNotify;
            // MultiBattleActivicon is distinct from Activicon near the top.
            case ServerLibrary.PacketID.MultiBattleActivicon:
                MultiBattleActiviconPacket pMultiBattleActivicon;
                ReadStream(reader, out pMultiBattleActivicon);
                return pMultiBattleActivicon;
            // The type name ends in "ConfirmtPacket", so it differs from the label name. The local
            // must keep that exact type for this case to compile against the right ReadStream
            // overload.
            case ServerLibrary.PacketID.MultiBattleCancelConfirm:
                MultiBattleCancelConfirmtPacket pMultiBattleCancelConfirm;
                ReadStream(reader, out pMultiBattleCancelConfirm);
                return pMultiBattleCancelConfirm;
            // The request of this pair keeps the usual RequestPacket ending, so the two type names
            // of the pair are not built alike.
            case ServerLibrary.PacketID.MultiBattleCancelRequest:
                MultiBattleCancelRequestPacket pMultiBattleCancelRequest;
                ReadStream(reader, out pMultiBattleCancelRequest);
                return pMultiBattleCancelRequest;
            case ServerLibrary.PacketID.MultiBattleChat:
                MultiBattleChatPacket pMultiBattleChat;
                ReadStream(reader, out pMultiBattleChat);
                return pMultiBattleChat;
            // MultiBattleDefenceModeMemberInfo has Mode in its name while MultiBattleDefenceStart
            // and MultiBattleDefenceEnd do not. The types follow the labels.
            case ServerLibrary.PacketID.MultiBattleDefenceEnd:
                MultiBattleDefenceEndPacket pMultiBattleDefenceEnd;
                ReadStream(reader, out pMultiBattleDefenceEnd);
                return pMultiBattleDefenceEnd;
            case ServerLibrary.PacketID.MultiBattleDefenceModeMemberInfo:
                MultiBattleDefenceModeMemberInfoPacket pMultiBattleDefenceModeMemberInfo;
                ReadStream(reader, out pMultiBattleDefenceModeMemberInfo);
                return pMultiBattleDefenceModeMemberInfo;
            case ServerLibrary.PacketID.MultiBattleDefenceStart:
                MultiBattleDefenceStartPacket pMultiBattleDefenceStart;
                ReadStream(reader, out pMultiBattleDefenceStart);
                return pMultiBattleDefenceStart;
            // GiveUp, MemberJoin and MemberLeave are separate kinds, each with its own overload.
            case ServerLibrary.PacketID.MultiBattleGiveUp:
                MultiBattleGiveUpPacket pMultiBattleGiveUp;
                ReadStream(reader, out pMultiBattleGiveUp);
                return pMultiBattleGiveUp;
            case ServerLibrary.PacketID.MultiBattleMemberJoin:
                MultiBattleMemberJoinPacket pMultiBattleMemberJoin;
                ReadStream(reader, out pMultiBattleMemberJoin);
                return pMultiBattleMemberJoin;
            case ServerLibrary.PacketID.MultiBattleMemberLeave:
                MultiBattleMemberLeavePacket pMultiBattleMemberLeave;
                ReadStream(reader, out pMultiBattleMemberLeave);
                return pMultiBattleMemberLeave;
            // MultiBattlePing is distinct from Ping and is read by a different overload.
            case ServerLibrary.PacketID.MultiBattlePing:
                MultiBattlePingPacket pMultiBattlePing;
                ReadStream(reader, out pMultiBattlePing);
                return pMultiBattlePing;
            // MultiBattlePvpLeagueEnd sits here, apart from MultiBattlePvpLeagueMemberInfo and
            // MultiBattlePvpLeagueStart further down.
            case ServerLibrary.PacketID.MultiBattlePvpLeagueEnd:
                MultiBattlePvpLeagueEndPacket pMultiBattlePvpLeagueEnd;
                ReadStream(reader, out pMultiBattlePvpLeagueEnd);
                return pMultiBattlePvpLeagueEnd;
            case ServerLibrary.PacketID.PvpLeagueBattleTimeout:
                PvpLeagueBattleTimeoutPacket pPvpLeagueBattleTimeout;
                ReadStream(reader, out pPvpLeagueBattleTimeout);
                return pPvpLeagueBattleTimeout;
            // RankingDefenceMode has FriendScore and Info pairs.
            case ServerLibrary.PacketID.RankingDefenceModeFriendScoreConfirm:
                RankingDefenceModeFriendScoreConfirmPacket pRankingDefenceModeFriendScoreConfirm;
                ReadStream(reader, out pRankingDefenceModeFriendScoreConfirm);
                return pRankingDefenceModeFriendScoreConfirm;
            case ServerLibrary.PacketID.RankingDefenceModeFriendScoreRequest:
                RankingDefenceModeFriendScoreRequestPacket pRankingDefenceModeFriendScoreRequest;
                ReadStream(reader, out pRankingDefenceModeFriendScoreRequest);
                return pRankingDefenceModeFriendScoreRequest;
            case ServerLibrary.PacketID.RankingDefenceModeInfoConfirm:
                RankingDefenceModeInfoConfirmPacket pRankingDefenceModeInfoConfirm;
                ReadStream(reader, out pRankingDefenceModeInfoConfirm);
                return pRankingDefenceModeInfoConfirm;
            case ServerLibrary.PacketID.RankingDefenceModeInfoRequest:
                RankingDefenceModeInfoRequestPacket pRankingDefenceModeInfoRequest;
                ReadStream(reader, out pRankingDefenceModeInfoRequest);
                return pRankingDefenceModeInfoRequest;
            // RankingLeague has a cancel notify and End, FriendScore, Info and Start pairs.
            case ServerLibrary.PacketID.RankingLeagueCancelNotify:
                RankingLeagueCancelNotifyPacket pRankingLeagueCancelNotify;
                ReadStream(reader, out pRankingLeagueCancelNotify);
                return pRankingLeagueCancelNotify;
            case ServerLibrary.PacketID.RankingLeagueEndConfirm:
                RankingLeagueEndConfirmPacket pRankingLeagueEndConfirm;
                ReadStream(reader, out pRankingLeagueEndConfirm);
                return pRankingLeagueEndConfirm;
            case ServerLibrary.PacketID.RankingLeagueEndRequest:
                RankingLeagueEndRequestPacket pRankingLeagueEndRequest;
                ReadStream(reader, out pRankingLeagueEndRequest);
                return pRankingLeagueEndRequest;
            case ServerLibrary.PacketID.RankingLeagueFriendScoreConfirm:
                RankingLeagueFriendScoreConfirmPacket pRankingLeagueFriendScoreConfirm;
                ReadStream(reader, out pRankingLeagueFriendScoreConfirm);
                return pRankingLeagueFriendScoreConfirm;
            case ServerLibrary.PacketID.RankingLeagueFriendScoreRequest:
                RankingLeagueFriendScoreRequestPacket pRankingLeagueFriendScoreRequest;
                ReadStream(reader, out pRankingLeagueFriendScoreRequest);
                return pRankingLeagueFriendScoreRequest;
            case ServerLibrary.PacketID.RankingLeagueInfoConfirm:
                RankingLeagueInfoConfirmPacket pRankingLeagueInfoConfirm;
                ReadStream(reader, out pRankingLeagueInfoConfirm);
                return pRankingLeagueInfoConfirm;
            case ServerLibrary.PacketID.RankingLeagueInfoRequest:
                RankingLeagueInfoRequestPacket pRankingLeagueInfoRequest;
                ReadStream(reader, out pRankingLeagueInfoRequest);
                return pRankingLeagueInfoRequest;
            case ServerLibrary.PacketID.RankingLeagueStartConfirm:
                RankingLeagueStartConfirmPacket pRankingLeagueStartConfirm;
                ReadStream(reader, out pRankingLeagueStartConfirm);
                return pRankingLeagueStartConfirm;
            case ServerLibrary.PacketID.RankingLeagueStartRequest:
                RankingLeagueStartRequestPacket pRankingLeagueStartRequest;
                ReadStream(reader, out pRankingLeagueStartRequest);
                return pRankingLeagueStartRequest;
            // ReadyToStart is a request and confirm pair.
            case ServerLibrary.PacketID.ReadyToStartRequest:
                ReadyToStartRequestPacket pReadyToStartRequest;
                ReadStream(reader, out pReadyToStartRequest);
                return pReadyToStartRequest;
            case ServerLibrary.PacketID.ReadyToStartConfirm:
                ReadyToStartConfirmPacket pReadyToStartConfirm;
                ReadStream(reader, out pReadyToStartConfirm);
                return pReadyToStartConfirm;
            case ServerLibrary.PacketID.StrategyRewardConfirm:
                StrategyRewardConfirmPacket pStrategyRewardConfirm;
                ReadStream(reader, out pStrategyRewardConfirm);
                return pStrategyRewardConfirm;
            case ServerLibrary.PacketID.StrategyRewardRequest:
                StrategyRewardRequestPacket pStrategyRewardRequest;
                ReadStream(reader, out pStrategyRewardRequest);
                return pStrategyRewardRequest;
            // MultiBattleJoinInfo is separate from the MultiBattleMemberJoin kind above.
            case ServerLibrary.PacketID.MultiBattleJoinInfo:
                MultiBattleJoinInfoPacket pMultiBattleJoinInfo;
                ReadStream(reader, out pMultiBattleJoinInfo);
                return pMultiBattleJoinInfo;
            // This type has no "Packet" suffix, and its local is named pBattleTotalOffenseConfirm
            // rather than pMultiBattle.... It is still returned as an IPacket, so it must
            // implement that interface for the return to compile.
            case ServerLibrary.PacketID.MultiBattleTotalOffenseConfirm:
                MultiBattleTotalOffenseConfirm pBattleTotalOffenseConfirm;
                ReadStream(reader, out pBattleTotalOffenseConfirm);
                return pBattleTotalOffenseConfirm;
            // Unlike its confirm above, this type keeps the Packet suffix, and its local keeps the
            // MultiBattle prefix.
            case ServerLibrary.PacketID.MultiBattleTotalOffenseRequest:
                MultiBattleTotalOffenseRequestPacket pMultiBattleTotalOffenseRequest;
                ReadStream(reader, out pMultiBattleTotalOffenseRequest);
                return pMultiBattleTotalOffenseRequest;
            // The NotifyGroggy labels begin with Notify, so a search for labels ending in Notify
            // misses them.
            case ServerLibrary.PacketID.NotifyGroggyAttackMore:
                NotifyGroggyAttackMorePacket pNotifyGroggyAttackMore;
                ReadStream(reader, out pNotifyGroggyAttackMore);
                return pNotifyGroggyAttackMore;
            case ServerLibrary.PacketID.NotifyGroggyFail:
                NotifyGroggyFailPacket pNotifyGroggyFail;
                ReadStream(reader, out pNotifyGroggyFail);
                return pNotifyGroggyFail;
            case ServerLibrary.PacketID.NotifyGroggySuccess:
                NotifyGroggySuccessPacket pNotifyGroggySuccess;
                ReadStream(reader, out pNotifyGroggySuccess);
                return pNotifyGroggySuccess;
            case ServerLibrary.PacketID.NotifyTargetChange:
                NotifyTargetChangePacket pNotifyTargetChange;
                ReadStream(reader, out pNotifyTargetChange);
                return pNotifyTargetChange;
            // Damage kinds are spread out: OnDamaged here, RequestDamage below and
            // AttackerDealDamage near the top.
            case ServerLibrary.PacketID.OnDamaged:
                OnDamagedPacket pOnDamaged;
                ReadStream(reader, out pOnDamaged);
                return pOnDamaged;
            // PartyBattle has a request and confirm pair plus start and cancel labels ending in
            // FromServerNotify.
            case ServerLibrary.PacketID.PartyBattleStartRequest:
                PartyBattleStartRequestPacket pPartyBattleStartRequest;
                ReadStream(reader, out pPartyBattleStartRequest);
                return pPartyBattleStartRequest;
            case ServerLibrary.PacketID.PartyBattleStartConfirm:
                PartyBattleStartConfirmPacket pPartyBattleStartConfirm;
                ReadStream(reader, out pPartyBattleStartConfirm);
                return pPartyBattleStartConfirm;
            case ServerLibrary.PacketID.PartyBattleStartFromServerNotify:
                PartyBattleStartFromServerNotifyPacket pPartyBattleStartFromServerNotify;
                ReadStream(reader, out pPartyBattleStartFromServerNotify);
                return pPartyBattleStartFromServerNotify;
            case ServerLibrary.PacketID.PartyBattleCancelFromServerNotify:
                PartyBattleCancelFromServerNotifyPacket pPartyBattleCancelFromServerNotify;
                ReadStream(reader, out pPartyBattleCancelFromServerNotify);
                return pPartyBattleCancelFromServerNotify;
            // The label is PartyChatNotify, but the value is decoded as PartyChatPackets, with a
            // plural "s". The local is named pPartyChat.
            case ServerLibrary.PacketID.PartyChatNotify:
                PartyChatPackets pPartyChat;
                ReadStream(reader, out pPartyChat);
                return pPartyChat;
            // This label ends in FromServerNotify, and its type follows the label exactly, unlike
            // PartyChatNotify above.
            case ServerLibrary.PacketID.PartyChatFromServerNotify:
                PartyChatFromServerNotifyPacket pPartyChatFromServerNotify;
                ReadStream(reader, out pPartyChatFromServerNotify);
                return pPartyChatFromServerNotify;
            // Most Party labels come in threes: Request, Confirm and FromServerNotify, each with
            // its own type.
            case ServerLibrary.PacketID.PartyCreateRequest:
                PartyCreateRequestPacket pPartyCreateRequest;
                ReadStream(reader, out pPartyCreateRequest);
                return pPartyCreateRequest;
            case ServerLibrary.PacketID.PartyCreateConfirm:
                PartyCreateConfirmPacket pPartyCreateConfirm;
                ReadStream(reader, out pPartyCreateConfirm);
                return pPartyCreateConfirm;
            case ServerLibrary.PacketID.PartyDelRequest:
                PartyDelRequestPacket pPartyDelRequest;
                ReadStream(reader, out pPartyDelRequest);
                return pPartyDelRequest;
            case ServerLibrary.PacketID.PartyDelConfirm:
                PartyDelConfirmPacket pPartyDelConfirm;
                ReadStream(reader, out pPartyDelConfirm);
                return pPartyDelConfirm;
            case ServerLibrary.PacketID.PartyDelFromServerNotify:
                PartyDelFromServerNotifyPacket pPartyDelFromServerNotify;
                ReadStream(reader, out pPartyDelFromServerNotify);
                return pPartyDelFromServerNotify;
            case ServerLibrary.PacketID.PartyInviteRequest:
                PartyInviteRequestPacket pPartyInviteRequest;
                ReadStream(reader, out pPartyInviteRequest);
                return pPartyInviteRequest;
            case ServerLibrary.PacketID.PartyInviteConfirm:
                PartyInviteConfirmPacket pPartyInviteConfirm;
                ReadStream(reader, out pPartyInviteConfirm);
                return pPartyInviteConfirm;
            case ServerLibrary.PacketID.PartyInviteFromServerNotify:
                PartyInviteFromServerNotifyPacket pPartyInviteFromServerNotify;
                ReadStream(reader, out pPartyInviteFromServerNotify);
                return pPartyInviteFromServerNotify;
            case ServerLibrary.PacketID.PartyJoinRequest:
                PartyJoinRequestPacket pPartyJoinRequest;
                ReadStream(reader, out pPartyJoinRequest);
                return pPartyJoinRequest;
            case ServerLibrary.PacketID.PartyJoinConfirm:
                PartyJoinConfirmPacket pPartyJoinConfirm;
                ReadStream(reader, out pPartyJoinConfirm);
                return pPartyJoinConfirm;
            case ServerLibrary.PacketID.PartyJoinFromServerNotify:
                PartyJoinFromServerNotifyPacket pPartyJoinFromServerNotify;
                ReadStream(reader, out pPartyJoinFromServerNotify);
                return pPartyJoinFromServerNotify;
            case ServerLibrary.PacketID.PartyListRequest:
                PartyListRequestPacket pPartyListRequest;
                ReadStream(reader, out pPartyListRequest);
                return pPartyListRequest;
            case ServerLibrary.PacketID.PartyListConfirm:
                PartyListConfirmPacket pPartyListConfirm;
                ReadStream(reader, out pPartyListConfirm);
                return pPartyListConfirm;
            // PartyMember has three FromServerNotify labels and Banish and Leave pairs.
            case ServerLibrary.PacketID.PartyMemberAddFromServerNotify:
                PartyMemberAddFromServerNotifyPacket pPartyMemberAddFromServerNotify;
                ReadStream(reader, out pPartyMemberAddFromServerNotify);
                return pPartyMemberAddFromServerNotify;
            case ServerLibrary.PacketID.PartyMemberDelFromServerNotify:
                PartyMemberDelFromServerNotifyPacket pPartyMemberDelFromServerNotify;
                ReadStream(reader, out pPartyMemberDelFromServerNotify);
                return pPartyMemberDelFromServerNotify;
            case ServerLibrary.PacketID.PartyMemberUpdateFromServerNotify:
                PartyMemberUpdateFromServerNotifyPacket pPartyMemberUpdateFromServerNotify;
                ReadStream(reader, out pPartyMemberUpdateFromServerNotify);
                return pPartyMemberUpdateFromServerNotify;
            case ServerLibrary.PacketID.PartyMemberBanishRequest:
                PartyMemberBanishRequestPacket pPartyMemberBanishRequest;
                ReadStream(reader, out pPartyMemberBanishRequest);
                return pPartyMemberBanishRequest;
            case ServerLibrary.PacketID.PartyMemberBanishConfirm:
                PartyMemberBanishConfirmPacket pPartyMemberBanishConfirm;
                ReadStream(reader, out pPartyMemberBanishConfirm);
                return pPartyMemberBanishConfirm;
            case ServerLibrary.PacketID.PartyMemberLeaveRequest:
                PartyMemberLeaveRequestPacket pPartyMemberLeaveRequest;
                ReadStream(reader, out pPartyMemberLeaveRequest);
                return pPartyMemberLeaveRequest;
            case ServerLibrary.PacketID.PartyMemberLeaveConfirm:
                PartyMemberLeaveConfirmPacket pPartyMemberLeaveConfirm;
                ReadStream(reader, out pPartyMemberLeaveConfirm);
                return pPartyMemberLeaveConfirm;
            // PartyPublicJoinAccept and PartyPublicJoin are separate families, each with a
            // request, a confirm and a notify.
            case ServerLibrary.PacketID.PartyPublicJoinAcceptRequest:
                PartyPublicJoinAcceptRequestPacket pPartyPublicJoinAcceptRequest;
                ReadStream(reader, out pPartyPublicJoinAcceptRequest);
                return pPartyPublicJoinAcceptRequest;
            case ServerLibrary.PacketID.PartyPublicJoinAcceptConfirm:
                PartyPublicJoinAcceptConfirmPacket pPartyPublicJoinAcceptConfirm;
                ReadStream(reader, out pPartyPublicJoinAcceptConfirm);
                return pPartyPublicJoinAcceptConfirm;
            case ServerLibrary.PacketID.PartyPublicJoinAcceptFromServerNotify:
                PartyPublicJoinAcceptFromServerNotifyPacket pPartyPublicJoinAcceptFromServerNotify;
                ReadStream(reader, out pPartyPublicJoinAcceptFromServerNotify);
                return pPartyPublicJoinAcceptFromServerNotify;
            case ServerLibrary.PacketID.PartyPublicJoinRequest:
                PartyPublicJoinRequestPacket pPartyPublicJoinRequest;
                ReadStream(reader, out pPartyPublicJoinRequest);
                return pPartyPublicJoinRequest;
            case ServerLibrary.PacketID.PartyPublicJoinConfirm:
                PartyPublicJoinConfirmPacket pPartyPublicJoinConfirm;
                ReadStream(reader, out pPartyPublicJoinConfirm);
                return pPartyPublicJoinConfirm;
            case ServerLibrary.PacketID.PartyPublicJoinFromServerNotify:
                PartyPublicJoinFromServerNotifyPacket pPartyPublicJoinFromServerNotify;
                ReadStream(reader, out pPartyPublicJoinFromServerNotify);
                return pPartyPublicJoinFromServerNotify;
            case ServerLibrary.PacketID.PartyUpdateRequest:
                PartyUpdateRequestPacket pPartyUpdateRequest;
                ReadStream(reader, out pPartyUpdateRequest);
                return pPartyUpdateRequest;
            case ServerLibrary.PacketID.PartyUpdateConfirm:
                PartyUpdateConfirmPacket pPartyUpdateConfirm;
                ReadStream(reader, out pPartyUpdateConfirm);
                return pPartyUpdateConfirm;
            case ServerLibrary.PacketID.PartyUpdateFromServerNotify:
                PartyUpdateFromServerNotifyPacket pPartyUpdateFromServerNotify;
                ReadStream(reader, out pPartyUpdateFromServerNotify);
                return pPartyUpdateFromServerNotify;
            // PetEvolve is a request and confirm pair.
            case ServerLibrary.PacketID.PetEvolveRequest:
                PetEvolveRequestPacket pPetEvolveRequest;
                ReadStream(reader, out pPetEvolveRequest);
                return pPetEvolveRequest;
            case ServerLibrary.PacketID.PetEvolveConfirm:
                PetEvolveConfirmPacket pPetEvolveConfirm;
                ReadStream(reader, out pPetEvolveConfirm);
                return pPetEvolveConfirm;
            case ServerLibrary.PacketID.Ping:
                PingPacket pPing;
                ReadStream(reader, out pPing);
                return pPing;
            // AddLoginAccount is separate from the Login pair.
            case ServerLibrary.PacketID.AddLoginAccountConfirm:
                AddLoginAccountConfirmPacket pAddLoginAccountConfirm;
                ReadStream(reader, out pAddLoginAccountConfirm);
                return pAddLoginAccountConfirm;
            case ServerLibrary.PacketID.AddLoginAccountRequest:
                AddLoginAccountRequestPacket pAddLoginAccountRequest;
                ReadStream(reader, out pAddLoginAccountRequest);
                return pAddLoginAccountRequest;
            case ServerLibrary.PacketID.PositionSync:
                PositionSyncPacket pPositionSync;
                ReadStream(reader, out pPositionSync);
                return pPositionSync;
            // ProofTower has End, Info and Start pairs.
            case ServerLibrary.PacketID.ProofTowerEndRequest:
                ProofTowerEndRequestPacket pProofTowerEndRequest;
                ReadStream(reader, out pProofTowerEndRequest);
                return pProofTowerEndRequest;
            case ServerLibrary.PacketID.ProofTowerEndConfirm:
                ProofTowerEndConfirmPacket pProofTowerEndConfirm;
                ReadStream(reader, out pProofTowerEndConfirm);
                return pProofTowerEndConfirm;
            case ServerLibrary.PacketID.ProofTowerInfoRequest:
                ProofTowerInfoRequestPacket pProofTowerInfoRequest;
                ReadStream(reader, out pProofTowerInfoRequest);
                return pProofTowerInfoRequest;
            case ServerLibrary.PacketID.ProofTowerInfoConfirm:
                ProofTowerInfoConfirmPacket pProofTowerInfoConfirm;
                ReadStream(reader, out pProofTowerInfoConfirm);
                return pProofTowerInfoConfirm;
            case ServerLibrary.PacketID.ProofTowerStartRequest:
                ProofTowerStartRequestPacket pProofTowerStartRequest;
                ReadStream(reader, out pProofTowerStartRequest);
                return pProofTowerStartRequest;
            case ServerLibrary.PacketID.ProofTowerStartConfirm:
                ProofTowerStartConfirmPacket pProofTowerStartConfirm;
                ReadStream(reader, out pProofTowerStartConfirm);
                return pProofTowerStartConfirm;
            case ServerLibrary.PacketID.MultiBattlePvpLeagueMemberInfo:
                MultiBattlePvpLeagueMemberInfoPacket pMultiBattlePvpLeagueMemberInfo;
                ReadStream(reader, out pMultiBattlePvpLeagueMemberInfo);
                return pMultiBattlePvpLeagueMemberInfo;
            case ServerLibrary.PacketID.MultiBattlePvpLeagueStart:
                MultiBattlePvpLeagueStartPacket pMultiBattlePvpLeagueStart;
                ReadStream(reader, out pMultiBattlePvpLeagueStart);
                return pMultiBattlePvpLeagueStart;
            // ReconnectAuthorize is distinct from Authorize and AuthorizeVillage.
            case ServerLibrary.PacketID.ReconnectAuthorizeConfirm:
                ReconnectAuthorizeConfirmPacket pReconnectAuthorizeConfirm;
                ReadStream(reader, out pReconnectAuthorizeConfirm);
                return pReconnectAuthorizeConfirm;
            case ServerLibrary.PacketID.ReconnectAuthorizeRequest:
                ReconnectAuthorizeRequestPacket pReconnectAuthorizeRequest;
                ReadStream(reader, out pReconnectAuthorizeRequest);
                return pReconnectAuthorizeRequest;
            // RemoveBuff and RequestBuff pair with AddBuff near the top, but each has its own
            // type.
            case ServerLibrary.PacketID.RemoveBuff:
                RemoveBuffPacket pRemoveBuff;
                ReadStream(reader, out pRemoveBuff);
                return pRemoveBuff;
            case ServerLibrary.PacketID.RequestBuff:
                RequestBuffPacket pRequestBuff;
                ReadStream(reader, out pRequestBuff);
                return pRequestBuff;
            case ServerLibrary.PacketID.RequestDamage:
                RequestDamagePacket pRequestDamage;
                ReadStream(reader, out pRequestDamage);
                return pRequestDamage;
            // RestRewardForMaxLevel is a separate pair from RestReward.
            case ServerLibrary.PacketID.RestRewardRequest:
                RestRewardRequestPacket pRestRewardRequest;
                ReadStream(reader, out pRestRewardRequest);
                return pRestRewardRequest;
            case ServerLibrary.PacketID.RestRewardConfirm:
                RestRewardConfirmPacket pRestRewardConfirm;
                ReadStream(reader, out pRestRewardConfirm);
                return pRestRewardConfirm;
            case ServerLibrary.PacketID.RestRewardForMaxLevelRequest:
                RestRewardForMaxLevelRequestPacket pRestRewardForMaxLevelRequest;
                ReadStream(reader, out pRestRewardForMaxLevelRequest);
                return pRestRewardForMaxLevelRequest;
            case ServerLibrary.PacketID.RestRewardForMaxLevelConfirm:
                RestRewardForMaxLevelConfirmPacket pRestRewardForMaxLevelConfirm;
                ReadStream(reader, out pRestRewardForMaxLevelConfirm);
                return pRestRewardForMaxLevelConfirm;
            case ServerLibrary.PacketID.Retreat:
                RetreatPacket pRetreat;
                ReadStream(reader, out pRetreat);
                return pRetreat;
            // This request spells Creature in full in both label and type. Only the confirm below
            // uses a different spelling in its type.
            case ServerLibrary.PacketID.ReturnToCreatureSelectRequest:
                ReturnToCreatureSelectRequestPacket pReturnToCreatureSelectRequest;
                ReadStream(reader, out pReturnToCreatureSelectRequest);
                return pReturnToCreatureSelectRequest;
            // The label is spelled "Creature", but the type and local are spelled "Creatre". Keep
            // the type as declared, because it selects the overload.
            case ServerLibrary.PacketID.ReturnToCreatureSelectConfirm:
                ReturnToCreatreSelectConfirmPacket pReturnToCreatreSelectConfirm;
                ReadStream(reader, out pReturnToCreatreSelectConfirm);
                return pReturnToCreatreSelectConfirm;
            // Revive is separate from the BattleRevive pair.
            case ServerLibrary.PacketID.Revive:
                RevivePacket pRevive;
                ReadStream(reader, out pRevive);
                return pRevive;
            // RoyalRank has SkillChange and Up pairs.
            case ServerLibrary.PacketID.RoyalRankSkillChangeConfirm:
                RoyalRankSkillChangeConfirmPacket pRoyalRankSkillChangeConfirm;
                ReadStream(reader, out pRoyalRankSkillChangeConfirm);
                return pRoyalRankSkillChangeConfirm;
            case ServerLibrary.PacketID.RoyalRankSkillChangeRequest:
                RoyalRankSkillChangeRequestPacket pRoyalRankSkillChangeRequest;
                ReadStream(reader, out pRoyalRankSkillChangeRequest);
                return pRoyalRankSkillChangeRequest;
            case ServerLibrary.PacketID.RoyalRankUpConfirm:
                RoyalRankUpConfirmPacket pRoyalRankUpConfirm;
                ReadStream(reader, out pRoyalRankUpConfirm);
                return pRoyalRankUpConfirm;
            case ServerLibrary.PacketID.RoyalRankUpRequest:
                RoyalRankUpRequestPacket pRoyalRankUpRequest;
                ReadStream(reader, out pRoyalRankUpRequest);
                return pRoyalRankUpRequest;
            // SealedBook has SocketChange, StoneAppend and StoneRemove pairs.
            case ServerLibrary.PacketID.SealedBookSocketChangeConfirm:
                SealedBookSocketChangeConfirmPacket pSealedBookSocketChangeConfirm;
                ReadStream(reader, out pSealedBookSocketChangeConfirm);
                return pSealedBookSocketChangeConfirm;
            case ServerLibrary.PacketID.SealedBookSocketChangeRequest:
                SealedBookSocketChangeRequestPacket pSealedBookSocketChangeRequest;
                ReadStream(reader, out pSealedBookSocketChangeRequest);
                return pSealedBookSocketChangeRequest;
            case ServerLibrary.PacketID.SealedBookStoneAppendConfirm:
                SealedBookStoneAppendConfirmPacket pSealedBookStoneAppendConfirm;
                ReadStream(reader, out pSealedBookStoneAppendConfirm);
                return pSealedBookStoneAppendConfirm;
            case ServerLibrary.PacketID.SealedBookStoneAppendRequest:
                SealedBookStoneAppendRequestPacket pSealedBookStoneAppendRequest;
                ReadStream(reader, out pSealedBookStoneAppendRequest);
                return pSealedBookStoneAppendRequest;
            case ServerLibrary.PacketID.SealedBookStoneRemoveConfirm:
                SealedBookStoneRemoveConfirmPacket pSealedBookStoneRemoveConfirm;
                ReadStream(reader, out pSealedBookStoneRemoveConfirm);
                return pSealedBookStoneRemoveConfirm;
            case ServerLibrary.PacketID.SealedBookStoneRemoveRequest:
                SealedBookStoneRemoveRequestPacket pSealedBookStoneRemoveRequest;
                ReadStream(reader, out pSealedBookStoneRemoveRequest);
                return pSealedBookStoneRemoveRequest;
            case ServerLibrary.PacketID.SecessionConfirm:
                SecessionConfirmPacket pSecessionConfirm;
                ReadStream(reader, out pSecessionConfirm);
                return pSecessionConfirm;
            case ServerLibrary.PacketID.SecessionRequest:
                SecessionRequestPacket pSecessionRequest;
                ReadStream(reader, out pSecessionRequest);
                return pSecessionRequest;
            // SelectCreature is separate from ReturnToCreatureSelect above.
            case ServerLibrary.PacketID.SelectCreatureConfirm:
                SelectCreatureConfirmPacket pSelectCreatureConfirm;
                ReadStream(reader, out pSelectCreatureConfirm);
                return pSelectCreatureConfirm;
            case ServerLibrary.PacketID.SelectCreatureRequest:
                SelectCreatureRequestPacket pSelectCreatureRequest;
                ReadStream(reader, out pSelectCreatureRequest);
                return pSelectCreatureRequest;
            // SharedStorage has Info, Item and StackItem pairs.
            case ServerLibrary.PacketID.SharedStorageInfoConfirm:
                SharedStorageInfoConfirmPacket pSharedStorageInfoConfirm;
                ReadStream(reader, out pSharedStorageInfoConfirm);
                return pSharedStorageInfoConfirm;
            case ServerLibrary.PacketID.SharedStorageInfoRequest:
                SharedStorageInfoRequestPacket pSharedStorageInfoRequest;
                ReadStream(reader, out pSharedStorageInfoRequest);
                return pSharedStorageInfoRequest;
            case ServerLibrary.PacketID.SharedStorageItemConfirm:
                SharedStorageItemConfirmPacket pSharedStorageItemConfirm;
                ReadStream(reader, out pSharedStorageItemConfirm);
                return pSharedStorageItemConfirm;
            case ServerLibrary.PacketID.SharedStorageItemRequest:
                SharedStorageItemRequestPacket pSharedStorageItemRequest;
                ReadStream(reader, out pSharedStorageItemRequest);
                return pSharedStorageItemRequest;
            case ServerLibrary.PacketID.SharedStorageStackItemConfirm:
                SharedStorageStackItemConfirmPacket pSharedStorageStackItemConfirm;
                ReadStream(reader, out pSharedStorageStackItemConfirm);
                return pSharedStorageStackItemConfirm;
            case ServerLibrary.PacketID.SharedStorageStackItemRequest:
                SharedStorageStackItemRequestPacket pSharedStorageStackItemRequest;
                ReadStream(reader, out pSharedStorageStackItemRequest);
                return pSharedStorageStackItemRequest;
            case ServerLibrary.PacketID.ShieldBroken:
                ShieldBrokenPacket pShieldBroken;
                ReadStream(reader, out pShieldBroken);
                return pShieldBroken;
            // SequentialShopProductPopup and the Shop labels are separate families.
            case ServerLibrary.PacketID.SequentialShopProductPopupRequest:
                SequentialShopProductPopupRequestPacket pSequentialShopProductPopupRequest;
                ReadStream(reader, out pSequentialShopProductPopupRequest);
                return pSequentialShopProductPopupRequest;
            case ServerLibrary.PacketID.SequentialShopProductPopupConfirm:
                SequentialShopProductPopupConfirmPacket pSequentialShopProductPopupConfirm;
                ReadStream(reader, out pSequentialShopProductPopupConfirm);
                return pSequentialShopProductPopupConfirm;
            case ServerLibrary.PacketID.ShopOpenRequest:
                ShopOpenRequestPacket pShopOpenRequest;
                ReadStream(reader, out pShopOpenRequest);
                return pShopOpenRequest;
            case ServerLibrary.PacketID.ShopOpenConfirm:
                ShopOpenConfirmPacket pShopOpenConfirm;
                ReadStream(reader, out pShopOpenConfirm);
                return pShopOpenConfirm;
            case ServerLibrary.PacketID.ShopPurchaseConfirm:
                ShopPurchaseConfirmPacket pShopPurchaseConfirm;
                ReadStream(reader, out pShopPurchaseConfirm);
                return pShopPurchaseConfirm;
            case ServerLibrary.PacketID.ShopPurchaseRequest:
                ShopPurchaseRequestPacket pShopPurchaseRequest;
                ReadStream(reader, out pShopPurchaseRequest);
                return pShopPurchaseRequest;
            // ShopProductOpenNotify is separate from the ShopOpen pair and from
            // GuildShopOpenNotify.
            case ServerLibrary.PacketID.ShopProductOpenNotify:
                ShopProductOpenNotifyPacket pShopProductOpenNotify;
                ReadStream(reader, out pShopProductOpenNotify);
                return pShopProductOpenNotify;
            case ServerLibrary.PacketID.ShowHideCoreTargetingEffect:
                ShowHideCoreTargetingEffectPacket pShowHideCoreTargetingEffect;
                ReadStream(reader, out pShowHideCoreTargetingEffect);
                return pShowHideCoreTargetingEffect;
            // Skill has Init, LockRemove, Mastery, Point and Grown labels, each pair with its own
            // types.
            case ServerLibrary.PacketID.SkillInitConfirm:
                SkillInitConfirmPacket pSkillInitConfirm;
                ReadStream(reader, out pSkillInitConfirm);
                return pSkillInitConfirm;
            case ServerLibrary.PacketID.SkillInitRequest:
                SkillInitRequestPacket pSkillInitRequest;
                ReadStream(reader, out pSkillInitRequest);
                return pSkillInitRequest;
            case ServerLibrary.PacketID.SkillLockRemoveConfirm:
                SkillLockRemoveConfirmPacket pSkillLockRemoveConfirm;
                ReadStream(reader, out pSkillLockRemoveConfirm);
                return pSkillLockRemoveConfirm;
            case ServerLibrary.PacketID.SkillLockRemoveRequest:
                SkillLockRemoveRequestPacket pSkillLockRemoveRequest;
                ReadStream(reader, out pSkillLockRemoveRequest);
                return pSkillLockRemoveRequest;
            // SkillMastery has Init, Open, Regist and TypeChange pairs.
            case ServerLibrary.PacketID.SkillMasteryInitRequest:
                SkillMasteryInitRequestPacket pSkillMasteryInitRequest;
                ReadStream(reader, out pSkillMasteryInitRequest);
                return pSkillMasteryInitRequest;
            case ServerLibrary.PacketID.SkillMasteryInitConfirm:
                SkillMasteryInitConfirmPacket pSkillMasteryInitConfirm;
                ReadStream(reader, out pSkillMasteryInitConfirm);
                return pSkillMasteryInitConfirm;
            case ServerLibrary.PacketID.SkillMasteryOpenRequest:
                SkillMasteryOpenRequestPacket pSkillMasteryOpenRequest;
                ReadStream(reader, out pSkillMasteryOpenRequest);
                return pSkillMasteryOpenRequest;
            case ServerLibrary.PacketID.SkillMasteryOpenConfirm:
                SkillMasteryOpenConfirmPacket pSkillMasteryOpenConfirm;
                ReadStream(reader, out pSkillMasteryOpenConfirm);
                return pSkillMasteryOpenConfirm;
            case ServerLibrary.PacketID.SkillMasteryRegistRequest:
                SkillMasteryRegistRequestPacket pSkillMasteryRegistRequest;
                ReadStream(reader, out pSkillMasteryRegistRequest);
                return pSkillMasteryRegistRequest;
            case ServerLibrary.PacketID.SkillMasteryRegistConfirm:
                SkillMasteryRegistConfirmPacket pSkillMasteryRegistConfirm;
                ReadStream(reader, out pSkillMasteryRegistConfirm);
                return pSkillMasteryRegistConfirm;
            case ServerLibrary.PacketID.SkillMasteryTypeChangeRequest:
                SkillMasteryTypeChangeRequestPacket pSkillMasteryTypeChangeRequest;
                ReadStream(reader, out pSkillMasteryTypeChangeRequest);
                return pSkillMasteryTypeChangeRequest;
            case ServerLibrary.PacketID.SkillMasteryTypeChangeConfirm:
                SkillMasteryTypeChangeConfirmPacket pSkillMasteryTypeChangeConfirm;
                ReadStream(reader, out pSkillMasteryTypeChangeConfirm);
                return pSkillMasteryTypeChangeConfirm;
            case ServerLibrary.PacketID.SkillPointPurchaseConfirm:
                SkillPointPurchaseConfirmPacket pSkillPointPurchaseConfirm;
                ReadStream(reader, out pSkillPointPurchaseConfirm);
                return pSkillPointPurchaseConfirm;
            case ServerLibrary.PacketID.SkillPointPurchaseRequest:
                SkillPointPurchaseRequestPacket pSkillPointPurchaseRequest;
                ReadStream(reader, out pSkillPointPurchaseRequest);
                return pSkillPointPurchaseRequest;
            case ServerLibrary.PacketID.SkillGrownConfirm:
                SkillGrownConfirmPacket pSkillGrownConfirm;
                ReadStream(reader, out pSkillGrownConfirm);
                return pSkillGrownConfirm;
            case ServerLibrary.PacketID.SkillGrownRequest:
                SkillGrownRequestPacket pSkillGrownRequest;
                ReadStream(reader, out pSkillGrownRequest);
                return pSkillGrownRequest;
            // Spawn, Stand and Sticked have no request or confirm partner.
            case ServerLibrary.PacketID.Spawn:
                SpawnPacket pSpawn;
                ReadStream(reader, out pSpawn);
                return pSpawn;
            case ServerLibrary.PacketID.Stand:
                StandPacket pStand;
                ReadStream(reader, out pStand);
                return pStand;
            case ServerLibrary.PacketID.Sticked:
                StickedPacket pSticked;
                ReadStream(reader, out pSticked);
                return pSticked;
            // SurveyAnswer is a request and confirm pair.
            case ServerLibrary.PacketID.SurveyAnswerRequest:
                SurveyAnswerRequestPacket pSurveyAnswerRequest;
                ReadStream(reader, out pSurveyAnswerRequest);
                return pSurveyAnswerRequest;
            case ServerLibrary.PacketID.SurveyAnswerConfirm:
                SurveyAnswerConfirmPacket pSurveyAnswerConfirm;
                ReadStream(reader, out pSurveyAnswerConfirm);
                return pSurveyAnswerConfirm;
            // TankDeepSleep is distinct from DeepSleep.
            case ServerLibrary.PacketID.TankDeepSleep:
                TankDeepSleepPacket pTankDeepSleep;
                ReadStream(reader, out pTankDeepSleep);
                return pTankDeepSleep;
            case ServerLibrary.PacketID.Threaten:
                ThreatenPacket pThreaten;
                ReadStream(reader, out pThreaten);
                return pThreaten;
            // TimeCheckNotify has no request partner.
            case ServerLibrary.PacketID.TimeCheckNotify:
                TimeCheckNotifyPacket pTimeCheckNotify;
                ReadStream(reader, out pTimeCheckNotify);
                return pTimeCheckNotify;
            case ServerLibrary.PacketID.TitleEquipConfirm:
                TitleEquipConfirmPacket pTitleEquipConfirm;
                ReadStream(reader, out pTitleEquipConfirm);
                return pTitleEquipConfirm;
            case ServerLibrary.PacketID.TitleEquipRequest:
                TitleEquipRequestPacket pTitleEquipRequest;
                ReadStream(reader, out pTitleEquipRequest);
                return pTitleEquipRequest;
            // TreasureBox has Info, OpenEnd, OpenSlotExpansion and OpenStart pairs plus a reward
            // notify.
            case ServerLibrary.PacketID.TreasureBoxInfoRequest:
                TreasureBoxInfoRequestPacket pTreasureBoxInfoRequest;
                ReadStream(reader, out pTreasureBoxInfoRequest);
                return pTreasureBoxInfoRequest;
            case ServerLibrary.PacketID.TreasureBoxInfoConfirm:
                TreasureBoxInfoConfirmPacket pTreasureBoxInfoConfirm;
                ReadStream(reader, out pTreasureBoxInfoConfirm);
                return pTreasureBoxInfoConfirm;
            case ServerLibrary.PacketID.TreasureBoxOpenEndRequest:
                TreasureBoxOpenEndRequestPacket pTreasureBoxOpenEndRequest;
                ReadStream(reader, out pTreasureBoxOpenEndRequest);
                return pTreasureBoxOpenEndRequest;
            case ServerLibrary.PacketID.TreasureBoxOpenEndConfirm:
                TreasureBoxOpenEndConfirmPacket pTreasureBoxOpenEndConfirm;
                ReadStream(reader, out pTreasureBoxOpenEndConfirm);
                return pTreasureBoxOpenEndConfirm;
            case ServerLibrary.PacketID.TreasureBoxOpenSlotExpansionRequest:
                TreasureBoxOpenSlotExpansionRequestPacket pTreasureBoxOpenSlotExpansionRequest;
                ReadStream(reader, out pTreasureBoxOpenSlotExpansionRequest);
                return pTreasureBoxOpenSlotExpansionRequest;
            case ServerLibrary.PacketID.TreasureBoxOpenSlotExpansionConfirm:
                TreasureBoxOpenSlotExpansionConfirmPacket pTreasureBoxOpenSlotExpansionConfirm;
                ReadStream(reader, out pTreasureBoxOpenSlotExpansionConfirm);
                return pTreasureBoxOpenSlotExpansionConfirm;
            case ServerLibrary.PacketID.TreasureBoxOpenStartRequest:
                TreasureBoxOpenStartRequestPacket pTreasureBoxOpenStartRequest;
                ReadStream(reader, out pTreasureBoxOpenStartRequest);
                return pTreasureBoxOpenStartRequest;
            case ServerLibrary.PacketID.TreasureBoxOpenStartConfirm:
                TreasureBoxOpenStartConfirmPacket pTreasureBoxOpenStartConfirm;
                ReadStream(reader, out pTreasureBoxOpenStartConfirm);
                return pTreasureBoxOpenStartConfirm;
            case ServerLibrary.PacketID.TreasureBoxRewardNotify:
                TreasureBoxRewardNotifyPacket pTreasureBoxRewardNotify;
                ReadStream(reader, out pTreasureBoxRewardNotify);
                return pTreasureBoxRewardNotify;
            // The type and local are spelled "Invoket", while the label is TriggerInvoke.
            case ServerLibrary.PacketID.TriggerInvoke:
                TriggerInvoketPacket pTriggerInvoket;
                ReadStream(reader, out pTriggerInvoket);
                return pTriggerInvoket;
            // TriggerRequest keeps the label's spelling in its type, unlike TriggerInvoke above.
            case ServerLibrary.PacketID.TriggerRequest:
                TriggerRequestPacket pTriggerRequest;
                ReadStream(reader, out pTriggerRequest);
                return pTriggerRequest;
            case ServerLibrary.PacketID.Turn:
                TurnPacket pTurn;
                ReadStream(reader, out pTurn);
                return pTurn;
            // TutorialSequenceNotify has no request partner.
            case ServerLibrary.PacketID.TutorialSequenceNotify:
                TutorialSequenceNotifyPacket pTutorialSequenceNotify;
                ReadStream(reader, out pTutorialSequenceNotify);
                return pTutorialSequenceNotify;
            // The potion kinds are three labels read by three overloads.
            case ServerLibrary.PacketID.UseHpPotion:
                UseHpPotionPacket pUseHpPotion;
                ReadStream(reader, out pUseHpPotion);
                return pUseHpPotion;
            case ServerLibrary.PacketID.UseMpPotion:
                UseMpPotionPacket pUseMpPotion;
                ReadStream(reader, out pUseMpPotion);
                return pUseMpPotion;
            case ServerLibrary.PacketID.UseSpecialPotion:
                UseSpecialPotionPacket pUseSpecialPotion;
                ReadStream(reader, out pUseSpecialPotion);
                return pUseSpecialPotion;
            // Agit has Info and Move pairs, separate from AgitShopActiveRquest above.
            case ServerLibrary.PacketID.AgitInfoConfirm:
                AgitInfoConfirmPacket pAgitInfoConfirm;
                ReadStream(reader, out pAgitInfoConfirm);
                return pAgitInfoConfirm;
            case ServerLibrary.PacketID.AgitInfoRequest:
                AgitInfoRequestPacket pAgitInfoRequest;
                ReadStream(reader, out pAgitInfoRequest);
                return pAgitInfoRequest;
            case ServerLibrary.PacketID.AgitMoveConfirm:
                AgitMoveConfirmPacket pAgitMoveConfirm;
                ReadStream(reader, out pAgitMoveConfirm);
                return pAgitMoveConfirm;
            case ServerLibrary.PacketID.AgitMoveRequest:
                AgitMoveRequestPacket pAgitMoveRequest;
                ReadStream(reader, out pAgitMoveRequest);
                return pAgitMoveRequest;
            // AuthorizeVillage is separate from Authorize and ReconnectAuthorize.
            case ServerLibrary.PacketID.AuthorizeVillageConfirm:
                AuthorizeVillageConfirmPacket pAuthorizeVillageConfirm;
                ReadStream(reader, out pAuthorizeVillageConfirm);
                return pAuthorizeVillageConfirm;
            case ServerLibrary.PacketID.AuthorizeVillageRequest:
                AuthorizeVillageRequestPacket pAuthorizeVillageRequest;
                ReadStream(reader, out pAuthorizeVillageRequest);
                return pAuthorizeVillageRequest;
            // Village covers chat, lists, moves and many VillageUser labels, and each is read by
            // its own overload.
            case ServerLibrary.PacketID.VillageChangeOtherUserState:
                VillageChangeOtherUserStatePacket pVillageChangeOtherUserState;
                ReadStream(reader, out pVillageChangeOtherUserState);
                return pVillageChangeOtherUserState;
            case ServerLibrary.PacketID.VillageChangeUserState:
                VillageChangeUserStatePacket pVillageChangeUserState;
                ReadStream(reader, out pVillageChangeUserState);
                return pVillageChangeUserState;
            case ServerLibrary.PacketID.VillageChat:
                VillageChatPacket pVillageChat;
                ReadStream(reader, out pVillageChat);
                return pVillageChat;
            case ServerLibrary.PacketID.VillageConfirm:
                VillageConfirmPacket pVillageConfirm;
                ReadStream(reader, out pVillageConfirm);
                return pVillageConfirm;
            case ServerLibrary.PacketID.VillageGetUserListRequest:
                VillageGetUserListRequestPacket pVillageGetUserListRequest;
                ReadStream(reader, out pVillageGetUserListRequest);
                return pVillageGetUserListRequest;
            case ServerLibrary.PacketID.VillageGetUserListConfirm:
                VillageGetUserListConfirmPacket pVillageGetUserListConfirm;
                ReadStream(reader, out pVillageGetUserListConfirm);
                return pVillageGetUserListConfirm;
            case ServerLibrary.PacketID.VillageMoveRequest:
                VillageMoveRequestPacket pVillageMoveRequest;
                ReadStream(reader, out pVillageMoveRequest);
                return pVillageMoveRequest;
            case ServerLibrary.PacketID.VillageMoveConfirm:
                VillageMoveConfirmPacket pVillageMoveConfirm;
                ReadStream(reader, out pVillageMoveConfirm);
                return pVillageMoveConfirm;
            case ServerLibrary.PacketID.VillageRequest:
                VillageRequestPacket pVillageRequest;
                ReadStream(reader, out pVillageRequest);
                return pVillageRequest;
            // VillageSendChat and VillageChat are separate kinds.
            case ServerLibrary.PacketID.VillageSendChat:
                VillageSendChatPacket pVillageSendChat;
                ReadStream(reader, out pVillageSendChat);
                return pVillageSendChat;
            // The VillageUser labels each name one type that follows the label.
            case ServerLibrary.PacketID.VillageUserEnter:
                VillageUserEnterPacket pVillageUserEnter;
                ReadStream(reader, out pVillageUserEnter);
                return pVillageUserEnter;
            case ServerLibrary.PacketID.VillageUserGuildNameChanged:
                VillageUserGuildNameChangedPacket pVillageUserGuildNameChanged;
                ReadStream(reader, out pVillageUserGuildNameChanged);
                return pVillageUserGuildNameChanged;
            case ServerLibrary.PacketID.VillageUserItemChanged:
                VillageUserItemChangedPacket pVillageUserItemChanged;
                ReadStream(reader, out pVillageUserItemChanged);
                return pVillageUserItemChanged;
            case ServerLibrary.PacketID.VillageUserItemMessage:
                VillageUserItemMessagePacket pVillageUserItemMessage;
                ReadStream(reader, out pVillageUserItemMessage);
                return pVillageUserItemMessage;
            case ServerLibrary.PacketID.VillageUserKingdomStoneChanged:
                VillageUserKingdomStoneChangedPacket pVillageUserKingdomStoneChanged;
                ReadStream(reader, out pVillageUserKingdomStoneChanged);
                return pVillageUserKingdomStoneChanged;
            case ServerLibrary.PacketID.VillageUserLeave:
                VillageUserLeavePacket pVillageUserLeave;
                ReadStream(reader, out pVillageUserLeave);
                return pVillageUserLeave;
            case ServerLibrary.PacketID.VillageUserLevelChanged:
                VillageUserLevelChangedPacket pVillageUserLevelChanged;
                ReadStream(reader, out pVillageUserLevelChanged);
                return pVillageUserLevelChanged;
            case ServerLibrary.PacketID.VillageUserRoyalRankChanged:
                VillageUserRoyalRankChangedPacket pVillageUserRoyalRankChanged;
                ReadStream(reader, out pVillageUserRoyalRankChanged);
                return pVillageUserRoyalRankChanged;
            case ServerLibrary.PacketID.VillageUserTitleChanged:
                VillageUserTitleChangedPacket pVillageUserTitleChanged;
                ReadStream(reader, out pVillageUserTitleChanged);
                return pVillageUserTitleChanged;
            // WeekReward is separate from the WeekdayDungeon labels that follow.
            case ServerLibrary.PacketID.WeekRewardConfirm:
                WeekRewardConfirmPacket pWeekRewardConfirm;
                ReadStream(reader, out pWeekRewardConfirm);
                return pWeekRewardConfirm;
            case ServerLibrary.PacketID.WeekRewardRequest:
                WeekRewardRequestPacket pWeekRewardRequest;
                ReadStream(reader, out pWeekRewardRequest);
                return pWeekRewardRequest;
            // WeekdayDungeon has End, Info and Start pairs.
            case ServerLibrary.PacketID.WeekdayDungeonEndConfirm:
                WeekdayDungeonEndConfirmPacket pWeekdayDungeonEndConfirm;
                ReadStream(reader, out pWeekdayDungeonEndConfirm);
                return pWeekdayDungeonEndConfirm;
            case ServerLibrary.PacketID.WeekdayDungeonEndRequest:
                WeekdayDungeonEndRequestPacket pWeekdayDungeonEndRequest;
                ReadStream(reader, out pWeekdayDungeonEndRequest);
                return pWeekdayDungeonEndRequest;
            case ServerLibrary.PacketID.WeekdayDungeonInfoConfirm:
                WeekdayDungeonInfoConfirmPacket pWeekdayDungeonInfoConfirm;
                ReadStream(reader, out pWeekdayDungeonInfoConfirm);
                return pWeekdayDungeonInfoConfirm;
            case ServerLibrary.PacketID.WeekdayDungeonInfoRequest:
                WeekdayDungeonInfoRequestPacket pWeekdayDungeonInfoRequest;
                ReadStream(reader, out pWeekdayDungeonInfoRequest);
                return pWeekdayDungeonInfoRequest;
            case ServerLibrary.PacketID.WeekdayDungeonStartConfirm:
                WeekdayDungeonStartConfirmPacket pWeekdayDungeonStartConfirm;
                ReadStream(reader, out pWeekdayDungeonStartConfirm);
                return pWeekdayDungeonStartConfirm;
            case ServerLibrary.PacketID.WeekdayDungeonStartRequest:
                WeekdayDungeonStartRequestPacket pWeekdayDungeonStartRequest;
                ReadStream(reader, out pWeekdayDungeonStartRequest);
                return pWeekdayDungeonStartRequest;
            // ZoneClear is the last case. The other Zone labels are handled with the Exploration
            // cases.
            case ServerLibrary.PacketID.ZoneClear:
                ZoneClearPacket pZoneClear;
                ReadStream(reader, out pZoneClear);
                return pZoneClear;
            // Reached for any PacketID value without a case, including numeric values that are not
            // named members of the enum. NotImplementedException is thrown and nothing is
            // returned, so callers must handle the exception rather than check for null.
            default:
                // The message text is the same for every unknown ID. Any logging that needs to
                // know which ID failed has to take it from packetID in the caller.
                throw new NotImplementedException("not exist packet");
        }
    }
}
