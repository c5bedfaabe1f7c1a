/*
 * Axis-aligned box stored as Min and Max corners, with Center and Size cached: the Min and Max
 * setters raise a dirty flag, and the next read of Center or Size recomputes both. Triangle tests
 * sort three indexed vertices against six faces, numbered 2*axis for the Min side and 2*axis+1 for
 * the Max side. GetDistanceWithPlane and the TriangleUtil flags use the same numbering.
 * Box-versus-OBB tests run in OBB's separating-axis code.
 */
using UnityEngine;

public class AABB : IBoundary
{
    private Vector3 m_center;
    private Vector3 m_min;
    private Vector3 m_max;
    private Vector3 m_size;

    private bool m_dirtyFlag = true;

    public AABB(Vector3 min, Vector3 max)
    {
        Min = min;
        Max = max;
    }

    public Vector3 Min
    {
        get { return m_min; }
        set
        {
            m_min = value;
            m_dirtyFlag = true;
        }
    }

    public Vector3 Max
    {
        get { return m_max; }
        set
        {
            m_max = value;
            m_dirtyFlag = true;
        }
    }

    public Vector3 Center
    {
        get
        {
            RefreshWithDirtyFlag();
            return m_center;
        }
    }

    public Vector3 Size
    {
        get
        {
            RefreshWithDirtyFlag();
            return m_size;
        }
    }

    /// <summary>
    /// Min, Max 값이 수정되었을때 한번만 실행.
    /// </summary>
    private void RefreshWithDirtyFlag()
    {
        if (!m_dirtyFlag)
        {
            return;
        }

        // Example: Min (0,0,0) and Max (4,2,2) give size (4,2,2) and center (2,1,1).
        m_size = Max - Min;
        m_center = Min + m_size * 0.5f;

        m_dirtyFlag = false;
    }

    public bool Intersect(OBB obb)
    {
        return obb.Intersect(this);
    }

    public bool IntersectTriangle(Vector3[] vertices, int index0, int index1, int index2)
    {
        Vector3 p1 = vertices[index0];
        Vector3 p2 = vertices[index1];
        Vector3 p3 = vertices[index2];
        
        // Rejects only when all three vertices lie past the same face. A triangle that straddles
        // faces returns true, including one that passes outside near a corner.
        for (int axis = 0; axis < 3; axis++)
        {
            // 모든 점들이 포함되지 않으면 교차하는게 아님.
            if (Min[axis] > p1[axis] && Min[axis] > p2[axis] && Min[axis] > p3[axis])
                return false;

            if (Max[axis] < p1[axis] && Max[axis] < p2[axis] && Max[axis] < p3[axis])
                return false;
        }

        return true;
    }

    public TriangleUtil.Intersect IntersectTriangle2(Vector3[] vertices, int index0, int index1, int index2)
    {
        var p1 = vertices[index0];
        var p2 = vertices[index1];
        var p3 = vertices[index2];

        // Starts as Inside (0) and ORs in one bit for each face that at least one vertex lies
        // beyond. For example, a vertex below Min.x and another above Max.y give Left|Top
        // (0x0009). If all three vertices lie beyond any one face, it returns Outside at once.
        var intersect = TriangleUtil.Intersect.Inside;

        for (int axis = 0; axis < 3; axis++)
        {
            bool p1Min = Min[axis] > p1[axis];
            bool p2Min = Min[axis] > p2[axis];
            bool p3Min = Min[axis] > p3[axis];

            if (p1Min && p2Min && p3Min)
            {
                return TriangleUtil.Intersect.Outside;
            }

            if (p1Min || p2Min || p3Min)
            {
                intersect |= TriangleUtil.PlaneIndexToIntersect(axis * 2);
            }

            bool p1Max = Max[axis] < p1[axis];
            bool p2Max = Max[axis] < p2[axis];
            bool p3Max = Max[axis] < p3[axis];

            if (p1Max && p2Max && p3Max)
            {
                return TriangleUtil.Intersect.Outside;
            }

            if (p1Max || p2Max || p3Max)
            {
                intersect |= TriangleUtil.PlaneIndexToIntersect(axis * 2 + 1);
            }
        }

        return intersect;
    }

    public Vector3 Position
    {
        get { return Center; }
    }

    public bool Intersect(IBoundary boundary)
    {
        return boundary.Intersect(this);
    }

    public bool Intersect(AABB aabb)
    {
        // The comparisons are inclusive, so boxes that only share a face or an edge count as
        // intersecting.
        return Min.x <= aabb.Max.x && Max.x >= aabb.Min.x && Min.y <= aabb.Max.y && Max.y >= aabb.Min.y && Min.z <= aabb.Max.z && Max.z >= aabb.Min.z;
    }

    public float GetDistanceWithPlane(int index, Vector3 p)
    {
        // Faces 0–5 map to axis index/2, and an even index means the Min side. Both sides return a
        // positive value when p is inside; for example, index 3 gives Max.y - p.y.
        int axisIndex = index / 2;
        bool minPlane = (index % 2) == 0;
        if (minPlane)
        {
            return p[axisIndex] - Min[axisIndex];
        }
        else
        {
            return Max[axisIndex] - p[axisIndex];
        }
    }

    public Vector2 GetTexUV(Vector3 vertex)
    {
        // Maps x and z into 0..1 across the box. A box with zero size in x or z gives infinite or
        // NaN components, because float division does not throw.
        return new Vector2((vertex.x - Min.x) / Size.x, (vertex.z - Min.z) / Size.z);
    }

    public Vector3[] GetVertices()
    {
        // Indices 0–3 form the Min.y face and 4–7 the Max.y face in the same x/z order, so vertex
        // i+4 sits above vertex i. OBB.GetVertices uses the same order.
        return new Vector3[] {
            Min,
            new Vector3(Max.x, Min.y, Min.z),
            new Vector3(Max.x, Min.y, Max.z),
            new Vector3(Min.x, Min.y, Max.z),
            new Vector3(Min.x, Max.y, Min.z),
            new Vector3(Max.x, Max.y, Min.z),
            Max,
            new Vector3(Min.x, Max.y, Max.z)
        };
    }

    public void GetMinMax(out Vector3 boundaryMin, out Vector3 boundaryMax)
    {
        boundaryMin = Min;
        boundaryMax = Max;
    }

    /// <summary>
    /// Collider에 사용. Collider는 수정을 하지 않으니 Clone없이 새로 생성.
    /// </summary>
    /// <param name="scale"></param>
    /// <returns></returns>
    public AABB Extend(float scale)
    {
        // Scales about the center and returns a new box. Example: Min (0,0,0) and Max (2,2,2) with
        // scale 1.5 give half size 1.5 and the box (-0.5,-0.5,-0.5) to (2.5,2.5,2.5).
        var halfSize = (Max - Min) * 0.5f;   // half size
        var center = Min + halfSize;         // center
        var newHalfSize = halfSize * scale;

        return new AABB(center - newHalfSize, center + newHalfSize);
    }

    /// <summary>
    /// this is in other ?
    /// </summary>
    /// <param name="other"></param>
    /// <returns></returns>
    public bool IsIn(AABB other)
    {
        // Containment is inclusive on every face, so a box counts as inside itself.
        if (other == null)
        {
            return false;
        }

        return Min.x >= other.Min.x && Min.y >= other.Min.y && Min.z >= other.Min.z && Max.x <= other.Max.x && Max.y <= other.Max.y && Max.z <= other.Max.z;
    }
}
