/*
 * Revive request with no fields; its only data is the inherited request key.
 */
namespace ServerLibrary.Packets
{
    public class BattleReviveRequestPacket : AbstractRequestPacket, IPacket
    {
        public PacketID ID { get { return PacketID.BattleReviveRequest; } }
    }
}
