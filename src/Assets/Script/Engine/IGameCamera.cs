/*
 * Declares a camera that follows a creature, reports its Y rotation and quakes.
 */
namespace Assets.Script.Engine
{
    public interface IGameCamera
    {
        void SetTarget(CreatureScript creature);

        float GetRotationY();

        void Quake(float time);
    }
}
