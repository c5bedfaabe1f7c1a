using System;

/// <summary>
/// The buff an exploration reward box puts on the player, as placed on the box: the buff's type id
/// and level (in the per-ten-thousand units the buff appliers take).
/// </summary>
[Serializable]
public class ExplorationRewardBuff
{
    public int TypeID = -1;
    public int Level;

    /// <summary>
    /// A box gives its buff only when one is named.
    /// </summary>
    public bool IsValidItem()
    {
        return TypeID >= 0;
    }
}
