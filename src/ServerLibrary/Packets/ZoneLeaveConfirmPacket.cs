/*
 * Answers a zone leave with a Success flag and the zone ID. IsSuccess mirrors Success, and
 * MessageIndex always returns 0.
 */
using ServerLibrary;

namespace ServerLibrary.Packets
{
    public class ZoneLeaveConfirmPacket : IPacket, ISuccessCheckPacket
    {
        public bool Success;
        public int ZoneID;

        public ZoneLeaveConfirmPacket()
        { }

        public PacketID ID
        {
            get { return PacketID.ZoneLeaveConfirm; }
        }

        public bool IsSuccess
        {
            get { return Success; }
        }

        public int MessageIndex
        {
            get { return 0; }
        }
    }
}
