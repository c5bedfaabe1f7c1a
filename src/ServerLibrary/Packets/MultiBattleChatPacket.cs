/*
 * Carries a chat message string and a NetID that starts as NetID.Invalid.
 */
namespace ServerLibrary.Packets
{
    public class MultiBattleChatPacket : IPacket
    {
        public NetID NetID = NetID.Invalid;
        public string Message;

        public MultiBattleChatPacket(string message)
        {
            // NetID is left at Invalid; only the message is set.
            this.Message = message;
        }

        public MultiBattleChatPacket()
        {
        }

        public PacketID ID { get { return PacketID.MultiBattleChat; } }
    }
}
