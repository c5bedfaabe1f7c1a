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

        // The bundles beside the manifest, as "folder/name.ab": a folder with an extension or a file is a bundle,
        // a folder without one a path segment; the manifest itself and the server's lists (.manifest, .dat, .hash) are not.
        public string[] GetAllAssetBundles()
        {
            List<string> names = new List<string>();
            if (m_dir != null && Directory.Exists(m_dir))
                Collect(m_dir, "", names);
            names.Sort(StringComparer.Ordinal);
            return names.ToArray();
        }

        void Collect(string dir, string prefix, List<string> names)
        {
            foreach (string entry in Directory.GetFileSystemEntries(dir))
            {
                string name = Path.GetFileName(entry);
                string ext = Path.GetExtension(name).ToLowerInvariant();
                if (prefix.Length == 0 && name == m_self)
                    continue;
                if (Directory.Exists(entry) && ext.Length == 0)
                    Collect(entry, prefix + name + "/", names);
                else if (ext != ".manifest" && ext != ".dat" && ext != ".hash")
                    names.Add((prefix + name).ToLowerInvariant());
            }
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
