// Stands in for the Unity engine: UnityEngine.RuntimeAnimatorController, an animator's state machine (only its clips are kept).
namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }
}
