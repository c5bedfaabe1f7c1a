/*
 * Reply to a whisper; success is the Success flag, set through the constructor or directly, and
 * the message index is always -1.
 */
namespace ServerLibrary.Packets
{
    public class WhisperConfirmPacket : IPacket, ISuccessCheckPacket
    {
        public bool Success;

        public WhisperConfirmPacket(bool success)
        {
            Success = success;
        }

        public WhisperConfirmPacket() { }

        public PacketID ID { get { return PacketID.WhisperConfirm; } }
        public bool IsSuccess { get { return Success; } }
        public int MessageIndex { get { return -1; } }
    }
}
