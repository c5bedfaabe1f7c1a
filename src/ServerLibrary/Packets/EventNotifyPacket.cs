/*
 * Internal notify packet that delivers one EventInfo under PacketID.EventNotify, with no success
 * check.
 */
using ServerLibrary.Packets;

namespace ServerLibrary.Packets
{
	// 世界レベルイべント通知
	internal class EventNotifyPacket : IPacket
	{
		#region IPacket メンバ
		public EventInfo EventInfo;

		public PacketID ID
		{
			get { return PacketID.EventNotify; }
		}
		#endregion
	}
}
