/*
 * A ping packet with a single flag, Ask; the parameterless constructor leaves it false.
 */
namespace ServerLibrary.Packets
{
	public class PingPacket : IPacket
	{
		public PingPacket(bool ask)
		{
			this.Ask = ask;
		}

		public PingPacket()
		{ }

		public bool Ask;

		public PacketID ID
		{
			get { return PacketID.Ping; }
		}
	}
}
