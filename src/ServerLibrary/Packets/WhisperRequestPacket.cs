/*
 * Sends a whisper to a receiver named by string; every instance, from either constructor, draws a
 * new request key.
 */
namespace ServerLibrary.Packets
{
    public class WhisperRequestPacket : AbstractRequestPacket, IPacket
    {
        public string ReceiverName;
        public string Message;

        public WhisperRequestPacket(string receiverName, string message)
        {
            ReceiverName = receiverName;
            Message = message;
        }

        public WhisperRequestPacket() { }

        public PacketID ID { get { return PacketID.WhisperRequest; } }
    }
}
