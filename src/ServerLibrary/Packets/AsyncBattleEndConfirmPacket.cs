/*
 * Reply ending an async battle, with a success flag and remaining seconds; the message index is
 * always -1.
 */
namespace ServerLibrary.Packets
{
    public class AsyncBattleEndConfirmPacket : IPacket, ISuccessCheckPacket
    {
        public bool Success;
        public int RestSeconds;

        public PacketID ID { get { return PacketID.AsyncBattleEndConfirm; } }
        public bool IsSuccess { get { return Success; } }
        public int MessageIndex { get { return -1; } }
    }
}
