/*
 * Turns raw packet bytes from a Reader into freshly built packet objects for shop, skill, treasure
 * box, shared storage, combat-state and village messages. Each overload creates its packet and
 * then fills its fields one by one. It does so by calling the ReadStream overload that matches
 * each field's declared type, so one top-level call works down to primitive reads. Nothing in the
 * stream marks field boundaries, so the order of the calls is the wire layout, and the sender must
 * write the same fields in the same order. The only state these methods share is the reader's
 * position, which moves forward with each read.
 */
#define DETAIL_LOG
using UnityEngine;
using System;
using ServerLibrary.Packets;
using ServerLibrary.Packets.LoginServer;
using ServerLibrary.Packets.SharedStorage;

namespace ServerLibrary.Packets;

internal static partial class PacketReader
{
#region select creature confirm
	/// <summary>
	/// Rebuilds the character-selection reply from thirty-one fields read back to back, the longest
	/// layout here. Inserting, removing or retyping any field in this list shifts every read after
	/// it. Every later value would then be read from the wrong bytes, so any change has to be made
	/// at the same position on the sending side.
	/// </summary>
	private static void ReadStream(Reader reader, out SelectCreatureConfirmPacket result)
	{
		// The instance must exist before its members can be passed as out targets. Those members
		// must be fields, because C# does not accept properties as out arguments, so turning any
		// of them into a property would stop these readers from compiling.
		result = new SelectCreatureConfirmPacket();
		// Success is read first, but no branch depends on it. Every following field is read
		// whatever its value, so a failed reply still has to carry the full body.
		ReadStream(reader, out result.Success);
		ReadStream(reader, out result.classID);
		ReadStream(reader, out result.InventoryItems);
		ReadStream(reader, out result.StackInventoryItems);
		ReadStream(reader, out result.SkillGrownLockIDs);
		ReadStream(reader, out result.SP);
		ReadStream(reader, out result.PurchaseSP);
		ReadStream(reader, out result.TicketInfos);
		ReadStream(reader, out result.MapClearInfos);
		ReadStream(reader, out result.RewardAvailableMissions);
		ReadStream(reader, out result.RegionID);
		ReadStream(reader, out result.ExpansionCount);
		ReadStream(reader, out result.PetExpansionCount);
		// EquipStackItem and EquipStackItem2 are read one after the other. If both have the same
		// type, swapping these two lines would silently swap their values instead of failing.
		ReadStream(reader, out result.EquipStackItem);
		ReadStream(reader, out result.EquipStackItem2);
		ReadStream(reader, out result.RestSeconds);
		ReadStream(reader, out result.ConnectKeepSeconds);
		ReadStream(reader, out result.EarnedTitles);
		ReadStream(reader, out result.RoyalRankExp);
		ReadStream(reader, out result.RoyalRankSkillIndex);
		ReadStream(reader, out result.InfinityTowerAdvancedStartAvailableInfos);
		ReadStream(reader, out result.TutorialEnabled);
		ReadStream(reader, out result.TutorialSequence);
		ReadStream(reader, out result.ShopProductOpenInfos);
		ReadStream(reader, out result.Akkad);
		ReadStream(reader, out result.SkillMasteryInfos);
		ReadStream(reader, out result.CurrentSkillMastery);
		ReadStream(reader, out result.OpenSkillMastery);
		ReadStream(reader, out result.IsGuardian);
		ReadStream(reader, out result.ActivatedEquipmentSlotGroup);
		// GuardinRewardType is the last field read, so anything the sender writes after it is left
		// unread by this method.
		ReadStream(reader, out result.GuardinRewardType);
	}

#endregion

#region select creature request
	/// <summary>
	/// Reads the chosen ClassID and then the RequestKey, which closes this request.
	/// </summary>
	private static void ReadStream(Reader reader, out SelectCreatureRequestPacket result)
	{
		result = new SelectCreatureRequestPacket();
		ReadStream(reader, out result.ClassID);
		ReadStream(reader, out result.RequestKey);
	}

#endregion

#region shared storage info confirm
	/// <summary>
	/// Reads Success ahead of the two inventory collections, in the same relative order they have
	/// in the select creature confirm layout.
	/// </summary>
	private static void ReadStream(Reader reader, out SharedStorageInfoConfirmPacket result)
	{
		result = new SharedStorageInfoConfirmPacket();
		ReadStream(reader, out result.Success);
		ReadStream(reader, out result.InventoryItems);
		ReadStream(reader, out result.StackInventoryItems);
	}

#endregion

#region shared storage info request
	private static void ReadStream(Reader reader, out SharedStorageInfoRequestPacket result)
	{
		result = new SharedStorageInfoRequestPacket();
		ReadStream(reader, out result.RequestKey);
	}

#endregion

#region shared storage item confirm
	/// <summary>
	/// After Result and the storage type, ItemID is followed by one whole InventoryItem, whose
	/// overload decides how many bytes that item takes.
	/// </summary>
	private static void ReadStream(Reader reader, out SharedStorageItemConfirmPacket result)
	{
		result = new SharedStorageItemConfirmPacket();
		ReadStream(reader, out result.Result);
		ReadStream(reader, out result.SharedStorageType);
		ReadStream(reader, out result.ItemID);
		ReadStream(reader, out result.InventoryItem);
	}

#endregion

#region shared storage item request
	/// <summary>
	/// Storage type and ItemID come in the same order as in the confirm that follows Result, with
	/// RequestKey added at the end.
	/// </summary>
	private static void ReadStream(Reader reader, out SharedStorageItemRequestPacket result)
	{
		result = new SharedStorageItemRequestPacket();
		ReadStream(reader, out result.SharedStorageType);
		ReadStream(reader, out result.ItemID);
		ReadStream(reader, out result.RequestKey);
	}

#endregion

#region shared storage stack item confirm
	/// <summary>
	/// StackCount and StorageStackCount are two separate counts read back to back. Their order
	/// alone tells them apart, so they must not be reordered.
	/// </summary>
	private static void ReadStream(Reader reader, out SharedStorageStackItemConfirmPacket result)
	{
		result = new SharedStorageStackItemConfirmPacket();
		ReadStream(reader, out result.Result);
		ReadStream(reader, out result.SharedStorageType);
		ReadStream(reader, out result.StackItemTableID);
		ReadStream(reader, out result.StackCount);
		ReadStream(reader, out result.StorageStackCount);
	}

#endregion

#region shared storage stack item request
	/// <summary>
	/// Same leading pair as the stack confirm after its Result, then StackCount and the closing
	/// RequestKey.
	/// </summary>
	private static void ReadStream(Reader reader, out SharedStorageStackItemRequestPacket result)
	{
		result = new SharedStorageStackItemRequestPacket();
		ReadStream(reader, out result.SharedStorageType);
		ReadStream(reader, out result.StackItemTableID);
		ReadStream(reader, out result.StackCount);
		ReadStream(reader, out result.RequestKey);
	}

#endregion

#region shield broken
	/// <summary>
	/// Carries only the NetID of the affected object.
	/// </summary>
	private static void ReadStream(Reader reader, out ShieldBrokenPacket result)
	{
		result = new ShieldBrokenPacket();
		ReadStream(reader, out result.NetID);
	}

#endregion

#region sequential shop product popup request
	private static void ReadStream(Reader reader, out SequentialShopProductPopupRequestPacket result)
	{
		result = new SequentialShopProductPopupRequestPacket();
		ReadStream(reader, out result.RequestKey);
	}

#endregion

#region sequential shop product popup confirm
	/// <summary>
	/// Unlike most confirms here, there is no leading result field; the body is just the product
	/// collection.
	/// </summary>
	private static void ReadStream(Reader reader, out SequentialShopProductPopupConfirmPacket result)
	{
		result = new SequentialShopProductPopupConfirmPacket();
		ReadStream(reader, out result.SequentialShopProducts);
	}

#endregion

#region shop open request
	private static void ReadStream(Reader reader, out ShopOpenRequestPacket result)
	{
		result = new ShopOpenRequestPacket();
		ReadStream(reader, out result.RequestKey);
	}

#endregion

#region shop open confirm
	/// <summary>
	/// Also has no result field; event infos come first, then the mileage point and reward step.
	/// </summary>
	private static void ReadStream(Reader reader, out ShopOpenConfirmPacket result)
	{
		result = new ShopOpenConfirmPacket();
		ReadStream(reader, out result.ShopEventInfos);
		ReadStream(reader, out result.MileagePoint);
		ReadStream(reader, out result.MileageRewardStep);
	}

#endregion

#region shop purchase confirm
	private static void ReadStream(Reader reader, out ShopPurchaseConfirmPacket result)
	{
		result = new ShopPurchaseConfirmPacket();
		ReadStream(reader, out result.Result);
		ReadStream(reader, out result.ResultProduct);
	}

#endregion

#region shop purchase request
	/// <summary>
	/// ShopTableID is followed by the IsEventGoods flag and then RequestKey.
	/// </summary>
	private static void ReadStream(Reader reader, out ShopPurchaseRequestPacket result)
	{
		result = new ShopPurchaseRequestPacket();
		ReadStream(reader, out result.ShopTableID);
		ReadStream(reader, out result.IsEventGoods);
		ReadStream(reader, out result.RequestKey);
	}

#endregion

#region shop product open notify
	private static void ReadStream(Reader reader, out ShopProductOpenNotifyPacket result)
	{
		result = new ShopProductOpenNotifyPacket();
		ReadStream(reader, out result.ShopProductOpenInfos);
	}

#endregion

#region show hide core targeting effect
	private static void ReadStream(Reader reader, out ShowHideCoreTargetingEffectPacket result)
	{
		result = new ShowHideCoreTargetingEffectPacket();
		ReadStream(reader, out result.NetID);
		ReadStream(reader, out result.ShouldShow);
	}

#endregion

#region skill init confirm
	/// <summary>
	/// After Result, SkillInitType and TabIndices come in the same order as in the request,
	/// followed by the remaining SP and gold.
	/// </summary>
	private static void ReadStream(Reader reader, out SkillInitConfirmPacket result)
	{
		result = new SkillInitConfirmPacket();
		ReadStream(reader, out result.Result);
		ReadStream(reader, out result.SkillInitType);
		ReadStream(reader, out result.TabIndices);
		ReadStream(reader, out result.RemainSP);
		ReadStream(reader, out result.Gold);
	}

#endregion

#region skill init request
	/// <summary>
	/// Reads a whole collection of tab indices, while the mastery init request below reads a single
	/// TabIndex.
	/// </summary>
	private static void ReadStream(Reader reader, out SkillInitRequestPacket result)
	{
		result = new SkillInitRequestPacket();
		ReadStream(reader, out result.SkillInitType);
		ReadStream(reader, out result.TabIndices);
		ReadStream(reader, out result.RequestKey);
	}

#endregion

#region skill lock remove confirm
	/// <summary>
	/// Reads Result, UnlockID and Gem in that order, so UnlockID lines up with the value sent in
	/// the matching request.
	/// </summary>
	private static void ReadStream(Reader reader, out SkillLockRemoveConfirmPacket result)
	{
		result = new SkillLockRemoveConfirmPacket();
		ReadStream(reader, out result.Result);
		ReadStream(reader, out result.UnlockID);
		ReadStream(reader, out result.Gem);
	}

#endregion

#region skill lock remove request
	private static void ReadStream(Reader reader, out SkillLockRemoveRequestPacket result)
	{
		result = new SkillLockRemoveRequestPacket();
		ReadStream(reader, out result.UnlockID);
		ReadStream(reader, out result.RequestKey);
	}

#endregion

#region skill mastery init request
	/// <summary>
	/// Same shape as the skill init request, except that the middle field is a single TabIndex
	/// rather than a collection.
	/// </summary>
	private static void ReadStream(Reader reader, out SkillMasteryInitRequestPacket result)
	{
		result = new SkillMasteryInitRequestPacket();
		ReadStream(reader, out result.SkillInitType);
		ReadStream(reader, out result.TabIndex);
		ReadStream(reader, out result.RequestKey);
	}

#endregion

#region skill mastery init confirm
	/// <summary>
	/// Result, then the mastery info collection, then the client updater as the final field.
	/// </summary>
	private static void ReadStream(Reader reader, out SkillMasteryInitConfirmPacket result)
	{
		result = new SkillMasteryInitConfirmPacket();
		ReadStream(reader, out result.Result);
		ReadStream(reader, out result.SkillMasteryInfos);
		ReadStream(reader, out result._ClientUpdater);
	}

#endregion

#region skill mastery open request
	private static void ReadStream(Reader reader, out SkillMasteryOpenRequestPacket result)
	{
		result = new SkillMasteryOpenRequestPacket();
		ReadStream(reader, out result.SkillMasteryType);
		ReadStream(reader, out result.RequestKey);
	}

#endregion

#region skill mastery open confirm
	private static void ReadStream(Reader reader, out SkillMasteryOpenConfirmPacket result)
	{
		result = new SkillMasteryOpenConfirmPacket();
		ReadStream(reader, out result.Result);
		ReadStream(reader, out result.SkillMasteryType);
		ReadStream(reader, out result._ClientUpdater);
	}

#endregion

#region skill mastery regist request
	/// <summary>
	/// The four mastery IDs are separate fields read in index order 0 to 3. The layout is therefore
	/// always exactly four IDs, not a counted list.
	/// </summary>
	private static void ReadStream(Reader reader, out SkillMasteryRegistRequestPacket result)
	{
		result = new SkillMasteryRegistRequestPacket();
		ReadStream(reader, out result.TabIndex);
		ReadStream(reader, out result.SkillMasteryID_0);
		ReadStream(reader, out result.SkillMasteryID_1);
		ReadStream(reader, out result.SkillMasteryID_2);
		ReadStream(reader, out result.SkillMasteryID_3);
		ReadStream(reader, out result.RequestKey);
	}

#endregion

#region skill mastery regist confirm
	/// <summary>
	/// Returns a single SkillMasteryInfo after Result, not the collection used by the init confirm.
	/// </summary>
	private static void ReadStream(Reader reader, out SkillMasteryRegistConfirmPacket result)
	{
		result = new SkillMasteryRegistConfirmPacket();
		ReadStream(reader, out result.Result);
		ReadStream(reader, out result.SkillMasteryInfo);
	}

#endregion

#region skill mastery type change request
	private static void ReadStream(Reader reader, out SkillMasteryTypeChangeRequestPacket result)
	{
		result = new SkillMasteryTypeChangeRequestPacket();
		ReadStream(reader, out result.SkillMasteryType);
		ReadStream(reader, out result.RequestKey);
	}

#endregion

#region skill mastery type change confirm
	/// <summary>
	/// The body is only Result.
	/// </summary>
	private static void ReadStream(Reader reader, out SkillMasteryTypeChangeConfirmPacket result)
	{
		result = new SkillMasteryTypeChangeConfirmPacket();
		ReadStream(reader, out result.Result);
	}

#endregion

#region skill point purchase confirm
	/// <summary>
	/// RemainSP is read before PurchaseSP, the reverse of the order these two names appear in the
	/// select creature confirm.
	/// </summary>
	private static void ReadStream(Reader reader, out SkillPointPurchaseConfirmPacket result)
	{
		result = new SkillPointPurchaseConfirmPacket();
		ReadStream(reader, out result.Result);
		ReadStream(reader, out result.RemainSP);
		ReadStream(reader, out result.PurchaseSP);
		ReadStream(reader, out result.Gem);
	}

#endregion

#region skill point purchase request
	private static void ReadStream(Reader reader, out SkillPointPurchaseRequestPacket result)
	{
		result = new SkillPointPurchaseRequestPacket();
		ReadStream(reader, out result.SkillPoint);
		ReadStream(reader, out result.RequestKey);
	}

#endregion

#region skill grown confirm
	private static void ReadStream(Reader reader, out SkillGrownConfirmPacket result)
	{
		result = new SkillGrownConfirmPacket();
		ReadStream(reader, out result.Result);
		ReadStream(reader, out result.SkillGrownTableID);
		ReadStream(reader, out result.RemainSP);
	}

#endregion

#region skill grown request
	private static void ReadStream(Reader reader, out SkillGrownRequestPacket result)
	{
		result = new SkillGrownRequestPacket();
		ReadStream(reader, out result.SkillGrownTableID);
		ReadStream(reader, out result.RequestKey);
	}

#endregion

#region spawn
	/// <summary>
	/// The leading NetID, Position and RotationY triple is shared by the stand, threaten, turn and
	/// tank deep sleep layouts. Spawn extends it with HP and RespawnCount.
	/// </summary>
	private static void ReadStream(Reader reader, out SpawnPacket result)
	{
		result = new SpawnPacket();
		ReadStream(reader, out result.NetID);
		ReadStream(reader, out result.Position);
		ReadStream(reader, out result.RotationY);
		ReadStream(reader, out result.HP);
		ReadStream(reader, out result.RespawnCount);
	}

#endregion

#region stand
	/// <summary>
	/// The plain pose triple with nothing after it.
	/// </summary>
	private static void ReadStream(Reader reader, out StandPacket result)
	{
		result = new StandPacket();
		ReadStream(reader, out result.NetID);
		ReadStream(reader, out result.Position);
		ReadStream(reader, out result.RotationY);
	}

#endregion

#region sticked
	/// <summary>
	/// The target's NetID is read before AttackerNetID. Swapping these lines would swap victim and
	/// attacker without any error, since both are net IDs.
	/// </summary>
	private static void ReadStream(Reader reader, out StickedPacket result)
	{
		result = new StickedPacket();
		ReadStream(reader, out result.NetID);
		ReadStream(reader, out result.AttackerNetID);
		ReadStream(reader, out result.WeaponBoneType);
		ReadStream(reader, out result.DefeatType);
	}

#endregion

#region survey answer request
	/// <summary>
	/// AnwserCount is read as its own field before Answers. The Answers read takes no count
	/// argument, so its overload determines on its own how many elements it consumes.
	/// </summary>
	private static void ReadStream(Reader reader, out SurveyAnswerRequestPacket result)
	{
		result = new SurveyAnswerRequestPacket();
		ReadStream(reader, out result.SurveyID);
		ReadStream(reader, out result.Mode);
		ReadStream(reader, out result.AnwserCount);
		ReadStream(reader, out result.Answers);
		ReadStream(reader, out result.RequestKey);
	}

#endregion

#region survey answer confirm
	/// <summary>
	/// Result followed by the mailbox info collection.
	/// </summary>
	private static void ReadStream(Reader reader, out SurveyAnswerConfirmPacket result)
	{
		result = new SurveyAnswerConfirmPacket();
		ReadStream(reader, out result.Result);
		ReadStream(reader, out result.MailBoxInfos);
	}

#endregion

#region tank deep sleep
	/// <summary>
	/// Here AttackerNetID follows the full pose, whereas the sticked layout reads it right after
	/// NetID.
	/// </summary>
	private static void ReadStream(Reader reader, out TankDeepSleepPacket result)
	{
		result = new TankDeepSleepPacket();
		ReadStream(reader, out result.NetID);
		ReadStream(reader, out result.Position);
		ReadStream(reader, out result.RotationY);
		ReadStream(reader, out result.AttackerNetID);
	}

#endregion

#region threaten
	/// <summary>
	/// The pose triple followed by an Index.
	/// </summary>
	private static void ReadStream(Reader reader, out ThreatenPacket result)
	{
		result = new ThreatenPacket();
		ReadStream(reader, out result.NetID);
		ReadStream(reader, out result.Position);
		ReadStream(reader, out result.RotationY);
		ReadStream(reader, out result.Index);
	}

#endregion

#region time check notify
	/// <summary>
	/// A single IsTimeCheck value.
	/// </summary>
	private static void ReadStream(Reader reader, out TimeCheckNotifyPacket result)
	{
		result = new TimeCheckNotifyPacket();
		ReadStream(reader, out result.IsTimeCheck);
	}

#endregion

#region title equip confirm
	/// <summary>
	/// The result comes first, then the title table ID that is now current.
	/// </summary>
	private static void ReadStream(Reader reader, out TitleEquipConfirmPacket result)
	{
		result = new TitleEquipConfirmPacket();
		ReadStream(reader, out result.TitleEquipResult);
		ReadStream(reader, out result.CurrentTitleTableID);
	}

#endregion

#region title equip request
	private static void ReadStream(Reader reader, out TitleEquipRequestPacket result)
	{
		result = new TitleEquipRequestPacket();
		ReadStream(reader, out result.TitleTableID);
		ReadStream(reader, out result.RequestKey);
	}

#endregion

#region treasure box info request
	private static void ReadStream(Reader reader, out TreasureBoxInfoRequestPacket result)
	{
		result = new TreasureBoxInfoRequestPacket();
		ReadStream(reader, out result.RequestKey);
	}

#endregion

#region treasure box info confirm
	/// <summary>
	/// The whole body is one treasure box info collection.
	/// </summary>
	private static void ReadStream(Reader reader, out TreasureBoxInfoConfirmPacket result)
	{
		result = new TreasureBoxInfoConfirmPacket();
		ReadStream(reader, out result._TreasureBoxInfos);
	}

#endregion

#region treasure box open end request
	/// <summary>
	/// Reads _SortNum and _OPCode before RequestKey. The open start request below reads only
	/// _SortNum, so the two requests differ by that one middle field.
	/// </summary>
	private static void ReadStream(Reader reader, out TreasureBoxOpenEndRequestPacket result)
	{
		result = new TreasureBoxOpenEndRequestPacket();
		ReadStream(reader, out result._SortNum);
		ReadStream(reader, out result._OPCode);
		ReadStream(reader, out result.RequestKey);
	}

#endregion

#region treasure box open end confirm
	/// <summary>
	/// _Result followed by _ClientUpdater. The open start confirm and reward notify layouts are
	/// identical and differ only in the packet type.
	/// </summary>
	private static void ReadStream(Reader reader, out TreasureBoxOpenEndConfirmPacket result)
	{
		result = new TreasureBoxOpenEndConfirmPacket();
		ReadStream(reader, out result._Result);
		ReadStream(reader, out result._ClientUpdater);
	}

#endregion

#region treasure box open slot expansion request
	private static void ReadStream(Reader reader, out TreasureBoxOpenSlotExpansionRequestPacket result)
	{
		result = new TreasureBoxOpenSlotExpansionRequestPacket();
		ReadStream(reader, out result.RequestKey);
	}

#endregion

#region treasure box open slot expansion confirm
	/// <summary>
	/// _OpenSlotMaxCount sits between _Result and _ClientUpdater, so this confirm is one field
	/// longer than the other treasure box confirms.
	/// </summary>
	private static void ReadStream(Reader reader, out TreasureBoxOpenSlotExpansionConfirmPacket result)
	{
		result = new TreasureBoxOpenSlotExpansionConfirmPacket();
		ReadStream(reader, out result._Result);
		ReadStream(reader, out result._OpenSlotMaxCount);
		ReadStream(reader, out result._ClientUpdater);
	}

#endregion

#region treasure box open start request
	private static void ReadStream(Reader reader, out TreasureBoxOpenStartRequestPacket result)
	{
		result = new TreasureBoxOpenStartRequestPacket();
		ReadStream(reader, out result._SortNum);
		ReadStream(reader, out result.RequestKey);
	}

#endregion

#region treasure box open start confirm
	private static void ReadStream(Reader reader, out TreasureBoxOpenStartConfirmPacket result)
	{
		result = new TreasureBoxOpenStartConfirmPacket();
		ReadStream(reader, out result._Result);
		ReadStream(reader, out result._ClientUpdater);
	}

#endregion

#region treasure box reward notify
	private static void ReadStream(Reader reader, out TreasureBoxRewardNotifyPacket result)
	{
		result = new TreasureBoxRewardNotifyPacket();
		ReadStream(reader, out result._Result);
		ReadStream(reader, out result._ClientUpdater);
	}

#endregion

#region trigger invoke
	/// <summary>
	/// Reads NetID, TriggerID and InteractionCount, with no key field.
	/// </summary>
	private static void ReadStream(Reader reader, out TriggerInvoketPacket result)
	{
		result = new TriggerInvoketPacket();
		ReadStream(reader, out result.NetID);
		ReadStream(reader, out result.TriggerID);
		ReadStream(reader, out result.InteractionCount);
	}

#endregion

#region trigger request
	/// <summary>
	/// Differs from the invoke layout by PermitSameKey between TriggerID and InteractionCount, and
	/// it ends without a RequestKey.
	/// </summary>
	private static void ReadStream(Reader reader, out TriggerRequestPacket result)
	{
		result = new TriggerRequestPacket();
		ReadStream(reader, out result.NetID);
		ReadStream(reader, out result.TriggerID);
		ReadStream(reader, out result.PermitSameKey);
		ReadStream(reader, out result.InteractionCount);
	}

#endregion

#region turn
	/// <summary>
	/// The pose triple followed by TurnType.
	/// </summary>
	private static void ReadStream(Reader reader, out TurnPacket result)
	{
		result = new TurnPacket();
		ReadStream(reader, out result.NetID);
		ReadStream(reader, out result.Position);
		ReadStream(reader, out result.RotationY);
		ReadStream(reader, out result.TurnType);
	}

#endregion

#region tutorial sequence notify
	private static void ReadStream(Reader reader, out TutorialSequenceNotifyPacket result)
	{
		result = new TutorialSequenceNotifyPacket();
		ReadStream(reader, out result.TutorialSequence);
	}

#endregion

#region use hp potion
	/// <summary>
	/// The HP, MP and special potion readers share the same NetID-then-Value layout. Only the
	/// packet type they produce tells them apart.
	/// </summary>
	private static void ReadStream(Reader reader, out UseHpPotionPacket result)
	{
		result = new UseHpPotionPacket();
		ReadStream(reader, out result.NetID);
		ReadStream(reader, out result.Value);
	}

#endregion

#region use mp potion
	private static void ReadStream(Reader reader, out UseMpPotionPacket result)
	{
		result = new UseMpPotionPacket();
		ReadStream(reader, out result.NetID);
		ReadStream(reader, out result.Value);
	}

#endregion

#region use special potion
	private static void ReadStream(Reader reader, out UseSpecialPotionPacket result)
	{
		result = new UseSpecialPotionPacket();
		ReadStream(reader, out result.NetID);
		ReadStream(reader, out result.Value);
	}

#endregion

#region agit info confirm
	/// <summary>
	/// Success, then village ID and village server ID, then the room info collection.
	/// </summary>
	private static void ReadStream(Reader reader, out AgitInfoConfirmPacket result)
	{
		result = new AgitInfoConfirmPacket();
		ReadStream(reader, out result.Success);
		ReadStream(reader, out result.VillageID);
		ReadStream(reader, out result.VillageServerID);
		ReadStream(reader, out result.RoomInfos);
	}

#endregion

#region agit info request
	private static void ReadStream(Reader reader, out AgitInfoRequestPacket result)
	{
		result = new AgitInfoRequestPacket();
		ReadStream(reader, out result.GuildID);
		ReadStream(reader, out result.RequestKey);
	}

#endregion

#region agit move confirm
	/// <summary>
	/// Same sequence as the village move confirm, from Result through InstantKey, with RoomInfos
	/// appended at the end.
	/// </summary>
	private static void ReadStream(Reader reader, out AgitMoveConfirmPacket result)
	{
		result = new AgitMoveConfirmPacket();
		ReadStream(reader, out result.Result);
		ReadStream(reader, out result.VillageIP);
		ReadStream(reader, out result.VillagePort);
		ReadStream(reader, out result.VillageID);
		ReadStream(reader, out result.InstantKey);
		ReadStream(reader, out result.RoomInfos);
	}

#endregion

#region agit move request
	/// <summary>
	/// Village ID and server ID come before GuildID and InstantKey, and RequestKey closes the
	/// request.
	/// </summary>
	private static void ReadStream(Reader reader, out AgitMoveRequestPacket result)
	{
		result = new AgitMoveRequestPacket();
		ReadStream(reader, out result.VillageID);
		ReadStream(reader, out result.VillageServerID);
		ReadStream(reader, out result.GuildID);
		ReadStream(reader, out result.InstantKey);
		ReadStream(reader, out result.RequestKey);
	}

#endregion

#region authorize village confirm
	/// <summary>
	/// Success followed by the NetID assigned on success; NetID is read even when Success is false.
	/// </summary>
	private static void ReadStream(Reader reader, out AuthorizeVillageConfirmPacket result)
	{
		result = new AuthorizeVillageConfirmPacket();
		ReadStream(reader, out result.Success);
		ReadStream(reader, out result.NetID);
	}

#endregion

#region authorize village request
	/// <summary>
	/// Identity fields come first and the pose last. There is no trailing RequestKey here.
	/// </summary>
	private static void ReadStream(Reader reader, out AuthorizeVillageRequestPacket result)
	{
		result = new AuthorizeVillageRequestPacket();
		ReadStream(reader, out result.UserID);
		ReadStream(reader, out result.InstantKey);
		ReadStream(reader, out result.VillageID);
		ReadStream(reader, out result.Position);
		ReadStream(reader, out result.RotationY);
	}

#endregion

#region village change other user state
	/// <summary>
	/// NetID identifies the other user, followed by the new State, MapID and MatchRoomID.
	/// </summary>
	private static void ReadStream(Reader reader, out VillageChangeOtherUserStatePacket result)
	{
		result = new VillageChangeOtherUserStatePacket();
		ReadStream(reader, out result.NetID);
		ReadStream(reader, out result.State);
		ReadStream(reader, out result.MapID);
		ReadStream(reader, out result.MatchRoomID);
	}

#endregion

#region village change user state
	private static void ReadStream(Reader reader, out VillageChangeUserStatePacket result)
	{
		result = new VillageChangeUserStatePacket();
		ReadStream(reader, out result.State);
	}

#endregion

#region village chat
	/// <summary>
	/// Sender identity and ChatTitleID precede NetID, and Msg is read last.
	/// </summary>
	private static void ReadStream(Reader reader, out VillageChatPacket result)
	{
		result = new VillageChatPacket();
		ReadStream(reader, out result.UserID);
		ReadStream(reader, out result.ClassID);
		ReadStream(reader, out result.ChatTitleID);
		ReadStream(reader, out result.NetID);
		ReadStream(reader, out result.Msg);
	}

#endregion

#region village confirm
	/// <summary>
	/// Same address-and-key sequence as the village move confirm, but it starts with Success
	/// instead of Result.
	/// </summary>
	private static void ReadStream(Reader reader, out VillageConfirmPacket result)
	{
		result = new VillageConfirmPacket();
		ReadStream(reader, out result.Success);
		ReadStream(reader, out result.VillageIP);
		ReadStream(reader, out result.VillagePort);
		ReadStream(reader, out result.VillageID);
		ReadStream(reader, out result.InstantKey);
	}

#endregion

#region village get user list request
	/// <summary>
	/// Reads nothing and never touches the reader; the packet has no body on the wire.
	/// </summary>
	private static void ReadStream(Reader reader, out VillageGetUserListRequestPacket result)
	{
		result = new VillageGetUserListRequestPacket();
	}

#endregion

#region village get user list confirm
	/// <summary>
	/// The body is the user info collection.
	/// </summary>
	private static void ReadStream(Reader reader, out VillageGetUserListConfirmPacket result)
	{
		result = new VillageGetUserListConfirmPacket();
		ReadStream(reader, out result.UserInfos);
	}

#endregion

#region village move request
	private static void ReadStream(Reader reader, out VillageMoveRequestPacket result)
	{
		result = new VillageMoveRequestPacket();
		ReadStream(reader, out result.VillageID);
		ReadStream(reader, out result.RequestKey);
	}

#endregion

#region village move confirm
	private static void ReadStream(Reader reader, out VillageMoveConfirmPacket result)
	{
		result = new VillageMoveConfirmPacket();
		ReadStream(reader, out result.Result);
		ReadStream(reader, out result.VillageIP);
		ReadStream(reader, out result.VillagePort);
		ReadStream(reader, out result.VillageID);
		ReadStream(reader, out result.InstantKey);
	}

#endregion

#region village request
	/// <summary>
	/// Like the user list request, it reads no fields and leaves the reader position as it was.
	/// </summary>
	private static void ReadStream(Reader reader, out VillageRequestPacket result)
	{
		result = new VillageRequestPacket();
	}

#endregion

#region village send chat
	/// <summary>
	/// The body is only the message text.
	/// </summary>
	private static void ReadStream(Reader reader, out VillageSendChatPacket result)
	{
		result = new VillageSendChatPacket();
		ReadStream(reader, out result.Msg);
	}

#endregion

#region village user enter
	/// <summary>
	/// PlayerInfo comes first. The pose comes last and is read into Rotation rather than RotationY,
	/// so its overload may differ from the one used for the RotationY fields above.
	/// </summary>
	private static void ReadStream(Reader reader, out VillageUserEnterPacket result)
	{
		result = new VillageUserEnterPacket();
		ReadStream(reader, out result.PlayerInfo);
		ReadStream(reader, out result.State);
		ReadStream(reader, out result.MapID);
		ReadStream(reader, out result.MatchRoomID);
		ReadStream(reader, out result.Position);
		ReadStream(reader, out result.Rotation);
	}

#endregion

#region village user guild name changed
	/// <summary>
	/// NetID, then the new guild name, then the emblem info.
	/// </summary>
	private static void ReadStream(Reader reader, out VillageUserGuildNameChangedPacket result)
	{
		result = new VillageUserGuildNameChangedPacket();
		ReadStream(reader, out result.NetID);
		ReadStream(reader, out result.GuildName);
		ReadStream(reader, out result.GuildEmblemMiniInfo);
	}

#endregion

#region village user item changed
	/// <summary>
	/// NetID followed by the equipped item collection.
	/// </summary>
	private static void ReadStream(Reader reader, out VillageUserItemChangedPacket result)
	{
		result = new VillageUserItemChangedPacket();
		ReadStream(reader, out result.NetID);
		ReadStream(reader, out result.EquipItems);
	}

#endregion

#region village user item message
	/// <summary>
	/// This message identifies the sender by UserID and names rather than by NetID, and
	/// ItemMessageType comes after the item list.
	/// </summary>
	private static void ReadStream(Reader reader, out VillageUserItemMessagePacket result)
	{
		result = new VillageUserItemMessagePacket();
		ReadStream(reader, out result.UserID);
		ReadStream(reader, out result.ClassID);
		ReadStream(reader, out result.UserName);
		ReadStream(reader, out result.CreatureName);
		ReadStream(reader, out result.InventoryItems);
		ReadStream(reader, out result.ItemMessageType);
	}

#endregion

#region village user kingdom stone changed
	/// <summary>
	/// NetID followed by the kingdom stone level info collection.
	/// </summary>
	private static void ReadStream(Reader reader, out VillageUserKingdomStoneChangedPacket result)
	{
		result = new VillageUserKingdomStoneChangedPacket();
		ReadStream(reader, out result.NetID);
		ReadStream(reader, out result.KingdomStoneLevelInfos);
	}

#endregion

#region village user leave
	/// <summary>
	/// Carries only the NetID of the user who is leaving.
	/// </summary>
	private static void ReadStream(Reader reader, out VillageUserLeavePacket result)
	{
		result = new VillageUserLeavePacket();
		ReadStream(reader, out result.NetID);
	}

#endregion

#region village user level changed
	/// <summary>
	/// NetID followed by the new Level.
	/// </summary>
	private static void ReadStream(Reader reader, out VillageUserLevelChangedPacket result)
	{
		result = new VillageUserLevelChangedPacket();
		ReadStream(reader, out result.NetID);
		ReadStream(reader, out result.Level);
	}

#endregion

#region village user royal rank changed
	/// <summary>
	/// NetID followed by the new RoyalRank.
	/// </summary>
	private static void ReadStream(Reader reader, out VillageUserRoyalRankChangedPacket result)
	{
		result = new VillageUserRoyalRankChangedPacket();
		ReadStream(reader, out result.NetID);
		ReadStream(reader, out result.RoyalRank);
	}

#endregion

#region village user title changed
	/// <summary>
	/// NetID followed by the new TitleTableID, the same id-then-value shape as the other changed
	/// notices.
	/// </summary>
	private static void ReadStream(Reader reader, out VillageUserTitleChangedPacket result)
	{
		result = new VillageUserTitleChangedPacket();
		ReadStream(reader, out result.NetID);
		ReadStream(reader, out result.TitleTableID);
	}

#endregion
}
