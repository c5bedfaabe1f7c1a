/// <summary>
/// Elemental socket position, Outer 0 or Inner 1.
/// </summary>
public enum ElementalSocketType
{
    Outer,
    Inner
}
