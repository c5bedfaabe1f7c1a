namespace AttackTable
{
    /// <summary>
    /// Rank of an attack: it picks the attacker's state priority, the row of the defeat tables
    /// (Normal, Skill, Special, Rare) and goes on the wire as an int.
    /// </summary>
    public enum AttackPriority
    {
        Normal = 0,
        Skill = 1,
        Special = 2,
        Rare = 3,
        Avoid = 4,
        // The first level of attack is the normal attack.
        Level1 = Normal,
    }
}
