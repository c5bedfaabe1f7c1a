// Stands in for the Unity engine: UnityEngine.KeyCode (the keys the code asks about).
namespace UnityEngine
{
    public enum KeyCode { None = 0, Escape = 27 }
}
