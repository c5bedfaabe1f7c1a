// Stands in for the game's servers: the kingdom stone, elemental and pet evolution jobs.
using System.Collections.Generic;
using ServerLibrary;
using ServerLibrary.Packets;
using ServerLibrary.Packets.Elemental;
using ServerLibrary.Packets.InfinityTower;
using ServerLibrary.Packets.KingdomStone;

namespace GameServerStandIn
{
	public partial class GameServer
	{
		/// <summary>
		/// The selected character's kingdom stones: made from a set's five items (the items go),
		/// raised with kingdom materials (the materials go), each by KingdomStoneTable's exp steps.
		/// </summary>
		private bool AnswerKingdomStoneElementalPet(Account account, IPacket request, out IPacket reply)
		{
			reply = null;
			CreatureInventory inventory = account.SelectedInventory;
			if (inventory == null)
			{
				return false;
			}
			switch (request.ID)
			{
				case PacketID.KingdomStoneInfoRequest:
					reply = new KingdomStoneInfoConfirmPacket { KingdomStoneInfos = account.SelectedKingdomStones.ToArray() };
					return true;
				case PacketID.KingdomStoneConversionRequest:
					reply = ConvertKingdomStone(account, inventory, (KingdomStoneConversionRequestPacket)request);
					return true;
				case PacketID.KingdomStoneLevelupRequest:
					reply = LevelUpKingdomStone(account, inventory, (KingdomStoneLevelupRequestPacket)request);
					return true;
				case PacketID.PetEvolveRequest:
					reply = EvolvePet(inventory, (PetEvolveRequestPacket)request);
					return true;
				case PacketID.ElementalChangeRequest:
					reply = ChangeElemental(account, (ElementalChangeRequestPacket)request);
					return true;
				case PacketID.ElementalLevelupRequest:
					reply = LevelUpElemental(account, inventory, (ElementalLevelupRequestPacket)request);
					return true;
			}
			return false;
		}

		/// <summary>
		/// Five items of the stone's set (ItemTable KingdomStoneID), held and not worn, become the
		/// stone at level 0 with their ItemLevelTable KingdomStoneExp, raised as the exp covers
		/// each step; refused for a stone already made.
		/// </summary>
		private static KingdomStoneConversionConfirmPacket ConvertKingdomStone(Account account, CreatureInventory inventory, KingdomStoneConversionRequestPacket request)
		{
			KingdomStoneConversionConfirmPacket reply = new KingdomStoneConversionConfirmPacket { Result = (KingdomStoneConversionConfirmPacket.ResultType)Refused, ItemIDs = request.ItemIDs };
			Dictionary<string, string> stone = DataTables.Find("KingdomStoneTable", "KingdomStoneID", request.KingdomStoneID.ToString());
			ItemID[] ids = request.ItemIDs ?? new ItemID[0];
			List<InventoryItem> items = new List<InventoryItem>();
			foreach (ItemID id in ids)
			{
				InventoryItem item = inventory.FindItem(id);
				Dictionary<string, string> row = item == null ? null : DataTables.Find("ItemTable", "Id", item.ItemTableID.RawValue.ToString());
				if (item == null || item.IsEquip || items.Contains(item) || DataTables.Int(row, "KingdomStoneID") != request.KingdomStoneID)
				{
					return reply;
				}
				items.Add(item);
			}
			if (stone == null || items.Count != 5 || account.SelectedKingdomStones.Exists(s => s.KingdomStoneID == request.KingdomStoneID))
			{
				return reply;
			}
			int exp = 0;
			foreach (InventoryItem item in items)
			{
				string region = DataTables.Find("ItemTable", "Id", item.ItemTableID.RawValue.ToString())["Region_ID"];
				exp += DataTables.Int(DataTables.Rows("ItemLevelTable").Find(r => r["Region_ID"] == region && DataTables.Int(r, "Item_Level") == item.Level), "KingdomStoneExp");
				inventory.Items.Remove(item);
			}
			KingdomStoneInfo made = new KingdomStoneInfo { KingdomStoneID = request.KingdomStoneID, ItemLevel = new ItemLevel(0), ItemExp = new ItemExp(0) };
			account.SelectedKingdomStones.Add(made);
			AddKingdomStoneExp(account, stone, made, exp);
			reply.Result = KingdomStoneConversionConfirmPacket.ResultType.SUCCESS;
			reply.ItemLevel = made.ItemLevel;
			reply.ItemExp = made.ItemExp;
			return reply;
		}

		/// <summary>
		/// A made stone takes the materials' StackItemTable KingdomStoneExp (each times its count);
		/// refused without the stone, with a material not held in that count or giving no exp.
		/// </summary>
		private static KingdomStoneLevelupConfirmPacket LevelUpKingdomStone(Account account, CreatureInventory inventory, KingdomStoneLevelupRequestPacket request)
		{
			KingdomStoneLevelupConfirmPacket reply = new KingdomStoneLevelupConfirmPacket { Result = (KingdomStoneLevelupConfirmPacket.ResultType)Refused };
			KingdomStoneInfo made = account.SelectedKingdomStones.Find(s => s.KingdomStoneID == request.KingdomStoneID);
			StackInventoryItem[] materials = request.Materials ?? new StackInventoryItem[0];
			int exp = 0;
			foreach (StackInventoryItem material in materials)
			{
				StackInventoryItem held = inventory.FindStackItem(material.StackItemTableID);
				int each = RowInt("StackItemTable", "Id", material.StackItemTableID.RawValue, "KingdomStoneExp");
				if (held == null || material.Count <= 0 || held.Count < material.Count || each <= 0)
				{
					return reply;
				}
				exp += each * material.Count;
			}
			if (made == null || made.ItemLevel.m_value <= 0 || exp == 0)
			{
				return reply;
			}
			foreach (StackInventoryItem material in materials)
			{
				TakeStackItem(inventory, material.StackItemTableID, material.Count);
			}
			AddKingdomStoneExp(account, DataTables.Find("KingdomStoneTable", "KingdomStoneID", request.KingdomStoneID.ToString()), made, exp);
			reply.Result = KingdomStoneLevelupConfirmPacket.ResultType.SUCCESS;
			reply.ItemLevel = made.ItemLevel;
			reply.ItemExp = made.ItemExp;
			return reply;
		}

		/// <summary>
		/// The exp climbs the stone's NextExp_LvN steps (a step of -1 ends them) up to FormulaTable's
		/// Max_KingdomStone_Level, as the client's dialog reckons it; the character's level
		/// record (CreatureInfo.KingdomStoneLevelInfos) follows.
		/// </summary>
		private static void AddKingdomStoneExp(Account account, Dictionary<string, string> stone, KingdomStoneInfo made, int exp)
		{
			int level = made.ItemLevel.m_value;
			exp += made.ItemExp.RawValue;
			int max = DataTables.Formula("Max_KingdomStone_Level");
			for (int step = DataTables.Int(stone, "NextExp_Lv" + level); level < max && step != -1 && exp >= step; step = DataTables.Int(stone, "NextExp_Lv" + level))
			{
				exp -= step;
				++level;
			}
			made.ItemLevel = new ItemLevel((sbyte)level);
			made.ItemExp = new ItemExp(exp);
			CreatureInfo creature = account.FindCreature(account.SelectedClassID);
			List<KingdomStoneLevelInfo> levels = new List<KingdomStoneLevelInfo>(creature.KingdomStoneLevelInfos ?? new KingdomStoneLevelInfo[0]);
			levels.RemoveAll(l => l.KingdomStoneID == made.KingdomStoneID);
			levels.Add(new KingdomStoneLevelInfo { KingdomStoneID = made.KingdomStoneID, Level = made.ItemLevel });
			creature.KingdomStoneLevelInfos = levels.ToArray();
		}

		/// <summary>
		/// The character's element becomes the one asked for, once one of that element's six
		/// sockets is above level 0 (refused otherwise, as the dialog's notice says).
		/// </summary>
		private static ElementalChangeConfirmPacket ChangeElemental(Account account, ElementalChangeRequestPacket request)
		{
			CreatureInfo creature = account.FindCreature(request.ClassID.RawValue);
			ElementalLevelInfo[] sockets = creature == null ? null : ElementalSockets(creature, request.ElementalType);
			if (sockets == null || System.Array.TrueForAll(sockets, s => s.Level <= 0))
			{
				return new ElementalChangeConfirmPacket { _Result = Refused, ElementalType = ElementalType.None };
			}
			creature.ElementalType = request.ElementalType;
			return new ElementalChangeConfirmPacket { ElementalType = creature.ElementalType };
		}

		/// <summary>
		/// The element's materials (StackItemTable Elemental_&lt;element&gt; or Elemental_Elder) give
		/// their ElementalUpgrade_Exp to the socket at Position for their ElementalUpgrade_Gold, each
		/// times its count; the exp climbs ElementalTable's Outer NeedExp steps up to FormulaTable's
		/// Max_Elelemtal_Level. Refused for a material not held or not the element's, or short of gold.
		/// </summary>
		private static ElementalLevelupConfirmPacket LevelUpElemental(Account account, CreatureInventory inventory, ElementalLevelupRequestPacket request)
		{
			ElementalLevelupConfirmPacket reply = new ElementalLevelupConfirmPacket { _Result = Refused, ElementalInfos = new ElementalInfo[0], StackInventoryItems = new StackInventoryItem[0], Gold = account.Gold, Position = request.Position };
			CreatureInfo creature = account.FindCreature(account.SelectedClassID);
			ElementalLevelInfo[] sockets = ElementalSockets(creature, request.ElementalType);
			StackInventoryItem[] materials = request.StackInventoryItems ?? new StackInventoryItem[0];
			string own = "Elemental_" + request.ElementalType.ToString().Replace("Elemental", string.Empty);
			long exp = 0;
			long gold = 0;
			foreach (StackInventoryItem material in materials)
			{
				StackInventoryItem held = inventory.FindStackItem(material.StackItemTableID);
				Dictionary<string, string> row = DataTables.Find("StackItemTable", "Id", material.StackItemTableID.RawValue.ToString());
				if (held == null || material.Count < 0 || held.Count < material.Count || (row["StackItemType"] != own && row["StackItemType"] != "Elemental_Elder"))
				{
					return reply;
				}
				exp += (long)DataTables.Int(row, "ElementalUpgrade_Exp") * material.Count;
				gold += (long)DataTables.Int(row, "ElementalUpgrade_Gold") * material.Count;
			}
			if (sockets == null || request.Position >= sockets.Length || exp == 0 || account.Gold.m_value < gold)
			{
				return reply;
			}
			List<StackInventoryItem> left = new List<StackInventoryItem>();
			foreach (StackInventoryItem material in materials)
			{
				TakeStackItem(inventory, material.StackItemTableID, material.Count);
				left.Add(inventory.FindStackItem(material.StackItemTableID) ?? new StackInventoryItem(material.StackItemTableID, 0, 0));
			}
			account.Gold = new Gold(account.Gold.m_value - gold);
			ElementalLevelInfo socket = sockets[request.Position];
			socket.Exp += exp;
			int max = DataTables.Formula("Max_Elelemtal_Level");
			for (Dictionary<string, string> step = ElementalRow(request.ElementalType, socket.Level); socket.Level < max && step != null && socket.Exp >= DataTables.Int(step, "NeedExp"); step = ElementalRow(request.ElementalType, socket.Level))
			{
				socket.Exp -= DataTables.Int(step, "NeedExp");
				++socket.Level;
			}
			sockets[request.Position] = socket;
			reply._Result = 0;
			reply.ElementalInfos = creature.ElementalInfos;
			reply.StackInventoryItems = left.ToArray();
			reply.Gold = account.Gold;
			return reply;
		}

		private static Dictionary<string, string> ElementalRow(ElementalType type, int level)
		{
			return DataTables.Rows("ElementalTable").Find(r => r["ElementalType"] == type.ToString() && r["SocketType"] == "Outer" && DataTables.Int(r, "Level") == level);
		}

		/// <summary>
		/// The six sockets the character keeps for a real element (made at level 0 the first time);
		/// null for another value.
		/// </summary>
		private static ElementalLevelInfo[] ElementalSockets(CreatureInfo creature, ElementalType type)
		{
			if (type < ElementalType.FireElemental || type > ElementalType.WoodElemental)
			{
				return null;
			}
			List<ElementalInfo> infos = new List<ElementalInfo>(creature.ElementalInfos ?? new ElementalInfo[0]);
			int index = infos.FindIndex(i => i.ElementalType == type);
			if (index < 0)
			{
				infos.Add(new ElementalInfo { ElementalType = type, ElementalLevelInfos = new ElementalLevelInfo[6] });
				creature.ElementalInfos = infos.ToArray();
				index = infos.Count - 1;
			}
			return creature.ElementalInfos[index].ElementalLevelInfos;
		}
	
		/// <summary>
		/// Two pets held (the second, the material, not worn) of one ItemTable grade and Pet_Kind, each with its grade's
		/// PetGradeTable Need_UpgradeExp (a grade whose need is 0 is the last), become one pet of
		/// the first's Upgrade_ItemID (a guess: no gacha of pets is in data/); refused otherwise.
		/// </summary>
		private static PetEvolveConfirmPacket EvolvePet(CreatureInventory inventory, PetEvolveRequestPacket request)
		{
			PetEvolveConfirmPacket reply = new PetEvolveConfirmPacket { Result = (PetEvolveConfirmPacket.ResultType)Refused, _ClientUpdater = new ClientUpdaterNotifyPacket() };
			InventoryItem first = inventory.FindItem(request.PetID1);
			InventoryItem second = inventory.FindItem(request.PetID2);
			Dictionary<string, string> row = first == null ? null : DataTables.Find("ItemTable", "Id", first.ItemTableID.RawValue.ToString());
			Dictionary<string, string> other = second == null ? null : DataTables.Find("ItemTable", "Id", second.ItemTableID.RawValue.ToString());
			if (row == null || other == null || first == second || second.IsEquip || row["Grade"] != other["Grade"] || row["Pet_Kind"] != other["Pet_Kind"])
			{
				return reply;
			}
			int need = DataTables.Int(DataTables.Find("PetGradeTable", "Pet_Grade", row["Grade"]), "Need_UpgradeExp");
			int next = DataTables.Int(row, "Upgrade_ItemID", -1);
			if (need == 0 || first.Exp < need || second.Exp < need || next == -1)
			{
				return reply;
			}
			InventoryItem evolved = Account.NewItem(new ItemTableID(next));
			inventory.Items.Remove(first);
			inventory.Items.Remove(second);
			inventory.Items.Add(evolved);
			reply.Result = PetEvolveConfirmPacket.ResultType.SUCCESS;
			reply._ClientUpdater._Items = new[] { new ClientUpdaterItem { _AddItem = new[] { evolved }, _DeleteItem = new[] { first, second }, _UpdateItem = new InventoryItem[0] } };
			return reply;
		}
	}
}
