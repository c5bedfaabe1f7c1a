// Stands in for the Unity engine: UnityEngine.AudioClip (no audio is played).
namespace UnityEngine
{
    public class AudioClip : Object
    {
    }
}
