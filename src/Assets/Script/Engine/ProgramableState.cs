/*
 * Programmable behaviour states numbered from Stand at zero to RunToRotationTarget at ten.
 */
namespace Assets.Script.Engine
{
    public enum ProgramableState
    {
        Stand,
        Run,
        Walk,
        Attack,
        Acting,
		Approach,
        Guard,
        GuardCounterAttack,
        GroggyAttack,
        GroggyDownAttack,
        RunToRotationTarget,
    }
}
