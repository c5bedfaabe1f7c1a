using Assets.Script.Common;

/// <summary>
/// Attack speed change of a weapon by its speed class, in percent, read from the formula table's
/// Item_AttackSpeed_*_Percent rows. The code holds no percent of its own: a class with no row,
/// and None, change nothing.
/// </summary>
public static class ItemAttackSpeedHelper
{
    public static bool IsAffectable(ItemAttackSpeed attackSpeed)
    {
        FormulaDataTitle title = GetFormulaTitle(attackSpeed);
        return title != FormulaDataTitle.None && FormulaTable.Contains(title);
    }

    /// <summary>
    /// Only for a class IsAffectable accepts; the formula table throws for any other.
    /// </summary>
    public static float GetPercentValue(ItemAttackSpeed attackSpeed)
    {
        return FormulaTable.Get(GetFormulaTitle(attackSpeed)).Value;
    }

    private static FormulaDataTitle GetFormulaTitle(ItemAttackSpeed attackSpeed)
    {
        switch (attackSpeed)
        {
            case ItemAttackSpeed.Normal: return FormulaDataTitle.Item_AttackSpeed_Normal_Percent;
            case ItemAttackSpeed.Fast: return FormulaDataTitle.Item_AttackSpeed_Fast_Percent;
            case ItemAttackSpeed.Slow: return FormulaDataTitle.Item_AttackSpeed_Slow_Percent;
        }
        return FormulaDataTitle.None;
    }
}
