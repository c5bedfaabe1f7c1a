// Stands in for the Unity engine: the few calls a host program makes to play the engine's part (scenes, paths, frames, input).
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        // Folder of data/: Resources, bundles and relative WWW paths are looked up here (also Application.dataPath and streamingAssetsPath).
        public static string DataPath
        {
            get { return Application.dataPath; }
            set { Application.dataPath = Application.streamingAssetsPath = Path.GetFullPath(value); }
        }

        // Folder for Application.persistentDataPath (created if missing); temporaryCachePath is its Cache subfolder.
        public static string PersistentDataPath
        {
            get { return Application.persistentDataPath; }
            set
            {
                Application.persistentDataPath = Path.GetFullPath(value);
                Application.temporaryCachePath = Path.Combine(Application.persistentDataPath, "Cache");
                Directory.CreateDirectory(Application.temporaryCachePath);
            }
        }

        public static RuntimePlatform Platform { get { return Application.platform; } set { Application.platform = value; } }
        public static string Version { get { return Application.version; } set { Application.version = value; } }
        public static bool QuitRequested { get { return Application.s_quitRequested; } }

        public static void SetScreen(int width, int height)
        {
            Screen.width = width;
            Screen.height = height;
        }

        public static void NameLayer(int layer, string name) { LayerMask.SetName(layer, name); }

        // The builder creates the scene's root objects; their Awake/OnEnable run after it returns, as when a scene loads.
        public static void RegisterScene(string name, Action build) { SceneManager.Register(name, build); }

        // An asset that Resources.Load / AssetBundle.LoadAsset return under that name (path or last part of it), made once on first load.
        public static void RegisterAsset(string name, Func<Object> make) { Assets.Register(name, make); }

        // Called with each component of a blank prefab once its fields are filled, as the prefab's saved settings
        // would have it (the host wires its buttons' On Click there).
        public static Action<Component> PlaceholderMade { get { return Placeholders.Made; } set { Placeholders.Made = value; } }

        // Gives a blank object the component with its fields filled as a blank prefab's are.
        public static Component AddFilled(GameObject go, Type type) { return Placeholders.AddFilled(go, type); }

        // The areas the nav mesh of the scene being built has (a scene loaded alone starts with every area): a level
        // whose art would hold fewer leaves the others out.
        public static int NavMeshAreas { get { return NavMesh.s_areas; } set { NavMesh.s_areas = value; } }

        public static void LoadScene(string name)
        {
            int index = SceneManager.GetBuildIndex(name);
            if (index >= 0)
                SceneManager.Load(index, LoadSceneMode.Single);
        }

        public static void Step(float deltaTime)
        {
            EngineLoop.Step(deltaTime);
            Input.EndFrame(deltaTime);
        }

        public static void RunFrames(int count, float deltaTime = 1f / 30f)
        {
            for (int i = 0; i < count && !QuitRequested; i++)
                Step(deltaTime);
        }

        // Input for the next frame only.
        public static void PressKey(KeyCode key) { Input.s_keysDown.Add(key); }
        public static void PressMouse(int button, Vector3 position)
        {
            Input.s_mouseDown.Add(button);
            Input.mousePosition = position;
        }

        public static void SetTouches(params Touch[] touches) { Input.s_touches = touches ?? new Touch[0]; }
        public static void SetAxis(string name, float value) { Input.s_axes[name] = value; }
        // A finger put down at from, dragged to to and held there for the seconds given, then lifted (one touch a frame).
        public static void Drag(Vector2 from, Vector2 to, float seconds) { Input.Drag(from, to, seconds); }

        public static void Pause(bool paused)
        {
            EngineLoop.CallAll("OnApplicationPause", paused, false);
            EngineLoop.CallAll("OnApplicationFocus", !paused, false);
        }

        public static void Quit() { Application.Quit(); }

        // Live scene objects, in creation order; roots are those without a parent (each scene and DontDestroyOnLoad).
        public static List<GameObject> AllObjects() { return EngineLoop.LiveGameObjects(); }
        public static List<GameObject> Roots() { return EngineLoop.LiveGameObjects().FindAll(g => g.transform.parent == null); }
    }
}
