// Stands in for the game's servers: the items part's compose (SyntheticDialog): five X-grade gear, or five SS or X accessories, become one.
using System.Collections.Generic;
using ServerLibrary;
using ServerLibrary.Packets;

namespace GameServerStandIn
{
	public partial class GameServer
	{
		// The dialog's material slots (SyntheticDialog.SyntheticCount).
		private const int ComposeCount = 5;

		private bool AnswerItemsCompose(Account account, IPacket request, out IPacket reply)
		{
			reply = null;
			if (request.ID != PacketID.ItemComposeRequest || account.SelectedInventory == null)
			{
				return false;
			}
			reply = Compose(account, account.SelectedInventory, ((ItemComposeRequestPacket)request).ItemID ?? new ItemID[0]);
			return true;
		}

		/// <summary>
		/// Five items of one kind, X-grade gear (for FormulaTable's ImmortalEquip_Synthetic_Cost)
		/// or SS or X accessories other than cloaks (ImmortalEquip_Synthetic_Accessory_Cost or
		/// _Cost2), leave the bag for one item of ItemTable of that kind and grade, drawn among
		/// those of the materials' type when all five share it, and the materials' own item when
		/// they are one SS accessory (as the dialog's expected result says). Refused when one is
		/// missing, worn, locked, named twice or of another kind, or the gold is short.
		/// </summary>
		private ItemComposeConfirmPacket Compose(Account account, CreatureInventory inventory, ItemID[] ids)
		{
			ItemComposeConfirmPacket reply = new ItemComposeConfirmPacket { ResultCode = (ItemComposeConfirmPacket.ResultType)Refused, InventoryItem = new InventoryItem(), Gold = account.Gold };
			List<InventoryItem> items = new List<InventoryItem>();
			List<Dictionary<string, string>> rows = new List<Dictionary<string, string>>();
			foreach (ItemID id in ids)
			{
				InventoryItem item = inventory.FindItem(id);
				if (item == null || item.IsEquip || item.ItemLock || items.Contains(item))
				{
					return reply;
				}
				items.Add(item);
				rows.Add(DataTables.Find("ItemTable", "Id", item.ItemTableID.RawValue.ToString()));
			}
			if (items.Count != ComposeCount || rows.Exists(r => r == null || !SameKind(r, rows[0])))
			{
				return reply;
			}
			bool gear = rows[0]["ItemCategory"] != "Accessory";
			string grade = rows[0]["Grade"];
			string cost = gear ? (grade == "X" ? "ImmortalEquip_Synthetic_Cost" : null) : grade == "SS" ? "ImmortalEquip_Synthetic_Accessory_Cost" : grade == "X" ? "ImmortalEquip_Synthetic_Accessory_Cost2" : null;
			long gold = cost == null ? 0 : DataTables.Formula(cost);
			bool oneType = rows.TrueForAll(r => r["ItemType"] == rows[0]["ItemType"]);
			bool oneItem = !gear && grade == "SS" && rows.TrueForAll(r => r["Id"] == rows[0]["Id"]);
			List<Dictionary<string, string>> results = DataTables.Rows("ItemTable").FindAll(r => SameKind(r, rows[0]) && (!oneType || r["ItemType"] == rows[0]["ItemType"]) && (!oneItem || r["Id"] == rows[0]["Id"]));
			if (cost == null || account.Gold.m_value < gold || results.Count == 0)
			{
				return reply;
			}
			int drawn;
			lock (m_random)
			{
				drawn = DataTables.Int(results[m_random.Next(results.Count)], "Id");
			}
			inventory.Items.RemoveAll(items.Contains);
			account.Gold = new Gold(account.Gold.m_value - gold);
			InventoryItem composed = Account.NewItem(new ItemTableID(drawn));
			RollOptions(composed, null, null);
			inventory.Items.Add(composed);
			reply.ResultCode = ItemComposeConfirmPacket.ResultType.SUCCESS;
			reply.InventoryItem = composed;
			reply.Gold = account.Gold;
			return reply;
		}

		// Of one compose kind: gear (weapon or defence; X gear's category is Gear, as the dialog's gold check reads it) or
		// accessories other than cloaks, of one grade.
		private static bool SameKind(Dictionary<string, string> row, Dictionary<string, string> first)
		{
			bool gear = row["ItemCategory"] == "Gear" || row["ItemCategory"] == "WeaponGear" || row["ItemCategory"] == "DefenceGear";
			bool accessory = row["ItemCategory"] == "Accessory" && row["ItemType"] != "Cloak";
			return (gear || accessory) && (row["ItemCategory"] == "Accessory") == (first["ItemCategory"] == "Accessory") && row["Grade"] == first["Grade"];
		}
	}
}
