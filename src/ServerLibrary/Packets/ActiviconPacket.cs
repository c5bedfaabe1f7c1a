/*
 * Sets a state for one network entity; both constructors start NetID at NetID.Invalid, so the
 * target stays invalid until it is assigned.
 */
namespace ServerLibrary.Packets
{
    public class ActiviconPacket : IPacket
    {
        public NetID NetID;
        public ActiviconState State;

        public ActiviconPacket()
        {
            this.NetID = ServerLibrary.Packets.NetID.Invalid;
        }

        public ActiviconPacket(ActiviconState activiconState)
        {
            this.NetID = ServerLibrary.Packets.NetID.Invalid;
            State = activiconState;
        }

        public PacketID ID { get { return PacketID.Activicon; } }
    }
}
