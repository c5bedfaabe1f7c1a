/*
 * Data packet tagged PacketID.MissionRewardConfirm. It holds a result code, current currency and
 * progress values, deleted and updated mission records, mail, newly earned title and sealed-book
 * ids, and a separate set of Reward-prefixed amounts. No field is derived from another; all are
 * plain values set by whoever fills the packet.
 */
namespace ServerLibrary.Packets
{
	public class MissionRewardConfirmPacket : IPacket
	{
		public enum ResultType
		{
			SUCCESS = 0,
		}

		public ResultType Result;
		public Gold Gold;
		public Gem Gem;
		public int HonorPoint;
		public Level Level;
		public Exp Exp;
		public int NormalTicketCount;
		public int NormalTicketRemainSec;
		public MissionInfoKey[] DeletedMissions;
		public MissionSyncData[] UpdatedMissions;
		public MailBoxInfo[] MailBoxInfos;
		public int[] NewlyEarnedTitles;
		public int[] NewlyEarnedSealedBooks;
		
		public long RoyalRankExp;
		
		public Gold RewardGold;
		public Gem RewardGem;
		public int RewardHonorPoint;
		public Exp RewardExp;
		public long RewardRoyalRankExp;
		public int RewardGuildGold;
		public int RewardGuildExp;
		public int RewardGuildContribution;
		public int RewardGuildPoint;

		public ClientUpdaterMoney RewardAkkad;

		#region implemented abstract members of IPacket
		public PacketID ID { get { return PacketID.MissionRewardConfirm; } }
		#endregion

		/// <summary>
		/// These match the members of ISuccessCheckPacket, but this class does not declare that
		/// interface, so code typed against the interface cannot reach them through it.
		/// </summary>
		public bool IsSuccess { get { return Result == ResultType.SUCCESS; } }
		public int MessageIndex { get { return (int)Result; } }
	}
}
