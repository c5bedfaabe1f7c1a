/*
 * Delivers a whisper to its receiver, with the sender's IDs, names, a chat title ID and the
 * message.
 */
namespace ServerLibrary.Packets
{
    public class WhisperNotifyPacket : IPacket
    {
        public UserID   SenderUserID;
        public ClassID  SenderClassID;
        public string SenderName;
        public string SenderCreatureName;
        public int ChatTitleID;
        public string Message;

        /// <summary>
        /// Sets only the two names and the message; the sender IDs and ChatTitleID keep their
        /// default values.
        /// </summary>
        public WhisperNotifyPacket(string senderName, string senderCreatureName, string message)
        {
            SenderName = senderName;
            SenderCreatureName = senderCreatureName;
            Message = message;
        }

        public WhisperNotifyPacket() { }

        public PacketID ID { get { return PacketID.WhisperNotify; } }
    }
}
