/*
 * Skill tree line obstacle check points: start or end, vertical or horizontal.
 */
using ServerLibrary;
namespace Assets.Script.Common
{
    public enum SkillTreeLineObstacleCheck
    {
        StartVertical,
        EndVertical,
        StartHorizon,
        EndHorizon
    }
}
