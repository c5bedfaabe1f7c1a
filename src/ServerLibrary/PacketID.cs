/*
 * Maps every message kind used between the client and the servers to a fixed short number. Names
 * mostly come as a Request followed by its Confirm, and some groups add Notify members. Numbers
 * count up from 0 through one long run, then restart at an explicit multiple of 100 for each later
 * feature block, from 1000 to 2800. The two largest short values sit apart from every block, on
 * DividedPacketID and CipherPacketID.
 */
namespace ServerLibrary
{
	/// <summary>
	/// The underlying type is short, so every member must fit in -32768 to 32767. C# also accepts
	/// two members with the same value without error, so an overlap between blocks is caught only
	/// by care in numbering.
	/// </summary>
	public enum PacketID : short
	{
		//client <-> Account
		NewUserNameCheckRequest,
		NewUserNameCheckConfirm,
		/// <summary>
		/// LoginRequest is 2. The first member, NewUserNameCheckRequest, gets 0 because it has no
		/// initializer, and each later member without one adds one to the member before it.
		/// </summary>
		LoginRequest,
		LoginConfirm,
		Logout,

		//cleint <-> Battle
		Spawn,
		/// <summary>
		/// Section headings and blank lines never restart the count, so Spawn is simply one above
		/// Logout, and Revive one above Spawn.
		/// </summary>
		Revive,
		/// <summary>
		/// Inserting, removing or reordering any member between NewUserNameCheckRequest and
		/// ItemUnEquipManyConfirm shifts the number of every later member in that run. Members
		/// added after ItemUnEquipManyConfirm leave all existing numbers unchanged.
		/// </summary>
		MoveDirection,
		Stand,
		Retreat,
		Advance,
		Threaten,
		HpSync,
		Chat,
		AttackStart,
		OnDamaged,
		RequestDamage,
		DealResult,
		FlyingDefeatResult,
		Sticked,
		DeepSleep,
		Dead,
		Falling,
		AttackSync,
		GuardStart,
		GuardCounter,
		Blocking,
		Blocked,
		DefeatOnGroggy,
		CreatureTransform,
		Activicon,
		InTheAir,
		ElectricShock,
		RequestElectricShock,
		RequestElectricShockEnd,
		ShieldBroken,
		Turn,
		UseHpPotion,
		UseMpPotion,
		UseSpecialPotion,
		ChangeHpWithBuffPacket,
		GiveBirth,
		NotifyTargetChange,
		AggroDataSync,
		ShowHideCoreTargetingEffect,
		GroggyRaid,
		NotifyGroggySuccess,
		NotifyGroggyFail,
		NotifyGroggyAttackMore,
		GroggySkillFail,
		ZoneClear,
		AttackMiss,
		AttackerDealDamage,
		AddBuff,
		RemoveBuff,
		RequestBuff,
		DefenceStartWave,
		DefenceWaveMonsterSpawn,
		CoopLevelClear,
		CoopChangeHost,
		CoopSyncPlayersPos,

		//client <-> Lobby
		CoopBattleStartRequest,
		CoopBattleStartConfirm,

		//client <-> Relay
		MultiBattleMemberJoin,
		MultiBattleMemberLeave,
		MultiBattleCancelRequest,
		MultiBattleCancelConfirm,
		MultiBattleChat,
		MultiBattleActivicon,		//Relay -> Client Broadcast
		MultiBattleNoOpponent,

		//client <-> Matching
		MatchMakePublicRequest,
		MatchMakePublicConfirm,
		MatchMakePublicNotify,
		MatchLobbyDestroyed,
		MultiBattleGiveUp,
		MultiBattleCoopStart,
		MultiBattleCoopEnd,
		MultiBattleEliteCoopStart,
		MultiBattleEliteCoopEnd,

		//client <-> World
		AuthorizeRequest,
		AuthorizeConfirm,
		CreateCreatureRequest,
		CreateCreatureConfirm,
		IamAlive,
		SelectCreatureRequest,
		SelectCreatureConfirm,
		ReturnToCreatureSelectRequest,
		ReturnToCreatureSelectConfirm,
		BattleStartRequest,
		BattleStartConfirm,
		BattleEndRequest,
		BattleEndConfirm,
		InventoryRequest,
		InventoryConfirm,
		ItemEquipRequest,
		ItemEquipConfirm,
		BattleReviveRequest,
		BattleReviveConfirm,
		TriggerRequest,
		TriggerInvoke,
		ForceDisconnect,
		SkillGrownRequest,
		SkillGrownConfirm,

		/// <summary>
		/// VillageUserEnter is exactly one above SkillGrownConfirm, because grouping by blank lines
		/// is only visual.
		/// </summary>
		VillageUserEnter,
		VillageUserLeave,
		VillageSendChat,
		VillageChat,
		VillageRequest,
		VillageConfirm,

		AuthorizeVillageRequest,
		AuthorizeVillageConfirm,

		VillageChangeUserState,
		VillageChangeOtherUserState,
		VillageUserItemChanged,

		VillageMoveRequest,
		VillageMoveConfirm,
		VillageUserTitleChanged,
		VillageUserRoyalRankChanged,
		VillageUserLevelChanged,
		VillageUserItemMessage,
		VillageUserKingdomStoneChanged,
		VillageUserGuildNameChanged,

		VillageGetUserListRequest,
		VillageGetUserListConfirm,

		MailItemReciveRequest,
		MailItemReciveConfirm,
		MailItemReciveAllRequest,
		MailItemReciveAllConfirm,
		NewMailRequest,
		NewMailConfirm,
		ItemUpgradeRequest,
		ItemUpgradeConfirm,
		ItemLevelupRequest,
		ItemLevelupConfirm,
		ItemSellRequest,
		ItemSellConfirm,

		SocketItemAppendRequest,
		SocketItemAppendConfirm,
		SocketItemRemoveRequest,
		SocketItemRemoveConfirm,

		ItemUnEquipRequest,
		ItemUnEquipConfirm,

		RandomFriendRequest,
		RandomFriendConfirm,
		FriendInviteRequest,
		FriendInviteConfirm,
		RequestFriendAcceptRequest,
		RequestFriendAcceptConfirm,
		RequestFriendCancelRequest,
		RequestFriendCancelConfirm,
		FriendCancelInviteRequest,
		FriendCancelInviteConfirm,
		FriendDeleteRequest,
		FriendDeleteConfirm,
		FriendSendTicketRequest,
		FriendSendTicketConfirm,
		UserCreatureInfoRequest,
		UserCreatureInfoConfirm,
		AsyncBattleRequest,
		AsyncBattleConfirm,
		MoveFriendVillageRequest,
		MoveFriendVillageConfirm,
		AsyncBattleStartRequest,
		AsyncBattleStartConfirm,
		AsyncBattleEndRequest,
		AsyncBattleEndConfirm,

		FriendInviteNotify,
		FriendAcceptNotify,
		FriendInviteCanceledNotify,
		FriendDeletedNotify,

		SearchUserNameRequest,
		SearchUserNameConfirm,

		ShopPurchaseRequest,
		ShopPurchaseConfirm,

		UserCampMoveRequest,
		UserCampMoveConfirm,

		ReconnectAuthorizeRequest,
		ReconnectAuthorizeConfirm,

		SkillInitRequest,
		SkillInitConfirm,

		SkillPointPurchaseRequest,
		SkillPointPurchaseConfirm,

		InventoryExpansionRequest,
		InventoryExpansionConfirm,

		SkillLockRemoveRequest,
		SkillLockRemoveConfirm,

		WhisperRequest,
		WhisperConfirm,
		WhisperNotify,

		SharedStorageInfoRequest,
		SharedStorageInfoConfirm,
		SharedStorageItemRequest,
		SharedStorageItemConfirm,
		SharedStorageStackItemRequest,
		SharedStorageStackItemConfirm,

		StackItemSellRequest,
		StackItemSellConfirm,

		InfinityTowerInfoRequest,
		InfinityTowerInfoConfirm,
		InfinityTowerStartRequest,
		InfinityTowerStartConfirm,
		InfinityTowerEndRequest,
		InfinityTowerEndConfirm,
		TopRankerCreatureInfoRequest,
		TopRankerCreatureInfoConfirm,
		InfinityTowerFriendScoreRequest,
		InfinityTowerFriendScoreConfirm,
		DefenceBattleStartRequest,
		DefenceBattleStartConfirm,
		/// <summary>
		/// MultiBattleDefenceEnd is declared before MultiBattleDefenceStart, so it has the lower
		/// number; values follow declaration order, not the order of play.
		/// </summary>
		MultiBattleDefenceEnd,
		MultiBattleDefenceStart,
		DefenceModeClear,

		StrategyRewardRequest,
		StrategyRewardConfirm,
		WeekRewardRequest,
		WeekRewardConfirm,
		MultiBattlePvpLeagueStart,
		MultiBattlePvpLeagueEnd,
		PvpLeagueBattleTimeout,

		MissionStatusUpdateRequest,
		MissionStatusUpdateConfirm,
		MissionRewardRequest,
		MissionRewardConfirm,
		MissionAvailableRewardUpdate,

		RuneUpgradeRequest,
		RuneUpgradeConfirm,
		RuneChangeRequest,
		RuneChangeConfirm,

		WeekdayDungeonStartRequest,
		WeekdayDungeonStartConfirm,
		WeekdayDungeonEndRequest,
		WeekdayDungeonEndConfirm,
		WeekdayDungeonInfoRequest,
		WeekdayDungeonInfoConfirm,

		UseBuffItemRequest,
		UseBuffItemConfirm,
		RestRewardRequest,
		RestRewardConfirm,

		StackItemEquipRequest,
		StackItemEquipConfirm,

		DisassembleRequest,
		DisassembleConfirm,
		ItemValueChangeRequest,
		ItemValueChangeConfirm,

		ItemOptionChangeRequest,
		ItemOptionChangeConfirm,

		ConnectKeepRewardRequest,
		ConnectKeepRewardConfirm,
		TitleEquipRequest,
		TitleEquipConfirm,
		ItemProducedRequest,
		ItemProducedConfirm,
		RoyalRankUpRequest,
		RoyalRankUpConfirm,
		RoyalRankSkillChangeRequest,
		RoyalRankSkillChangeConfirm,
		RankingLeagueInfoRequest,
		RankingLeagueInfoConfirm,
		RankingLeagueStartRequest,
		RankingLeagueStartConfirm,
		RankingLeagueCancelNotify,
		RankingLeagueEndRequest,
		RankingLeagueEndConfirm,
		KingdomStoneInfoRequest,
		KingdomStoneInfoConfirm,
		KingdomStoneConversionRequest,
		KingdomStoneConversionConfirm,
		KingdomStoneLevelupRequest,
		KingdomStoneLevelupConfirm,

		FriendOnlineInfoRequest,
		FriendOnlineInfoConfirm,

		BattleFriendInviteRequest,
		BattleFriendInviteConfirm,
		BattleFriendInviteNotify,
		BattleFriendInviteCancel,

		AlarmSettingRequest,
		AlarmSettingConfirm,
		SecessionRequest,
		SecessionConfirm,

		TutorialSequenceNotify,
		/// <summary>
		/// Ping and MultiBattlePing further down are separate members with separate numbers.
		/// </summary>
		Ping,
		RankingLeagueFriendScoreRequest,
		RankingLeagueFriendScoreConfirm,
		RankingDefenceModeInfoRequest,
		RankingDefenceModeInfoConfirm,
		RankingDefenceModeFriendScoreRequest,
		RankingDefenceModeFriendScoreConfirm,

		LoadingCompleteRequest,
		LoadingCompleteConfirm,

		CoopTimeoutNotify,
		EventNotify,

		FreeForAllInfoRequest,
		FreeForallInfoConfirm,
		FreeForAllStartRequest,
		FreeForAllStartConfirm,
		FreeForAllFriendScoreRequest,
		FreeForAllFriendScoreConfirm,
		MultiBattleFreeForAllStart,
		MultiBattleFreeForAllEnd,
		MultiBattleAskBuffTake,
		MultiBattleShowBuffNotify,
		MultiBattleFreeForAllSerialKillNotify,
		MultiBattleFreeForAllScoreNotify,
		MultiBattlePing,
		ItemLockRequest,
		ItemLockConfirm,

		CouponRegisterRequest,
		CouponRegisterConfirm,

		GuildInfoRequest,
		GuildInfoConfirm,
		GuildJoinInfoRequest,
		GuildJoinInfoConfirm,
		GuildRandomRequest,
		GuildRandomConfirm,
		GuildCreateRequest,
		GuildCreateConfirm,
		GuildJoinRequest,
		GuildJoinConfirm,
		GuildJoinCancelRequest,
		GuildJoinCancelConfirm,
		GuildAcceptRequest,
		GuildAcceptConfirm,
		GuildAcceptCancelRequest,
		GuildAcceptCancelConfirm,
		GuildLeaveRequest,
		GuildLeaveConfirm,
		GuildSearchRequest,
		GuildSearchConfirm,
		GuildLeaderChangeRequest,
		GuildLeaderChangeConfirm,
		GuildGradeChangeRequest,
		GuildGradeChangeConfirm,
		GuildProveMethodChangeRequest,
		GuildProveMethodChangeConfirm,
		GuildNameChangeRequest,
		GuildNameChangeConfirm,
		GuildNotifyChangeRequest,
		GuildNotifyChangeConfirm,
		GuildAttendRequest,
		GuildAttendConfirm,
		GuildAttendRewardRequest,
		GuildAttendRewardConfirm,
		GuildChattingNotify,
		GuildAcceptNotify,
		GuildForceLeaveRequest,
		GuildForceLeaveConfirm,
		GuildForceLeaveNotify,

		IAPStartRequest,
		IAPStartConfirm,
		IAPEndRequest,
		IAPEndConfirm,

		LastWeekRankRequest,
		LastWeekRankConfirm,

		AddLoginAccountRequest,
		AddLoginAccountConfirm,

		HallOfFameSpeechBubbleRequest,
		HallOfFameSpeechBubbleConfirm,

		HallOfFameCheerRequest,
		HallOfFameCheerConfirm,

		HallOfFameActivateHalidomRequest,
		HallOfFameActivateHalidomConfirm,
		HallOfFameTouchHalidomRequest,
		HallOfFameTouchHalidomConfirm,

		ShopProductOpenNotify,
		ShopOpenRequest,
		ShopOpenConfirm,

		HallOfFameWeekKeyClearRequest,
		HallOfFameWeekKeyClearConfirm,

		GuildNoticeBoardRequest,
		GuildNoticeBoardConfirm,
		GuildInsertNoticeBoardRequest,
		GuildInsertNoticeBoardConfirm,

		HalidomAskActivateRequest,
		HalidomAskActivateConfirm,

		AbusingAlarmRequest,
		AbusingAlarmConfirm,

		ExtinctStageRequest,
		ExtinctStageConfirm,
		ExtinctStageCheckRequest,
		ExtinctStageCheckConfirm,
		ExtinctTicketAddRequest,
		ExtinctTicketAddConfirm,

		SequentialShopProductPopupRequest,
		SequentialShopProductPopupConfirm,

		MultiBattleCoopMemberInfo,
		MultiBattleDefenceModeMemberInfo,
		MultiBattleFreeForAllMemberInfo,
		MultiBattlePvpLeagueMemberInfo,
		MultiBattleEliteCoopMemberInfo,

		ReadyToStartRequest,
		ReadyToStartConfirm,
		CoopEliteBattleInfoRequest,
		CoopEliteBattleInfoConfirm,
		CoopEliteBattleFriendScoreRequest,
		CoopEliteBattleFriendScoreConfirm,
		CoopEliteBattleStartRequest,
		CoopEliteBattleStartConfirm,

		InviteMemberOnlineInfoRequest,
		InviteMemberOnlineInfoConfirm,

		RestRewardForMaxLevelRequest,
		RestRewardForMaxLevelConfirm,

		CoopEliteBattleMapIDRequest,
		CoopEliteBattleMapIDConfirm,

		PartyCreateRequest,
		PartyCreateConfirm,
		PartyUpdateRequest,
		PartyUpdateConfirm,
		PartyUpdateFromServerNotify,
		PartyInviteRequest,
		PartyInviteConfirm,
		PartyInviteFromServerNotify,
		PartyJoinRequest,
		PartyJoinConfirm,
		PartyJoinFromServerNotify,
		PartyMemberAddFromServerNotify,
		PartyMemberDelFromServerNotify,
		PartyMemberUpdateFromServerNotify,
		PartyMemberBanishRequest,
		PartyMemberBanishConfirm,
		PartyMemberLeaveRequest,
		PartyMemberLeaveConfirm,
		PartyDelRequest,
		PartyDelConfirm,
		PartyDelFromServerNotify,
		NameChangeRequest,
		NameChangeConfirm,
		PartyChatNotify,
		PartyChatFromServerNotify,
		PartyBattleStartRequest,
		PartyBattleStartConfirm,
		PartyBattleStartFromServerNotify,
		PartyBattleCancelFromServerNotify,

		AccessoriesSelectRequest,
		AccessoriesSelectConfirm,

		GuildGetOnlinePartyInviteMemberInfoRequest,
		GuildGetOnlinePartyInviteMemberInfoConfirm,

		EnterAuctionRequest,
		EnterAuctionConfirm,
		LeaveAuctionRequest,
		LeaveAuctionConfirm,

		InventoryInfoNotify,
		StackItemInfoNotify,
		GemInfoNotify,

		GuildEmblemChangeRequest,
		GuildEmblemChangeConfirm,

		/// <summary>
		/// InfinityTowerEnd_2_Request and its Confirm are members of their own, one number apart,
		/// and not aliases. InfinityTowerEndRequest and InfinityTowerEndConfirm keep their lower
		/// numbers.
		/// </summary>
		InfinityTowerEnd_2_Request,
		InfinityTowerEnd_2_Confirm,
		ActiveForground,

		GuildContributionRewardRequest,
		GuildContributionRewardConfirm,

		ClientUpdaterNotify,
		MultiBattleTotalOffenseRequest,
		MultiBattleTotalOffenseConfirm,
		ItemSelectedRequest,
		ItemSelectedConfirm,
		AgitInfoRequest,
		AgitInfoConfirm,
		AgitMoveRequest,
		AgitMoveConfirm,

		//[Rune]
		SelectedRuneRequest,
		/// <summary>
		/// This [Rune] heading, unlike the later one above SkillMasteryOpenRequest, still lies
		/// inside the implicit run. These two members therefore take the next numbers after
		/// AgitMoveConfirm.
		/// </summary>
		SelectedRuneConfirm,

		TradeRequest,
		TradeConfirm,

		//[Trend]
		SurveyAnswerRequest,
		SurveyAnswerConfirm,

		//[Infinity Tower] VIP 개인정보 노출 방지용
		TimeCheckNotify,

		// 장신구 부위벗기기
		ItemUnEquipManyRequest,
		/// <summary>
		/// ItemUnEquipManyConfirm closes the implicit run that starts at 0. The run has to end
		/// below 1000, because a member reaching 1000 would silently share its value with
		/// PartyListRequest.
		/// </summary>
		ItemUnEquipManyConfirm,

		// PVE Party
		PartyListRequest = 1000,
		/// <summary>
		/// PartyListRequest above is pinned to 1000, the same number as
		/// PacketIDIndex.PARTY_PUBLIC_PACKET_ID, so this is 1001. The block then runs from 1002 to
		/// 1009, ending at PartyPublicJoinCancelConfirm.
		/// </summary>
		PartyListConfirm,

		PartyPublicJoinRequest,
		PartyPublicJoinConfirm,
		PartyPublicJoinFromServerNotify,

		PartyPublicJoinAcceptRequest,
		PartyPublicJoinAcceptConfirm,
		PartyPublicJoinAcceptFromServerNotify,

		PartyPublicJoinCancelRequest,
		PartyPublicJoinCancelConfirm,

		//[EXPLORATION] 5차(219493)/시간의탑/exploration
		ExplorationStartRequest = 1100,
		/// <summary>
		/// ExplorationStartRequest is pinned to 1100, matching
		/// PacketIDIndex.EXPLORATION_START_PACKET_ID, so this is 1101. The headings inside this
		/// block do not restart it, and it counts on to 1120 at ExplorationGachaNotify.
		/// </summary>
		ExplorationStartConfirm,

		//client <-> World 존변경 (서식지 이동)
		ZoneEnterRequest,
		/// <summary>
		/// ZoneEnterRequest is 1102 and this is 1103. They are numbered as part of the exploration
		/// block even though the heading above them names a world zone change.
		/// </summary>
		ZoneEnterConfirm,
		ZoneLeaveRequest,
		ZoneLeaveConfirm,

		//Exploration Mode
		MultiBattleExplorationModeStart,
		MultiBattleExplorationModeEnd,
		MultiBattleExplorationMemberInfo,
		MultiBattleJoinInfo,

		// 서식지 퇴장 시, 방장/파티원 대상이 바뀌어야 할 경우 패킷 신설
		ZoneChangeHost,

		ExplorationMonsterSpawnRequest,
		ExplorationMonsterSpawnConfirm,

		ExplorationConditionUpdateNotify,

		ExplorationPickUpItemRequest,
		ExplorationPickUpItemConfirm,
		ExplorationContributionRequest,
		ExplorationContributionConfirm,

		ExplorationInfoRequest,
		ExplorationInfoConfirm,
		ExplorationGachaNotify,

		//[GuildBattle]
		GuildRankingInfoRequest = 1200,
		/// <summary>
		/// GuildRankingInfoRequest is 1200, so this is 1201. The block's 18 members fill 1200 to
		/// 1217, and a member appended at its end would get 1218, short of the next start at 1300.
		/// </summary>
		GuildRankingInfoConfirm,
		GuildBattleStartRequest,
		GuildBattleStartConfirm,
		GuildBattleJoinNotify,
		GuildBattleMemberInfo,
		MultiGuildBattleStart,
		MultiGuildBattleEnd,
		MultiBattleGuildBattleScoreNotify,
		GuildBattleBuffZoneEnter,
		GuildBattleBuffZoneLeave,
		GuildBattleBuffZoneActivate,
		GuildBattleBuffZoneStart,
		GuildBattleBuffZoneComplete,
		GuildBattleBuffZoneCancel,
		GuildBattleWeeklyRewardRequest,
		GuildBattleWeeklyRewardConfirm,
		GuildBattleSearchResultNotify,

		//[TreasureBox]
		TreasureBoxOpenStartRequest = 1300,
		/// <summary>
		/// This is 1301; the treasure box block covers 1300 to 1308, ending at
		/// TreasureBoxRewardNotify.
		/// </summary>
		TreasureBoxOpenStartConfirm,
		TreasureBoxOpenEndRequest,
		TreasureBoxOpenEndConfirm,
		TreasureBoxOpenSlotExpansionRequest,
		TreasureBoxOpenSlotExpansionConfirm,
		TreasureBoxInfoRequest,
		TreasureBoxInfoConfirm,
		TreasureBoxRewardNotify,

		//[Guild Store]
		GuildNotifyUpdateGuildInfo = 1400,
		/// <summary>
		/// GuildShopOpenRequest is 1401, one after GuildNotifyUpdateGuildInfo at 1400. The block
		/// ends at GuildInfoUpdateNotify, 1409.
		/// </summary>
		GuildShopOpenRequest,
		GuildShopOpenConfirm,
		GuildShopOpenNotify,
		GuildRankInfoRequest,
		GuildRankInfoConfirm,
		GuildRankInfoNotify,
		AgitShopActiveRquest,
		AgitShopActiveConfirm,
		GuildInfoUpdateNotify,

		// Pet
		PetEvolveRequest = 1500,
		/// <summary>
		/// This is 1501, one after PetEvolveRequest at 1500, the same start held by
		/// PacketIDIndex.PET_PACKET_ID.
		/// </summary>
		PetEvolveConfirm,

		//[Guardian]
		GuardianRebornRequest = 1600,
		/// <summary>
		/// This is 1601, one after GuardianRebornRequest at 1600.
		/// </summary>
		GuardianRebornConfirm,

		//[Rune]
		SkillMasteryOpenRequest = 1700,
		/// <summary>
		/// This is 1701; the skill mastery block ends at SkillMasteryTypeChangeConfirm, 1707.
		/// </summary>
		SkillMasteryOpenConfirm,
		SkillMasteryRegistRequest,
		SkillMasteryRegistConfirm,

		SkillMasteryInitRequest,
		SkillMasteryInitConfirm,

		SkillMasteryTypeChangeRequest,
		SkillMasteryTypeChangeConfirm,

		//[Use Item]
		UserLevelChangePotionRequest = 1800,
		UserLevelChangePotionConfirm,

		/// <summary>
		/// ItemComposeRequest continues the use item block at 1802, after
		/// UserLevelChangePotionConfirm at 1801.
		/// </summary>
		ItemComposeRequest,
		ItemComposeConfirm,

		//[EquipmentSlot Group]
		EquipmentSlotGroupChangeRequest = 1900,
		/// <summary>
		/// This is 1901, one after EquipmentSlotGroupChangeRequest at 1900.
		/// </summary>
		EquipmentSlotGroupChangeConfirm,

		//[Dispatch]
		DispatchInfoRequest = 2000,
		/// <summary>
		/// This is 2001; the dispatch block runs to DispatchEndConfirm at 2005.
		/// </summary>
		DispatchInfoConfirm,
		DispatchStartRequest,
		DispatchStartConfirm,
		DispatchEndRequest,
		DispatchEndConfirm,

		//[SealBook]
		SealedBookStoneAppendRequest = 2100,
		/// <summary>
		/// This is 2101; the sealed book block runs to SealedBookSocketChangeConfirm at 2105.
		/// </summary>
		SealedBookStoneAppendConfirm,
		SealedBookStoneRemoveRequest,
		SealedBookStoneRemoveConfirm,
		SealedBookSocketChangeRequest,
		SealedBookSocketChangeConfirm,

		//[Proof Tower]
		ProofTowerInfoRequest = 2200,
		/// <summary>
		/// This is 2201; the proof tower block runs to ProofTowerEndConfirm at 2205.
		/// </summary>
		ProofTowerInfoConfirm,
		ProofTowerStartRequest,
		ProofTowerStartConfirm,
		ProofTowerEndRequest,
		ProofTowerEndConfirm,

		//[Mileage Reward]
		MileageRewardRequest = 2300,
		/// <summary>
		/// This is 2301, one after MileageRewardRequest at 2300.
		/// </summary>
		MileageRewardConfirm,

		//[Reply Protocol]
		TankDeepSleep = 2400,
		/// <summary>
		/// PositionSync is 2401. It follows TankDeepSleep at 2400, the value PacketIDIndex names
		/// RELAY_START_PACKET_ID.
		/// </summary>
		PositionSync,

		//길드워페어
		GuildWarfareRegistRequest = 2500,
		/// <summary>
		/// This is 2501; the 19 members here span 2500 to 2518, ending at
		/// WarfareWeeklyRewardConfirm.
		/// </summary>
		GuildWarfareRegistConfirm,
		GuildWarfareStartRequest,
		GuildWarfareStartConfirm,
		GuildWarfareJoinNotify,
		GuildWarfareMemberInfo,
		MultiGuildWarfareStart,
		MultiGuildWarfareEnd,
		WarfareSkillDonationRequest,
		WarfareSkillDonationConfirm,
		WarfareSkillInfoNotify,
		GuildWarfareBaseInfosRequest,
		GuildWarfareBaseInfosConfirm,
		GuildWarfareInfoRequest,
		GuildWarfareInfoConfirm,
		TerritoryRewardRequest,
		TerritoryRewardConfirm,
		WarfareWeeklyRewardRequest,
		WarfareWeeklyRewardConfirm,

		//[AccrueReward]
		AccrueRewardUpdateRequest = 2600,
		/// <summary>
		/// This is 2601; the block ends at AccrueRewardReceiveConfirm, 2603.
		/// </summary>
		AccrueRewardUpdateConfirm,
		AccrueRewardReceiveRequest,
		AccrueRewardReceiveConfirm,

		//[Elemental]
		ElementalChangeRequest = 2700,
		/// <summary>
		/// This is 2701; the block ends at ElementalLevelupConfirm, 2703.
		/// </summary>
		ElementalChangeConfirm,
		ElementalLevelupRequest,
		ElementalLevelupConfirm,

		//Marble
		MarbleInfoRequest = 2800,
		/// <summary>
		/// This is 2801, one after MarbleInfoRequest at 2800.
		/// </summary>
		MarbleInfoConfirm,
		MarbleThrowRequest,
		MarbleThrowConfirm,
		MarbleRewardRequest,
		/// <summary>
		/// MarbleRewardConfirm is 2805, the highest value in any numbered block. Only
		/// DividedPacketID at short.MaxValue - 1 (32766) and CipherPacketID at short.MaxValue
		/// (32767) sit above it. A new block therefore needs its own explicit start between 2806
		/// and 32765 and must end before it reaches those two values.
		/// </summary>
		MarbleRewardConfirm,

		// 여러명의 유저가 보내는 패킷
		DividedPacketID = short.MaxValue - 1,

		// 암호화 된 패킷
		CipherPacketID = short.MaxValue,

	}
}
