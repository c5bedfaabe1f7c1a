/*
 * Disable choices using the same -1/1 signs as Direction, with DoNotDisable as the zero default.
 */
namespace AnimationOrTween
{
    public enum DisableCondition
    {
        DisableAfterReverse = -1,
        DoNotDisable = 0,
        DisableAfterForward = 1,
    }
}
