// Stands in for the Unity engine: UnityEngine.AssetBundleManifest; the bundles are the entries beside the manifest's bundle.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class AssetBundleManifest : Object
    {
        readonly string m_dir;
        readonly string m_self;

        public AssetBundleManifest() { }

        internal AssetBundleManifest(string bundlePath)
        {
            m_dir = Path.GetDirectoryName(bundlePath);
            m_self = Path.GetFileName(bundlePath);
        }

        public string[] GetAllAssetBundles()
        {
            List<string> names = new List<string>();
            if (m_dir != null && Directory.Exists(m_dir))
                foreach (string entry in Directory.GetFileSystemEntries(m_dir))
                {
                    string name = Path.GetFileName(entry);
                    if (name != m_self && !name.EndsWith(".manifest"))
                        names.Add(name.ToLowerInvariant());
                }
            names.Sort(StringComparer.Ordinal);
            return names.ToArray();
        }

        public string[] GetAllDependencies(string assetBundleName) { return new string[0]; }

        // The hash of a bundle follows its size and write time, so a changed file reads as a new version.
        public Hash128 GetAssetBundleHash(string assetBundleName)
        {
            string path = m_dir == null ? null : Path.Combine(m_dir, assetBundleName);
            if (path == null || (!File.Exists(path) && !Directory.Exists(path)))
                return new Hash128();
            FileSystemInfo info = File.Exists(path) ? new FileInfo(path) : (FileSystemInfo)new DirectoryInfo(path);
            long size = info is FileInfo file ? file.Length : 0;
            return new Hash128((uint)size, (uint)(size >> 32), (uint)info.LastWriteTimeUtc.Ticks, (uint)(info.LastWriteTimeUtc.Ticks >> 32));
        }
    }
}
