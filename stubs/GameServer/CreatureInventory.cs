// Stands in for the game's servers: what one character of an account owns, as SelectCreatureConfirm carries it.
using System.Collections.Generic;
using ServerLibrary.Packets;

namespace GameServerStandIn
{
	/// <summary>
	/// A character's own goods, kept in the packet's own classes so that an answer hands them out
	/// as they are: items, stack items, skill points, inventory expansions, the equipped stack
	/// items, skill mastery, unlocked skill locks and the character's tickets.
	/// </summary>
	public class CreatureInventory
	{
		public readonly List<InventoryItem> Items = new List<InventoryItem>();
		public readonly List<StackInventoryItem> StackItems = new List<StackInventoryItem>();
		public int SP;
		public int PurchaseSP;
		public byte ExpansionCount;
		public byte PetExpansionCount;
		public StackItemTableID EquipStackItem = StackItemTableID.Invalid;
		public StackItemTableID EquipStackItem2 = StackItemTableID.Invalid;
		public readonly List<ServerSkillMasteryInfo> SkillMasteryInfos = new List<ServerSkillMasteryInfo>();
		public readonly List<SkillGrownLockID> SkillGrownLockIDs = new List<SkillGrownLockID>();
		// One per TicketType, in type order (TicketManager.Set puts each at the index of its type).
		public TicketInfo[] TicketInfos;

		public InventoryItem FindItem(ItemID id)
		{
			return Items.Find(i => i.ID == id);
		}

		public StackInventoryItem FindStackItem(StackItemTableID id)
		{
			return StackItems.Find(s => s.StackItemTableID == id);
		}
	}
}
