// Stands in for the Unity engine: UnityEngine.SceneManagement.SceneManager, loading scenes from the builders the host registered.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        internal const int DontDestroyHandle = -1;

        class Loaded
        {
            public int m_handle;
            public int m_buildIndex;
        }

        class Request
        {
            public int m_buildIndex;
            public LoadSceneMode m_mode;
            public AsyncOperation m_operation;
            public int m_frame;
        }

        static readonly List<KeyValuePair<string, Action>> s_builds = new List<KeyValuePair<string, Action>>();
        static readonly List<Loaded> s_loaded = new List<Loaded>();
        static readonly List<Request> s_requests = new List<Request>();
        static int s_nextHandle = 1;
        static int s_active;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        internal static int ActiveHandle { get { return s_active; } }

        internal static void Register(string name, Action build)
        {
            s_builds.RemoveAll(b => b.Key == name);
            s_builds.Add(new KeyValuePair<string, Action>(name, build));
        }

        internal static string NameOf(int handle)
        {
            if (handle == DontDestroyHandle)
                return "DontDestroyOnLoad";
            Loaded l = s_loaded.Find(x => x.m_handle == handle);
            return l == null ? null : s_builds[l.m_buildIndex].Key;
        }

        internal static int BuildIndexOf(int handle)
        {
            Loaded l = s_loaded.Find(x => x.m_handle == handle);
            return l == null ? -1 : l.m_buildIndex;
        }

        internal static bool IsLoaded(int handle) { return handle == DontDestroyHandle || s_loaded.Exists(x => x.m_handle == handle); }

        public static Scene GetActiveScene() { return new Scene(s_active); }

        /// <summary>
        /// Only an exact scene name matches here; Unity also accepts the scene's path.
        /// </summary>
        public static Scene GetSceneByName(string name)
        {
            foreach (Loaded l in s_loaded)
                if (s_builds[l.m_buildIndex].Key == name)
                    return new Scene(l.m_handle);
            return new Scene(0);
        }

        internal static int GetBuildIndex(string name) { return IndexOf(name); }

        static int IndexOf(string name)
        {
            int index = s_builds.FindIndex(b => b.Key == name || name.EndsWith("/" + b.Key) || name == b.Key + ".unity");
            if (index >= 0 || string.IsNullOrEmpty(name))
                return index;
            // A scene the host has not written loads empty, as missing art loads blank.
            Debug.LogWarning("Scene '" + name + "' has no builder in the host; it loads empty.");
            Register(name, () => { });
            return s_builds.Count - 1;
        }

        public static void LoadScene(string sceneName) { LoadScene(IndexOf(sceneName), LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { LoadScene(IndexOf(sceneName), mode); }
        public static void LoadScene(int sceneBuildIndex) { LoadScene(sceneBuildIndex, LoadSceneMode.Single); }

        // As in the engine, the load completes at the end of this frame.
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode)
        {
            // An index outside the registered builds is dropped without a message, whereas Unity
            // logs an error.
            if (sceneBuildIndex >= 0 && sceneBuildIndex < s_builds.Count)
                s_requests.Add(new Request { m_buildIndex = sceneBuildIndex, m_mode = mode });
        }

        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(IndexOf(sceneName), LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return LoadSceneAsync(IndexOf(sceneName), mode); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single); }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= s_builds.Count)
                return null;
            AsyncOperation op = new AsyncOperation();
            s_requests.Add(new Request { m_buildIndex = sceneBuildIndex, m_mode = mode, m_operation = op, m_frame = Time.frameCount });
            return op;
        }

        public static bool UnloadScene(string sceneName) { return Unload(GetSceneByName(sceneName)); }
        public static bool UnloadScene(int sceneBuildIndex) { return Unload(Find(sceneBuildIndex)); }
        public static bool UnloadScene(Scene scene) { return Unload(scene); }

        static Scene Find(int buildIndex)
        {
            Loaded l = s_loaded.Find(x => x.m_buildIndex == buildIndex);
            return new Scene(l == null ? 0 : l.m_handle);
        }

        /// <summary>
        /// Unity refuses to unload the last loaded scene; this stub unloads it and leaves no active
        /// scene, handle 0.
        /// </summary>
        static bool Unload(Scene scene)
        {
            Loaded l = s_loaded.Find(x => x.m_handle == scene.handle);
            if (l == null)
                return false;
            foreach (GameObject root in scene.GetRootGameObjects())
                EngineLoop.DestroyNow(root);
            s_loaded.Remove(l);
            if (s_active == l.m_handle)
                s_active = s_loaded.Count > 0 ? s_loaded[0].m_handle : 0;
            return true;
        }

        // Loads a scene now: clears the old scenes (single mode), runs the builder with life cycle held back, then wakes its objects.
        internal static void Load(int buildIndex, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                NavMesh.s_areas = NavMesh.AllAreas;
                foreach (GameObject go in EngineLoop.LiveGameObjects())
                    if (go.transform.parent == null && go.m_scene != DontDestroyHandle)
                        EngineLoop.DestroyNow(go);
                foreach (Loaded old in s_loaded.ToArray())
                    Unload(new Scene(old.m_handle));
            }
            Loaded l = new Loaded { m_handle = s_nextHandle++, m_buildIndex = buildIndex };
            s_loaded.Add(l);
            int previous = s_active;
            s_active = l.m_handle;
            EngineLoop.BeginDefer();
            try
            {
                s_builds[buildIndex].Value();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                EngineLoop.EndDefer();
            }
            if (mode == LoadSceneMode.Additive && previous != 0)
                s_active = previous;
            else
                Time.LevelLoaded();
            Scene scene = new Scene(l.m_handle);
            foreach (GameObject root in scene.GetRootGameObjects())
                EngineLoop.Sync(root);
            sceneLoaded?.Invoke(scene, mode);
        }

        // Called once a frame: completes the loads asked for.
        internal static void Tick()
        {
            foreach (Request r in s_requests.ToArray())
            {
                if (r.m_operation != null)
                {
                    if (r.m_frame == Time.frameCount)
                        continue;
                    r.m_operation.progress = 0.9f;
                    if (!r.m_operation.allowSceneActivation)
                        continue;
                }
                s_requests.Remove(r);
                Load(r.m_buildIndex, r.m_mode);
                r.m_operation?.Complete();
            }
        }
    }
}
