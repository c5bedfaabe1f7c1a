/*
 * Reply packet with only a result code; IsSuccess and MessageIndex both derive from it.
 */
namespace ServerLibrary.Packets
{
    public class ReadyToStartConfirmPacket : IPacket, ISuccessCheckPacket
    {
        public enum ResultType
        {
            SUCCESS = 0
        }

        public ResultType Result;

        public ReadyToStartConfirmPacket()
        {
        }

        public PacketID ID { get { return PacketID.ReadyToStartConfirm; } }
        /// <summary>
        /// True only for SUCCESS (0).
        /// </summary>
        public bool IsSuccess { get { return Result == ResultType.SUCCESS; } }
        public int MessageIndex { get { return (int)Result; } }
    }
}
