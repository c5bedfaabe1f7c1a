/*
 * Handle for a cover material that can be destroyed, or faded by alpha with an optional cutoff.
 */
namespace Assets.Script.Engine
{
    public interface ICoverMaterialHandle
    {
        void Destroy();
        void SetAlpha(float getFadeAlpha, bool cutOff);
    }
}
