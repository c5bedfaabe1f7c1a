/*
 * Pairs a free-for-all info request, which has no fields, with its confirmation. The confirmation
 * holds the ranking, rank score, total user count, max serial kill, reward flag, ranker list and
 * ticket count.
 */
using ServerLibrary;

namespace ServerLibrary.Packets
{
    public class FreeForAllInfoRequestPacket : AbstractRequestPacket, IPacket
    {
        public FreeForAllInfoRequestPacket()
        { }

        public PacketID ID
        {
            get { return PacketID.FreeForAllInfoRequest; }
        }
    }

    public class FreeForAllInfoConfirmPacket : IPacket, ISuccessCheckPacket
    {
        public bool Success;
        public int Ranking;
        public long RankScore;
        public int TotalUserCount;
        public int MaxSerialKill;
        public bool IsReward;
        public FreeForAllRankerInfo[] Rankers;

        public int TicketCount;

        public FreeForAllInfoConfirmPacket()
        {}

        public PacketID ID
        {
            // The PacketID member used here is written FreeForallInfoConfirm, with a lower-case a.
            get { return PacketID.FreeForallInfoConfirm; }
        }

        /// <summary>
        /// IsSuccess mirrors the Success flag. Because there is no result code, MessageIndex is
        /// fixed at -1.
        /// </summary>
        public bool IsSuccess
        {
            get { return Success; }
        }

        public int MessageIndex
        {
            get { return -1; }
        }
    }
}
