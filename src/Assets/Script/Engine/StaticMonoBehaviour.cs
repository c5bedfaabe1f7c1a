using UnityEngine;

namespace Assets.Script.Engine
{
    /// <summary>
    /// A MonoBehaviour that lives for the whole process, for coroutines that must outlive the
    /// dialog or scene that started them.
    /// </summary>
    public class StaticMonoBehaviour : SingletonMonoBehaviour<StaticMonoBehaviour>
    {
        void AwakeSingleton()
        {
            DontDestroyOnLoad(gameObject);
        }
    }
}
