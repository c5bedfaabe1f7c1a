/*
 * Bit-flag item categories; Gear combines the weapon and defence bits, and Equip, also named All,
 * combines all five single bits into 0x1F.
 */
using System;

namespace Assets.Script.Common
{
	[System.Flags]
	public enum ItemCategory
	{
		WeaponGear = 0x1,
		DefenceGear = 0x2,
		Accessory = 0x4,
		Costume = 0x8,
		Pet = 0x10,

		HeirEquip = 0x11,
		GuardianEquip = 0x12,
		HeavenEquip = 0x13,
		Gear = WeaponGear | DefenceGear,
		Equip = Gear | Accessory | Costume | Pet,
		All = Equip,
		// Other names callers use for the categories above.
		Weapon = WeaponGear,
		DefenceItem = DefenceGear,
		Protection = DefenceGear,
		Accessorys = Accessory,
		ACCESSORY = Accessory,
		ETC = Accessory,
	}
}
