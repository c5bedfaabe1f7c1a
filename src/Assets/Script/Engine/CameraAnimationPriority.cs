/*
 * Camera animation priority levels, numbered from None at 0 to Result at 4.
 */
namespace Assets.Script.Engine
{
    public enum CameraAnimationPriority
    {
        None,
        Skill,
        Die,
        CutScene,
        Result,
    }
}
