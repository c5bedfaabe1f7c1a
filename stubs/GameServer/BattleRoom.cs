// Stands in for the game's servers: the room of a battle of several players (co-op raid, elite raid, abyss defence, guild battle and warfare), kept in memory only.
using System.Collections.Generic;
using ServerLibrary.Packets;

namespace GameServerStandIn
{
	/// <summary>
	/// The players who started the same map, up to four (two in the league, ten in a guild battle or warfare: five a guild, a guess), in the order they came
	/// (the first is the host); who has asked to be matched and who is ready; whether the battle is on.
	/// </summary>
	public class BattleRoom
	{

		public int ID;
		public CombatType CombatType;
		public MapID MapID;
		public readonly List<Account> Members = new List<Account>();
		public readonly HashSet<Account> Matched = new HashSet<Account>();
		public readonly HashSet<Account> Ready = new HashSet<Account>();
		public bool Started;
		// Free-for-all: each member's total offence as it told it, and the kills its play counted (and those in a row since its last death, and the most in a row).
		public readonly Dictionary<Account, long> Offence = new Dictionary<Account, long>();
		public readonly Dictionary<NetID, int> Kills = new Dictionary<NetID, int>();
		public readonly Dictionary<NetID, int> SerialKills = new Dictionary<NetID, int>();
		public readonly Dictionary<NetID, int> MaxSerialKills = new Dictionary<NetID, int>();

		public int Capacity
		{
			get { return CombatType == CombatType.PvPLeague ? 2 : CombatType == CombatType.GuildBattle || CombatType == CombatType.GuildWarFare ? 10 : 4; }
		}

		public bool AllOf(HashSet<Account> accounts)
		{
			return Members.TrueForAll(accounts.Contains);
		}
	}
}
