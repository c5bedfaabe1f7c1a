/*
 * Reply packet with a result code and a match room ID; success is derived from the result code.
 */
namespace ServerLibrary.Packets
{
    public class RankingLeagueStartConfirmPacket : IPacket, ISuccessCheckPacket
    {
        public enum ResultType
        {
            SUCCESS = 0
        }

        public ResultType Result;
        public int MatchRoomID;

        public RankingLeagueStartConfirmPacket(ResultType result, int matchRoomID)
        {
            this.Result = result;
            this.MatchRoomID = matchRoomID;
        }

        public RankingLeagueStartConfirmPacket()
        {
        }

        public PacketID ID { get { return PacketID.RankingLeagueStartConfirm; } }
        /// <summary>
        /// SUCCESS is 0, so a Result of 2 gives IsSuccess false and MessageIndex 2.
        /// </summary>
        public bool IsSuccess { get { return Result == ResultType.SUCCESS; } }
        public int MessageIndex { get { return (int)Result; } }
    }
}
