using Assets.Script.Common;
using Assets.Script.Engine;
using Assets.Script.Engine.Effect;
using Assets.Script.Engine.Option;
using ServerLibrary.Packets;

/// <summary>
/// One row of the item table. Name, icon and description are kept as indices into the string
/// pools of ItemTable, as the other tables keep their strings.
/// </summary>
public class ItemInfo
{
	#region Attributes
	private readonly int m_nameIndex;
	private readonly int m_iconIndex;
	private readonly int m_descIndex;
	private readonly EffectTableID[] m_levelSectionEffectIDs;
	#endregion

	public ItemInfo(int nameIndex, ItemTableID id, int iconIndex, PartsTableID partsTableID, ItemType type, int effectType, GradeType grade,
		int regionID, ItemAttackSpeed attackSpeed, int attackStability, OptionTableID uniqueOptionID, ClassID classID, int requireLv, int price,
		bool canLevelUp, ItemTableID upgradeItemTableId,
		EffectTableID levelSection0EffectID, EffectTableID levelSection1EffectID, EffectTableID levelSection2EffectID, EffectTableID levelSection3EffectID,
		EffectTableID levelSection0EffectID_1, EffectTableID levelSection1EffectID_1, EffectTableID levelSection2EffectID_1, EffectTableID levelSection3EffectID_1,
		int minValue, int maxValue, int disassembleID, int kingdomStoneID, int[] producedGroupIDs, int elitePrefixIndex, int descIndex,
		PetExtention pet, ItemCategory nativeCategory, int mediumMinValue, int highMinValue, int superHighMinValue, int ultraHighMinValue,
		int selectAccCheck, int limitID)
	{
		m_nameIndex = nameIndex;
		ID = id;
		m_iconIndex = iconIndex;
		PartsTableID = partsTableID;
		Type = type;
		EffectType = effectType;
		Grade = grade;
		RegionID = regionID;
		AttackSpeed = attackSpeed;
		AttackStability = attackStability;
		UniqueOptionID = uniqueOptionID;
		ClassID = classID;
		RequireLv = requireLv;
		Price = price;
		CanLevelUp = canLevelUp;
		UpgradeItemTableId = upgradeItemTableId;
		m_levelSectionEffectIDs = new[] {
			levelSection0EffectID, levelSection1EffectID, levelSection2EffectID, levelSection3EffectID,
			levelSection0EffectID_1, levelSection1EffectID_1, levelSection2EffectID_1, levelSection3EffectID_1 };
		MinValue = minValue;
		MaxValue = maxValue;
		DisassembleID = disassembleID;
		KingdomStoneID = kingdomStoneID;
		ProducedGroupIDs = producedGroupIDs;
		ElitePrefixIndex = elitePrefixIndex;
		m_descIndex = descIndex;
		Pet = pet;
		NativeCategory = nativeCategory;
		Medium_MinValue = mediumMinValue;
		High_MinValue = highMinValue;
		SuperHigh_MinValue = superHighMinValue;
		UltraHigh_MinValue = ultraHighMinValue;
		SelectAccCheck = selectAccCheck;
		LimitID = limitID;
	}

	/// <summary>
	/// The effect the row names for a level section (0 to 3); slot 1 is its second effect (the
	/// _1 columns). Invalid where the row names none.
	/// </summary>
	public EffectTableID GetLevelSectionEffectID(int section, int slot)
	{
		return m_levelSectionEffectIDs[slot * 4 + section];
	}

	#region Properties
	public ItemTableID ID { get; private set; }
	public PartsTableID PartsTableID { get; private set; }
	public ItemType Type { get; private set; }
	/// <summary>
	/// The weapon effect type (MotionEffectDefine.WeaponType as int); -1 when the row has none.
	/// </summary>
	public int EffectType { get; private set; }
	public GradeType Grade { get; private set; }
	public int RegionID { get; private set; }
	public ItemAttackSpeed AttackSpeed { get; private set; }
	public int AttackStability { get; private set; }
	public OptionTableID UniqueOptionID { get; private set; }
	public ClassID ClassID { get; private set; }
	public int RequireLv { get; private set; }
	public int Price { get; private set; }
	public bool CanLevelUp { get; private set; }
	public ItemTableID UpgradeItemTableId { get; private set; }
	public int MinValue { get; private set; }
	public int MaxValue { get; private set; }
	public int DisassembleID { get; private set; }
	public int KingdomStoneID { get; private set; }
	public int[] ProducedGroupIDs { get; private set; }
	public int ElitePrefixIndex { get; private set; }
	public PetExtention Pet { get; private set; }
	/// <summary>
	/// The ItemCategory column as written in the table; Category is the one the type belongs to.
	/// </summary>
	public ItemCategory NativeCategory { get; private set; }
	public int Medium_MinValue { get; private set; }
	public int High_MinValue { get; private set; }
	public int SuperHigh_MinValue { get; private set; }
	public int UltraHigh_MinValue { get; private set; }
	public int SelectAccCheck { get; private set; }
	/// <summary>
	/// Row of the limit item table for a time-limited item, -1 otherwise.
	/// </summary>
	public int LimitID { get; private set; }

	public string Name
	{
		get { return ItemTable.m_nameStrings[m_nameIndex]; }
	}

	public string IconID
	{
		get { return ItemTable.m_iconStrings[m_iconIndex]; }
	}

	public string ItemDesc
	{
		get { return ItemTable.m_itemDescString[m_descIndex]; }
	}

	public ItemCategory Category
	{
		get { return Type.GetItemCategory(); }
	}

	/// <summary>
	/// The item's own option; null when the row names none.
	/// </summary>
	public OptionTableInfo UniqueOption
	{
		get { return UniqueOptionID == OptionTableID.Invalid ? null : OptionTable.GetInfo(UniqueOptionID); }
	}

	/// <summary>
	/// For an item that is not time-limited this is the table's placeholder, whose ID is -1.
	/// </summary>
	public LimitItemInfo LimitInfo
	{
		get { return LimitItemTable.Get(LimitID); }
	}

	/// <summary>
	/// Whether the item upgrades into another item.
	/// </summary>
	public bool CanUpgrade
	{
		get { return UpgradeItemTableId != ItemTableID.Invalid; }
	}

	/// <summary>
	/// Rune sockets the item's grade opens; pets count theirs apart.
	/// </summary>
	public int SocketCount
	{
		get { return Type == ItemType.Pet ? ItemMaxSocketHelper.GetMaxPetSocketCount(Grade) : ItemMaxSocketHelper.GetMaxSocketCount(Grade); }
	}
	#endregion

	public ItemGradeKey GetGradeKey()
	{
		return new ItemGradeKey(RegionID, Grade);
	}
}
