// Stands in for the Unity engine: the namespace UnityEngine.Assertions, which the code imports but takes nothing from.
namespace UnityEngine.Assertions
{
    public static class Assert
    {
    }
}
