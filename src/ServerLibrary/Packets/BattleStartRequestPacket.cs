/*
 * Requests a battle on a map with an array of bless flags, stored by reference; each instance
 * draws a new request key.
 */
namespace ServerLibrary.Packets
{
    public class BattleStartRequestPacket : AbstractRequestPacket, IPacket
    {
        public MapID MapID;
        public bool[] UsingBless;

        public BattleStartRequestPacket(MapID mapId, bool[] usingBless)
        {
            MapID = mapId;
            UsingBless = usingBless;
        }

        public BattleStartRequestPacket() { }

        public PacketID ID { get { return PacketID.BattleStartRequest; } }
    }
}
