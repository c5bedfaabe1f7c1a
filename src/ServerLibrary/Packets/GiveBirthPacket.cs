/*
 * Carries two NetIDs and a child index, and reports PacketID.GiveBirth as its ID.
 */
namespace ServerLibrary.Packets
{
	public class GiveBirthPacket : IPacket
	{
		public NetID NetID;
		public NetID ChildNetID;
		public int ChildIndex;

		public GiveBirthPacket( NetID netID, NetID childNetID, int childIndex )
		{
			NetID = netID;
			ChildNetID = childNetID;
			ChildIndex = childIndex;
		}

		public GiveBirthPacket()
		{
		}

		public PacketID ID
		{
			get
			{
				return PacketID.GiveBirth;
			}
		}
	}
}
