/*
 * Reply to an async battle request, holding a success flag and a creature info; the message index
 * is always -1.
 */
namespace ServerLibrary.Packets
{
    public class AsyncBattleConfirmPacket : IPacket, ISuccessCheckPacket
    {
        public bool Success;
        public CreatureInfo CreatureInfo;

        public PacketID ID { get { return PacketID.AsyncBattleConfirm; } }
        public bool IsSuccess { get { return Success; } }
        public int MessageIndex { get { return -1; } }
    }
}
