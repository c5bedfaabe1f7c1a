// Stands in for the game's servers: a guild's warfare skills as the stand-in keeps them (each skill's level and exp).
using System;
using System.Linq;
using ServerLibrary.Packets.Guild;

namespace GameServerStandIn
{
	public partial class GuildState
	{
		// Each warfare skill in WarfareSkillType order (the client indexes its list by the type): a new guild's at level 1.
		public readonly WarfareSkillInfo[] WarfareSkills = Enumerable.Range(0, (int)WarfareSkillType.Count)
			.Select(i => new WarfareSkillInfo { WarfareSkillType = (WarfareSkillType)i, Level = 1 }).ToArray();
		// The (up to three) skills its member's warfare start chose, with their levels (None for a slot left empty).
		public WarfareSkillInfo[] WarfareChosenSkills;
	}
}
