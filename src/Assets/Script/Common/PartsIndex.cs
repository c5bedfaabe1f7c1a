/*
 * Signed-byte part indices 0–5; COUNT and MaxValue equal 6, and above them come None at 7 and
 * Advance at 8.
 */
namespace Assets.Script.Common
{
    public enum PartsIndex : sbyte
    {
        //방어부
        Helmet = 0,
        Armor = 1,
        Glove = 2,
        Boots = 3,

        //무기
        Weapon = 4,

        //망토 
        Cloak = 5,

        COUNT,
        None,
        Advance,
        MaxValue = COUNT,
    }
}
