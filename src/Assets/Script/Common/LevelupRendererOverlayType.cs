/*
 * Overlay kinds for a level-up renderer, with None as the zero default.
 */
namespace Assets.Script.Common
{
    public enum LevelupRendererOverlayType
    {
        None,
        Select,
        Lock,
        NeedMore,
    }
}
