using Assets.Script.Common;

/// <summary>
/// What an item of one region and grade needs: the exp to upgrade it (weapons have their own) and
/// the gem prices of changing its options.
/// </summary>
public class ItemGradeInfo
{
    private readonly int m_needUpgradeExp;
    private readonly int m_weaponNeedUpgradeExp;

    public int Need_SelectOptionChangeGem;
    public int Need_GroupOptionChangeGem;
    public int Need_ValueChangeGem;

    public ItemGradeInfo(int needUpgradeExp, int weaponNeedUpgradeExp, int needSelectOptionChangeGem, int needGroupOptionChangeGem, int needValueChangeGem)
    {
        m_needUpgradeExp = needUpgradeExp;
        m_weaponNeedUpgradeExp = weaponNeedUpgradeExp;
        Need_SelectOptionChangeGem = needSelectOptionChangeGem;
        Need_GroupOptionChangeGem = needGroupOptionChangeGem;
        Need_ValueChangeGem = needValueChangeGem;
    }

    public int NeedUpgradeExp(ItemType type)
    {
        return type == ItemType.Weapon ? m_weaponNeedUpgradeExp : m_needUpgradeExp;
    }
}
