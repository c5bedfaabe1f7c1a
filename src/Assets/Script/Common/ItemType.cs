/*
 * Item slot types coded in steps of 100: defence parts 100–400, weapon 500, cloak 600, accessories
 * 3100–3400, costumes 4100–4300, pet 5100, team items 6100–6200; All is 99999.
 */
using UnityEngine;


namespace Assets.Script.Common
{
    #region 아이템 타입

    public enum ItemType
    {
        //방어구 Defence
        Helmet = 100,
        Armor = 200,
        Glove = 300,
        Boots = 400,

        //장신구 Accessory
        Ring = 3100,
        Necklace = 3200,
        Belt = 3300,
        Bracelet = 3400,

        CostumeWeapon = 4100,
        CostumeArmor = 4200,
        CostumeUnderwear = 4300,

        //펫 아이템
        Pet = 5100,

		TeamCostume = 6100,
		TeamWeapon = 6200,

		//무기

		Weapon = 500,

        //망토 
        Cloak = 600,
		
        //전체
        All = 99999,
        None = 0,
    }

    #endregion


}
