/*
 * Value wrappers for map data. MapClearLevel wraps an sbyte and MapID wraps an int; each uses -1
 * as Invalid and offers value-based equality, hashing, comparison and parsing. MapInfoKey pairs a
 * category with a map level for use as a dictionary key. MapInfoKeyComparer orders such keys by
 * level and then by category, both descending. The last two types are declared in the global
 * namespace, not in ServerLibrary.Packets.
 */
using System.Collections.Generic;
using System;

namespace ServerLibrary.Packets
{
	public struct MapClearLevel
	{
		public sbyte m_value;
		
		public MapClearLevel(sbyte id)
		{
			m_value = id;
		}
		
		// builtin Properties
		public static MapClearLevel Invalid = new MapClearLevel(-1);

		// builtin EquealityChecker functions.
		public override int GetHashCode()
		{
			return m_value.GetHashCode();
		}
		
		public override bool Equals(System.Object obj)
		{
			if(!(obj is MapClearLevel))
			{
				return false;
			}
			
			MapClearLevel info = (MapClearLevel)obj;
			return this.m_value.Equals(info.m_value);
		}
		
		public override string ToString ()
		{
			return string.Format("MapClearLevel: {0}", m_value);
		}
		
	
		/// <summary>
		/// Orders by the raw value, so Invalid (-1) sorts before every level from 0 up.
		/// </summary>
		public int CompareTo(MapClearLevel other)
		{
			return m_value.CompareTo(other.m_value);
		}
	
		public sbyte RawValue { get { return m_value; } }
	
		/// <summary>
		/// sbyte.Parse throws on non-numeric text or values outside -128..127; for example, "200"
		/// raises an OverflowException.
		/// </summary>
		public static MapClearLevel Parse(string s)
		{
		    return new MapClearLevel(sbyte.Parse(s));
		}
	
		/// <summary>
		/// Returns a new wrapper around the larger raw value, or the right-hand one on a tie. For
		/// example, Max(3, -1) gives 3.
		/// </summary>
		public static MapClearLevel Max(MapClearLevel lhs, MapClearLevel rhs)
		{
			if (lhs.m_value > rhs.m_value)
			{
				return new MapClearLevel(lhs.m_value);
			}

			return new MapClearLevel(rhs.m_value);
		}

		// builtin operator overrides
		public static bool operator ==(MapClearLevel lhs, MapClearLevel rhs)
		{
			return lhs.m_value.Equals(rhs.m_value);
		}
	
		public static bool operator !=(MapClearLevel lhs, MapClearLevel rhs)
		{
			return !lhs.m_value.Equals(rhs.m_value);
		}
	}
	
	public struct MapID
	{
		public int m_value;
		
		public MapID(int id)
		{
			m_value = id;
		}
		
		// builtin Properties
		public static MapID Invalid = new MapID(-1);

		// builtin EquealityChecker functions.
		public override int GetHashCode()
		{
			return m_value.GetHashCode();
		}
		
		public override bool Equals(System.Object obj)
		{
			if(!(obj is MapID))
			{
				return false;
			}
			
			MapID info = (MapID)obj;
			return this.m_value.Equals(info.m_value);
		}
		
		public override string ToString ()
		{
			return string.Format("MapID: {0}", m_value);
		}
		
	
		public int CompareTo(MapID other)
		{
			return m_value.CompareTo(other.m_value);
		}
	
		public int RawValue { get { return m_value; } }
	
		/// <summary>
		/// int.Parse throws on non-numeric or out-of-range text instead of returning Invalid.
		/// </summary>
		public static MapID Parse(string s)
		{
		    return new MapID(int.Parse(s));
		}
	
		// builtin operator overrides
		public static bool operator ==(MapID lhs, MapID rhs)
		{
			return lhs.m_value.Equals(rhs.m_value);
		}
	
		public static bool operator !=(MapID lhs, MapID rhs)
		{
			return !lhs.m_value.Equals(rhs.m_value);
		}
	} // public struct MapID
} // namespace ServerLibrary.Packets

/// <summary>
/// Sorts higher MapLevel first, and within one level higher Category first. For example: (cat 2,
/// lvl 5), (cat 1, lvl 5), (cat 3, lvl 4).
/// </summary>
public class MapInfoKeyComparer : IComparer<MapInfoKey>
{
	public int Compare(MapInfoKey x, MapInfoKey y)
	{
		if (x.MapLevel == y.MapLevel && x.Category == y.Category)
		{
			return 0;
		}

		if (x.MapLevel == y.MapLevel && x.Category > y.Category)
		{
			return -1;
		}

		if (x.MapLevel == y.MapLevel && x.Category < y.Category)
		{
			return 1;
		}

		if (x.MapLevel > y.MapLevel)
		{
			return -1;
		}

		if (x.MapLevel < y.MapLevel)
		{
			return 1;
		}

		return 0;
	}
}

/// <summary>
/// Changing Category or MapLevel after the key is stored in a hashed collection changes its hash,
/// so that entry can no longer be found.
/// </summary>
public class MapInfoKey
{
	public int Category;
	public int MapLevel;

	public MapInfoKey(int category, int level)
	{
		Category = category;
		MapLevel = level;
	}

	public override bool Equals(object obj)
	{
		if (obj is MapInfoKey == false)
		{
			return false;
		}

		MapInfoKey other = (MapInfoKey)obj;
		return other.Category == Category && other.MapLevel == MapLevel;
	}

	public override int GetHashCode()
	{
		const int divider = 0xFFFF;
		// Only Category bits above the low 16 survive before MapLevel is OR-ed in. For example,
		// category 0x20003 with level 5 hashes to 0x20005, while category 3 with level 5 hashes to
		// 5. Keys with small categories and the same level therefore share a hash, and Equals
		// still separates them.
		return (Category & ~divider) | MapLevel;
	}
}
