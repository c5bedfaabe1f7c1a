namespace AttackTable
{
    /// <summary>
    /// When a hit slows the game down: at its start, when it lands or when it kills.
    /// </summary>
    public enum HitSlow
    {
        None = 0,
        Start = 1,
        Hit = 2,
        Kill = 3,
        Always = Start,
        WhenHit = Hit,
        WhenKill = Kill,
    }
}
