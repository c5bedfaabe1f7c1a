// Stands in for the Unity engine: UnityEngine.SceneManagement.Scene, a handle to a loaded scene.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        readonly int m_Handle;

        internal Scene(int handle) { m_Handle = handle; }

        public int handle { get { return m_Handle; } }
        public string name { get { return SceneManager.NameOf(m_Handle); } }
        public int buildIndex { get { return SceneManager.BuildIndexOf(m_Handle); } }
        /// <summary>
        /// The path is always built under Assets/Scenes here; Unity gives the scene's actual asset
        /// path.
        /// </summary>
        public string path { get { return "Assets/Scenes/" + name + ".unity"; } }
        public bool isLoaded { get { return SceneManager.IsLoaded(m_Handle); } }
        public int rootCount { get { return GetRootGameObjects().Length; } }

        public bool IsValid() { return m_Handle != 0; }

        public GameObject[] GetRootGameObjects()
        {
            List<GameObject> roots = new List<GameObject>();
            foreach (GameObject go in EngineLoop.LiveGameObjects())
                if (go.m_scene == m_Handle && go.transform.parent == null)
                    roots.Add(go);
            return roots.ToArray();
        }

        public static bool operator ==(Scene a, Scene b) { return a.m_Handle == b.m_Handle; }
        public static bool operator !=(Scene a, Scene b) { return a.m_Handle != b.m_Handle; }
        public override bool Equals(object other) { return other is Scene s && s.m_Handle == m_Handle; }
        public override int GetHashCode() { return m_Handle; }
    }
}
