/*
 * Reply carrying refreshed accrue seconds and max received reward; result 0 is success, and the
 * result itself is the message index.
 */
namespace ServerLibrary.Packets
{
    public class AccrueRewardUpdateConfirmPacket : IPacket, ISuccessCheckPacket
    {
        public int              _Result;
        public int              _AccrueSec;
        public int              _MaxReceivedReward;

        public PacketID ID { get { return PacketID.AccrueRewardUpdateConfirm; } }
        public bool     IsSuccess { get { return _Result == 0; } }
        public int      MessageIndex { get { return _Result; } }
    }
}
