/*
 * Bit flags for local push kinds, one bit each from 1 << 0 to 1 << 9; TreasureBoxes is the three
 * box bits, 896.
 */
using UnityEngine;


public enum LocalPushType
{
    None = 0,

    RestExp = 1 << 0,
    StageTicket = 1 << 1,
    CoopTicket = 1 << 2,
    PvPLeagueTicket = 1 << 3,
    FreeForAllTicket = 1 << 4,
    DefenceTicket = 1 << 5,
    GuildBattleTicket = 1 << 6,
    TreasureBox01 = 1 << 7,
    TreasureBox02 = 1 << 8,
    TreasureBox03 = 1 << 9,
    TreasureBoxes = TreasureBox01 | TreasureBox02 | TreasureBox03,

    /// <summary>
    /// Equals 991: all ten bits except DefenceTicket's 32.
    /// </summary>
    Setting = RestExp | StageTicket | CoopTicket | PvPLeagueTicket | FreeForAllTicket | GuildBattleTicket | TreasureBoxes,
}
