/*
 * Value type wrapping one int class ID, with -1 as Invalid; equality, hashing, ordering and text
 * form all act on that single int.
 */
using System;

namespace ServerLibrary.Packets
{
    public struct ClassID
    {
        public static ClassID Invalid = new ClassID(-1);

        public int m_id;

        public ClassID(int id)
        {
            m_id = id;
        }

        public override int GetHashCode()
        {
            return m_id.GetHashCode();
        }

        /// <summary>
        /// Returns false for null or for any boxed value that is not a ClassID, even a bare int
        /// with the same number.
        /// </summary>
        public override bool Equals(System.Object obj)
        {
            if (false == (obj is ClassID))
                return false;

            var other = (ClassID)obj;
            return m_id == other.m_id;
        }

        /// <summary>
        /// For an ID of 5 this gives "ClassID: 5".
        /// </summary>
        public override String ToString()
        {
            return String.Format("ClassID: {0}", m_id);
        }

        public int CompareTo(ClassID other)
        {
            return m_id.CompareTo(other.m_id);
        }

        public int RawValue { get { return m_id; } }

        public static bool operator ==(ClassID lhs, ClassID rhs) { return lhs.m_id == rhs.m_id; }
        public static bool operator !=(ClassID lhs, ClassID rhs) { return lhs.m_id != rhs.m_id; }
    }
}
