// Stands in for the game's servers: a character of the account as another player's info shows it.
using ServerLibrary.Packets;

namespace GameServerStandIn
{
	public partial class Account
	{
		/// <summary>
		/// The character of the class with the items it wears in its active slot group (its record
		/// keeps none of its own: they are in its inventory), or null when it has none of that class.
		/// </summary>
		public CreatureInfo ShownCreature(int classID)
		{
			CreatureInfo creature = FindCreature(classID);
			if (creature != null)
			{
				EquipmentSlotGroup group;
				if (ActiveSlotGroups.TryGetValue(classID, out group) == false)
				{
					group = EquipmentSlotGroup.EQUIPMENT_SLOT_A;
				}
				creature.EquipItems = GetInventory(classID).Items.FindAll(i => i.IsEquip
					&& (i.EquipmentSlotGroup == group || i.EquipmentSlotGroup == EquipmentSlotGroup.EQUIPMENT_SLOT_ALL)).ToArray();
			}
			return creature;
		}
	}
}
