/*
 * One server event's type, index, value, notice text, remaining seconds, 64-bit end time, and
 * start and end dates held as strings.
 */
using System;

namespace ServerLibrary.Packets
{
	public struct EventInfo
	{
		public ServerEventType ServerEventType;
		public System.Int32 EventTypeIndex;
		public System.Int32 Value;
		public System.String Notify;
		public System.Int32 RemainSec;
		public System.Int64 EndTime;
		public System.String StartDate;
		public System.String EndDate;
	}
}
