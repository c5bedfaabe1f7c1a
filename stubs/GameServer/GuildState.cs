// Stands in for the game's servers: one guild as the stand-in keeps it in memory (its information, members with their grades, applicants and notice board).
using System.Collections.Generic;
using ServerLibrary.Packets;
using ServerLibrary.Packets.Guild;

namespace GameServerStandIn
{
	/// <summary>
	/// A guild: the GuildInfo the client is shown, each member's grade and points, the accounts
	/// that asked to join (a guild that approves by hand), and the notice board's messages.
	/// </summary>
	public partial class GuildState
	{
		public GuildInfo Info;
		public readonly List<Account> Members = new List<Account>();
		public readonly Dictionary<Account, GuildMemberInfo> Grades = new Dictionary<Account, GuildMemberInfo>();
		public readonly List<Account> Applicants = new List<Account>();
		public readonly List<GuildNoticeBoardInfo> NoticeBoard = new List<GuildNoticeBoardInfo>();
		// The territory the guild has registered for warfare (0: none).
		public int WarfareTerritory;
		// The territory the guild holds, won in its warfare (0: none).
		public int HeldTerritory;

		public Account Find(UserID userID)
		{
			return Members.Find(m => m.UserID == userID);
		}

		/// <summary>
		/// A member as the client lists it: its character now, its grade and points as kept.
		/// </summary>
		public GuildMemberInfo MemberInfo(Account member)
		{
			CreatureInfo creature = member.FindCreature(member.SelectedClassID) ?? member.Creatures[0];
			GuildMemberInfo info = Grades[member];
			info.UserID = member.UserID;
			info.ClassID = new ClassID(creature.ClassID);
			info.UserName = member.UserName;
			info.CreatureName = creature.CreatureName;
			info.Level = creature.Level;
			return info;
		}

		public GuildMemberInfo[] MemberInfos()
		{
			return Members.ConvertAll(MemberInfo).ToArray();
		}

		public GuildAcceptInfo[] AcceptInfos()
		{
			return Applicants.ConvertAll(a =>
			{
				CreatureInfo creature = a.FindCreature(a.SelectedClassID) ?? a.Creatures[0];
				return new GuildAcceptInfo { UserID = a.UserID, ClassID = new ClassID(creature.ClassID), Level = creature.Level, UserName = a.UserName, CreatureName = creature.CreatureName };
			}).ToArray();
		}

		/// <summary>
		/// The guild as the recommended list and the search show it (through its master).
		/// </summary>
		public GuildRandomInfo RandomInfo()
		{
			Account master = Find(Info.LeaderUserID);
			GuildMemberInfo leader = MemberInfo(master);
			return new GuildRandomInfo
			{
				GuildID = Info.GuildID, GuildName = Info.GuildName, GuildLevel = Info.GuildLevel, LeaderUserID = leader.UserID,
				LeaderUserName = leader.UserName, LeaderCreatureName = leader.CreatureName, LeaderLevel = leader.Level,
				LeaderClassID = leader.ClassID, GuildUserCount = Members.Count, GuildProveMethod = Info.GuildProveMethod, GuildEmblemInfo = Info.GuildEmblem,
			};
		}

		/// <summary>
		/// The emblem as a member's character carries it.
		/// </summary>
		public GuildEmblemMiniInfo EmblemMiniInfo()
		{
			GuildEmblemInfo emblem = Info.GuildEmblem;
			return new GuildEmblemMiniInfo { BaseInnerColor = emblem.BaseInnerColor, BaseOutterColor = emblem.BaseOutterColor, MainIndex = emblem.MainIndex, MainColor = emblem.MainColor };
		}

		/// <summary>
		/// The guild's guild battle ranking as GuildRankingInfoRequest answers it: no battle played, first with no score.
		/// </summary>
		public GuildRankingInfo Ranking()
		{
			return new GuildRankingInfo { GuildID = Info.GuildID, GuildName = Info.GuildName, GuildEmblemMiniInfo = EmblemMiniInfo(), GuildLevel = Info.GuildLevel, Ranking = 1 };
		}

		public GuildJoinInfo JoinInfo()
		{
			GuildRandomInfo info = RandomInfo();
			return new GuildJoinInfo
			{
				GuildID = info.GuildID, GuildName = info.GuildName, GuildLevel = info.GuildLevel, LeaderUserID = info.LeaderUserID,
				LeaderUserName = info.LeaderUserName, LeaderCreatureName = info.LeaderCreatureName, LeaderLevel = info.LeaderLevel,
				LeaderClassID = info.LeaderClassID, GuildUserCount = info.GuildUserCount, GuildEmblem = info.GuildEmblemInfo,
			};
		}
	}
}
