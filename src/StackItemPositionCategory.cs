/// <summary>
/// Tabs of the inventory window by position: the stack item (material) tab is the fourth.
/// </summary>
public enum StackItemPositionCategory
{
    Material = 3,
}
