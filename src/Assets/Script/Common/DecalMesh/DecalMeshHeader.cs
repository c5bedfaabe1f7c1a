/*
 * Fixed file header of seven 32-bit ints, read and written in the same order: a version, the byte
 * offsets of the mesh and leaf sections, and four reserved slots.
 */
using System.IO;

namespace Assets.Script.Common.DecalMesh
{
    public struct DecalMeshHeader
    {
        public readonly int Version;

        public readonly int MeshOffset;
        public readonly int LeavesOffset;

        public readonly int Reserved0;
        public readonly int Reserved1;
        public readonly int Reserved2;
        public readonly int Reserved3;

        private const int Version140714001 = 140714001;
        private const int LatestVersion = Version140714001;
        
        /// <summary>
        /// The version is stored as read and is not compared with LatestVersion.
        /// </summary>
        public DecalMeshHeader(BinaryReader reader)
        {
            Version = reader.ReadInt32();

            MeshOffset = reader.ReadInt32();
            LeavesOffset = reader.ReadInt32();

            Reserved0 = reader.ReadInt32();
            Reserved1 = reader.ReadInt32();
            Reserved2 = reader.ReadInt32();
            Reserved3 = reader.ReadInt32();
        }

        /// <summary>
        /// Builds a header for writing, stamped with LatestVersion and with zeroed reserved slots.
        /// </summary>
        public DecalMeshHeader(int meshOffset, int leavesOffset)
        {
            Version = LatestVersion;

            MeshOffset = meshOffset;
            LeavesOffset = leavesOffset;

            Reserved0 = 0;
            Reserved1 = 0;
            Reserved2 = 0;
            Reserved3 = 0;
        }

        /// <summary>
        /// Seven 4-byte ints, so 28 bytes.
        /// </summary>
        public static int Size { get { return 4 * 7; } }

        public void Write(BinaryWriter writer)
        {
            writer.Write(Version);

            writer.Write(MeshOffset);
            writer.Write(LeavesOffset);

            writer.Write(Reserved0);
            writer.Write(Reserved1);
            writer.Write(Reserved2);
            writer.Write(Reserved3);
        }
    }
}
