// Stands in for the Unity engine: UnityEngine.AssetBundle; a bundle is a folder (or file) under the data folder, what it lacks loads blank.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        readonly string m_path;
        bool m_unloaded;

        internal AssetBundle(string path)
        {
            m_path = path;
            name = Path.GetFileName(path);
        }

        static string Resolve(string path)
        {
            return Path.IsPathRooted(path) ? path : Path.Combine(Application.dataPath, path);
        }

        public static AssetBundle LoadFromFile(string path) { return new AssetBundle(Resolve(path)); }
        /// <summary>
        /// The crc is ignored here; Unity checks it and fails the load on a mismatch.
        /// </summary>
        public static AssetBundle LoadFromFile(string path, uint crc) { return LoadFromFile(path); }
        /// <summary>
        /// The bytes are ignored, so the bundle is empty, where Unity reads a bundle from them.
        /// </summary>
        public static AssetBundle LoadFromMemory(byte[] binary) { return new AssetBundle(""); }

        public static AssetBundleCreateRequest LoadFromFileAsync(string path) { return new AssetBundleCreateRequest(LoadFromFile(path)); }
        public static AssetBundleCreateRequest LoadFromFileAsync(string path, uint crc) { return LoadFromFileAsync(path); }

        TextAsset FindText(string assetName)
        {
            if (!Directory.Exists(m_path))
                return null;
            string file = Assets.FindFile(m_path, assetName) ?? Assets.FindFile(m_path, Path.GetFileName(assetName));
            return file == null ? null : new TextAsset(Path.GetFileNameWithoutExtension(file), File.ReadAllBytes(file));
        }

        public bool Contains(string name) { return FindText(name) != null; }

        public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }
        public T LoadAsset<T>(string name) where T : Object { return (T)LoadAsset(name, typeof(T)); }

        public Object LoadAsset(string name, Type type)
        {
            if (m_unloaded)
                return null;
            if (type == typeof(AssetBundleManifest) || name == "AssetBundleManifest")
                return new AssetBundleManifest(m_path) { name = "AssetBundleManifest" };
            return Assets.Load(name, type, FindText);
        }

        public AssetBundleRequest LoadAssetAsync(string name) { return LoadAssetAsync(name, typeof(Object)); }
        public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object { return LoadAssetAsync(name, typeof(T)); }
        public AssetBundleRequest LoadAssetAsync(string name, Type type) { return new AssetBundleRequest(new[] { LoadAsset(name, type) }); }

        public string[] GetAllAssetNames()
        {
            List<string> names = new List<string>();
            if (Directory.Exists(m_path))
                foreach (string file in Directory.GetFiles(m_path, "*", SearchOption.AllDirectories))
                    names.Add(Path.GetRelativePath(m_path, file).Replace('\\', '/').ToLowerInvariant());
            return names.ToArray();
        }

        public Object[] LoadAllAssets()
        {
            List<Object> assets = new List<Object>();
            foreach (string name in GetAllAssetNames())
                assets.Add(LoadAsset(name, typeof(TextAsset)));
            return assets.ToArray();
        }

        /// <summary>
        /// The argument is ignored and loaded objects are left alone, where Unity with true
        /// destroys them.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            m_unloaded = true;
            m_destroyed = true;
        }
    }
}
