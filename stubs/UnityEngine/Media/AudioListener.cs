// Stands in for the Unity engine: UnityEngine.AudioListener, keeping the listener's settings (no audio is heard).
namespace UnityEngine
{
    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }
}
