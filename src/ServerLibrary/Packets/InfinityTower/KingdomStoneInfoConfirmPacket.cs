/*
 * Carries an array of kingdom stone info records but no result code. IsSuccess is always true and
 * MessageIndex is always -1, so success checks never fail on it.
 */
using ServerLibrary;
using ServerLibrary.Packets;

namespace ServerLibrary.Packets.InfinityTower
{
    public class KingdomStoneInfoConfirmPacket : IPacket, ISuccessCheckPacket
    {
        public KingdomStoneInfo[] KingdomStoneInfos;

        public PacketID ID
        {
            get { return PacketID.KingdomStoneInfoConfirm; }
        }

        public bool IsSuccess
        {
            get { return true; }
        }

        public int MessageIndex
        {
            get { return -1; }
        }
    }
}
