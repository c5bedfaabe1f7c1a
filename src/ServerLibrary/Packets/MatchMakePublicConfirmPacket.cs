/*
 * Reply packet carrying only a result code, from which IsSuccess and MessageIndex derive.
 */
namespace ServerLibrary.Packets
{
    public class MatchMakePublicConfirmPacket : IPacket, ISuccessCheckPacket
    {
        public enum ResultType
        {
            Success = 0
        }

        public ResultType Result;

        public MatchMakePublicConfirmPacket()
        {
        }

        public PacketID ID { get { return PacketID.MatchMakePublicConfirm; } }
        /// <summary>
        /// True only for Success (0); MessageIndex then also returns 0.
        /// </summary>
        public bool IsSuccess { get { return Result == ResultType.Success; } }
        public int MessageIndex { get { return (int)Result; } }
    }
}
