/*
 * Button contract: a per-frame Update plus down, up and double-click callbacks.
 */
namespace Assets.Script.Engine
{
    public interface IActionButton
    {
        void Update();
        void OnButtonDown();
        void OnButtonUp();
        void OnButtonDoubleClick();
    }
}
