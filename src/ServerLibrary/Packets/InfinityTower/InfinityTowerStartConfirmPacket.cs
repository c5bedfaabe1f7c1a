/*
 * Carries a ticket count, last-week ranker entries, gold and gem balances and time option entries.
 * IsSuccess is true only when Result is SUCCESS, and MessageIndex returns Result as an int, 0 for
 * SUCCESS.
 */
using System;

namespace ServerLibrary.Packets.InfinityTower
{
	public class InfinityTowerStartConfirmPacket : IPacket, ISuccessCheckPacket
	{

        public PacketID ID
        {
            get { return PacketID.InfinityTowerStartConfirm; }
        }

        public InfinityTowerStartConfirmPacket.ResultType Result;
		public int TicketCount;
		public LatWeekRankerInfo[] LatWeekRankerInfos;
        public Gold Gold;
        public Gem Gem;
        public TimeOptionInfo[] TimeOptionInfos;

        public bool IsSuccess
        {
            get { return Result.Equals(ResultType.SUCCESS); }
        }

        public int MessageIndex
        {
            get { return (int)Result; }
        }

        public enum ResultType
        {
            SUCCESS,

        }

    }
}
