// Stands in for the Unity engine: UnityEngine.AnimatorCullingMode.
namespace UnityEngine
{
    public enum AnimatorCullingMode { AlwaysAnimate = 0, CullUpdateTransforms = 1, BasedOnRenderers = 1, CullCompletely = 2 }
}
