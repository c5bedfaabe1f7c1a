/*
 * Oriented box defined by a center, three world-space axes and a full size. Every setter raises a
 * dirty flag, and the private Planes property rebuilds all six face planes on first use; HalfSize
 * is updated eagerly in Size's setter. Face 2*axis is the minimum side with its normal along
 * +axis, and face 2*axis+1 is the maximum side with its normal along -axis. Distances are
 * therefore positive inside, matching AABB's numbering and sign. Tests against an AABB use a
 * 15-axis separating-axis test, while triangle tests and UV mapping read the cached planes.
 */
using System;
using UnityEngine;

public class OBB : IBoundary
{
    private Vector3 m_center;       // 중심점
    private Vector3 m_size;         // 크기
    private Vector3 m_halfSize;     // 크기의 절반
    private readonly Vector3[] m_axis = new Vector3[3]; // normalized axis && world space
    private readonly Plane[] m_planes = new Plane[6];

    private bool m_dirtyFlag = true;

    public OBB(Vector3 center, Vector3 axisX, Vector3 axisY, Vector3 axisZ, Vector3 size)
    {
        Center = center;
        AxisX = axisX;
        AxisY = axisY;
        AxisZ = axisZ;
        Size = size;
    }

    public Vector3 Center
    {
        get { return m_center; }
        set
        {
            m_center = value;
            m_dirtyFlag = true;
        }
    }

    public Vector3 AxisX
    {
        get { return m_axis[0]; }
        set
        {
            m_axis[0] = value;
            m_dirtyFlag = true;
        }
    }

    public Vector3 AxisY
    {
        get { return m_axis[1]; }
        set
        {
            m_axis[1] = value;
            m_dirtyFlag = true;
        }
    }

    public Vector3 AxisZ
    {
        get { return m_axis[2]; }
        set
        {
            m_axis[2] = value;
            m_dirtyFlag = true;
        }
    }

    public Vector3 Size
    {
        get { return m_size; }
        set
        {
            m_size = value;
            m_halfSize = m_size * 0.5f;
            m_dirtyFlag = true;
        }
    }

    public Vector3 HalfSize
    {
        get{ return m_halfSize; }
    }

    private Plane[] Planes
    {
        get
        {
            RefreshWithDirtyFlag();
            return m_planes;
        }
    }

    private void RefreshWithDirtyFlag()
    {
        if (!m_dirtyFlag)
        {
            return;
        }

        for (int axisIndex = 0; axisIndex < 3; axisIndex++)
        {
            var axis = m_axis[axisIndex];

            // The plane positions assume a unit-length axis. For example, axis (0,1,0) with a y
            // size of 4 puts the two faces at Center ± (0,2,0).
            var offset = axis * HalfSize[axisIndex];
            var minPoint = Center - offset;
            var maxPoint = Center + offset;

            m_planes[axisIndex * 2] = new Plane(axis, minPoint);
            m_planes[axisIndex * 2 + 1] = new Plane(-axis, maxPoint);
        }

        m_dirtyFlag = false;
    }

    public Vector3 Axis(int index)
    {
        return m_axis[index];
    }

    /// <summary>
    /// OBB의 절반크기를 축에 대해 계산합니다.
    /// (이 값은 SAT용도로만 정의되어있습니다.)
    /// </summary>
    /// <returns></returns>
    private Vector3[] GetAxisByHalfLength()
    {
        // Allocates a new array on each call. Each entry is an axis scaled to its half length, the
        // vector from the center to that face's midpoint.
        Vector3[] axisByHalfLength = new Vector3[3];
        for (int axis = 0; axis < 3; ++axis)
        {
            axisByHalfLength[axis] = Axis(axis) * HalfSize[axis];
        }
        return axisByHalfLength;
    }

    public bool Intersect(OBB obb)
    {
        throw new NotSupportedException("아직 지원하지 않음");
    }

    public bool Intersect(AABB aabb)
    {
        var distance = Center - aabb.Center;
        var aabbHalfLength = (aabb.Max - aabb.Min) * 0.5f;
        return SeperateAxisTestWithAABB(distance, aabbHalfLength);
    }

    /// <summary>
    /// OBB와 AABB의 Intersect판정을 하기 위한 SAT테스트
    /// </summary>
    /// <param name="distance"></param>
    /// <returns></returns>
    private bool SeperateAxisTestWithAABB(Vector3 distance, Vector3 aabbHalfLength)
    {
        // On each of the 15 axes, compares the sum of both projected half-widths with the
        // projected center distance. The strict < lets touching boxes count as intersecting, and
        // the first separating axis returns false.
        var obbAxisByHalfLength = GetAxisByHalfLength();

        // First the world axes: the AABB's radius is its half length, and the OBB's is the sum of
        // its absolute half-axis components. For example, half axes (1,0,1), (0,1,0) and (-1,0,1)
        // give an x radius of 2.
        for (int axis = 0; axis < 3; axis++)
        {
            float r1 = aabbHalfLength[axis];
            float r2 = Mathf.Abs(obbAxisByHalfLength[0][axis]) + Mathf.Abs(obbAxisByHalfLength[1][axis]) + Mathf.Abs(obbAxisByHalfLength[2][axis]);

            if (r1 + r2 < Mathf.Abs(distance[axis]))
                return false;
        }

        // Then the OBB's own axes: its radius is HalfSize directly, assuming unit axes. The AABB's
        // radius is the absolute dot of its half extents with the axis.
        for (int axis = 0; axis < 3; axis++)
        {
            float r1 = HalfSize[axis];
            float r2 = Mathf.Abs(aabbHalfLength.x * Axis(axis).x) + Mathf.Abs(aabbHalfLength.y * Axis(axis).y) + Mathf.Abs(aabbHalfLength.z * Axis(axis).z);
            float r3 = Mathf.Abs(Vector3.Dot(distance, Axis(axis)));

            if (r1 + r2 < r3)
                return false;
        }

        if (!CrossedAxisSATWithAABB(obbAxisByHalfLength, aabbHalfLength, distance))
            return false;

        return true;
    }

    /// <summary>
    /// OBB,AABB 모두 SAT값을 구하는데 사용합니다.
    /// cross product axis 사용 -> 9개
    /// </summary>
    /// <param name="obbAxisByHalfLength"></param>
    /// <param name="aabbHalfLength"></param>
    /// <param name="distance"></param>
    /// <returns></returns>
    private bool CrossedAxisSATWithAABB(Vector3[] obbAxisByHalfLength, Vector3 aabbHalfLength, Vector3 distance)
    {
        for (int i = 0; i < 3; ++i)
        {
            for (int j = 0; j < 3; ++j)
            {
                // 직교 축을 구함
                var v = CrossWithAxis(Axis(i), j);

                // 정사영구간을 구함
                float r1 = Mathf.Abs(Vector3.Dot(v, obbAxisByHalfLength[0])) + Mathf.Abs(Vector3.Dot(v, obbAxisByHalfLength[1])) + Mathf.Abs(Vector3.Dot(v, obbAxisByHalfLength[2]));
                float r2 = 0;
                for (int k = 0; k < 3; ++k)
                {
                    if (k == j)
                        continue;
                    // The k == j term is skipped because v has no component along the world axis
                    // it was crossed with, so that term would be zero.
                    r2 += Mathf.Abs(v[k] * aabbHalfLength[k]);
                }
                float r3 = Mathf.Abs(Vector3.Dot(v, distance));

                // When an OBB axis is parallel to world axis j, v is zero and all three values are
                // 0, so that axis never rejects.
                if (r1 + r2 < r3)
                    return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Returns a vector perpendicular to both v and the chosen world axis; each helper computes
    /// worldAxis × v. The sign does not matter, because every projection takes an absolute value.
    /// </summary>
    private static Vector3 CrossWithAxis(Vector3 v, int axisIndex)
    {
        switch (axisIndex)
        {
            case 0: return CrossWithAxisX(v);
            case 1: return CrossWithAxisY(v);
            case 2: return CrossWithAxisZ(v);
            default: throw new ArgumentException();
        }
    }

    private static Vector3 CrossWithAxisX(Vector3 v)
    {
        Vector3 result;
        result.x = 0f;
        result.y = -v.z;
        result.z = v.y;
        return result;
    }

    private static Vector3 CrossWithAxisY(Vector3 v)
    {
        Vector3 result;
        result.x = v.z;
        result.y = 0f;
        result.z = -v.x;
        return result;
    }

    private static Vector3 CrossWithAxisZ(Vector3 v)
    {
        Vector3 result;
        result.x = -v.y;
        result.y = v.x;
        result.z = 0f;
        return result;
    }

    public bool Intersect(IBoundary boundary)
    {
        return boundary.Intersect(this);
    }

    public bool IntersectTriangle(Vector3[] vertices, int index0, int index1, int index2)
    {
        Vector3 p1 = vertices[index0];
        Vector3 p2 = vertices[index1];
        Vector3 p3 = vertices[index2];

        for (int axisIndex = 0; axisIndex < 3; axisIndex++)
        {
            for (int planeIndex = 0; planeIndex < 2; planeIndex++ )
            {
                // Rejects only when all three vertices are on the outside, at negative distance,
                // of the same face. Straddling triangles return true.
                if (Planes[axisIndex * 2 + planeIndex].GetDistanceToPoint(p1) < 0f && Planes[axisIndex * 2 + planeIndex].GetDistanceToPoint(p2) < 0f && Planes[axisIndex * 2 + planeIndex].GetDistanceToPoint(p3) < 0f)
                {
                    return false;
                }
            }
        }

        return true;
    }

    public TriangleUtil.Intersect IntersectTriangle2(Vector3[] vertices, int index0, int index1, int index2)
    {
        Vector3 p1 = vertices[index0];
        Vector3 p2 = vertices[index1];
        Vector3 p3 = vertices[index2];

        var intersect = TriangleUtil.Intersect.Inside;

        for (int axisIndex = 0; axisIndex < 3; axisIndex++)
        {
            for (int planeIndex = 0; planeIndex < 2; planeIndex++)
            {
                bool p1Min = Planes[axisIndex * 2 + planeIndex].GetDistanceToPoint(p1) < 0f;
                bool p2Min = Planes[axisIndex * 2 + planeIndex].GetDistanceToPoint(p2) < 0f;
                bool p3Min = Planes[axisIndex * 2 + planeIndex].GetDistanceToPoint(p3) < 0f;

                if (p1Min && p2Min && p3Min)
                {
                    return TriangleUtil.Intersect.Outside;
                }
                
                if (p1Min || p2Min || p3Min)
                {
                    // The flag bit equals the plane index; for example, a vertex outside plane 1,
                    // the AxisX maximum side, sets Right.
                    intersect |= TriangleUtil.PlaneIndexToIntersect(axisIndex * 2 + planeIndex);
                }
            }
        }

        return intersect;
    }

    public Vector3 Position
    {
        get { return Center; }
    }

    public float GetDistanceWithPlane(int index, Vector3 p)
    {
        return Planes[index].GetDistanceToPoint(p);
    }

    public Vector2 GetTexUV(Vector3 vertex)
    {
        // u is the distance from the AxisX minimum face over Size.x, and v the distance from the
        // AxisZ minimum face over Size.z. This gives 0..1 inside the box, as AABB.GetTexUV does,
        // and a zero x or z size gives infinite or NaN values.
        return new Vector2(Planes[0].GetDistanceToPoint(vertex) / Size.x, Planes[4].GetDistanceToPoint(vertex) / Size.z);
    }

    public Vector3[] GetVertices()
    {
        var halfAxisX = AxisX * HalfSize.x;
        var halfAxisY = AxisY * HalfSize.y;
        var halfAxisZ = AxisZ * HalfSize.z;

        // minPoint and maxPoint are the centers of the -AxisY and +AxisY faces, and the corners
        // follow AABB.GetVertices' order.
        var minPoint = Center - halfAxisY;
        var maxPoint = Center + halfAxisY;

        return new Vector3[] {
            minPoint - halfAxisX - halfAxisZ,
            minPoint + halfAxisX - halfAxisZ,
            minPoint + halfAxisX + halfAxisZ,
            minPoint - halfAxisX + halfAxisZ,
            maxPoint - halfAxisX - halfAxisZ,
            maxPoint + halfAxisX - halfAxisZ,
            maxPoint + halfAxisX + halfAxisZ,
            maxPoint - halfAxisX + halfAxisZ
        };
    }

    /// <summary>
    /// Computes the world-aligned box that encloses this one. Each world coordinate's offset is the
    /// sum of the absolute components of the three half-axis vectors; for example, a unit-half-size
    /// box turned 45° about Y gets an offset of (1.414,1,1.414).
    /// </summary>
    public void GetMinMax(out Vector3 boundaryMin, out Vector3 boundaryMax)
    {
        Vector3[] axisByHalfLength = new Vector3[3];
        for (int axisIndex = 0; axisIndex < 3; axisIndex++)
        {
            axisByHalfLength[axisIndex] = m_axis[axisIndex] * m_halfSize[axisIndex];
        }

        Vector3 offset = new Vector3(0, 0, 0);
        for (int cordIndex = 0; cordIndex < 3; cordIndex++)
        {
            offset[0] += Mathf.Abs(axisByHalfLength[cordIndex].x);
            offset[1] += Mathf.Abs(axisByHalfLength[cordIndex].y);
            offset[2] += Mathf.Abs(axisByHalfLength[cordIndex].z);
        }

        boundaryMin = Center - offset;
        boundaryMax = Center + offset;
    }

}
