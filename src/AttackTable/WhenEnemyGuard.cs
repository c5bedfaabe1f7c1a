namespace AttackTable
{
    /// <summary>
    /// What a hit does against a guarding target: be blocked, be blocked without knocking the
    /// attacker back, break the guard or pass through it.
    /// </summary>
    public enum WhenEnemyGuard
    {
        BlockedByGuard = 0,
        BlockingButNoBlocked = 1,
        BreakGuard = 2,
        IgnoreGuard = 3,
    }
}
