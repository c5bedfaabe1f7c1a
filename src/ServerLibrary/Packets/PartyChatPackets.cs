/*
 * Defines the party chat packets: a message sent under the PartyChatNotify ID, and a server notice
 * that carries the party, user, class and message.
 */
namespace ServerLibrary.Packets
{
	class PartyChatPackets : IPacket
	{
        public PartyChatPackets()
		{
		}
        
		public string Message;

		public PacketID ID
		{
			get { return PacketID.PartyChatNotify; }
		}
	}

	class PartyChatFromServerNotifyPacket : IPacket
	{
		public PartyChatFromServerNotifyPacket()
		{
		}
		public long PartyID;
		public UserID UserID;
		public ClassID ClassID;
		public string Message;

		public PacketID ID
		{
			get { return PacketID.PartyChatFromServerNotify; }
		}
	}
}
