/*
 * Asks to take the buff object identified by BuffNetID in a multi battle. The one-argument
 * constructor sets the ID.
 */
using ServerLibrary;

namespace ServerLibrary.Packets
{
    public class MultiBattleAskBuffTakePacket : IPacket
    {
        public NetID BuffNetID;

        public MultiBattleAskBuffTakePacket(NetID buffNetId)
        {
            BuffNetID = buffNetId;
        }

        public MultiBattleAskBuffTakePacket()
        { }

        public PacketID ID
        {
            get { return PacketID.MultiBattleAskBuffTake; }
        }
    }
}
