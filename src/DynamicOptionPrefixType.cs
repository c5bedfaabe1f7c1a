/// <summary>
/// Option prefixes with explicit ids in blocks: 101–105, 121–128, 201–211, and 301–316, plus None
/// 0. Within each block the ids are consecutive. A new member needs an unused number, because a
/// duplicate would silently alias an existing prefix.
/// </summary>
public enum DynamicOptionPrefixType
{
    None = 0,
    Destruction = 101,
    Protection = 102,
    Vitality = 103,
    Rage = 104,
    Resistance = 105,

    Merciless = 121,
    Bless = 122,
    Fury = 123,
    Insight = 124,
    Anger = 125,
    Iron = 126,
    Gilgamesh = 127,
    Gladiateur = 128,

    Archaeologist = 201,
    Desire = 202,
    Fierce = 203,
    Blessing = 204,
    Forest = 205,
    Pain = 206,
    Solidity = 207,
    Centurion = 208,
    Warmonger = 209,
    Immunity = 210,
    Suppression = 211,

    Wiseman = 301,
    Greed = 302,
    Mighty = 303,
    Spearhead = 304,
    Bigtree = 305,
    Swoop = 306,
    Gloat = 307,
    Madness = 308,
    Stigmata = 309,

    Element = 310,
    Inferno = 311,
    Poisoning = 312,
    SevereCold = 313,
    Flash = 314,
    Natural = 315,
    Heaven = 316,
}
