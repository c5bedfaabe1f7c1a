// Stands in for the Unity engine: the namespace UnityEngine.UI, which the code imports but takes nothing from.
namespace UnityEngine.UI
{
    public static class LayoutUtility
    {
    }
}
