/*
 * Pet species numbered 1 to 14 without gaps, with None at zero as the default value.
 */
namespace Assets.Script.Common
{
    public enum PetType
    {
        None = 0,
        Dog = 1,
        Cat = 2,
        Chick = 3,
        Rabbit = 4,
        Fox = 5,
        Groot = 6,
        Jermi = 7,
        Kalisia = 8,
        DevilTaur = 9,
        StoneKnight = 10,
        Surate = 11,
        Drakiru = 12,
        Narca = 13,
        Rudolph = 14,
    }
}
