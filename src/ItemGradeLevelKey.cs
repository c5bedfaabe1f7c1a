using Assets.Script.Engine;

/// <summary>
/// Key of the item grade level table: region, grade and enhancement level.
/// </summary>
public struct ItemGradeLevelKey
{
    public ItemGradeLevelKey(int regionID, GradeType itemGrade, byte itemLevel)
    {
        RegionID = regionID;
        ItemGrade = itemGrade;
        ItemLevel = itemLevel;
    }

    public readonly int RegionID;
    public readonly GradeType ItemGrade;
    public readonly byte ItemLevel;
}
