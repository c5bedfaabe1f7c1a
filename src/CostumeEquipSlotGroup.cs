/// <summary>
/// Costume slot groups stored as sbyte, where -1 means unequipped, plus a min/max item info pair.
/// </summary>
public enum CostumeEquipSlotGroup : sbyte
{
	COSTUME_EQUIP_SLOT_GROUP_UNEQUIP	= -1,
	COSTUME_EQUIP_SLOT_GROUP_STAT		= 0,
	COSTUME_EQUIP_SLOT_GROUP_LOOK		= 1,
}

public struct CostumePackageInfo
{
	public int MinItemInfo;
	public int MaxItemInfo;
}
