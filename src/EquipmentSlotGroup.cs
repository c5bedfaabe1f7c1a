/// <summary>
/// Equipment slot groups as sbyte: -1 invalid, A 0, B 1, all 2, plus aliases.
/// </summary>
public enum EquipmentSlotGroup : sbyte
{
	INVALID_EQUIPMENT_SLOT_GROUP		= -1,
	EQUIPMENT_SLOT_A					= 0,
	EQUIPMENT_SLOT_B					= 1,
	EQUIPMENT_SLOT_ALL					= 2,
	None = INVALID_EQUIPMENT_SLOT_GROUP,
	Empty = INVALID_EQUIPMENT_SLOT_GROUP,
	Etc = EQUIPMENT_SLOT_ALL,
}
