/*
 * Typed integer ID for skill options, with value-based equality, hashing, ordering and text
 * formatting, so it works as a dictionary key.
 */
using Assets.Script.Common;

namespace ServerLibrary.Packets
{
    public struct SkillOptionID
    {
        public SkillOptionID(int id)
        {
            m_value = id;
        }

        public override int GetHashCode()
        {
            return m_value.GetHashCode();
        }

        /// <summary>
        /// Only another SkillOptionID with the same value is equal; other ID types holding the same
        /// number are not.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is SkillOptionID))
            {
                return false;
            }

            SkillOptionID other = (SkillOptionID)obj;
            return m_value == other.m_value;
        }

        public override string ToString()
        {
            return string.Format("{0}", m_value);
        }

        public int CompareTo(SkillOptionID other)
        {
            return m_value.CompareTo(other.m_value);
        }

        public int RawValue
        {
            get { return m_value; }
        }

        /// <summary>
        /// int.Parse throws FormatException or OverflowException on bad text.
        /// </summary>
        public static SkillOptionID Parse(string s)
        {
            return new SkillOptionID(int.Parse(s));
        }

        public static bool operator ==(SkillOptionID lhs, SkillOptionID rhs)
        {
            return lhs.m_value == rhs.m_value;
        }

        public static bool operator !=(SkillOptionID lhs, SkillOptionID rhs)
        {
            return lhs.m_value != rhs.m_value;
        }

        public static SkillOptionID Invalid = new SkillOptionID(-1);

        /// <summary>
        /// Read-only, so a value cannot change after construction; a default struct holds 0, not
        /// Invalid's -1.
        /// </summary>
        private readonly int m_value;
    }
}
