using System;

/// <summary>
/// The stack item an exploration reward box gives, as placed on the box: the stack item's table id
/// and how many.
/// </summary>
[Serializable]
public class ExplorationRewardItem
{
    public int ItemID = -1;
    public int Count;

    /// <summary>
    /// A box gives its item only when one is named and the count is above zero.
    /// </summary>
    public bool IsValidItem()
    {
        return ItemID >= 0 && Count > 0;
    }
}
