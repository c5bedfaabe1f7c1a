namespace CreatureStates
{
    /// <summary>
    /// Priorities of the states that take them from here; the other states give plain numbers
    /// (stand and move 0-1, guard 8, defeat 4/10/17, blocked 10, electric shock 15/18, freeze
    /// 16/32, flying defeat 21, spawn 28/33, guard counter 29, groggy 25/34, ride 35, deep sleep
    /// 36, change weapon 37, dead 39, falling 40, revive 42, victory 43), and these fit between.
    /// A queued attack ranks just above the one in progress of the rank below it, so a normal
    /// attack in progress gives way to a skill, a dodge or a hit, and each "-ing" rank holds out
    /// against the hits below it. StateCancelable equals the cancelable defeat (4): any attack
    /// may cut in.
    /// </summary>
    public enum StatePriority
    {
        NormalMove = 0,
        StateCancelable = 4,
        Attack = 5,
        Attacking = 6,
        Skill = 7,
        Defeat = 10,
        Skilling = 11,
        Avoid = 12,
        GuardDefeat = 13,
        Avoiding = 14,
        SpecialSkill = 19,
        Threaten = 20,
        SpecialSkilling = 22,
        KnockdownGroggydown = 23,
        Sticked = 24,
        Groggy = 25,
        RareSkill = 26,
        RareSkilling = 27,
        TagStrikerSkill = 30,
        Stun = 31,
        TankDeepSleep = 36,
        BeingSticked = 38,
        Lose = 41,
        Extra = 44,
    }
}
