/*
 * Looks up a per-creature-type value from one of four fixed tables, chosen by whether the hit is a
 * skill and whether the groggy is a groggy-down; GroggyTable holds no state.
 */
using Assets.Script.Engine;

public static class GroggyTable
{
    //몬스터,		준보스,		보스,	레이드보스,	챕터보스,		플레이어
    private static readonly int[] NGroggyDown = { 800, 0, 0, 0, 0, 950 };
    /// <summary>
    /// Every entry is 0, so non-skill hits that are not groggy-down get 0 for every creature type.
    /// </summary>
    private static readonly int[] NGroggy = { 0, 0, 0, 0, 0, 0, 0 };

    private static readonly int[] SGroggyDown = { 8000, 4000,
        3000, 0, 0, 8000 };
    private static readonly int[] SGroggy = { 4000, 4000,
        3000, 0, 0, 2000 };

    /// <summary>
    /// A skill hit reads SGroggyDown or SGroggy, any other hit reads NGroggyDown or NGroggy; every
    /// groggy type except GroggyDown uses the plain table.
    /// </summary>
    public static int GetGroggyManPercent(bool isSkill, CreatureType creatureType, GroggyType groggyType)
    {
        if (isSkill)
        {
            if (groggyType == GroggyType.GroggyDown)
            {
                return GetGroggyManPercent(SGroggyDown, creatureType);
            }
            return GetGroggyManPercent(SGroggy, creatureType);
        }
        if (groggyType == GroggyType.GroggyDown)
        {
            return GetGroggyManPercent(NGroggyDown, creatureType);
        }
        return GetGroggyManPercent(NGroggy, creatureType);
    }

    /// <summary>
    /// The index order follows the column comment above the tables; any creature type not listed
    /// returns 0.
    /// </summary>
    private static int GetGroggyManPercent(int[] table, CreatureType creatureType)
    {
        switch (creatureType)
        {
            case CreatureType.Monster:
                return table[0];
            case CreatureType.SemiBossMonster:
                return table[1];
            case CreatureType.BossMonster:
                return table[2];
            case CreatureType.RaidBossMonster:
                return table[3];
            case CreatureType.ChapterBossMonster:
                return table[4];
            case CreatureType.Player:
                return table[5];
            default:
                return 0;
        }
    }
}
