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
}

public struct GachaResult
{
    public GachaType GachaType;
    public int Value;
    public int StackCount;
}
