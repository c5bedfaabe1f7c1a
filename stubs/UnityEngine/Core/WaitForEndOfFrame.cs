// Stands in for the Unity engine: UnityEngine.WaitForEndOfFrame.
namespace UnityEngine
{
    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }
}
