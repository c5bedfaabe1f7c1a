// Stands in for the Unity engine: UnityEngine.FullScreenMovieScalingMode.
namespace UnityEngine
{
    public enum FullScreenMovieScalingMode { None, AspectFit, AspectFill, Fill }
}
