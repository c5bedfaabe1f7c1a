// Stands in for the Unity engine: UnityEngine.Plane.
using System.Globalization;

namespace UnityEngine
{
    /// <summary>
    /// Unity's Plane also has normal, distance, Raycast and GetSide, which this stub leaves out.
    /// </summary>
    public struct Plane
    {
        Vector3 m_Normal;
        float m_Distance;

        public Plane(Vector3 inNormal, Vector3 inPoint)
        {
            m_Normal = inNormal.normalized;
            m_Distance = -Vector3.Dot(m_Normal, inPoint);
        }

        public float GetDistanceToPoint(Vector3 point) { return Vector3.Dot(m_Normal, point) + m_Distance; }

        public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "(normal:{0}, distance:{1:F1})", m_Normal, m_Distance); }
    }
}
