// Stands in for the game's servers: what the account keeps for the items part: each character's active equipment slot group and the shared storage; a new item's sockets.
using System.Collections.Generic;
using ServerLibrary.Packets;

namespace GameServerStandIn
{
	public partial class Account
	{
		// By class: the equipment slot group the character last switched to (A until it switches).
		public readonly Dictionary<int, EquipmentSlotGroup> ActiveSlotGroups = new Dictionary<int, EquipmentSlotGroup>();

		// The shared storage, one for all characters of the account.
		public readonly List<InventoryItem> StorageItems = new List<InventoryItem>();
		public readonly List<StackInventoryItem> StorageStackItems = new List<StackInventoryItem>();

		/// <summary>
		/// As many empty sockets as ItemGradeTable's SocketCount of the item's grade (the client
		/// reads one entry a socket).
		/// </summary>
		public static StackItemTableID[] EmptySockets(ItemTableID itemTableID)
		{
			string grade = DataTables.Find("ItemTable", "Id", itemTableID.RawValue.ToString())?["Grade"];
			StackItemTableID[] sockets = new StackItemTableID[DataTables.Int(DataTables.Rows("ItemGradeTable").Find(r => r["Grade"] == grade), "SocketCount")];
			for (int i = 0; i < sockets.Length; ++i)
			{
				sockets[i] = StackItemTableID.Invalid;
			}
			return sockets;
		}

		public EquipmentSlotGroup ActiveSlotGroup
		{
			get
			{
				EquipmentSlotGroup group;
				return ActiveSlotGroups.TryGetValue(SelectedClassID, out group) ? group : EquipmentSlotGroup.EQUIPMENT_SLOT_A;
			}
			set { ActiveSlotGroups[SelectedClassID] = value; }
		}
	}
}
