using Assets.Script.Engine.Option;
using Assets.Script.Common;
using Assets.Script.Engine;

/// <summary>
/// Immutable row of the stack item table. The option and limit objects are resolved when it is
/// built.
/// </summary>
public class StackItemInfo
{
    public StackItemInfo(
        string name,
        StackItemTableID id,
        string iconID,
        StackItemCategory stackItemCategory,
        StackItemType stackItemType,
        GradeType grade,
        int regionID,
        OptionTableID uniqueOptionID,
        int price,
        int appendGold,
        int removeGold,
        int upgradeHonorPoint,
        int upgradeStackItemTableID,
        int gachaID,
        int stageOptionTableID,
        int itemUpgradeExp,
        int itemUpgradeGold,
        int itemChangeGold,
        string itemDesc,
        int kingdomstoneExp,
        int producedId,
        int[] guidMapIds,
        int gemPrice,
        int upgradeGold,
        int elementalUpgradeExp,
        int elementalUpgradeGold,
        int limitID)
    {
        Name = name;
        ID = id;
        IconID = iconID;
        StackItemCategory = stackItemCategory;
        StackItemType = stackItemType;
        Grade = grade;
        RegionID = regionID;
        UniqueOptionID = uniqueOptionID;
        Price = price;
        AppendGold = appendGold;
        RemoveGold = removeGold;
        UpgradeHonorPoint = upgradeHonorPoint;
        UpgradeStackItemTableID = upgradeStackItemTableID;
        GachaID = gachaID;
        StageOptionTableID = stageOptionTableID;
        ItemUpgradeExp = itemUpgradeExp;
        ItemUpgradeGold = itemUpgradeGold;
        ItemChangeGold = itemChangeGold;
        ItemDesc = itemDesc;
        KingdomStoneExp = kingdomstoneExp;
        ProducedId = producedId;
        GuidMapIDs = guidMapIds;
        GemPrice = gemPrice;
        UpgradeGold = upgradeGold;
        ElementalUpgradeExp = elementalUpgradeExp;
        ElementalUpgradeGold = elementalUpgradeGold;
        LimitID = limitID;

        // OptionTable and LimitItemTable must already be loaded before this table, or these
        // lookups run against tables that are not filled yet.
        UniqueOption = OptionTable.GetInfo(uniqueOptionID);
        LimitInfo = LimitItemTable.Get(limitID);
    }

    public string Name
    {
        get;
        private set;
    }

    public StackItemTableID ID
    {
        get;
        private set;
    }

    public string IconID
    {
        get;
        private set;
    }

    public StackItemCategory StackItemCategory
    {
        get;
        private set;
    }

    public StackItemType StackItemType
    {
        get;
        private set;
    }

    public GradeType Grade
    {
        get;
        private set;
    }

    public int RegionID
    {
        get;
        private set;
    }

    public OptionTableID UniqueOptionID
    {
        get;
        private set;
    }

    public OptionTableInfo UniqueOption
    {
        get;
        private set;
    }

    public int Price
    {
        get;
        private set;
    }

    public int GemPrice
    {
        get;
        private set;
    }

    public int AppendGold
    {
        get;
        private set;
    }

    public int RemoveGold
    {
        get;
        private set;
    }

    public int UpgradeHonorPoint
    {
        get;
        private set;
    }

    public int UpgradeStackItemTableID
    {
        get;
        private set;
    }

    public int GachaID
    {
        get;
        private set;
    }

    public int StageOptionTableID
    {
        get;
        private set;
    }

    public int ItemUpgradeExp
    {
        get;
        private set;
    }

    public int ItemUpgradeGold
    {
        get;
        private set;
    }

    public int ItemChangeGold
    {
        get;
        private set;
    }

    public string ItemDesc
    {
        get;
        private set;
    }

    public int KingdomStoneExp
    {
        get;
        private set;
    }

    public int ProducedId
    {
        get;
        private set;
    }

    /// <summary>
    /// Holds only the guide map ids that were not -1, so its length is 0 to 3.
    /// </summary>
    public int[] GuidMapIDs
    {
        get;
        private set;
    }

    public int UpgradeGold
    {
        get;
        private set;
    }

    public int ElementalUpgradeExp
    {
        get;
        private set;
    }

    public int ElementalUpgradeGold
    {
        get;
        private set;
    }

    public int LimitID
    {
        get;
        private set;
    }

    public LimitItemInfo LimitInfo
    {
        get;
        private set;
    }
}
