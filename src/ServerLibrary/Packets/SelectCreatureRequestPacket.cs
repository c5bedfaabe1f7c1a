/*
 * Request naming the ClassID to select; the one-argument constructor sets it, while the empty one
 * leaves it at default.
 */
namespace ServerLibrary.Packets
{
    public class SelectCreatureRequestPacket : AbstractRequestPacket, IPacket
    {
        public ClassID ClassID;

        public SelectCreatureRequestPacket(ClassID classId)
        {
            this.ClassID = classId;
        }

        public SelectCreatureRequestPacket()
        {
        }

        public PacketID ID
        {
            get { return PacketID.SelectCreatureRequest; }
        }
    }
}
