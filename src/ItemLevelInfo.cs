/*
 * Carries one enhancement-table row as read-only values: success rates, gold cost, material counts
 * and types, and a separate set of W_ rates. Every value comes in through the constructor and the
 * setters are private, so a row cannot change once it is built.
 */
using Assets.Script.Common;
using Assets.Script.Engine;

/// <summary>
/// One row of the enhancement table: the rates (in percent) of a level up, its gold and material
/// costs, and the W_ rates used for weapons.
/// </summary>
public class ItemLevelInfo
{
    public int SuccessRate { get; private set; }
    public int BlessSuccessRate { get; private set; }
    public int BlessSuccessRate2 { get; private set; }
    public int NeedLevelupGold { get; private set; }
    public int AddItemPrice { get; private set; }
    public int NeedMaterial1Count { get; private set; }
    public StackItemType NeedM2_Type { get; private set; }
    public GradeType NeedM2_Type_Grade { get; private set; }
    public int NeedMaterial2Count { get; private set; }
    public int KingdomStoneExp { get; private set; }
    public int LevelDownRate { get; private set; }
    public int W_SuccessRate { get; private set; }
    public int W_BlessSuccessRate { get; private set; }
    public int W_BlessSuccessRate2 { get; private set; }

    /// <summary>
    /// The arguments are positional and many ints sit side by side. Swapping two of them, such as
    /// successRate and blessSuccessRate, still compiles and stores the wrong rates, so callers must
    /// pass them in the declared order.
    /// </summary>
    public ItemLevelInfo(int successRate, int blessSuccessRate, int blessSuccessRate2, int needLevelupGold, int addItemPrice, int needMaterial1Count,
        StackItemType needM2Type, GradeType needM2TypeGrade, int needMaterial2Count, int kingdomStoneExp, int levelDownRate,
        int wSuccessRate, int wBlessSuccessRate, int wBlessSuccessRate2)
    {
        SuccessRate = successRate;
        BlessSuccessRate = blessSuccessRate;
        BlessSuccessRate2 = blessSuccessRate2;
        NeedLevelupGold = needLevelupGold;
        AddItemPrice = addItemPrice;
        NeedMaterial1Count = needMaterial1Count;
        NeedM2_Type = needM2Type;
        NeedM2_Type_Grade = needM2TypeGrade;
        NeedMaterial2Count = needMaterial2Count;
        KingdomStoneExp = kingdomStoneExp;
        LevelDownRate = levelDownRate;
        W_SuccessRate = wSuccessRate;
        W_BlessSuccessRate = wBlessSuccessRate;
        W_BlessSuccessRate2 = wBlessSuccessRate2;
    }
}
