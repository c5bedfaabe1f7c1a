/// <summary>
/// 탭 아이템
/// </summary>
public class ItemTab
{
    /// <summary>
    /// 아이템 종류 (장착/일반)
    /// </summary>
    public bool IsEquip;

    /// <summary>
    /// 아이템 카테고리
    /// </summary>
    public int Category;

    /// <summary>
    /// Category is stored as given; nothing here checks its range.
    /// </summary>
    public ItemTab(bool _isEquip, int _category)
    {
        IsEquip = _isEquip;
        Category = _category;
    }
}
