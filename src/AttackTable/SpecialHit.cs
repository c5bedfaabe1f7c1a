namespace AttackTable
{
    /// <summary>
    /// Extra work a hit does when it fires: the attacker destroys itself or gives birth to
    /// creatures (Elesis's by the GiveBirthIndex list).
    /// </summary>
    public enum SpecialHit
    {
        None = 0,
        SelfDestroy = 1,
        GiveBirth = 2,
        GiveBirthElesis = 3,
    }
}
