/*
 * Chat line from one network entity: its ID and the text, set through the constructor or directly.
 */
namespace ServerLibrary.Packets
{
    public class ChatPacket : IPacket
    {
        public NetID NetID;
        public string Chat;

        public ChatPacket(NetID netId, string chat)
        {
            this.NetID = netId;
            Chat = chat;
        }

        public ChatPacket() { }

        public PacketID ID { get { return PacketID.Chat; } }
    }
}
