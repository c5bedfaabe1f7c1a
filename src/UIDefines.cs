/*
 * Static lookups that turn game values into UI resources: class indexes, item grades and
 * categories, league class with ranking, acquisition types, inventory tabs and dropdown positions
 * become sprite or texture names, bracketed color codes, or localized text from
 * UIStringDatas.GetStringData. The class keeps no instance state; its only shared data is the
 * static color table that ItemGradeToColorCode indexes. Most grade-based methods treat SSS, SSS_2
 * and SSS_3 as one grade, and some give SS a separate result for HeirEquip. The dropdown helpers
 * work in pairs: GetDropDownMenuString builds a tab's labels, and GetDropDownMenuItemtype or
 * GetDropDownMenuStackItemtype turn the chosen label position back into a type. Label order and
 * that arithmetic must stay in step, and unmatched input returns an empty string or a default
 * name.
 */
using UnityEngine;
using Assets.Script.Common;
using Assets.Script.Engine;

public class UIDefines
{
	/// <summary>
	/// Nine bracketed codes at indexes 0 to 8. ItemGradeToColorCode reads them from HE down to D,
	/// so the index equals 8 minus SystemGradeToInt: A gives 3 and reads index 5. Entries 2 and 3
	/// hold the same string, so the SSS family and a non-heir SS get the same code.
	/// </summary>
	static string[] m_nameColorList =
	{
		"[92E4FFFF]", "[FF862DFF]", "[FFE556FF]", "[FFE556FF]", "[FA6868FF]", "[B182F3FF]", "[3CB9F4FF]", "[B5D063FF]", "[CCB99DFF]" 
	};


	/// <summary>
	/// Class indexes 0 to 5 map to lobby sprites whose suffix is the index written as two digits.
	/// Any other value, negatives included, returns an empty string.
	/// </summary>
	public static string ClassIDToSpriteName(int index)
	{
		string str = string.Empty;
		switch (index)
		{
			case 0: str = "lobby_Guardian_00"; break;
			case 1: str = "lobby_Guardian_01"; break;
			case 2: str = "lobby_Guardian_02"; break;
			case 3: str = "lobby_Guardian_03"; break;
			case 4: str = "lobby_Guardian_04"; break;
			case 5: str = "lobby_Guardian_05"; break;
		}

		return str;
	}

	/// <summary>
	/// Uses the same 0 to 5 numbering as ClassIDToSpriteName, so one class index picks a matching
	/// sprite and texture. Out-of-range indexes return an empty string.
	/// </summary>
	public static string ClassIDToTextureName(int index)
	{
		string str = string.Empty;
		switch (index)
		{
			case 0: str = "Dispatch_ch_00"; break;
			case 1: str = "Dispatch_ch_01"; break;
			case 2: str = "Dispatch_ch_02"; break;
			case 3: str = "Dispatch_ch_03"; break;
			case 4: str = "Dispatch_ch_04"; break;
			case 5: str = "Dispatch_ch_05"; break;
		}

		return str;
	}

	#region Item

	/// <summary>
	/// The category argument matters only for SS: HeirEquip gets a literal code that is not in
	/// m_nameColorList. Every other grade ignores the category. A grade not listed returns an empty
	/// string, not a table entry.
	/// </summary>
	public static string ItemGradeToColorCode(GradeType value, ItemCategory ItemCategory = ItemCategory.Equip)
	{
		switch (value)
		{
			case GradeType.D: return m_nameColorList[8];
			case GradeType.C: return m_nameColorList[7];
			case GradeType.B: return m_nameColorList[6];
			case GradeType.A: return m_nameColorList[5];
			case GradeType.S: return m_nameColorList[4];
			case GradeType.SS:
				if (ItemCategory == ItemCategory.HeirEquip) return "[C2E2FFFF]";
				
				return m_nameColorList[3];
			case GradeType.SSS:
			case GradeType.SSS_2:
			case GradeType.SSS_3: return m_nameColorList[2];
			case GradeType.X: return m_nameColorList[1];
			case GradeType.HE: return m_nameColorList[0];
		}

		return string.Empty;
	}

	public static string SystemGradeToDisplayGrade(GradeType value)
	{
		// The grades are checked one by one from HE down. Each SSS tier adds the Extremity text to
		// LegendLevel formatted with its tier number, so SSS_2 gives Extremity followed by
		// LegendLevel with 2. Any grade not matched returns an empty string.
		if (value == GradeType.HE)
			return UIStringDatas.GetStringData(UIStringDatas.StringData.Heaven);
		else if (value == GradeType.X)
			return UIStringDatas.GetStringData(UIStringDatas.StringData.Imortal);
		else if (value == GradeType.SSS_3)
			return UIStringDatas.GetStringData(UIStringDatas.StringData.Extremity) + UIStringDatas.GetStringData(UIStringDatas.StringData.LegendLevel, 3);
		else if (value == GradeType.SSS_2)
			return UIStringDatas.GetStringData(UIStringDatas.StringData.Extremity) + UIStringDatas.GetStringData(UIStringDatas.StringData.LegendLevel, 2);
		else if (value == GradeType.SSS)
			return UIStringDatas.GetStringData(UIStringDatas.StringData.Extremity) + UIStringDatas.GetStringData(UIStringDatas.StringData.LegendLevel, 1);
		else if (value == GradeType.SS)
			return UIStringDatas.GetStringData(UIStringDatas.StringData.Myth);
		else if (value == GradeType.S)
			return UIStringDatas.GetStringData(UIStringDatas.StringData.Legend);
		else if (value == GradeType.A)
			return UIStringDatas.GetStringData(UIStringDatas.StringData.Hero);
		else if (value == GradeType.B)
			return UIStringDatas.GetStringData(UIStringDatas.StringData.Unique);
		else if (value == GradeType.C)
			return UIStringDatas.GetStringData(UIStringDatas.StringData.Luxury);
		else if (value == GradeType.D)
			return UIStringDatas.GetStringData(UIStringDatas.StringData.Normal);
		else
			return string.Empty;
	}

	/// <summary>
	/// Gives an ascending rank from D = 0 to HE = 8, with all three SSS tiers set to 6. An unlisted
	/// grade also returns 0, so a caller cannot tell it apart from D.
	/// </summary>
	public static int SystemGradeToInt(GradeType value)
	{
		switch (value)
		{
			case GradeType.D: return 0;
			case GradeType.C: return 1;
			case GradeType.B: return 2;
			case GradeType.A: return 3;
			case GradeType.S: return 4;
			case GradeType.SS: return 5;
			case GradeType.SSS:
			case GradeType.SSS_2:
			case GradeType.SSS_3: return 6;
			case GradeType.X: return 7;
			case GradeType.HE: return 8;
		}

		return 0;
	}

	/// <summary>
	/// The numbered backgrounds do not follow grade order exactly: heir SS uses 09 and HE uses 10,
	/// while the SSS family and X use 07 and 08. Unknown grades get the D background (01) instead
	/// of an empty name, so the slot always has a sprite.
	/// </summary>
	public static string SlotBGSlotImageSelect(GradeType value, ItemCategory ItemCategory = ItemCategory.Equip)
	{
		switch (value)
		{
			case GradeType.D: return "slot_equip_01";
			case GradeType.C: return "slot_equip_02";
			case GradeType.B: return "slot_equip_03";
			case GradeType.A: return "slot_equip_04";
			case GradeType.S: return "slot_equip_05";
			case GradeType.SS:
				string strName = "slot_equip_06";
				if (ItemCategory == ItemCategory.HeirEquip) strName = "slot_equip_09";

				return strName;
			case GradeType.SSS:
			case GradeType.SSS_2:
			case GradeType.SSS_3: return "slot_equip_07";
			case GradeType.X: return "slot_equip_08";
			case GradeType.HE: return "slot_equip_10";
		}

		return "slot_equip_01";
	}

	/// <summary>
	/// Has the same branch structure and numbering as SlotBGSlotImageSelect, with the slot_s_equip
	/// prefix. A new grade or heir rule has to be added to both methods.
	/// </summary>
	public static string EquipSlotBGGradeSelect(GradeType value, ItemCategory ItemCategory = ItemCategory.Equip)
	{
		switch (value)
		{
			case GradeType.D: return "slot_s_equip_01";
			case GradeType.C: return "slot_s_equip_02";
			case GradeType.B: return "slot_s_equip_03";
			case GradeType.A: return "slot_s_equip_04";
			case GradeType.S: return "slot_s_equip_05";
			case GradeType.SS:
				string strName = "slot_s_equip_06";
				if (ItemCategory == ItemCategory.HeirEquip) strName = "slot_s_equip_09";

				return strName;
			case GradeType.SSS:
			case GradeType.SSS_2:
			case GradeType.SSS_3: return "slot_s_equip_07";
			case GradeType.X: return "slot_s_equip_08";
			case GradeType.HE: return "slot_s_equip_10";
		}

		return "slot_s_equip_01";
	}

	/// <summary>
	/// There is no category parameter, so heir SS cannot differ here. SS and the whole SSS family
	/// share 06, which leaves eight names, and an unknown grade falls back to 01.
	/// </summary>
	public static string SlotHighGradeBGSelect(GradeType value)
	{
		switch (value)
		{
			case GradeType.D: return "small_item_01";
			case GradeType.C: return "small_item_02";
			case GradeType.B: return "small_item_03";
			case GradeType.A: return "small_item_04";
			case GradeType.S: return "small_item_05";
			case GradeType.SS:
			case GradeType.SSS:
			case GradeType.SSS_2:
			case GradeType.SSS_3: return "small_item_06";
			case GradeType.X: return "small_item_07";
			case GradeType.HE: return "small_item_08";
		}

		return "small_item_01";
	}

	/// <summary>
	/// Grades are grouped as in SlotHighGradeBGSelect, with the slot_item prefix; both methods need
	/// the same edits.
	/// </summary>
	public static string StackItemTitleBarBGSelect(GradeType value)
	{
		switch (value)
		{
			case GradeType.D: return "slot_item_01";
			case GradeType.C: return "slot_item_02";
			case GradeType.B: return "slot_item_03";
			case GradeType.A: return "slot_item_04";
			case GradeType.S: return "slot_item_05";
			case GradeType.SS:
			case GradeType.SSS:
			case GradeType.SSS_2:
			case GradeType.SSS_3: return "slot_item_06";
			case GradeType.X: return "slot_item_07";
			case GradeType.HE: return "slot_item_08";
		}

		return "slot_item_01";
	}

	/// <summary>
	/// Only D through SS have their own names. SSS tiers, X, HE and any unknown grade all go to the
	/// default and show PetGrade_01.
	/// </summary>
	public static string PetGradeBGSelect(GradeType value)
	{
		switch (value)
		{
			case GradeType.D: return "PetGrade_01";
			case GradeType.C: return "PetGrade_02";
			case GradeType.B: return "PetGrade_03";
			case GradeType.A: return "PetGrade_04";
			case GradeType.S: return "PetGrade_05";
			case GradeType.SS: return "PetGrade_06";
			default: return "PetGrade_01";
		}
	}

	#endregion  Item
	#region Pvp

	/// <summary>
	/// Only league class 0 is split further by ranking: 1 to 100 gives Name6, 101 to 300 gives
	/// Name5, and 301 to 500 gives Name4. Anything else gives Name3, including the default -1, 0
	/// and values above 500. For example, ranking 250 in class 0 gives LeagueClassName5. Classes 1,
	/// 2 and 3 count down to Name2, Name1 and Name0, and other classes return an empty string.
	/// </summary>
	public static string GetPVPLeagueRankShort(int leagueClass, int ranking = -1)
	{
		string strTmp = string.Empty;

		switch (leagueClass)
		{
			case 0:
				if (0 < ranking && ranking <= 100)
				{
					strTmp = UIStringDatas.GetStringData(UIStringDatas.StringData.LeagueClassName6);
				}
				else if (100 < ranking && ranking <= 300)
				{
					strTmp = UIStringDatas.GetStringData(UIStringDatas.StringData.LeagueClassName5);
				}
				else if (300 < ranking && ranking <= 500)
				{
					strTmp = UIStringDatas.GetStringData(UIStringDatas.StringData.LeagueClassName4);
				}
				else
				{
					strTmp = UIStringDatas.GetStringData(UIStringDatas.StringData.LeagueClassName3);
				}
				break;
			case 1: strTmp = UIStringDatas.GetStringData(UIStringDatas.StringData.LeagueClassName2); break;
			case 2: strTmp = UIStringDatas.GetStringData(UIStringDatas.StringData.LeagueClassName1); break;
			case 3: strTmp = UIStringDatas.GetStringData(UIStringDatas.StringData.LeagueClassName0); break;
		}

		return strTmp;
	}

	/// <summary>
	/// Uses the same bounds as GetPVPLeagueRankShort, and each icon number equals that method's
	/// name suffix, so ranking 250 in class 0 gives league_05. Here ranking has no default, so
	/// callers must pass it.
	/// </summary>
	public static string GetPVPLeagueIcon(int leagueClass, int ranking)
	{
		string strTmp = string.Empty;

		switch (leagueClass)
		{
			case 0:
				if (0 < ranking && ranking <= 100)
				{
					strTmp = "league_06";
				}
				else if (100 < ranking && ranking <= 300)
				{
					strTmp = "league_05";
				}
				else if (300 < ranking && ranking <= 500)
				{
					strTmp = "league_04";
				}
				else
				{
					strTmp = "league_03";
				}
				break;
			case 1: strTmp = "league_02"; break;
			case 2: strTmp = "league_01"; break;
			case 3: strTmp = "league_00"; break;
		}

		return strTmp;
	}
	#endregion Pvp
	#region BuyComplete
	/// <summary>
	/// Only Levelup uses level, placing it into the localized format string. If the caller leaves
	/// level out, -1 is formatted as it is. Types not listed return an empty string.
	/// </summary>
	public static string GetItemAccquiredBy(ServerLibrary.Packets.ItemMessageType type, int level = -1)
	{
		switch (type)
		{
		case ServerLibrary.Packets.ItemMessageType.Levelup: return string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.ItemAccquiredByLevelup), level);
		case ServerLibrary.Packets.ItemMessageType.Reward: return UIStringDatas.GetStringData(UIStringDatas.StringData.ItemAccquiredByReward);
		case ServerLibrary.Packets.ItemMessageType.Coop: return UIStringDatas.GetStringData(UIStringDatas.StringData.ItemAccquiredByCoop);
		case ServerLibrary.Packets.ItemMessageType.Shop: return UIStringDatas.GetStringData(UIStringDatas.StringData.ItemAccquiredByShop);
		case ServerLibrary.Packets.ItemMessageType.Produced: return UIStringDatas.GetStringData(UIStringDatas.StringData.ItemAccquiredByProduced);
		}

		return string.Empty;
	}
	#endregion BuyComplete

	#region Inventory
	public static string TabNameToString(ItemTab type)
	{
		string strName = string.Empty;
		// Equip tabs choose a label by comparing Category, an int, with ItemCategory values cast
		// to int. An equip category not listed leaves the result empty. Every non-equip tab gets
		// the Material label, whatever its category.
		if (type.IsEquip)
		{
			if (type.Category == (int) ItemCategory.Equip) strName = UIStringDatas.GetStringData(UIStringDatas.StringData.Weapon);
			else if (type.Category == (int) ItemCategory.Protection) strName = UIStringDatas.GetStringData(UIStringDatas.StringData.DefenceItem);
			else if (type.Category == (int) ItemCategory.ETC) strName = UIStringDatas.GetStringData(UIStringDatas.StringData.Accessorys);
			else if (type.Category == (int)ItemCategory.Costume) strName  = UIStringDatas.GetStringData(UIStringDatas.StringData.Costume);
			else if (type.Category == (int)ItemCategory.Pet) strName	= UIStringDatas.GetStringData(UIStringDatas.StringData.PetTabMenu1);
		}
		else
		{
			strName = UIStringDatas.GetStringData(UIStringDatas.StringData.Material);
		}

		return strName;
	}
	#endregion

	/// <summary>
	/// Returns one label per input element, in the same order. int.MaxValue marks the total-level
	/// entry. Other levels are joined as the readable level, then ArrowMore, then LessThanText. A
	/// null array throws when Length is read.
	/// </summary>
	public static string[] ItemLevelGradeToStringArray(int[] datas)
	{
		System.Collections.Generic.List<string> _strArray = new System.Collections.Generic.List<string>();

		for (int i = 0; i < datas.Length; i++)
		{
			if (datas[i] == int.MaxValue)
			{
				_strArray.Add(UIStringDatas.GetStringData(UIStringDatas.StringData.TotalLevelText));
			}		
			else
			{
				string strLevel = Util.MakeReadableLevel(datas[i]) +
					UIStringDatas.GetStringData(UIStringDatas.StringData.ArrowMore) +
					UIStringDatas.GetStringData(UIStringDatas.StringData.LessThanText);
				_strArray.Add(strLevel);
			}
		}

		return _strArray.ToArray();
	}


	/// <summary>
	/// Receive has the value 0, the same as Reward, so GetReciveTypeTitleString sends it down the
	/// Reward branch.
	/// </summary>
	public enum ItemRecieveType
	{
		Reward = 0,
		Buy,
		Making,
		Receive = Reward,
	}

	public static string GetReciveTypeTitleString(ItemRecieveType recieveType, GradeType itemGrade)
	{
		switch (recieveType)
		{
			case ItemRecieveType.Reward:
				// The string entry is picked by casting a raw number to StringData rather than by
				// a named member: grade X picks 2257 and every other grade picks 922. The Buy and
				// Making branches ignore the grade.
				int index = itemGrade == GradeType.X ? 2257 : 922;
				return UIStringDatas.GetStringData((UIStringDatas.StringData)index);
			case ItemRecieveType.Buy:
				return UIStringDatas.GetStringData(UIStringDatas.StringData.BuyComplete);
			case ItemRecieveType.Making:
				return UIStringDatas.GetStringData(UIStringDatas.StringData.MakingSuccess);
		}

		return string.Empty;
	}

    /// <summary>
    /// The index chooses the tab's label list. Case 0 and any unknown index return only the Total
    /// label. Position 0 is always Total, and later positions are decoded by
    /// GetDropDownMenuItemtype or GetDropDownMenuStackItemtype, so any reordering here must be
    /// matched there.
    /// </summary>
    public static string[] GetDropDownMenuString(int index)
    {

        switch (index)
        {
            case 0:
                {
                    string[] MenuString
                    = new string[] { UIStringDatas.GetStringData(UIStringDatas.StringData.SelectToggleTotal) };
                    return MenuString;
                }
            case 1:
                {
                    // Positions 1 to 4 are Helmet, Armor, Gloves and Boots.
                    // GetDropDownMenuItemtype decodes tab 1 as Weapon plus 100 for each position
                    // after the first.
                    string[] MenuString = new string[] { UIStringDatas.GetStringData(UIStringDatas.StringData.SelectToggleTotal),
                                                     UIStringDatas.GetStringData(UIStringDatas.StringData.SelectToggleHelmet),
                                                     UIStringDatas.GetStringData(UIStringDatas.StringData.SelectToggleArmor),
                                                     UIStringDatas.GetStringData(UIStringDatas.StringData.SelectToggleGloves),
                                                     UIStringDatas.GetStringData(UIStringDatas.StringData.SelectToggleBoots)};
                    return MenuString;
                }
            case 2:
                {
                    // Position 1 is Cloak, which GetDropDownMenuItemtype handles directly.
                    // Positions 2 to 5, Ring through Bracelet, are decoded as Ring plus 100 for
                    // each position after 2.
                    string[] MenuString = new string[] {UIStringDatas.GetStringData(UIStringDatas.StringData.SelectToggleTotal),
					                                UIStringDatas.GetStringData(UIStringDatas.StringData.SelectToggleCloak),
                                                    UIStringDatas.GetStringData(UIStringDatas.StringData.SelectToggleRing),
                                                    UIStringDatas.GetStringData(UIStringDatas.StringData.SelectToggleNecklace),
                                                    UIStringDatas.GetStringData(UIStringDatas.StringData.SelectToggleBelt),
                                                    UIStringDatas.GetStringData(UIStringDatas.StringData.SelectToggleBracelet)};
                    return MenuString;
                }
            case 3:
                {
                    // The table value is read on each call. Any nonzero value switches this tab to
                    // the longer list below.
                    bool isSealStone = LocalFormulaTable.Get(LocalFormulaDataTitle.UIControl_Inventory_Category_SealStone).Value != 0;
                    string[] MenuString = new string[]{UIStringDatas.GetStringData(UIStringDatas.StringData.SelectToggleTotal),
                                                      UIStringDatas.GetStringData(UIStringDatas.StringData.SelectToggleRune),
                                                      UIStringDatas.GetStringData(UIStringDatas.StringData.SelectToggleUpgradeMaterial),
                                                      UIStringDatas.GetStringData(UIStringDatas.StringData.SelectTogglePotion),
                                                      UIStringDatas.GetStringData(UIStringDatas.StringData.SelectToggleBuff),
                                                      UIStringDatas.GetStringData(UIStringDatas.StringData.SelectToggleMaterial)};


                    if (isSealStone == false)
                    {
                        return MenuString;
                    }

                    // This list has eight entries. SealStone sits before Material, moving Material
                    // from position 5 to 6, and Elemental is added last.
                    // GetDropDownMenuStackItemtype decodes positions as offsets from Rune, so the
                    // enum order has to fit whichever list is shown.
                    string[] SealStoneMenuString = new string[]{UIStringDatas.GetStringData(UIStringDatas.StringData.SelectToggleTotal),
                                                        UIStringDatas.GetStringData(UIStringDatas.StringData.SelectToggleRune),
                                                        UIStringDatas.GetStringData(UIStringDatas.StringData.SelectToggleUpgradeMaterial),
                                                        UIStringDatas.GetStringData(UIStringDatas.StringData.SelectTogglePotion),
                                                        UIStringDatas.GetStringData(UIStringDatas.StringData.SelectToggleBuff),
                                                        UIStringDatas.GetStringData(UIStringDatas.StringData.SelectToggleSealStone),
                                                        UIStringDatas.GetStringData(UIStringDatas.StringData.SelectToggleMaterial),
                                                        UIStringDatas.GetStringData(UIStringDatas.StringData.SelectToggleElemental)};
                    return SealStoneMenuString;
                }
            case 4:
                {
                    // Four entries: position 1 decodes to CostumeWeapon and each later position
                    // adds 100, as in GetDropDownMenuItemtype tab 4.
                    string[] MenuString = new string[]{UIStringDatas.GetStringData(UIStringDatas.StringData.SelectToggleTotal),
														UIStringDatas.GetStringData(UIStringDatas.StringData.SelectToggleCostumeWeapon),
														UIStringDatas.GetStringData(UIStringDatas.StringData.SelectToggleCostumeArmor),
														UIStringDatas.GetStringData(UIStringDatas.StringData.SelectToggleCostumeUnderwear),};
                    return MenuString;
                }
            default:
                {
                    string[] MenuString
                    = new string[] { UIStringDatas.GetStringData(UIStringDatas.StringData.SelectToggleTotal) };
                    return MenuString;
                }
        }
    }

    public static string[] GetSyntheticDropDownMnue(bool isGear)
    {
        // The gear list puts Weapon at position 1, ahead of the armor pieces. The non-gear list
        // starts at Ring and has no Cloak, unlike tab 2 of GetDropDownMenuString.
        if (isGear)
        {
            return new string[] { UIStringDatas.GetStringData(UIStringDatas.StringData.SelectToggleTotal),
								  UIStringDatas.GetStringData(UIStringDatas.StringData.Weapon),
                                  UIStringDatas.GetStringData(UIStringDatas.StringData.SelectToggleHelmet),
                                  UIStringDatas.GetStringData(UIStringDatas.StringData.SelectToggleArmor),
                                  UIStringDatas.GetStringData(UIStringDatas.StringData.SelectToggleGloves),
                                  UIStringDatas.GetStringData(UIStringDatas.StringData.SelectToggleBoots) };
        }
        else
        {
            return new string[] {UIStringDatas.GetStringData(UIStringDatas.StringData.SelectToggleTotal),
                                 UIStringDatas.GetStringData(UIStringDatas.StringData.SelectToggleRing),
                              UIStringDatas.GetStringData(UIStringDatas.StringData.SelectToggleNecklace),
                              UIStringDatas.GetStringData(UIStringDatas.StringData.SelectToggleBelt),
                              UIStringDatas.GetStringData(UIStringDatas.StringData.SelectToggleBracelet)};
        }
    }

	public static StackItemCategory GetDropDownMenuStackItemtype(int itemTypeIndex)
	{
		// Position 0 is All. Any other position counts from Rune: 1 gives Rune and 3 gives the
		// value two past Rune. A negative position produces a value below Rune.
		if(itemTypeIndex == 0) return StackItemCategory.All;
		else {
			return (StackItemCategory)((int)StackItemCategory.Rune + (itemTypeIndex - 1)); // 1 : Rune
		}

	}

    //Dropdown type -> ItemType
    public static ItemType GetDropDownMenuItemtype(int tabIndex, int itemTypeIndex)
    {
        int iItemtype = -1;
        ItemType _Itemtype = ItemType.Helmet;
        //Total == All
        if (itemTypeIndex == 0)
            return ItemType.All;

        // Position 0 has already returned All for every tab. After that, tab 0 gives Helmet for
        // any position, and tab 3 and unknown tabs give All.
        switch (tabIndex)
        {
            case 0:
                return ItemType.Helmet;
            case 1:
                {
                    // Item types on this tab are 100 apart, starting at Weapon. Position 1 gives
                    // Weapon and position 3 gives Weapon + 200.
                    iItemtype = (int)ItemType.Weapon + 100 * (itemTypeIndex - 1);
                    return (ItemType)iItemtype;
                }
            case 2:
                {
                    // Cloak is not part of the 100-step sequence, so it is returned directly. This
                    // is why the arithmetic below starts at position 2.
                    if (itemTypeIndex == 1)
                        return ItemType.Cloak;

                    // Position 2 gives Ring, position 3 gives Ring + 100 and position 5 gives Ring
                    // + 300.
                    iItemtype = (int)ItemType.Ring + 100 * (itemTypeIndex - 2);
                    return (ItemType)iItemtype;
                }
            case 3:
                {
                    return ItemType.All;
                }
            case 4:
                {
                    // Position 1 gives CostumeWeapon and position 3 gives CostumeWeapon + 200.
                    iItemtype = (int)ItemType.CostumeWeapon + 100 * (itemTypeIndex - 1);

                    return (ItemType)iItemtype;
                }

            default:
                return ItemType.All;
        }
    }



	#region StackItemList

	/// <summary>
	/// Indexes 1 to 7 map to the badge with the same digit. Index 0 and any other value return an
	/// empty string.
	/// </summary>
	public static string GetSealStoneIcon(int index)
	{
		switch (index)
		{
			case 1:
				return "SealedBook_badge1";
			case 2:
				return "SealedBook_badge2";
			case 3:
				return "SealedBook_badge3";
			case 4:
				return "SealedBook_badge4";
			case 5:
				return "SealedBook_badge5";
			case 6:
				return "SealedBook_badge6";
			case 7:
				return "SealedBook_badge7";
			default:
				return string.Empty;
		}
	}

	#endregion
}
