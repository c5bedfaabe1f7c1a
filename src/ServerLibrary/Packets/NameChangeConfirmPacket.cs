/*
 * Reply to a name change that holds only a result code; 0 is success, and any code is returned as
 * the message index.
 */
namespace ServerLibrary.Packets
{
    public class NameChangeConfirmPacket : IPacket, ISuccessCheckPacket
    {
        public enum ResultType : int
        {
            SUCCESS = 0
        }

        public ResultType Result;

        public PacketID ID { get { return PacketID.NameChangeConfirm; } }
        public bool IsSuccess { get { return Result == ResultType.SUCCESS; } }
        public int MessageIndex { get { return (int)Result; } }
    }
}
