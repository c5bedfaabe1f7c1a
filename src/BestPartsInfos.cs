/*
 * Stores one parts table ID per equipment slot and applies all six to a creature. Adjust wraps
 * each stored int in a PartsTableID and hands it to EquipParts, which resolves the slot to an
 * address and parts indices through ItemTypeHelper.ToPartsAddress.
 */
using System;
using Assets.Script.Engine;
using Assets.Script.Common;
using ResourceProcessScript;

/// <summary>
/// 全身パーツの実供養示差情報
/// </summary>
[System.Serializable]
public class BestPartsInfos
{
	public int BestHead;
	public int	BestArmor;
	public int	BestGlove;
	public int	BestBoots;
	public int BestWeapon;
	public int	BestCloak;

	public void Adjust(CreatureScript creature)
	{
		EquipParts(creature, EquipIndex.Armor, new PartsTableID(BestArmor));
		EquipParts(creature, EquipIndex.Boots, new PartsTableID(BestBoots));
		EquipParts(creature, EquipIndex.Cloak, new PartsTableID(BestCloak));
		EquipParts(creature, EquipIndex.Glove, new PartsTableID(BestGlove));
		EquipParts(creature, EquipIndex.Helmet, new PartsTableID(BestHead));
		EquipParts(creature, EquipIndex.Weapon, new PartsTableID(BestWeapon));
	}

	private void EquipParts(CreatureScript creature, EquipIndex equipIndex, PartsTableID partsTableID)
	{
		int addressID;
		PartsIndex[] partsIndices;
		// When the slot has no parts address this returns false and the slot is skipped, so this
		// code leaves that part of the creature unchanged.
		if (ItemTypeHelper.ToPartsAddress(equipIndex, out addressID, out partsIndices))
		{
			creature.EquipParts(addressID, partsIndices, partsTableID, false, LoadPolicy.AsyncAsset, true);			
		}
	}

}
