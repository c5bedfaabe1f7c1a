// Stands in for the Unity engine: UnityEngine.WaitForFixedUpdate.
namespace UnityEngine
{
    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }
}
