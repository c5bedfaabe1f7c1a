// Stands in for the game's servers: what the account keeps for the kingdom stone job: each character's kingdom stones.
using System.Collections.Generic;
using ServerLibrary.Packets;

namespace GameServerStandIn
{
	public partial class Account
	{
		// By class: the kingdom stones the character has made, with their level and exp.
		public readonly Dictionary<int, List<KingdomStoneInfo>> KingdomStones = new Dictionary<int, List<KingdomStoneInfo>>();

		public List<KingdomStoneInfo> SelectedKingdomStones
		{
			get
			{
				List<KingdomStoneInfo> stones;
				if (KingdomStones.TryGetValue(SelectedClassID, out stones) == false)
				{
					stones = new List<KingdomStoneInfo>();
					KingdomStones[SelectedClassID] = stones;
				}
				return stones;
			}
		}
	}
}
