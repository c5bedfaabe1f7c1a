// What the player does before the first scene: the data and persistent folders, the layer names, the scenes; then
// it loads SceneBooting.
using System.IO;
using UnityEngine;

namespace GameHost
{
    public static class StartUp
    {
        // The layers the code asks for by name.
        static readonly string[] s_layers =
        {
            "UILayer", "Creature", "Trigger", "Deal", "ShowWindowCreature", "HideCreature", "Destroyable",
            "ExplorationPc", "LightmapObject",
        };

        /// <summary>
        /// The data folder: data/ (holding Config.dat) in the current folder or one above it.
        /// </summary>
        public static string FindData()
        {
            for (var dir = new DirectoryInfo(Directory.GetCurrentDirectory()); dir != null; dir = dir.Parent)
            {
                string data = Path.Combine(dir.FullName, "data");
                if (File.Exists(Path.Combine(data, "Config.dat")))
                    return data;
            }
            return null;
        }

        /// <summary>
        /// Data is read from dataPath (its Standalone/ folder is the patch server, as Config's PatchServerURL=local
        /// says); the game's own files (Config.dat, the installed AssetBundles/) are under persistentPath.
        /// </summary>
        public static void Begin(string dataPath, string persistentPath)
        {
            Prepare(dataPath, persistentPath);
            UnityEngine.Host.LoadScene("SceneBooting");
        }

        /// <summary>
        /// The folders, layer names, wiring and scenes, before the first scene.
        /// </summary>
        public static void Prepare(string dataPath, string persistentPath)
        {
            UnityEngine.Host.DataPath = dataPath;
            UnityEngine.Host.PersistentDataPath = persistentPath;
            for (int i = 0; i < s_layers.Length; i++)
                UnityEngine.Host.NameLayer(8 + i, s_layers[i]);
            Wiring.Register();
            Scenes.Register(dataPath);
        }
    }
}
