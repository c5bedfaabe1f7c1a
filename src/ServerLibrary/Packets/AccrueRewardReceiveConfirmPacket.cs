/*
 * Reply to an accrue reward receive: result 0 means success and any result doubles as the message
 * index; it carries updated accrue counters and a client updater.
 */
namespace ServerLibrary.Packets
{
    public class AccrueRewardReceiveConfirmPacket : IPacket, ISuccessCheckPacket
    {
        public int                              _Result;
        public int              _AccrueSec;
        public int              _MaxReceivedReward;
        public ClientUpdaterNotifyPacket        _ClientUpdater;

        public PacketID ID { get { return PacketID.AccrueRewardReceiveConfirm; } }
        public bool     IsSuccess { get { return _Result == 0; } }
        public int MessageIndex { get { return _Result; } }
    }
}
