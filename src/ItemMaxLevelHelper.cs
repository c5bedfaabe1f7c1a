using ServerLibrary.Packets;
using Assets.Script.Common;
using Assets.Script.Engine;

public static class ItemMaxLevelHelper
{
    public const int MinItemLevel = 0;

    /// <summary>
    /// Read from LocalFormulaTable on every access. GetMaxItemLevel does not clamp to this value.
    /// </summary>
    public static int MaxItemLevel { get { return LocalFormulaTable.Get(LocalFormulaDataTitle.ItemMaxLevel).Value; } }

    /// <summary>
    /// Fixed cap per grade. SSS_3 and X share 20, and grades not listed fall back to MinItemLevel,
    /// which is 0.
    /// </summary>
    public static int GetMaxItemLevel(GradeType grade)
    {
        switch (grade)
        {
            case GradeType.D: return 1;
            case GradeType.C: return 3;
            case GradeType.B: return 5;
            case GradeType.A: return 7;
            case GradeType.S: return 9;
            case GradeType.SS: return 15;
            case GradeType.SSS: return 16;
            case GradeType.SSS_2: return 17;
            case GradeType.SSS_3: return 20;
            case GradeType.X: return 20;
            case GradeType.HE: return 25;
        }

        return MinItemLevel;
    }
}
