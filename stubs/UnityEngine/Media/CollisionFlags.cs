// Stands in for the Unity engine: UnityEngine.CollisionFlags.
namespace UnityEngine
{
    [System.Flags]
    public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }
}
