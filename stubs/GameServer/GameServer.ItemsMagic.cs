// Stands in for the game's servers: the magic change of guardian gear (MagicChangeDialog's ItemOptionChange).
using System.Collections.Generic;
using ServerLibrary;
using ServerLibrary.Packets;

namespace GameServerStandIn
{
	public partial class GameServer
	{
		// The material each guardian magic change type takes (MagicChangeDialog.GetChangeTypeByStackItemID); heir gear's
		// Group is the option change's, answered by the items part, and its Choice the items part refuses (no heir gear in data/).
		private static readonly Dictionary<ItemOptionChangeRequestPacket.OptionChangeType, string> s_magicMaterials = new Dictionary<ItemOptionChangeRequestPacket.OptionChangeType, string>
		{
			{ ItemOptionChangeRequestPacket.OptionChangeType.Guardian_Group, "GuardianOptionGroupMaterial" },
			{ ItemOptionChangeRequestPacket.OptionChangeType.Guardian_Choice, "GuardianPrefixChoiceMaterial" },
		};

		/// <summary>
		/// Magic change: for one material of its type the item's group (for a choice the one chosen among
		/// OptionChoiceTable's row of the item's type, grade and region) and all its options are drawn again.
		/// Refused without the material, for an item with no options, or a choice the row does not offer.
		/// </summary>
		private bool AnswerItemsMagic(Account account, IPacket request, out IPacket reply)
		{
			reply = null;
			ItemOptionChangeRequestPacket change = request as ItemOptionChangeRequestPacket;
			CreatureInventory inventory = account.SelectedInventory;
			string material;
			if (change == null || inventory == null || s_magicMaterials.TryGetValue(change.ChangeType, out material) == false)
			{
				return false;
			}
			InventoryItem item = inventory.FindItem(change.ItemID);
			ItemOptionChangeConfirmPacket confirm = new ItemOptionChangeConfirmPacket { Result = (ItemOptionChangeConfirmPacket.ResultType)Refused, ItemID = change.ItemID, dynamicOptions = new DynamicOption[0], StackInventoryItem = new StackInventoryItem(), Gem = account.Gem };
			reply = confirm;
			string keep = change.ChangeType == ItemOptionChangeRequestPacket.OptionChangeType.Guardian_Group ? null : change.MagicOptionType.ToString();
			Dictionary<string, string> info = item == null ? null : DataTables.Find("ItemTable", "Id", item.ItemTableID.RawValue.ToString());
			Dictionary<string, string> choices = info == null ? null : DataTables.Rows("OptionChoiceTable").Find(r => r["ItemType"] == info["ItemType"] && r["Grade"] == info["Grade"] && r["Region_ID"] == info["Region_ID"]);
			bool offered = keep == null;
			for (int i = 0; choices != null && i < DataTables.Int(choices, "Count"); ++i)
			{
				offered |= choices["MagicOption_Type" + i] == keep;
			}
			Dictionary<string, string> stack = DataTables.Find("StackItemTable", "Id", change.StackItemTableID.RawValue.ToString());
			if (item == null || item.DynamicOptions == null || item.DynamicOptions.Length == 0 || offered == false
				|| stack == null || stack["StackItemType"] != material || inventory.FindStackItem(change.StackItemTableID) == null)
			{
				return true;
			}
			confirm.StackInventoryItem = TakeStackItem(inventory, change.StackItemTableID, 1);
			RollOptions(item, keep, null);
			confirm.Result = ItemOptionChangeConfirmPacket.ResultType.SUCCESS;
			confirm.DynamicOptionGroupID = item.DynamicOptionGroupID;
			confirm.dynamicOptions = item.DynamicOptions;
			return true;
		}
	}
}
