// Stands in for the game's servers: what an account's characters keep of growth and standing (skill mastery sets, titles, royal rank, missions).
using System.Collections.Generic;
using ServerLibrary.Packets;

namespace GameServerStandIn
{
	public partial class Account
	{
		/// <summary>
		/// A character's growth and standing beside its inventory: the mastery set in use and the
		/// last one opened, its missions, titles and royal rank.
		/// </summary>
		public class CreatureGrowth
		{
			public SkillMasteryType CurrentSkillMastery = SkillMasteryType.Mastery_A;
			public SkillMasteryType OpenSkillMastery = SkillMasteryType.Mastery_A;
			// The missions whose reward was taken, by mission type, and the titles they earned.
			public readonly HashSet<MissionInfoKey> Rewarded = new HashSet<MissionInfoKey>();
			public readonly List<int> EarnedTitles = new List<int>();
			// Royal rank exp toward the next rank (the rank itself is the CreatureInfo's).
			public long RoyalRankExp;
			public sbyte RoyalRankSkillIndex;
		}

		// The hall of fame: the cheers each character of this account got (by class), whether this
		// account has cheered, and the speech its ranked characters show.
		public readonly Dictionary<int, int> CheerCounts = new Dictionary<int, int>();
		public bool Cheered;
		public string Speech = string.Empty;

		// By class.
		public readonly Dictionary<int, CreatureGrowth> Growths = new Dictionary<int, CreatureGrowth>();

		/// <summary>
		/// The selected character's growth, made the first time it is asked for.
		/// </summary>
		public CreatureGrowth SelectedGrowth
		{
			get
			{
				CreatureGrowth growth;
				if (Growths.TryGetValue(SelectedClassID, out growth) == false)
				{
					growth = new CreatureGrowth();
					Growths[SelectedClassID] = growth;
				}
				return growth;
			}
		}
	}
}
