// Stands in for the Unity engine: UnityEngine.AnimationClip, a clip's length and settings (its curves are not kept).
namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length { get; set; }
        public WrapMode wrapMode { get; set; }
        public bool isLooping { get { return wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong; } }
    }
}
