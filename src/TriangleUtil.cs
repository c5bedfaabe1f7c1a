/*
 * Flags for the six box faces a triangle's vertices lie beyond, where bit n stands for face n.
 */
using UnityEngine;
using System;

public static class TriangleUtil
{
    [Flags]
    public enum Intersect : short
    {
        /// <summary>
        /// Outside (-1) sets every bit, so IsIntersectPlane returns true for any face.
        /// </summary>
        Outside = -1,
        Inside  =  0,
        Left    =  0x0001,
        Right   =  0x0002,
        Bottom  =  0x0004,
        Top     =  0x0008,
        Back    =  0x0010,
        Front   =  0x0020,
    }

    public static bool IsIntersectPlane(this Intersect intersect, int planeIndex)
    {
        return (intersect & (Intersect)(1 << planeIndex)) > 0;
    }

    public static Intersect PlaneIndexToIntersect(int planeIndex)
    {
        return (Intersect)(1 << planeIndex);
    }
}
