/*
 * Reply packet holding a result code, a match room ID and a hall-of-fame rank, with success read
 * from the result code.
 */
namespace ServerLibrary.Packets
{
    public class DefenceBattleStartConfirmPacket : IPacket, ISuccessCheckPacket
    {
        public enum ResultType
        {
            SUCCESS = 0
        }

        public ResultType Result;
        public int MatchRoomID;
        public int HallOfFameRank;

        public DefenceBattleStartConfirmPacket(ResultType result, int matchRoomID, int hallOfFameRank)
        {
            this.Result = result;
            this.MatchRoomID = matchRoomID;
            this.HallOfFameRank = hallOfFameRank;
        }

        public DefenceBattleStartConfirmPacket()
        {
        }

        public PacketID ID { get { return PacketID.DefenceBattleStartConfirm; } }
        /// <summary>
        /// Only SUCCESS (0) counts; any other integer stored in Result, such as 3, makes this false
        /// and MessageIndex 3.
        /// </summary>
        public bool IsSuccess { get { return Result == ResultType.SUCCESS; } }
        public int MessageIndex { get { return (int)Result; } }
    }
}
