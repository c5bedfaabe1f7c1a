// Stands in for the Unity engine: UnityEngine.AudioListener (no audio is heard).
namespace UnityEngine
{
    public class AudioListener : Behaviour
    {
    }
}
