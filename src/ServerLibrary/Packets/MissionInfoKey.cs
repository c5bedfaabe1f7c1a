/*
 * Composite key pairing a MissionType with a MissionTableID. Equality, hashing and ordering use
 * both parts, and ordering compares the type first and the ID second, so keys can be sorted or
 * used in hashed collections.
 */
using System;

namespace ServerLibrary.Packets
{
	public struct MissionInfoKey
	{
		public MissionType MissionType;
		public MissionTableID ID;

		public override int GetHashCode()
		{
			// Multiplication binds tighter than ^. For example, a type hashing to 2 and an ID
			// hashing to 5 give (2*397)^5 = 794^5 = 799.
			return MissionType.GetHashCode() * 397 ^ ID.GetHashCode();
		}

		public override bool Equals(object obj)
		{
			if (!(obj is MissionInfoKey))
				return false;

			MissionInfoKey target = (MissionInfoKey)obj;
			return (MissionType == target.MissionType && ID == target.ID);
		}

		public int CompareTo(MissionInfoKey other)
		{
			int result = MissionType.CompareTo(other.MissionType);
			if (result != 0)
				return result;
			return ID.CompareTo(other.ID);
		}

		public static bool operator == (MissionInfoKey lhs, MissionInfoKey rhs)
		{
			return lhs.MissionType == rhs.MissionType && lhs.ID == rhs.ID;
		}

		public static bool operator != (MissionInfoKey lhs, MissionInfoKey rhs)
		{
			return !(lhs == rhs);
		}
	}
}
