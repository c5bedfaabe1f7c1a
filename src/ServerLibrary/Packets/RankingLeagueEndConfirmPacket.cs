/*
 * Reply packet with a result code and a RankingBattleResult.
 */
namespace ServerLibrary.Packets
{
    public class RankingLeagueEndConfirmPacket : IPacket, ISuccessCheckPacket
    {
        public enum ResultType
        {
            SUCCESS = 0
        }

        public ResultType Result;
        public RankingBattleResult RankingBattleResult;

        public RankingLeagueEndConfirmPacket()
        {
        }

        public PacketID ID { get { return PacketID.RankingLeagueEndConfirm; } }
        /// <summary>
        /// True only when Result is SUCCESS (0); MessageIndex returns that same integer.
        /// </summary>
        public bool IsSuccess { get { return Result == ResultType.SUCCESS; } }
        public int MessageIndex { get { return (int)Result; } }
    }
}
