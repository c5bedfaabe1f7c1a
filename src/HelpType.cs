/// <summary>
/// Help topics numbered implicitly from 0 in declaration order, so Help_stage is 0 and
/// Pecial_Loot_Info is 24. Reordering changes every number.
/// </summary>
public enum HelpType
{
    Help_stage,
    Help_challenge,
    Help_Kingdom,
    Help_Guild,
    Help_Camp,
    Help_RestEXP,
    Help_Ranking,
    Help_Setting,
    Help_Skill,
    Help_Mission,
    Help_Equip,
    Help_Craft,
    Help_Party,
    Help_TreasureBox,
    Help_Shop,
    Help_exploredungeon,
    Help_hero,
    Help_SealedBook,
    Help_Mileage,
    Help_GuildWarFare,
    Help_GuildAgit,
    Help_RewardEvent,
    Help_Elemental,
    Exp_Booster,
    Pecial_Loot_Info,
}
