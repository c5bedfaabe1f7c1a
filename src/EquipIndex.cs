/// <summary>
/// Equipment slot indices stored as sbyte. Real slots run 0 to 18, COUNT is 19 and None is 20,
/// while ChangeRecipeUI 21 and TeamPet 22 lie beyond None. Many members are aliases that share a
/// slot's number; MaxValue and __MAX equal COUNT, INVALID equals None, and CostumeUnderwear2 equals
/// TeamPet. Because aliases share values, converting one of these numbers back to a name may return
/// any of its names. New slots below COUNT would shift COUNT and every alias built on it.
/// </summary>
public enum EquipIndex : sbyte
{
    Helmet                  = 0,
    Armor                   = 1,
    Glove                   = 2,
    Boots                   = 3,
    Weapon                  = 4,
    Cloak                   = 5,
    Ring                    = 6,
    Necklace                = 7,
    Belt                    = 8,
    Bracelet                = 9,
    StatCostumeWeapon       = 10,
    LookCostumeWeapon       = 11,
    StatCostumeArmor        = 12,
    LookCostumeArmor        = 13,
    StatCostumeUnderwear    = 14,
    LookCostumeUnderwear    = 15,
    Pet                     = 16,
    TeamCostume             = 17,
    TeamWeapon              = 18,
    COUNT                   = 19,
    None                    = 20,
    // Other names callers use for the slots above.
    Hat                     = Helmet,
    Cape                    = Cloak,
    HeirCloak               = Cloak,
    CostumeWeapon           = LookCostumeWeapon,
    CostumeWeapon2          = TeamWeapon,
    CostumeArmor            = LookCostumeArmor,
    CostumeArmor2           = TeamCostume,
    CostumeUnderwear        = LookCostumeUnderwear,
    Friend                  = Pet,
    Costume                 = StatCostumeWeapon,
    Emblem                  = StatCostumeWeapon,
    COSTUME_EQUIP_HEAD      = StatCostumeWeapon,
    COSTUME_MAX             = Pet,
    MaxValue                = COUNT,
    __MAX                   = COUNT,
    INVALID                 = None,
    ChangeRecipeUI          = 21,
    TeamPet                 = 22,
    CostumeUnderwear2       = TeamPet,
}
