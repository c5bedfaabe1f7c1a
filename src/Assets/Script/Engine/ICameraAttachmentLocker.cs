/*
 * Single-method contract that stops a camera attachment animation.
 */
namespace Assets.Script.Engine
{
    public interface ICameraAttachmentLocker
    {
        void StopAnimation();
    }
}
