// Stands in for the game's servers: what an account keeps of playing together (its battle room, its points of the abyss defence, its league).
using ServerLibrary.Packets;

namespace GameServerStandIn
{
	public partial class Account
	{
		// The league as it stands for the account: a new one is in the lowest class (3).
		public readonly RankingLeagueInfo League = new RankingLeagueInfo
		{
			LeagueClass = 3, PreLeagueClass = 3,
			LeagueRankerInfos = new AsyncRankerInfo[0], BestRankerInfos = new AsyncRankerInfo[0],
		};
		// The free-for-all's rank score and best kill streak.
		public long FreeForAllScore;
		// Honor, the league's and the free-for-all's currency.
		public int HonorPoint;
		// The guild it is in, or null.
		public GuildState Guild;

		public GuildID GuildID
		{
			get { return Guild == null ? GuildID.Invalid : Guild.Info.GuildID; }
		}
		// The room of the battle of several players it is in, or null.
		public BattleRoom Room;
		// What the abyss defence's wins have given (MapTable StrategyPoint).
		public int StrategyPoint;
		// The channel of its guild's agit it moved to (-1: none).
		public int AgitChannel = -1;
	}
}
