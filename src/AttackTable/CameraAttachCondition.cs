namespace AttackTable
{
    /// <summary>
    /// When an attack attaches the camera: always, or only in co-op (and elite raid) combat.
    /// </summary>
    public enum CameraAttachCondition
    {
        Always = 0,
        CombatTypeCoop = 1,
    }
}
