// Stands in for the game's servers: the items part: equipment, selling, locks, inventory expansion, potions and buff items, slot groups and the shared storage.
using System.Collections.Generic;
using Assets.Script.Common;
using ServerLibrary;
using ServerLibrary.Packets;
using ServerLibrary.Packets.Item;
using ServerLibrary.Packets.SharedStorage;

namespace GameServerStandIn
{
	public partial class GameServer
	{
		/// <summary>
		/// The inventory of the selected character and the account's shared storage: each request
		/// changes the account as it asks, or is refused when the account does not hold what it
		/// names.
		/// </summary>
		private bool AnswerItems(Account account, IPacket request, out IPacket reply)
		{
			reply = null;
			CreatureInventory inventory = account.SelectedInventory;
			if (inventory == null)
			{
				return false;
			}
			switch (request.ID)
			{
				case PacketID.ItemEquipRequest:
					reply = new ItemEquipConfirmPacket(Equip(account, inventory, (ItemEquipRequestPacket)request));
					return true;
				case PacketID.ItemUnEquipRequest:
				{
					ItemUnEquipRequestPacket unEquip = (ItemUnEquipRequestPacket)request;
					reply = new ItemUnEquipConfirmPacket(UnEquip(account, inventory.FindItem(unEquip.ItemID), unEquip.IsAll));
					return true;
				}
				case PacketID.ItemUnEquipManyRequest:
				{
					ItemID[] ids = ((ItemUnEquipManyRequestPacket)request).ItemIDs ?? new ItemID[0];
					bool success = System.Array.TrueForAll(ids, id => inventory.FindItem(id) != null && inventory.FindItem(id).IsEquip);
					if (success)
					{
						foreach (ItemID id in ids)
						{
							UnEquip(account, inventory.FindItem(id), false);
						}
					}
					reply = new ItemUnEquipManyConfirmPacket { Success = success };
					return true;
				}
				case PacketID.StackItemEquipRequest:
					reply = EquipStackItem(inventory, (StackItemEquipRequestPacket)request);
					return true;
				case PacketID.ItemSellRequest:
					reply = SellItems(account, inventory, ((ItemSellRequestPacket)request).ItemID);
					return true;
				case PacketID.StackItemSellRequest:
					reply = SellStackItems(account, inventory, (StackItemSellRequestPacket)request);
					return true;
				case PacketID.ItemLockRequest:
				{
					ItemLockRequestPacket lockRequest = (ItemLockRequestPacket)request;
					InventoryItem item = inventory.FindItem(lockRequest.ItemID);
					if (item != null)
					{
						item.ItemLock = lockRequest.ItemLock;
					}
					reply = new ItemLockConfirmPacket { Result = item != null ? ItemLockConfirmPacket.ResultType.SUCCESS : (ItemLockConfirmPacket.ResultType)Refused };
					return true;
				}
				case PacketID.InventoryExpansionRequest:
					reply = ExpandInventory(account, inventory, ((InventoryExpansionRequestPacket)request).ExpansionType);
					return true;
				case PacketID.UseBuffItemRequest:
				{
					StackInventoryItem used = TakeStackItem(inventory, ((UseBuffItemRequestPacket)request).StackItemTableID, 1);
					reply = new UseBuffItemConfirmPacket
					{
						Result = used != null ? UseBuffItemConfirmPacket.ResultType.SUCCESS : (UseBuffItemConfirmPacket.ResultType)Refused,
						StackInventoryItem = used ?? new StackInventoryItem(),
						TimeOptionInfos = new TimeOptionInfo[0],
					};
					return true;
				}
				case PacketID.EquipmentSlotGroupChangeRequest:
				{
					EquipmentSlotGroup target = ((EquipmentSlotGroupChangeRequestPacket)request).TargetGroup;
					bool valid = target == EquipmentSlotGroup.EQUIPMENT_SLOT_A || target == EquipmentSlotGroup.EQUIPMENT_SLOT_B;
					if (valid)
					{
						account.ActiveSlotGroup = target;
					}
					reply = new EquipmentSlotGroupChangeConfirmPacket { Result = valid ? EquipmentSlotGroupChangeConfirmPacket.ResultType.SUCCESS : (EquipmentSlotGroupChangeConfirmPacket.ResultType)Refused };
					return true;
				}
				case PacketID.DisassembleRequest:
					reply = Disassemble(inventory, ((DisassembleRequestPacket)request).ItemID);
					return true;
				case PacketID.SocketItemAppendRequest:
					reply = AppendSocket(inventory, (SocketItemAppendRequestPacket)request);
					return true;
				case PacketID.SocketItemRemoveRequest:
					reply = RemoveSockets(account, inventory, (SocketItemRemoveRequestPacket)request);
					return true;
				case PacketID.ItemLevelupRequest:
					reply = LevelUp(account, inventory, (ItemLevelupRequestPacket)request);
					return true;
				case PacketID.ItemUpgradeRequest:
					reply = Upgrade(account, inventory, (ItemUpgradeRequestPacket)request);
					return true;
				case PacketID.ItemValueChangeRequest:
					reply = ChangeValue(account, inventory, (ItemValueChangeRequestPacket)request);
					return true;
				case PacketID.ItemOptionChangeRequest:
					reply = ChangeOptions(account, inventory, (ItemOptionChangeRequestPacket)request);
					return true;
				case PacketID.RuneChangeRequest:
					reply = ChangeRune(account, inventory, (RuneChangeRequestPacket)request);
					return true;
				case PacketID.RuneUpgradeRequest:
					reply = UpgradeRune(account, inventory, (RuneUpgradeRequestPacket)request);
					return true;
				case PacketID.ItemProducedRequest:
					reply = Produce(account, inventory, (ItemProducedRequestPacket)request);
					return true;
				case PacketID.SharedStorageInfoRequest:
					reply = new SharedStorageInfoConfirmPacket { Success = true, InventoryItems = account.StorageItems.ToArray(), StackInventoryItems = account.StorageStackItems.ToArray() };
					return true;
				case PacketID.SharedStorageItemRequest:
					reply = MoveStorageItem(account, inventory, (SharedStorageItemRequestPacket)request);
					return true;
				case PacketID.SharedStorageStackItemRequest:
					reply = MoveStorageStackItem(account, inventory, (SharedStorageStackItemRequestPacket)request);
					return true;
			}
			return false;
		}

		/// <summary>
		/// Puts the item in the slot of the active group (an item worn in the other group then
		/// is worn in both); the item that held that slot in the group leaves it (one kept in
		/// every group goes on in the other), as the client's SwapEquipFlag does.
		/// </summary>
		private bool Equip(Account account, CreatureInventory inventory, ItemEquipRequestPacket request)
		{
			InventoryItem item = inventory.FindItem(request.ItemID);
			if (item == null || request.EquipIndex == EquipIndex.None)
			{
				return false;
			}
			EquipmentSlotGroup group = account.ActiveSlotGroup;
			foreach (InventoryItem other in inventory.Items)
			{
				if (other != item && other.EquipIndex == request.EquipIndex && (other.EquipmentSlotGroup == group || other.EquipmentSlotGroup == EquipmentSlotGroup.EQUIPMENT_SLOT_ALL))
				{
					UnEquip(account, other, false);
				}
			}
			bool inOtherGroup = item.EquipmentSlotGroup != group && (item.EquipmentSlotGroup == EquipmentSlotGroup.EQUIPMENT_SLOT_A || item.EquipmentSlotGroup == EquipmentSlotGroup.EQUIPMENT_SLOT_B);
			item.EquipIndex = request.EquipIndex;
			item.Equip = true;
			item.EquipmentSlotGroup = inOtherGroup ? EquipmentSlotGroup.EQUIPMENT_SLOT_ALL : group;
			return true;
		}

		/// <summary>
		/// Takes the item out of its slot; one kept in every group stays in the other group's
		/// slot unless all are asked for, as the client's RemoveEquip does.
		/// </summary>
		private static bool UnEquip(Account account, InventoryItem item, bool isAll)
		{
			if (item == null || item.IsEquip == false)
			{
				return false;
			}
			if (item.EquipmentSlotGroup == EquipmentSlotGroup.EQUIPMENT_SLOT_ALL && isAll == false)
			{
				item.EquipmentSlotGroup = account.ActiveSlotGroup == EquipmentSlotGroup.EQUIPMENT_SLOT_A ? EquipmentSlotGroup.EQUIPMENT_SLOT_B : EquipmentSlotGroup.EQUIPMENT_SLOT_A;
				return true;
			}
			item.EquipIndex = EquipIndex.None;
			item.Equip = false;
			item.EquipmentSlotGroup = EquipmentSlotGroup.INVALID_EQUIPMENT_SLOT_GROUP;
			return true;
		}

		/// <summary>
		/// The HP slot or the special slot takes a stack item the character holds; Invalid empties it.
		/// </summary>
		private static StackItemEquipConfirmPacket EquipStackItem(CreatureInventory inventory, StackItemEquipRequestPacket request)
		{
			bool valid = request.StackItemTableID == StackItemTableID.Invalid || inventory.FindStackItem(request.StackItemTableID) != null;
			if (valid && request.TargetSlotIndex == StackItemEquipSlotIndex.STACK_ITEM_EQUIP_SLOT_INDEX_HP)
			{
				inventory.EquipStackItem = request.StackItemTableID;
			}
			else if (valid)
			{
				inventory.EquipStackItem2 = request.StackItemTableID;
			}
			return new StackItemEquipConfirmPacket { Result = valid ? StackItemEquipConfirmPacket.ResultType.SUCCESS : (StackItemEquipConfirmPacket.ResultType)Refused };
		}

		/// <summary>
		/// The items leave the bag for their ItemTable price; none is sold when one is missing,
		/// equipped or locked.
		/// </summary>
		private static ItemSellConfirmPacket SellItems(Account account, CreatureInventory inventory, ItemID[] ids)
		{
			List<InventoryItem> sold = new List<InventoryItem>();
			long price = 0;
			foreach (ItemID id in ids ?? new ItemID[0])
			{
				InventoryItem item = inventory.FindItem(id);
				if (item == null || item.IsEquip || item.ItemLock || sold.Contains(item))
				{
					return new ItemSellConfirmPacket { Result = (ItemSellConfirmPacket.ResultType)Refused, _ClientUpdater = new ClientUpdaterNotifyPacket() };
				}
				sold.Add(item);
				price += RowInt("ItemTable", "Id", item.ItemTableID.RawValue, "Price");
			}
			inventory.Items.RemoveAll(sold.Contains);
			return new ItemSellConfirmPacket { Result = ItemSellConfirmPacket.ResultType.Success, _ClientUpdater = GoldUpdate(account, price) };
		}

		/// <summary>
		/// A single sale takes the count of one stack; a sale by grade takes each named stack
		/// whole. Each is paid at its StackItemTable price.
		/// </summary>
		private static StackItemSellConfirmPacket SellStackItems(Account account, CreatureInventory inventory, StackItemSellRequestPacket request)
		{
			StackItemTableID[] ids = request.StackItemTableIDs ?? new StackItemTableID[0];
			long price = 0;
			int left = 0;
			bool valid = ids.Length > 0 && System.Array.TrueForAll(ids, id => inventory.FindStackItem(id) != null && inventory.EquipStackItem != id && inventory.EquipStackItem2 != id);
			if (valid && request.StackItemSellType == StackItemSellType.SINGLE)
			{
				StackInventoryItem stack = inventory.FindStackItem(ids[0]);
				valid = ids.Length == 1 && request.StackCount > 0 && request.StackCount <= stack.Count;
			}
			if (valid == false)
			{
				return new StackItemSellConfirmPacket { Result = (StackItemSellConfirmPacket.ResultType)Refused, _ClientUpdater = new ClientUpdaterNotifyPacket() };
			}
			foreach (StackItemTableID id in ids)
			{
				int count = request.StackItemSellType == StackItemSellType.SINGLE ? request.StackCount : inventory.FindStackItem(id).Count;
				price += (long)count * RowInt("StackItemTable", "Id", id.RawValue, "Price");
				left = TakeStackItem(inventory, id, count).Count;
			}
			return new StackItemSellConfirmPacket { Result = StackItemSellConfirmPacket.ResultType.SUCCESS, StackCount = left, _ClientUpdater = GoldUpdate(account, price) };
		}

		/// <summary>
		/// One more row of the bag (or of the pet bag) for the gems the client's own check asks:
		/// the unit cost of FormulaTable times the expansion it will be; refused past the maximum
		/// or without the gems.
		/// </summary>
		private static InventoryExpansionConfirmPacket ExpandInventory(Account account, CreatureInventory inventory, ExpansionType type)
		{
			bool pet = type == ExpansionType.EXPANSION_TYPE_PET;
			int count = pet ? inventory.PetExpansionCount : inventory.ExpansionCount;
			int max = DataTables.Formula(pet ? "Max_Pet_Inventory_Expansion_Count" : "Max_Inventory_Expansion_Count");
			long cost = (long)DataTables.Formula(pet ? "Default_Pet_Inven_Expansion_Using_Gem" : "Default_Inven_Expansion_Using_Gem") * (count + 1);
			if (count >= max || account.Gem.m_value < cost)
			{
				return new InventoryExpansionConfirmPacket { Result = (InventoryExpansionConfirmPacket.ResultType)Refused, ExpansionCount = (byte)count, Gem = account.Gem };
			}
			account.Gem = new Gem(account.Gem.m_value - cost);
			if (pet)
			{
				inventory.PetExpansionCount++;
			}
			else
			{
				inventory.ExpansionCount++;
			}
			return new InventoryExpansionConfirmPacket { Result = InventoryExpansionConfirmPacket.ResultType.Success, ExpansionCount = (byte)(count + 1), Gem = account.Gem };
		}

		/// <summary>
		/// The items leave the bag and give the stack items DisassembleTable lists for their
		/// DisassembleID and level; none goes when one is missing, equipped or locked.
		/// </summary>
		private static DisassembleConfirmPacket Disassemble(CreatureInventory inventory, ItemID[] ids)
		{
			List<InventoryItem> items = new List<InventoryItem>();
			foreach (ItemID id in ids ?? new ItemID[0])
			{
				InventoryItem item = inventory.FindItem(id);
				if (item == null || item.IsEquip || item.ItemLock || items.Contains(item))
				{
					return new DisassembleConfirmPacket { Result = (DisassembleConfirmPacket.ResultType)Refused };
				}
				items.Add(item);
			}
			List<StackInventoryItem> given = new List<StackInventoryItem>();
			foreach (InventoryItem item in items)
			{
				string disassembleID = RowInt("ItemTable", "Id", item.ItemTableID.RawValue, "DisassembleID").ToString();
				Dictionary<string, string> row = DataTables.Rows("DisassembleTable").Find(r => r["DisassembleID"] == disassembleID && r["Item_Level"] == item.Level.ToString());
				for (int slot = 1; row != null && row.ContainsKey("Result_TableID_" + slot); ++slot)
				{
					int tableID, count;
					if (int.TryParse(row["Result_TableID_" + slot], out tableID) && tableID != -1 && int.TryParse(row["Result_Count_" + slot], out count) && count > 0)
					{
						given.Add(new StackInventoryItem(new StackItemTableID(tableID), count, 0));
					}
				}
			}
			inventory.Items.RemoveAll(items.Contains);
			List<StackInventoryItem> totals = new List<StackInventoryItem>();
			foreach (StackInventoryItem gift in given)
			{
				StackInventoryItem total = GiveStackItem(inventory, gift.StackItemTableID, gift.Count);
				if (totals.Contains(total) == false)
				{
					totals.Add(total);
				}
			}
			return new DisassembleConfirmPacket { Result = DisassembleConfirmPacket.ResultType.Success, TotalStackItems = totals.ToArray(), OffsetStackItems = given.ToArray() };
		}

		/// <summary>
		/// A rune the character holds goes into an empty socket of the item; the item has as many
		/// sockets as ItemGradeTable's SocketCount of its grade.
		/// </summary>
		private static SocketItemAppendConfirmPacket AppendSocket(CreatureInventory inventory, SocketItemAppendRequestPacket request)
		{
			InventoryItem item = inventory.FindItem(request.ItemID);
			StackInventoryItem rune = inventory.FindStackItem(request.StackItemTableID);
			int sockets = item == null ? 0 : SocketCount(item);
			if (item == null || rune == null || request.AppendPos >= sockets || (request.AppendPos < item.SocketInfos.Length && item.SocketInfos[request.AppendPos] != StackItemTableID.Invalid))
			{
				return new SocketItemAppendConfirmPacket { Result = (SocketItemAppendConfirmPacket.ResultType)Refused, InventoryItem = new InventoryItem(), StackInventoryItem = new StackInventoryItem() };
			}
			if (item.SocketInfos.Length < sockets)
			{
				int had = item.SocketInfos.Length;
				System.Array.Resize(ref item.SocketInfos, sockets);
				for (int i = had; i < sockets; ++i)
				{
					item.SocketInfos[i] = StackItemTableID.Invalid;
				}
			}
			item.SocketInfos[request.AppendPos] = request.StackItemTableID;
			StackInventoryItem left = TakeStackItem(inventory, request.StackItemTableID, 1);
			return new SocketItemAppendConfirmPacket { Result = SocketItemAppendConfirmPacket.ResultType.SUCCESS, InventoryItem = item, StackInventoryItem = left };
		}

		/// <summary>
		/// The runes of the sockets go back to the bag for the RemoveGold of each (StackItemTable);
		/// refused without the gold or for an empty socket.
		/// </summary>
		private static SocketItemRemoveConfirmPacket RemoveSockets(Account account, CreatureInventory inventory, SocketItemRemoveRequestPacket request)
		{
			InventoryItem item = inventory.FindItem(request.ItemID);
			byte[] positions = request.RemovePoss ?? new byte[0];
			long cost = 0;
			bool valid = item != null && positions.Length > 0;
			foreach (byte pos in positions)
			{
				valid = valid && pos < item.SocketInfos.Length && item.SocketInfos[pos] != StackItemTableID.Invalid;
				cost += valid ? RowInt("StackItemTable", "Id", item.SocketInfos[pos].RawValue, "RemoveGold") : 0;
			}
			if (valid == false || account.Gold.m_value < cost)
			{
				return new SocketItemRemoveConfirmPacket { Result = (SocketItemRemoveConfirmPacket.ResultType)Refused, InventoryItem = new InventoryItem(), Gold = account.Gold };
			}
			List<StackInventoryItem> runes = new List<StackInventoryItem>();
			foreach (byte pos in positions)
			{
				runes.Add(GiveStackItem(inventory, item.SocketInfos[pos], 1));
				item.SocketInfos[pos] = StackItemTableID.Invalid;
			}
			account.Gold = new Gold(account.Gold.m_value - cost);
			return new SocketItemRemoveConfirmPacket { Result = SocketItemRemoveConfirmPacket.ResultType.SUCCESS, InventoryItem = item, StackInventoryItems = runes.ToArray(), Gold = account.Gold };
		}

		/// <summary>
		/// One level more for the gold and the stones of the item's ItemLevelTable row (its region
		/// and level, as ItemLevelKey matches): level-up stones as many as Need_Material_1_Count, the second material
		/// Need_Material_2_Count, a prevent stone one. It succeeds at the row's rate (W_ for
		/// weapons, in hundredths of a percent) plus the item's bonus; the materials and gold are
		/// spent either way. Refused for an item that cannot level up, one past its rows, or
		/// without the materials or gold.
		/// </summary>
		private ItemLevelupConfirmPacket LevelUp(Account account, CreatureInventory inventory, ItemLevelupRequestPacket request)
		{
			InventoryItem item = inventory.FindItem(request.TargetItemID);
			Dictionary<string, string> info = item == null ? null : DataTables.Find("ItemTable", "Id", item.ItemTableID.RawValue.ToString());
			Dictionary<string, string> level = info == null ? null : DataTables.Rows("ItemLevelTable").Find(r => r["Region_ID"] == info["Region_ID"] && r["Item_Level"] == item.Level.ToString());
			ItemLevelupConfirmPacket reply = new ItemLevelupConfirmPacket { Result = (ItemLevelupConfirmPacket.ResultType)Refused, TargetItemID = request.TargetItemID, CurrentGold = account.Gold, MaterialStackItems = new MaterialStackItem[0] };
			if (level == null || info["Levelup"] != "1")
			{
				return reply;
			}
			// A costume's counts and rate are its CostumeLevelTable row's, as the client's dialog reads them (the gold stays ItemLevelTable's)
			Dictionary<string, string> costume = info["ItemCategory"] == "Costume" ? DataTables.Find("CostumeLevelTable", "Item_Level", item.Level.ToString()) : level;
			if (costume == null)
			{
				return reply;
			}
			Dictionary<StackItemTableID, int> materials = new Dictionary<StackItemTableID, int>();
			materials[request.MaterialID_0] = int.Parse(costume["Need_Material_1_Count"]);
			if (request.MaterialID_1 != StackItemTableID.Invalid)
			{
				materials[request.MaterialID_1] = int.Parse(costume["Need_Material_2_Count"]);
			}
			if (request.PreventStackID != StackItemTableID.Invalid)
			{
				materials[request.PreventStackID] = 1;
			}
			long gold = long.Parse(level["Need_Levelup_Gold"]);
			foreach (KeyValuePair<StackItemTableID, int> material in materials)
			{
				StackInventoryItem held = inventory.FindStackItem(material.Key);
				if (held == null || held.Count < material.Value)
				{
					return reply;
				}
			}
			if (account.Gold.m_value < gold)
			{
				return reply;
			}
			List<MaterialStackItem> left = new List<MaterialStackItem>();
			foreach (KeyValuePair<StackItemTableID, int> material in materials)
			{
				StackInventoryItem stack = inventory.FindStackItem(material.Key);
				TakeStackItem(inventory, material.Key, material.Value);
				left.Add(new MaterialStackItem { TargetItemTableID = material.Key, Count = stack.Count });
			}
			account.Gold = new Gold(account.Gold.m_value - gold);
			int rate = int.Parse(costume[info["ItemType"] == "Weapon" ? "W_Success_Rate" : "Success_Rate"]) + item.AddLevelupRate;
			bool success;
			lock (m_random)
			{
				success = m_random.Next(10000) < rate;
			}
			if (success)
			{
				item.Level++;
				item.AddLevelupRate = 0;
			}
			reply.Result = ItemLevelupConfirmPacket.ResultType.SUCCESS;
			reply.LevelupResult = success ? ItemLevelupConfirmPacket.ItemLevelupResult.SUCCESS : ItemLevelupConfirmPacket.ItemLevelupResult.FAIL;
			reply.ItemLevel = new ItemLevel((sbyte)item.Level);
			reply.AddLevelupRate = item.AddLevelupRate;
			reply.TradePossibleCount = item.TradePossibleCount;
			reply.CurrentGold = account.Gold;
			reply.MaterialStackItems = left.ToArray();
			return reply;
		}

		/// <summary>
		/// The materials' exp (StackItemTable ItemUpgrade_Exp a unit) goes to the item for their
		/// ItemUpgrade_Gold a unit: each time it holds its grade's NeedUpgradeExp (ItemGradeTable,
		/// W_ for weapons) it becomes its Upgrade_ItemID item and keeps the rest; at its last grade
		/// the exp stops at the grade's need. Refused without the materials or the gold.
		/// </summary>
		private static ItemUpgradeConfirmPacket Upgrade(Account account, CreatureInventory inventory, ItemUpgradeRequestPacket request)
		{
			InventoryItem item = inventory.FindItem(request.TargetItemID);
			StackInventoryItem[] materials = request.MaterialStackItems ?? new StackInventoryItem[0];
			ItemUpgradeConfirmPacket reply = new ItemUpgradeConfirmPacket { Result = (ItemUpgradeConfirmPacket.ResultType)Refused, TargetItemID = request.TargetItemID, MaterialStackItems = new StackInventoryItem[0], CurrentGold = account.Gold, NewInventoryItem = new InventoryItem() };
			int exp = 0;
			long gold = 0;
			foreach (StackInventoryItem material in materials)
			{
				StackInventoryItem held = inventory.FindStackItem(material.StackItemTableID);
				int unitExp = RowInt("StackItemTable", "Id", material.StackItemTableID.RawValue, "ItemUpgrade_Exp");
				if (held == null || material.Count <= 0 || held.Count < material.Count || unitExp <= 0)
				{
					return reply;
				}
				exp += unitExp * material.Count;
				gold += (long)RowInt("StackItemTable", "Id", material.StackItemTableID.RawValue, "ItemUpgrade_Gold") * material.Count;
			}
			if (item == null || materials.Length == 0 || account.Gold.m_value < gold)
			{
				return reply;
			}
			foreach (StackInventoryItem material in materials)
			{
				TakeStackItem(inventory, material.StackItemTableID, material.Count);
			}
			account.Gold = new Gold(account.Gold.m_value - gold);
			ItemTableID before = item.ItemTableID;
			item.Exp += exp;
			for (int need = GradeExp(item.ItemTableID); need > 0 && item.Exp >= need; need = GradeExp(item.ItemTableID))
			{
				int next = RowInt("ItemTable", "Id", item.ItemTableID.RawValue, "Upgrade_ItemID");
				// A pet stops at its grade's exp: PetEvolve, not the upgrade, makes it its Upgrade_ItemID
				if (DataTables.Find("ItemTable", "Id", next.ToString()) == null || DataTables.Find("ItemTable", "Id", item.ItemTableID.RawValue.ToString())["ItemType"] == "Pet")
				{
					item.Exp = need;
					break;
				}
				item.Exp -= need;
				item.ItemTableID = new ItemTableID(next);
				item.Value = RowInt("ItemTable", "Id", next, "MinValue");
			}
			reply.Result = ItemUpgradeConfirmPacket.ResultType.SUCCESS;
			reply.MaterialStackItems = materials;
			reply.CurrentGold = account.Gold;
			reply.ItemExp = new ItemExp(item.Exp);
			reply.NewInventoryItem = item.ItemTableID != before ? item : new InventoryItem();
			return reply;
		}

		/// <summary>
		/// The exp the item's grade needs to go up (W_ for weapons; a pet's is PetGradeTable's).
		/// </summary>
		private static int GradeExp(ItemTableID id)
		{
			Dictionary<string, string> info = DataTables.Find("ItemTable", "Id", id.RawValue.ToString());
			if (info != null && info["ItemType"] == "Pet")
			{
				return DataTables.Int(DataTables.Find("PetGradeTable", "Pet_Grade", info["Grade"]), "Need_UpgradeExp");
			}
			return DataTables.Int(GradeRow(id), info != null && info["ItemType"] == "Weapon" ? "W_NeedUpgradeExp" : "NeedUpgradeExp");
		}

		/// <summary>
		/// The ItemGradeTable row of the item's region and grade; null without one.
		/// </summary>
		private static Dictionary<string, string> GradeRow(ItemTableID id)
		{
			Dictionary<string, string> info = DataTables.Find("ItemTable", "Id", id.RawValue.ToString());
			return info == null ? null : DataTables.Rows("ItemGradeTable").Find(r => r["Region_ID"] == info["Region_ID"] && r["Grade"] == info["Grade"]);
		}

		/// <summary>
		/// The item's value is drawn again between its ItemTable MinValue and MaxValue, for its
		/// grade's Need_ValueChangeGem (ItemGradeTable) or one value change material; refused
		/// without them.
		/// </summary>
		private ItemValueChangeConfirmPacket ChangeValue(Account account, CreatureInventory inventory, ItemValueChangeRequestPacket request)
		{
			InventoryItem item = inventory.FindItem(request.ItemID);
			ItemValueChangeConfirmPacket reply = new ItemValueChangeConfirmPacket { Result = (ItemValueChangeConfirmPacket.ResultType)Refused, ItemID = request.ItemID, StackInventoryItem = new StackInventoryItem(), Gem = account.Gem };
			Dictionary<string, string> info = item == null ? null : DataTables.Find("ItemTable", "Id", item.ItemTableID.RawValue.ToString());
			long gem = item == null ? 0 : DataTables.Int(GradeRow(item.ItemTableID), "Need_ValueChangeGem");
			string materialType = DataTables.Find("StackItemTable", "Id", request.StackItemTableID.RawValue.ToString())?["StackItemType"];
			bool paid = request.UseGem ? account.Gem.m_value >= gem : materialType != null && materialType.EndsWith("ValueChangeMaterial") && inventory.FindStackItem(request.StackItemTableID) != null;
			if (info == null || paid == false)
			{
				return reply;
			}
			if (request.UseGem)
			{
				account.Gem = new Gem(account.Gem.m_value - gem);
			}
			else
			{
				reply.StackInventoryItem = TakeStackItem(inventory, request.StackItemTableID, 1);
			}
			lock (m_random)
			{
				item.Value = m_random.Next(DataTables.Int(info, "MinValue"), DataTables.Int(info, "MaxValue") + 1);
			}
			reply.Result = ItemValueChangeConfirmPacket.ResultType.SUCCESS;
			reply.ItemValue = item.Value;
			reply.Gem = account.Gem;
			return reply;
		}

		/// <summary>
		/// Draws the item's dynamic options: an OptionDescriptionTable row of its type, grade and
		/// region (of the prefix kept, else any), its group the DynamicOptionGroupTable row of that
		/// prefix, and for each of the row's value ids a position among ItemDynamicValueTable's rows;
		/// with positions only those options are drawn again. An item no row names gets none.
		/// </summary>
		private void RollOptions(InventoryItem item, string keep, byte[] positions)
		{
			Dictionary<string, string> info = DataTables.Find("ItemTable", "Id", item.ItemTableID.RawValue.ToString());
			List<Dictionary<string, string>> rows = DataTables.Rows("OptionDescriptionTable").FindAll(r => r["ItemType"] == info["ItemType"] && r["Grade"] == info["Grade"] && r["Region_ID"] == info["Region_ID"] && (keep == null || r["MagicOption_Type"] == keep));
			lock (m_random)
			{
				if (rows.Count == 0)
				{
					return;
				}
				Dictionary<string, string> row = rows[m_random.Next(rows.Count)];
				int prefix = (int)(DynamicOptionPrefixType)System.Enum.Parse(typeof(DynamicOptionPrefixType), row["MagicOption_Type"]);
				item.DynamicOptionGroupID = DataTables.Int(DataTables.Rows("DynamicOptionGroupTable").Find(r => DataTables.Int(r, "Prefix_Index") == prefix), "DynamicOption_Gorup_ID");
				List<DynamicOption> options = new List<DynamicOption>();
				for (int i = 0; i < 8; ++i)
				{
					int id = DataTables.Int(row, "DynamicValueID" + i);
					int count = DataTables.Rows("ItemDynamicValueTable").FindAll(r => DataTables.Int(r, "ID") == id).Count;
					if (id != -1 && count > 0)
					{
						options.Add(new DynamicOption { DynamicOptionValueID = new ItemDynamicOptionID(id), OptionValuePosition = (byte)m_random.Next(count) });
					}
				}
				if (positions == null)
				{
					item.DynamicOptions = options.ToArray();
				}
				foreach (byte position in positions ?? new byte[0])
				{
					item.DynamicOptions[position] = options[m_random.Next(options.Count)];
				}
			}
		}

		/// <summary>
		/// Option change of gear: Select draws the options at the positions sent again (their
		/// group kept) for one OptionSelectMaterial or ItemGradeTable's Need_SelectOptionChangeGem
		/// and FormulaTable's Option_Change_Select_Add_Gem an option not chosen (as the dialog
		/// prices it); Group draws the group and all options again for one OptionGroupMaterial or
		/// Need_GroupOptionChangeGem. Refused without them, or for an item with no options or a
		/// position it has not.
		/// </summary>
		private ItemOptionChangeConfirmPacket ChangeOptions(Account account, CreatureInventory inventory, ItemOptionChangeRequestPacket request)
		{
			InventoryItem item = inventory.FindItem(request.ItemID);
			ItemOptionChangeConfirmPacket reply = new ItemOptionChangeConfirmPacket { Result = (ItemOptionChangeConfirmPacket.ResultType)Refused, ItemID = request.ItemID, dynamicOptions = new DynamicOption[0], StackInventoryItem = new StackInventoryItem(), Gem = account.Gem };
			bool select = request.ChangeType == ItemOptionChangeRequestPacket.OptionChangeType.Select;
			byte[] positions = request.OptionPositions ?? new byte[0];
			int count = item == null || item.DynamicOptions == null ? 0 : item.DynamicOptions.Length;
			if (count == 0 || (select ? positions.Length == 0 || System.Array.Exists(positions, p => p >= count) : request.ChangeType != ItemOptionChangeRequestPacket.OptionChangeType.Group))
			{
				return reply;
			}
			Dictionary<string, string> grade = GradeRow(item.ItemTableID);
			long gem = select ? DataTables.Int(grade, "Need_SelectOptionChangeGem") + (count - positions.Length) * DataTables.Formula("Option_Change_Select_Add_Gem") : DataTables.Int(grade, "Need_GroupOptionChangeGem");
			string materialType = DataTables.Find("StackItemTable", "Id", request.StackItemTableID.RawValue.ToString())?["StackItemType"];
			bool paid = request.UseGem ? account.Gem.m_value >= gem : materialType == (select ? "OptionSelectMaterial" : "OptionGroupMaterial") && inventory.FindStackItem(request.StackItemTableID) != null;
			if (paid == false)
			{
				return reply;
			}
			if (request.UseGem)
			{
				account.Gem = new Gem(account.Gem.m_value - gem);
			}
			else
			{
				reply.StackInventoryItem = TakeStackItem(inventory, request.StackItemTableID, 1);
			}
			int prefix = DataTables.Int(DataTables.Find("DynamicOptionGroupTable", "DynamicOption_Gorup_ID", item.DynamicOptionGroupID.ToString()), "Prefix_Index");
			RollOptions(item, select ? ((DynamicOptionPrefixType)prefix).ToString() : null, select ? positions : null);
			reply.Result = ItemOptionChangeConfirmPacket.ResultType.SUCCESS;
			reply.DynamicOptionGroupID = item.DynamicOptionGroupID;
			reply.dynamicOptions = item.DynamicOptions;
			reply.Gem = account.Gem;
			return reply;
		}

		/// <summary>
		/// A rune and a rune of its grade as material become one rune drawn from the first's
		/// StackItemTable GachaID, for its ChangeGold; refused without both, another grade, no
		/// gacha or the gold.
		/// </summary>
		private RuneChangeConfirmPacket ChangeRune(Account account, CreatureInventory inventory, RuneChangeRequestPacket request)
		{
			Dictionary<string, string> rune = DataTables.Find("StackItemTable", "Id", request.StackItemTableID.RawValue.ToString());
			Dictionary<string, string> target = DataTables.Find("StackItemTable", "Id", request.TargetStackItemTableID.RawValue.ToString());
			StackInventoryItem held = inventory.FindStackItem(request.StackItemTableID);
			StackInventoryItem material = inventory.FindStackItem(request.TargetStackItemTableID);
			long gold = DataTables.Int(rune, "ChangeGold");
			RuneChangeConfirmPacket reply = new RuneChangeConfirmPacket { Result = (RuneChangeConfirmPacket.ResultType)Refused, StackItemTableID = request.StackItemTableID, TargetStackItemTableID = request.TargetStackItemTableID, Gold = account.Gold };
			if (rune == null || target == null || held == null || material == null || (held == material && held.Count < 2)
				|| rune["Grade"] != target["Grade"] || DataTables.Int(rune, "GachaID", -1) == -1 || account.Gold.m_value < gold)
			{
				return reply;
			}
			int drawn = DrawGacha(DataTables.Int(rune, "GachaID"));
			if (DataTables.Find("StackItemTable", "Id", drawn.ToString()) == null)
			{
				return reply;
			}
			TakeStackItem(inventory, request.StackItemTableID, 1);
			TakeStackItem(inventory, request.TargetStackItemTableID, 1);
			account.Gold = new Gold(account.Gold.m_value - gold);
			reply.Result = RuneChangeConfirmPacket.ResultType.SUCCESS;
			reply.ChangeStackItemTableID = new StackItemTableID(drawn);
			reply.ChangeStackItemCount = GiveStackItem(inventory, reply.ChangeStackItemTableID, 1).Count;
			reply.Gold = account.Gold;
			return reply;
		}

		/// <summary>
		/// Turns the rune and FormulaTable's count of material runes of its grade into its
		/// UpgradeStackItemTableID, for its UpgradeHonorPoint; refused when one is short.
		/// </summary>
		private RuneUpgradeConfirmPacket UpgradeRune(Account account, CreatureInventory inventory, RuneUpgradeRequestPacket request)
		{
			Dictionary<string, string> rune = DataTables.Find("StackItemTable", "Id", request.StackItemTableID.RawValue.ToString());
			StackItemTableID[] materials = request.MaterialStackItemTableIDs ?? new StackItemTableID[0];
			int honor = DataTables.Int(rune, "UpgradeHonorPoint");
			RuneUpgradeConfirmPacket reply = new RuneUpgradeConfirmPacket { Result = (RuneUpgradeConfirmPacket.ResultType)Refused, StackItemTableID = request.StackItemTableID, MaterialStackItemTableIDs = materials, HonorPoint = account.HonorPoint, Gold = account.Gold };
			Dictionary<string, string> target = DataTables.Find("StackItemTable", "Id", DataTables.Int(rune, "UpgradeStackItemTableID", -1).ToString());
			if (rune == null || target == null || materials.Length != DataTables.Formula("Rune_Upgrade_Material_Item_Count") || account.HonorPoint < honor)
			{
				return reply;
			}
			List<StackItemTableID> spent = new List<StackItemTableID>(materials) { request.StackItemTableID };
			foreach (StackItemTableID id in spent)
			{
				Dictionary<string, string> material = DataTables.Find("StackItemTable", "Id", id.RawValue.ToString());
				StackInventoryItem held = inventory.FindStackItem(id);
				if (material == null || material["Grade"] != rune["Grade"] || held == null || held.Count < spent.FindAll(other => other == id).Count)
				{
					return reply;
				}
			}
			foreach (StackItemTableID id in spent)
			{
				TakeStackItem(inventory, id, 1);
			}
			account.HonorPoint -= honor;
			reply.Result = RuneUpgradeConfirmPacket.ResultType.SUCCESS;
			reply.NewUpgradeStackItemTableID = new StackItemTableID(DataTables.Int(target, "Id"));
			reply.NewUpgradeStackItemCount = GiveStackItem(inventory, reply.NewUpgradeStackItemTableID, 1).Count;
			reply.HonorPoint = account.HonorPoint;
			return reply;
		}

		/// <summary>
		/// Makes ProducedCount times the reward of the ItemProducedTable row (a stack item, or an
		/// item each time) from its stack materials ("id x count" each time), the items named as
		/// its item materials and its gold or gem cost each time; refused when one is short.
		/// </summary>
		private ItemProducedConfirmPacket Produce(Account account, CreatureInventory inventory, ItemProducedRequestPacket request)
		{
			Dictionary<string, string> row = DataTables.Find("ItemProducedTable", "ItemProducedID", request.ItemProducedID.ToString());
			ItemID[] itemIDs = request.ItemMaterialIDs ?? new ItemID[0];
			int times = request.ProducedCount;
			ItemProducedConfirmPacket reply = new ItemProducedConfirmPacket { Result = (ItemProducedConfirmPacket.ResultType)Refused, ItemMaterialIDs = itemIDs, SeedItemID = request.SeedItemID, Gold = account.Gold, Gem = account.Gem };
			if (row == null || times <= 0 || itemIDs.Length != int.Parse(row["ItemMaterialCount"]))
			{
				return reply;
			}
			List<KeyValuePair<StackItemTableID, int>> stacks = new List<KeyValuePair<StackItemTableID, int>>();
			for (int i = 0; i < int.Parse(row["StackMaterialCount"]); ++i)
			{
				string[] idCount = row["StackMaterial_" + i].Split('x');
				stacks.Add(new KeyValuePair<StackItemTableID, int>(new StackItemTableID(int.Parse(idCount[0])), int.Parse(idCount[1]) * times));
			}
			long cost = long.Parse(row["PossessionCount"]) * times;
			bool gem = row["NeedPossessionType"] == "Gem";
			bool enough = stacks.TrueForAll(m => inventory.FindStackItem(m.Key) != null && inventory.FindStackItem(m.Key).Count >= m.Value)
				&& System.Array.TrueForAll(itemIDs, id => inventory.FindItem(id) != null && inventory.FindItem(id).IsEquip == false && inventory.FindItem(id).ItemLock == false)
				&& (gem ? account.Gem.m_value : account.Gold.m_value) >= cost;
			if (enough == false)
			{
				return reply;
			}
			List<StackInventoryItem> materials = new List<StackInventoryItem>();
			foreach (KeyValuePair<StackItemTableID, int> material in stacks)
			{
				StackInventoryItem stack = inventory.FindStackItem(material.Key);
				TakeStackItem(inventory, material.Key, material.Value);
				materials.Add(stack);
			}
			inventory.Items.RemoveAll(i => System.Array.IndexOf(itemIDs, i.ID) >= 0);
			if (gem)
			{
				account.Gem = new Gem(account.Gem.m_value - cost);
			}
			else
			{
				account.Gold = new Gold(account.Gold.m_value - cost);
			}
			List<InventoryItem> items = new List<InventoryItem>();
			List<StackInventoryItem> made = new List<StackInventoryItem>();
			int rewardID = int.Parse(row["Reward_ID"]);
			if (row["Reward_Type"] == "Item")
			{
				for (int i = 0; i < times; ++i)
				{
					InventoryItem item = Account.NewItem(new ItemTableID(rewardID));
					RollOptions(item, null, null);
					inventory.Items.Add(item);
					items.Add(item);
				}
			}
			else
			{
				made.Add(GiveStackItem(inventory, new StackItemTableID(rewardID), int.Parse(row["Reward_Count"]) * times));
			}
			reply.Result = ItemProducedConfirmPacket.ResultType.Success;
			reply.MaterialInfos = materials.ToArray();
			reply.InventoryItems = items.ToArray();
			reply.StackInventoryItems = made.ToArray();
			reply.Gold = account.Gold;
			reply.Gem = account.Gem;
			return reply;
		}

		private static int SocketCount(InventoryItem item)
		{
			string grade = DataTables.Find("ItemTable", "Id", item.ItemTableID.RawValue.ToString())?["Grade"];
			Dictionary<string, string> row = DataTables.Rows("ItemGradeTable").Find(r => r["Grade"] == grade);
			int count;
			return row != null && row.ContainsKey("SocketCount") && int.TryParse(row["SocketCount"], out count) ? count : 0;
		}

		/// <summary>
		/// PUT puts a bag item that is not equipped into the storage; POP takes a storage item
		/// back into the bag.
		/// </summary>
		private static SharedStorageItemConfirmPacket MoveStorageItem(Account account, CreatureInventory inventory, SharedStorageItemRequestPacket request)
		{
			bool toStorage = request.SharedStorageType == SharedStorageType.PUT;
			List<InventoryItem> from = toStorage ? inventory.Items : account.StorageItems;
			InventoryItem item = from.Find(i => i.ID == request.ItemID);
			SharedStorageItemConfirmPacket reply = new SharedStorageItemConfirmPacket { SharedStorageType = request.SharedStorageType, ItemID = request.ItemID, InventoryItem = new InventoryItem() };
			if (item == null || (toStorage && item.IsEquip) || request.SharedStorageType == SharedStorageType.PLAYER_BAG)
			{
				reply.Result = (SharedStorageItemConfirmPacket.ResultType)Refused;
				return reply;
			}
			from.Remove(item);
			(toStorage ? account.StorageItems : inventory.Items).Add(item);
			reply.Result = SharedStorageItemConfirmPacket.ResultType.SUCCESS;
			reply.InventoryItem = item;
			return reply;
		}

		/// <summary>
		/// Moves the count of a stack between the bag and the storage (PUT puts it in, POP takes
		/// it back); the reply tells both counts after.
		/// </summary>
		private static SharedStorageStackItemConfirmPacket MoveStorageStackItem(Account account, CreatureInventory inventory, SharedStorageStackItemRequestPacket request)
		{
			bool toStorage = request.SharedStorageType == SharedStorageType.PUT;
			List<StackInventoryItem> from = toStorage ? inventory.StackItems : account.StorageStackItems;
			List<StackInventoryItem> to = toStorage ? account.StorageStackItems : inventory.StackItems;
			StackInventoryItem stack = from.Find(s => s.StackItemTableID == request.StackItemTableID);
			SharedStorageStackItemConfirmPacket reply = new SharedStorageStackItemConfirmPacket { SharedStorageType = request.SharedStorageType, StackItemTableID = request.StackItemTableID };
			bool equipped = toStorage && (inventory.EquipStackItem == request.StackItemTableID || inventory.EquipStackItem2 == request.StackItemTableID);
			if (stack == null || equipped || request.StackCount <= 0 || request.StackCount > stack.Count || request.SharedStorageType == SharedStorageType.PLAYER_BAG)
			{
				reply.Result = (SharedStorageStackItemConfirmPacket.ResultType)Refused;
				return reply;
			}
			StackInventoryItem moved = to.Find(s => s.StackItemTableID == request.StackItemTableID);
			if (moved == null)
			{
				moved = new StackInventoryItem(request.StackItemTableID, 0, stack.RemainSec);
				to.Add(moved);
			}
			moved.Count += request.StackCount;
			stack.Count -= request.StackCount;
			from.RemoveAll(s => s.Count == 0);
			reply.Result = SharedStorageStackItemConfirmPacket.ResultType.SUCCESS;
			reply.StackCount = (toStorage ? stack : moved).Count;
			reply.StorageStackCount = (toStorage ? moved : stack).Count;
			return reply;
		}

		/// <summary>
		/// Takes count of the stack; a stack that runs out leaves the bag and the slot it was
		/// equipped in. Null when the character holds fewer.
		/// </summary>
		private static StackInventoryItem TakeStackItem(CreatureInventory inventory, StackItemTableID id, int count)
		{
			StackInventoryItem stack = inventory.FindStackItem(id);
			if (stack == null || count <= 0 || stack.Count < count)
			{
				return null;
			}
			stack.Count -= count;
			if (stack.Count == 0)
			{
				inventory.StackItems.Remove(stack);
				if (inventory.EquipStackItem == id) inventory.EquipStackItem = StackItemTableID.Invalid;
				if (inventory.EquipStackItem2 == id) inventory.EquipStackItem2 = StackItemTableID.Invalid;
			}
			return stack;
		}

		/// <summary>
		/// Adds count to the character's stack of the id (a new stack when it has none) and
		/// returns the stack.
		/// </summary>
		private static StackInventoryItem GiveStackItem(CreatureInventory inventory, StackItemTableID id, int count)
		{
			StackInventoryItem stack = inventory.FindStackItem(id);
			if (stack == null)
			{
				stack = new StackInventoryItem(id, 0, 0);
				inventory.StackItems.Add(stack);
			}
			stack.Count += count;
			return stack;
		}

		/// <summary>
		/// Adds the gold to the account and tells the client the change and the total.
		/// </summary>
		private static ClientUpdaterNotifyPacket GoldUpdate(Account account, long gold)
		{
			account.Gold = new Gold(account.Gold.m_value + gold);
			return new ClientUpdaterNotifyPacket { _Golds = new[] { new ClientUpdaterGold { _UpdateGold = new Gold(gold), _TotalGold = account.Gold } } };
		}

		/// <summary>
		/// An integer cell of the table's row whose key column holds the id; 0 without one.
		/// </summary>
		private static int RowInt(string table, string keyColumn, int id, string column)
		{
			Dictionary<string, string> row = DataTables.Find(table, keyColumn, id.ToString());
			int value;
			return row != null && row.ContainsKey(column) && int.TryParse(row[column], out value) ? value : 0;
		}
	}
}
