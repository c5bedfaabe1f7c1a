/*
 * Wraps an int id in a serializable struct with value equality, ordering, an increment helper and
 * range checks; Invalid is -1.
 */
using System;

namespace ServerLibrary.Packets
{
    [Serializable]
    public struct NetID
    {
        public int m_id;
        public NetID(int id)
        {
            m_id = id;
        }

        public static readonly NetID Invalid = new NetID(-1);
        public static readonly NetID StuntmanNetID = new NetID(-100);

        public override int GetHashCode()
        {
            return m_id.GetHashCode();
        }

        /// <summary>
        /// Only another boxed NetID can be equal; any other type, null included, returns false.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is NetID))
            {
                return false;
            }

            NetID other = (NetID)obj;
            return m_id == other.m_id;
        }

        public override string ToString()
        {
            return string.Format("NetID: {0}", m_id);
        }

        /// <summary>
        /// Returns the current value, then bumps this instance: an m_id of 7 yields NetID(7) and
        /// leaves 8. Only the variable it is called on advances; a copy or a readonly field stays
        /// unchanged.
        /// </summary>
        public NetID ReturnAndIncrement() 
        {
            return new NetID(m_id++);
        }

        public int CompareTo(NetID other)
        {
            return m_id.CompareTo(other.m_id);
        }

        public int RawValue { get { return m_id; } }

        /// <summary>
        /// Each check is an upper bound only, so they nest: 1500000 fails IsBg but passes IsLevel,
        /// IsDynamic and IsDynamicCreature.
        /// </summary>
        public bool IsBg { get { return m_id < 1000000; } }

        public bool IsLevel { get { return m_id < 11000000; } }

        public bool IsDynamic { get { return m_id < 21000000; } }

        public bool IsDynamicCreature { get { return m_id < 31000000; } }

        public bool IsInvalid { get { return m_id == Invalid.RawValue; } }

        public static bool operator ==(NetID lhs, NetID rhs)
        {
            return lhs.m_id == rhs.m_id;
        }

        public static bool operator !=(NetID lhs, NetID rhs)
        {
            return lhs.m_id != rhs.m_id;
        }
    }
}
