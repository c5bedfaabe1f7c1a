/*
 * Reply packet with a success flag and a RestSeconds count, sent under
 * PacketID.MultiBattleCancelConfirm.
 */
namespace ServerLibrary.Packets
{
    public class MultiBattleCancelConfirmtPacket : IPacket, ISuccessCheckPacket
    {
        public bool Success;
        public int RestSeconds;

        public MultiBattleCancelConfirmtPacket()
        {
        }

        public PacketID ID { get { return PacketID.MultiBattleCancelConfirm; } }

        public bool IsSuccess { get { return Success; } }
        /// <summary>
        /// Fixed at -1; there is no result code to report.
        /// </summary>
        public int MessageIndex { get { return -1; } }
    }
}
