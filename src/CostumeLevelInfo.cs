/*
 * Holds one row of costume enhancement data as plain public fields, each set once by the
 * constructor.
 */
using Assets.Script.Common;
using Assets.Script.Engine;

/// <summary>
/// One level of costume enhancement: rates in percent and the material counts it takes.
/// </summary>
public class CostumeLevelInfo
{
    public int SuccessRate;
    public int BlessSuccessRate;
    public int BlessSuccessRate2;
    public int NeedMaterial1Count;
    /// <summary>
    /// The second material is named by stack item type and grade, while the first is known only by
    /// its count.
    /// </summary>
    public StackItemType NeedM2_Type;
    public GradeType NeedM2_Type_Grade;
    public int NeedMaterial2Count;

    public CostumeLevelInfo(int successRate, int blessSuccessRate, int blessSuccessRate2, int needMaterial1Count, StackItemType needM2Type, GradeType needM2TypeGrade, int needMaterial2Count)
    {
        SuccessRate = successRate;
        BlessSuccessRate = blessSuccessRate;
        BlessSuccessRate2 = blessSuccessRate2;
        NeedMaterial1Count = needMaterial1Count;
        NeedM2_Type = needM2Type;
        NeedM2_Type_Grade = needM2TypeGrade;
        NeedMaterial2Count = needMaterial2Count;
    }
}
