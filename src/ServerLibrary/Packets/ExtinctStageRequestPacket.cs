/*
 * Asks to run an extinct stage on MapID, with ExtinctCostType as a plain int. The two-argument
 * constructor sets both fields; the parameterless one sets neither.
 */
using ServerLibrary;

namespace ServerLibrary.Packets
{
    public class ExtinctStageRequestPacket : AbstractRequestPacket, IPacket
    {
        public MapID MapID;
        public int ExtinctCostType;

        public ExtinctStageRequestPacket(MapID mapId, int extinctCostType)
        {
            this.MapID = mapId;
            this.ExtinctCostType = extinctCostType;
        }
        public ExtinctStageRequestPacket()
        { }


        public PacketID ID
        {
            get { return PacketID.ExtinctStageRequest; }
        }
    }
}
