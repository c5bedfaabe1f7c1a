/*
 * Tells clients whether the buff BuffNetID is shown, and gives the taker's NetID in TakerNetID.
 */
using ServerLibrary;

namespace ServerLibrary.Packets
{
    public class MultiBattleShowBuffNotifyPacket : IPacket
    {
        public NetID BuffNetID;
        public bool Shown;
        public NetID TakerNetID;

        public MultiBattleShowBuffNotifyPacket()
        { }

        public PacketID ID
        {
            get { return PacketID.MultiBattleShowBuffNotify; }
        }
    }
}
