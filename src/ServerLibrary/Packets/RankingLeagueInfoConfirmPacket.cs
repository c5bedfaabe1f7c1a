/*
 * Reply packet pairing a result code with a RankingLeagueInfo object.
 */
namespace ServerLibrary.Packets
{
    public class RankingLeagueInfoConfirmPacket : IPacket, ISuccessCheckPacket
    {
        public enum ResultType
        {
            SUCCESS = 0
        }

        public ResultType Result;
        public RankingLeagueInfo RankingLeagueInfo;


        public RankingLeagueInfoConfirmPacket()
        {
        }

        public PacketID ID { get { return PacketID.RankingLeagueInfoConfirm; } }
        public bool IsSuccess { get { return Result == ResultType.SUCCESS; } }
        /// <summary>
        /// Numeric value of Result, so 0 when IsSuccess is true.
        /// </summary>
        public int MessageIndex { get { return (int)Result; } }
    }
}
