/*
 * Holds the manifest of asset bundles: the levels and bundles with their CRCs, and each asset
 * keyed by its path together with the index of the bundle that holds it. It is built either from
 * lists or by reading XmlFormat nodes, and WriteXml serializes it back as UTF-8 text in the same
 * Levels, Bundles, Assets order the reader expects. Lookups by index or path go straight to the
 * underlying list or dictionary.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Assets.Script.Engine.AssetLoader
{
    public struct AssetInfo
    {
        /// <summary>
        /// Index into the bundle list, read back through AssetList.GetBundleInfo.
        /// </summary>
        public int BundleIndex;
        public string Name;
        public string Path;
        public string Type;

        public string ToXml ()
        {
            return string.Format("<Asset Name=\"{0}\" Type=\"{1}\" BundleIndex=\"{2}\" Path=\"{3}\"/>", this.Name, this.Type, this.BundleIndex, this.Path);
        }
    }

    public struct BundleInfo
    {
        public string Name;
        public uint CRC;

        public string ToXml()
        {
            return string.Format("<Bundle Name=\"{0}\" CRC=\"{1}\"/>", this.Name, this.CRC);
        }
    }

    public struct LevelInfo
    {
        public string Name;
        public uint CRC;

        public string ToXml()
        {
            return string.Format("<Level Name=\"{0}\" CRC=\"{1}\"/>", this.Name, this.CRC);
        }
    }

    public class AssetList
    {
        #region Private Fields

        private readonly Dictionary<string, AssetInfo> m_assetInfos;

        private readonly List<BundleInfo> m_bundleInfos;

        private readonly List<LevelInfo> m_levelInfos;

        /// <summary>
        /// Parsed from the root node's Version attribute and written back unchanged.
        /// </summary>
        private readonly int m_version;

        #endregion

        #region Instance Management

        /// <summary>
        /// The bundle and level lists are copied, so later changes to the caller's lists do not
        /// affect this manifest; a repeated asset Path makes Add throw.
        /// </summary>
        public AssetList (int version, List<AssetInfo> assetInfos, List<BundleInfo> bundleInfos, List<LevelInfo> levelInfos)
        {
            this.m_version = version;
            this.m_assetInfos = new Dictionary<string, AssetInfo>(bundleInfos.Count);
            this.m_bundleInfos = new List<BundleInfo>(bundleInfos);
            this.m_levelInfos = new List<LevelInfo>(levelInfos);
            foreach (AssetInfo assetInfo in assetInfos)
            {
                this.m_assetInfos.Add(assetInfo.Path, assetInfo);
            }
        }

        /// <summary>
        /// Reads nodes in a fixed order, each group opened with a Count attribute and closed after
        /// exactly that many children; the order must match what WriteXml produces. Non-numeric
        /// Version, Count, CRC or BundleIndex values make Parse throw.
        /// </summary>
        public AssetList (XmlFormat xml)
        {
            XmlFormat.Node root = xml.ReadNode("AssetList");
            this.m_version = int.Parse(root["Version"]);

            XmlFormat.Node levels = xml.ReadNode("Levels");
            int levelCount = int.Parse(levels["Count"]);
            this.m_levelInfos = new List<LevelInfo>(levelCount);
            for (int i = 0; i < levelCount; i++)
            {
                XmlFormat.Node level = xml.ReadNode("Level");
                var levelInfo = new LevelInfo
                {
                    Name = level["Name"],
                    CRC = uint.Parse(level["CRC"])
                };
                this.m_levelInfos.Add(levelInfo);
            }
            xml.CloseNode("Levels");

            XmlFormat.Node bundles = xml.ReadNode("Bundles");
            int rosourceCount = int.Parse(bundles["Count"]);
            this.m_bundleInfos = new List<BundleInfo>(rosourceCount);
            for (int i = 0; i < rosourceCount; i++)
            {
                XmlFormat.Node bundle = xml.ReadNode("Bundle");
                var bundleInfo = new BundleInfo
                {
                    Name = bundle["Name"],
                    CRC = uint.Parse(bundle["CRC"])
                };
                this.m_bundleInfos.Add(bundleInfo);
            }
            xml.CloseNode("Bundles");

            XmlFormat.Node assets = xml.ReadNode("Assets");
            int assetCount = int.Parse(assets["Count"]);
            this.m_assetInfos = new Dictionary<string, AssetInfo>(assetCount);
            for (int i = 0; i < assetCount; i++)
            {
                XmlFormat.Node asset = xml.ReadNode("Asset");
                var assetInfo = new AssetInfo
                {
                    Name = asset["Name"],
                    Type = asset["Type"],
                    BundleIndex = int.Parse(asset["BundleIndex"]),
                    Path = asset["Path"]
                };
                // Assets are keyed by Path, so two assets with the same path make Add throw.
                this.m_assetInfos.Add(assetInfo.Path, assetInfo);
            }

            xml.CloseNode("Assets");
            xml.CloseNode("AssetList");
        }
        #endregion

        #region Public Accessors

        public int BundleCount
        {
            get { return this.m_bundleInfos.Count; }
        }

        public int Version
        {
            get { return this.m_version; }
        }

        public int AssetCount
        {
            get { return this.m_assetInfos.Count; }
        }

        public int LevelCount
        {
            get
            {
                return this.m_levelInfos.Count;
            }
        }

        #endregion

        #region Public Interface
        /// <summary>
        /// Throws ArgumentOutOfRangeException for an index outside 0 to BundleCount - 1.
        /// </summary>
        public BundleInfo GetBundleInfo(int bundleIndex)
        {
            return this.m_bundleInfos[bundleIndex];
        }

        /// <summary>
        /// Throws KeyNotFoundException for a path not in the manifest; keys are full asset paths as
        /// stored.
        /// </summary>
        public AssetInfo GetAssetInfo(string path)
        {
            return this.m_assetInfos[path];
        }

        public LevelInfo GetLevelInfo(int index)
        {
            return this.m_levelInfos[index];
        }

        /// <summary>
        /// Builds the whole document in memory, then writes it as UTF-8 without a byte order mark
        /// and flushes; the stream is left open for the caller.
        /// </summary>
        public void WriteXml(Stream stream)
        {
            var sb = new StringBuilder();

            sb.AppendLine(string.Format("<AssetList Version=\"{0}\">", this.m_version));

            sb.AppendLine(string.Format("<Levels Count = \"{0}\">", this.m_levelInfos.Count));
            foreach (LevelInfo bundleInfo in this.m_levelInfos)
            {
                sb.AppendLine(bundleInfo.ToXml());
            }
            sb.AppendLine("</Levels>");

            sb.AppendLine(string.Format("<Bundles Count = \"{0}\">", this.m_bundleInfos.Count));
            foreach (BundleInfo bundleInfo in this.m_bundleInfos)
            {
                sb.AppendLine(bundleInfo.ToXml());
            }
            sb.AppendLine("</Bundles>");

            sb.AppendLine(string.Format("<Assets Count = \"{0}\">", this.m_assetInfos.Count));
            // Dictionary enumeration order is not guaranteed, so assets may not be written in
            // insertion order; readers key them by Path, not position.
            foreach (AssetInfo assetInfo in this.m_assetInfos.Values)
            {
                sb.AppendLine(assetInfo.ToXml());
            }
            sb.AppendLine("</Assets>");

            sb.AppendLine("</AssetList>");

            byte[] data = System.Text.Encoding.UTF8.GetBytes(sb.ToString());
            stream.Write(data, 0, data.Length);
            stream.Flush();
        }

        #endregion

    }
}
