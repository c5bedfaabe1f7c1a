/*
 * Three 32-bit counters for one room: its index, user count and maximum.
 */
using System;

namespace ServerLibrary.Packets
{
	public struct AgitRoomInfo
	{
		public System.Int32 Index;
		public System.Int32 UserCount;
		public System.Int32 MaxCount;
	}
}
