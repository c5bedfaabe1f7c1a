/*
 * Stage elements: single fire, water and wood at 0–2 and pairs at 3–5, each pair also named by an
 * alias.
 */
namespace Assets.Script.Engine
{
    public enum StageElementalType
    {
        Elemental_FIRE = 0,
        Elemental_WATER = 1,
        Elemental_WOOD = 2,
        Elemental_FIRE_WATER = 3,
        Elemental_FIRE_WOOD = 4,
        Elemental_WATER_WOOD = 5,
        Elemental_BLAZE_RIOT = Elemental_FIRE_WATER,
        Elemental_EXPLOSIVE_DESTRUCTION = Elemental_FIRE_WOOD,
        Elemental_CIRCULATION_STORAGE = Elemental_WATER_WOOD,
    }
}
