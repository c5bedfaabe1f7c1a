namespace AttackTable
{
    /// <summary>
    /// How a hit moves or turns its attacker while it plays (AttackState.ProcessControlType).
    /// Hit.RotateWhenPush is shown for the values 1, 3, 6, 7, 10 and 16, which are push types;
    /// those numbers are kept here.
    /// </summary>
    public enum ControlType
    {
        None = 0,
        PushByInput = 1,
        RotateByInput = 2,
        PushToTarget = 3,
        InitialRotateByInput = 4,
        RotateToNearTarget = 5,
        FindTargetAndPush = 6,
        PushToTargetPosition = 7,
        RotateDelta = 8,
        Teleport = 9,
        PushToMemorizedPosition = 10,
        Climbing = 11,
        Charging = 12,
        TeleportToTarget = 13,
        RotateByInputToEnemyInBigGroup = 14,
        RotateToEnemyInBigGroup = 15,
        PushToTargetBackPosition = 16,
        PushToFrontTargetPosition = 17,
        PushToSkillingPushDestination = 18,
        PushFront = 19,
        PushMonsterArea = 20,
        WorldRotation = 21,
        TeleportAroundTarget = 22,
        RotateByInputInterpolationTarget = 23,
    }
}
