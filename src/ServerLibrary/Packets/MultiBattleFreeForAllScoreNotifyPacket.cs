/*
 * Pushes the current free-for-all scores to clients as an array of FreeForAllScore entries.
 */
using ServerLibrary;

namespace ServerLibrary.Packets
{
    public class MultiBattleFreeForAllScoreNotifyPacket : IPacket
    {
        public FreeForAllScore[] Scores;

        public MultiBattleFreeForAllScoreNotifyPacket()
        {}

        public PacketID ID
        {
            get { return PacketID.MultiBattleFreeForAllScoreNotify; }
        }
    }
}
