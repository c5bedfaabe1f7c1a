/*
 * Integer x/z grid cell that converts to and from a row-major leaf index, with x as the column and
 * z as the row.
 */
using UnityEngine;

namespace Assets.Script.Common.DecalMesh
{
    public struct Point
    {
        public int x;
        public int z;

        public Point(int _x, int _z)
        {
            x = _x;
            z = _z;
        }

        public int ToLeafIndex(int leafWidthCount)
        {
            return x + z * leafWidthCount;
        }

        /// <summary>
        /// Inverse of ToLeafIndex: with width 4, index 9 gives x = 9 % 4 = 1 and z = 9 / 4 = 2.
        /// </summary>
        public static Point FromLeafIndex(int leafIndex, int leafWidthCount)
        {
            return new Point(leafIndex % leafWidthCount, leafIndex / leafWidthCount);
        }

        public Point Clamp(int min, int max)
        {
            return new Point(Mathf.Clamp(x, min, max), Mathf.Clamp(z, min, max));
        }
    }
}
