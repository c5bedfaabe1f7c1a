// Stands in for the Unity engine: UnityEngine.Application; paths and platform are what the host sets.
using System;

namespace UnityEngine
{
    public static class Application
    {
        public static string dataPath { get; internal set; } = "data";
        public static string streamingAssetsPath { get; internal set; } = "data";
        public static string persistentDataPath { get; internal set; } = "persistent";
        public static string temporaryCachePath { get; internal set; } = "persistent/Cache";
        public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.WindowsPlayer;
        public static string version { get; internal set; } = "1.0";
        /// <summary>
        /// This is a fixed value here, where Unity reports the engine version it runs on.
        /// </summary>
        public static string unityVersion { get { return "5.6.7f1"; } }
        public static string absoluteURL { get { return ""; } }
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static bool isWebPlayer { get { return false; } }
        public static bool isConsolePlatform { get { return false; } }
        public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; } }
        public static NetworkReachability internetReachability { get; internal set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        // Kept only: the host's frame loop sets its own pace.
        public static int targetFrameRate { get; set; } = -1;
        public static string loadedLevelName { get { return SceneManagement.SceneManager.GetActiveScene().name; } }

        internal static bool s_quitRequested;

        public static void LoadLevel(string name) { SceneManagement.SceneManager.LoadScene(name); }

        /// <summary>
        /// This only logs the address, where Unity opens it with the system's handler.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }

        // The player would close: scripts hear OnApplicationQuit and the host sees Host.QuitRequested.
        public static void Quit()
        {
            if (s_quitRequested)
                return;
            s_quitRequested = true;
            EngineLoop.CallAll("OnApplicationQuit", null, false);
        }
    }
}
