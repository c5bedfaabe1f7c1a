/*
 * Pairs a region number with a grade as an immutable dictionary key, and both equality and the
 * hash use exactly those two values.
 */
using Assets.Script.Engine;

/// <summary>
/// Key of the item grade table: the item's region and grade.
/// </summary>
public class ItemGradeKey
{
    public ItemGradeKey(int regionID, GradeType itemGrade)
    {
        RegionID = regionID;
        ItemGrade = itemGrade;
    }

    public int RegionID { get; private set; }
    public GradeType ItemGrade { get; private set; }

    public override bool Equals(object obj)
    {
        var other = obj as ItemGradeKey;
        if (ReferenceEquals(null, other)) return false;
        return RegionID == other.RegionID && ItemGrade == other.ItemGrade;
    }

    public override int GetHashCode()
    {
        // Region 2 with a grade whose int value is 1 hashes to (2 * 397) ^ 1 = 795. Equal keys
        // always give equal hashes.
        return (RegionID * 397) ^ (int)ItemGrade;
    }

    public override string ToString()
    {
        return string.Format("Region {0}, Grade {1}", RegionID, ItemGrade);
    }
}
