/*
 * Value wrapper around a 64-bit user number; equality, hashing, ordering and printing all use only
 * that number, and -1 marks an invalid user.
 */
using System.Runtime.InteropServices;

namespace ServerLibrary.Packets
{
	[StructLayout(LayoutKind.Sequential)]
	public struct UserID
	{
		public long m_id;

		public UserID(long id)
		{
			m_id = id;
		}

		public static UserID Invalid = new UserID(-1);

		public override int GetHashCode()
		{
			return m_id.GetHashCode();
		}

		public override bool Equals(object obj)
		{
			if (obj is UserID == false)
				return false;

			UserID other = (UserID)obj;
			// A boxed value of any other type, including a raw long, is never equal to a UserID.
			return this.m_id == other.m_id;
		}

		public override string ToString()
		{
			// For an m_id of 42, this gives "UserID: 42".
			return string.Format("UserID: {0}", this.m_id);
		}

		// 오름차순 정렬을 위한 메서드
		public int CompareTo(UserID other)
		{
			return this.m_id.CompareTo(other.m_id);
		}

        public long RawValue
        {
            get { return m_id; }
        }

        public static bool operator ==(UserID lhs, UserID rhs)
        {
            return lhs.m_id == rhs.m_id;
        }

        public static bool operator !=(UserID lhs, UserID rhs)
        {
            return lhs.m_id != rhs.m_id;
        }
	}
}
