/*
 * Requests an extinct stage check. It has no fields of its own and only names its PacketID.
 */
using ServerLibrary;

namespace ServerLibrary.Packets
{
    public class ExtinctStageCheckRequestPacket : AbstractRequestPacket, IPacket
    {
        public ExtinctStageCheckRequestPacket()
        { }

        public PacketID ID
        {
            get { return PacketID.ExtinctStageCheckRequest; }
        }
    }
}
