/*
 * Request carrying a tower level as an sbyte and a UsingBless array of flags. The two-argument
 * constructor stores the array reference as passed, so later changes to that array appear in the
 * packet.
 */
namespace ServerLibrary.Packets.InfinityTower
{
	public class InfinityTowerStartRequestPacket : AbstractRequestPacket, IPacket
	{
		public InfinityTowerStartRequestPacket()
		{
		}

        public InfinityTowerStartRequestPacket(sbyte infinityTowerLevel, bool[] usingBless)
		{
			this.InfinityTowerLevel = infinityTowerLevel;
			this.UsingBless = usingBless;
            
        }

        public PacketID ID
        {
            get { return PacketID.InfinityTowerStartRequest; }
        }

        public sbyte InfinityTowerLevel;
        public bool[] UsingBless;
        
    }
}
