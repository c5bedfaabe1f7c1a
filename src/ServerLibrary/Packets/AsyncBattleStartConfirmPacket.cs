/*
 * Reply to an async battle start; success comes from the flag, and the message index is always -1.
 */
namespace ServerLibrary.Packets
{
    public class AsyncBattleStartConfirmPacket : IPacket, ISuccessCheckPacket
    {
        public bool Success;

        public PacketID ID { get { return PacketID.AsyncBattleStartConfirm; } }
        public bool IsSuccess { get { return Success; } }
        public int MessageIndex { get { return -1; } }
    }
}
