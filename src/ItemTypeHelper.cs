/*
 * Maps item types to equipment slots, slots to layered part addresses, and types to categories,
 * all as stateless extension methods. ToEquipIndex turns an item type into one or more EquipIndex
 * slots, and ToPartsAddress turns each slot into a floor number and the parts it covers. Each of
 * the three costume types yields two slots, stat and look, and each of these slots has its own
 * floor. Categories are compared as bit flags through IsInCategory, which CanEquip uses against
 * ItemCategory.Equip.
 */
using System;
using ServerLibrary.Packets;
using Assets.Script.Common;

public static class ItemTypeHelper
{
    /// <summary>
    /// Only these six gear types accept a prefix; all other types, such as rings, costumes and
    /// pets, return false.
    /// </summary>
    public static bool CanCombinePrefix(this ItemType itemType)
    {
        switch(itemType){
            case ItemType.Helmet:
            case ItemType.Armor:
            case ItemType.Glove:
            case ItemType.Boots:
            case ItemType.Weapon:
            case ItemType.Cloak:
                return true;
        }

        return false;
    }

    /// <summary>
    /// Builds a new array on each call. Each costume type yields its stat slot first and its look
    /// slot second. An unmapped type yields a one-element array holding EquipIndex.None, not an
    /// empty array.
    /// </summary>
    public static EquipIndex[] ToEquipIndex(this ItemType itemType)
    {
        switch (itemType)
        {
            case ItemType.Helmet: return new EquipIndex[] { EquipIndex.Helmet };
            case ItemType.Armor: return new EquipIndex[] { EquipIndex.Armor };
            case ItemType.Glove: return new EquipIndex[] { EquipIndex.Glove };
            case ItemType.Boots: return new EquipIndex[] { EquipIndex.Boots };
            case ItemType.Weapon: return new EquipIndex[] { EquipIndex.Weapon };
            case ItemType.Cloak: return new EquipIndex[] { EquipIndex.Cloak };
            case ItemType.Ring: return new EquipIndex[] { EquipIndex.Ring };
            case ItemType.Necklace: return new EquipIndex[] { EquipIndex.Necklace };
            case ItemType.Belt: return new EquipIndex[] { EquipIndex.Belt };
            case ItemType.Bracelet: return new EquipIndex[] { EquipIndex.Bracelet };
            case ItemType.CostumeArmor: return new EquipIndex[] { EquipIndex.StatCostumeArmor, EquipIndex.LookCostumeArmor };
            case ItemType.CostumeUnderwear: return new EquipIndex[] { EquipIndex.StatCostumeUnderwear, EquipIndex.LookCostumeUnderwear };
            case ItemType.CostumeWeapon: return new EquipIndex[] { EquipIndex.StatCostumeWeapon, EquipIndex.LookCostumeWeapon };
            case ItemType.Pet: return new EquipIndex[] { EquipIndex.Pet };
            case ItemType.TeamCostume: return new EquipIndex[] { EquipIndex.TeamCostume };
            case ItemType.TeamWeapon: return new EquipIndex[] { EquipIndex.TeamWeapon };
        }
        return new EquipIndex[] { EquipIndex.None };
    }

    /// <summary>
    /// Outputs the slot's floor and the parts it covers. Slots without a case, such as rings, pets
    /// and None, get floor -1, null parts and a false result. Base gear is on floor 1 and covers
    /// only its own part. Body costumes cover Armor, Helmet, Glove, Boots and Cloak, and weapon
    /// costumes cover Weapon only.
    /// </summary>
    public static bool ToPartsAddress(this EquipIndex equipIndex, out int floor, out PartsIndex[] partsIndices)
    {
        switch (equipIndex)
        {
            case EquipIndex.Helmet:
                floor = 1;
                partsIndices = new PartsIndex[]
                { PartsIndex.Helmet };
                return true;
            case EquipIndex.Armor:
                floor = 1;
                partsIndices = new PartsIndex[]
                { PartsIndex.Armor };
                return true;
            case EquipIndex.Glove:
                floor = 1;
                partsIndices = new PartsIndex[]
                { PartsIndex.Glove };
                return true;
            case EquipIndex.Boots:
                floor = 1;
                partsIndices = new PartsIndex[]
                { PartsIndex.Boots };
                return true;
            case EquipIndex.Cloak:
                floor = 1;
                partsIndices = new PartsIndex[] 
                { PartsIndex.Cloak };
                return true;
            case EquipIndex.Weapon:
                floor = 1;
                partsIndices = new PartsIndex[] 
                { PartsIndex.Weapon };
                return true;
            case EquipIndex.StatCostumeUnderwear:
                // Stat underwear is on floor 2 and look underwear on floor 4. Stat armor and stat
                // weapon share floor 3, and look armor and look weapon share floor 5; each sharing
                // pair covers disjoint parts.
                floor = 2;
                partsIndices = new PartsIndex[] 
                {
                    PartsIndex.Armor, PartsIndex.Helmet, PartsIndex.Glove, PartsIndex.Boots, PartsIndex.Cloak
                };
                return true;
            case EquipIndex.StatCostumeArmor:
                floor = 3;
                partsIndices = new PartsIndex[]
                {
                    PartsIndex.Armor, PartsIndex.Helmet, PartsIndex.Glove, PartsIndex.Boots, PartsIndex.Cloak,                        
                };
                return true;
            case EquipIndex.StatCostumeWeapon:
                floor = 3;
                partsIndices = new PartsIndex[] 
                { PartsIndex.Weapon };
                return true;
            case EquipIndex.LookCostumeUnderwear:
                floor = 4;
                partsIndices = new PartsIndex[] 
                {
                    PartsIndex.Armor, PartsIndex.Helmet, PartsIndex.Glove, PartsIndex.Boots, PartsIndex.Cloak
                };
                return true;
            case EquipIndex.LookCostumeArmor:
                floor = 5;
                partsIndices = new PartsIndex[]
                {
                    PartsIndex.Armor, PartsIndex.Helmet, PartsIndex.Glove, PartsIndex.Boots, PartsIndex.Cloak,
                };
                return true;
            case EquipIndex.LookCostumeWeapon:
                floor = 5;
                partsIndices = new PartsIndex[] 
                { PartsIndex.Weapon };
                return true;
            // Team items take the highest floor numbers: the team costume is on 6 and the team
            // weapon is on 7.
            case EquipIndex.TeamCostume:
                floor = 6;
                partsIndices = new PartsIndex[] 
                { PartsIndex.Armor, PartsIndex.Helmet, PartsIndex.Glove, PartsIndex.Boots, PartsIndex.Cloak };
                return true;
            case EquipIndex.TeamWeapon:
                floor = 7;
                partsIndices = new PartsIndex[] 
                { PartsIndex.Weapon };
                return true;
        }
        floor = -1;
        partsIndices = null;
        return false;
    }

    public static bool CanEquip(this ItemCategory itemCategory)
    {
        // Returns true only when every flag bit of this category is also set in
        // ItemCategory.Equip.
        return itemCategory.IsInCategory(ItemCategory.Equip);
    }

    /// <summary>
    /// Cloak counts as an accessory here even though CanCombinePrefix groups it with the main gear.
    /// Any unlisted type throws ArgumentException instead of returning a default.
    /// </summary>
    public static ItemCategory GetItemCategory(this ItemType itemType)
    {
        switch (itemType)
        {
            case ItemType.Weapon:
            case ItemType.TeamWeapon:
                return ItemCategory.WeaponGear;
            case ItemType.Armor:
            case ItemType.Helmet:
            case ItemType.Glove:
            case ItemType.Boots:
                return ItemCategory.DefenceGear;
            case ItemType.Cloak:
            case ItemType.Ring:
            case ItemType.Necklace:
            case ItemType.Belt:
            case ItemType.Bracelet:
                return ItemCategory.Accessory;
            case ItemType.CostumeArmor:
            case ItemType.CostumeUnderwear:
            case ItemType.CostumeWeapon:
            case ItemType.TeamCostume:
                return ItemCategory.Costume;
            case ItemType.Pet:
                return ItemCategory.Pet;
            default: throw new ArgumentException();
        }
    }

    public static bool IsInCategory(this ItemCategory thisCategory, ItemCategory checkerCategory)
    {
       // Subset test on bit flags, true when thisCategory has no bit outside checkerCategory. A
       // zero thisCategory passes every check, and the argument order matters.
       return (thisCategory & checkerCategory) == thisCategory;
    }
}
