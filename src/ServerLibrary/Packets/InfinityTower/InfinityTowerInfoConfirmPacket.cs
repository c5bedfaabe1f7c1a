/*
 * Carries tower standing data (rank score, ranking, play time, stage count, level, reward flag), a
 * ranker list, the total user count and a ticket count. IsSuccess returns the Success flag, and
 * MessageIndex is always -1.
 */
namespace ServerLibrary.Packets.InfinityTower
{
	public class InfinityTowerInfoConfirmPacket : IPacket, ISuccessCheckPacket
	{
        
        public PacketID ID
        {
            get { return PacketID.InfinityTowerInfoConfirm; }
        }

        public bool Success;
        public long RankScore;
		public int Ranking;
		public int PlayTime;
		public int StageCount;
        public sbyte InfinityTowerLevel;
        public bool IsReward;
        public RankerInfo[] RankerInfos;
		public int TotalUserCount;
		public int TicketCount;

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
