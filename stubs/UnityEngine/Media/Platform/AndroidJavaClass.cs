// Stands in for the Unity engine: UnityEngine.AndroidJavaClass. There is no Java VM: calls are logged and return defaults.
namespace UnityEngine
{
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
