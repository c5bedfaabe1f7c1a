// Stands in for the Unity engine: UnityEngine.SceneManagement.LoadSceneMode.
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }
}
