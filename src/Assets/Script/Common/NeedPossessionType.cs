/*
 * Byte-backed possession kinds: Gold 0, Gem 1, Free 2.
 */
namespace Assets.Script.Common
{
    public enum NeedPossessionType : byte
    {
        Gold,
        Gem,

        Free
    }
}
