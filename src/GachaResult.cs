/*
 * One gacha outcome: a byte-sized GachaType kind, an int value and a stack count.
 */
using Assets.Script.Engine;

public enum GachaType : byte
{
    None,
    Gold,
    Item,
    Stack_Item,
    Gem,
    HonorPoint,
    Stone,
    Icon,
    Item_Group,
    Stack_Guaranteed_Item,
}

public struct GachaResult
{
    public GachaType GachaType;
    public int Value;
    public int StackCount;
}
