/*
 * Turns the sequential contents of a Reader back into guild, guild battle, territory warfare, hall
 * of fame, ranking, purchase and infinity tower values, with one private ReadStream overload per
 * target type. The compiler picks the overload from the out argument's type, so composite readers
 * call ReadStream on each field and nest down to primitive readers. Enums arrive as an int or a
 * byte and are cast, arrays carry a ushort count from ReadArraySize followed by that many
 * elements, and structs are read field by field. All overloads advance the same reader, so each
 * read order must match the order the values were written.
 */
using Assets.Script.Common;

namespace ServerLibrary.Packets;

internal static partial class PacketReader   
{
	/// <summary>
	/// Reads a length-prefixed array: ReadArraySize yields a ushort count, so at most 65535
	/// elements, and the loop calls the element overload once per slot. A count of 0 gives an empty
	/// array, not null, and consumes nothing further. With a count of 3, three element reads run
	/// back to back, each consuming its whole field sequence before the next starts.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.Guild.GuildMemberInfo[] result )
	{
		ushort arrayLength = reader.ReadArraySize();
		result = new ServerLibrary.Packets.Guild.GuildMemberInfo[arrayLength];
		
		for ( int i = 0; i < arrayLength; i++ )
		{
			// Passing out result[i] writes straight into the array slot, so each element is filled
			// in place without a temporary copy.
			ReadStream( reader, out result[i] );
		}
	}

	/// <summary>
	/// Result codes are read into an int and cast to the packet's ResultType. The cast does no
	/// range check, so an int with no matching member is kept as that raw value and simply matches
	/// no named case. For example, a read value of 2 becomes the ResultType whose underlying value
	/// is 2.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.Guild.GuildAttendConfirmPacket.ResultType result )
	{
		int readValue;
		reader.Read( out readValue );
		result = (ServerLibrary.Packets.Guild.GuildAttendConfirmPacket.ResultType)readValue;
	}

	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.Guild.GuildAttendRewardConfirmPacket.ResultType result )
	{
		int readValue;
		reader.Read( out readValue );
		result = (ServerLibrary.Packets.Guild.GuildAttendRewardConfirmPacket.ResultType)readValue;
	}

	/// <summary>
	/// Same int-then-cast shape as the other ResultType readers; the local must stay an int, since
	/// a narrower type would read fewer bytes and misalign every later value.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.Guild.GuildContributionRewardConfirmPacket.ResultType result )
	{
		int readValue;
		reader.Read( out readValue );
		result = (ServerLibrary.Packets.Guild.GuildContributionRewardConfirmPacket.ResultType)readValue;
	}

	/// <summary>
	/// Unlike the result codes, this enum is read from a single byte before the cast, so the
	/// local's type fixes how much of the stream it consumes.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.Guild.GuildProveMethod result )
	{
		byte readValue;
		reader.Read( out readValue );
		result = (ServerLibrary.Packets.Guild.GuildProveMethod)readValue;
	}

	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.Guild.GuildCreateConfirmPacket.ResultType result )
	{
		int readValue;
		reader.Read( out readValue );
		result = (ServerLibrary.Packets.Guild.GuildCreateConfirmPacket.ResultType)readValue;
	}

	/// <summary>
	/// The target is a struct whose only read field is m_id. C# counts an out struct as assigned
	/// once every field is, so writing m_id through the nested call is enough to return; adding a
	/// field without reading it here would stop this from compiling.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.GuildLevel result )
	{
		ReadStream( reader, out result.m_id );
	}

	/// <summary>
	/// Same single-field wrapper pattern as GuildLevel: only m_id is read, and it alone makes the
	/// out struct assigned.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.GuildExp result )
	{
		ReadStream( reader, out result.m_id );
	}

	/// <summary>
	/// Reads the three fields in wire order: UserID, then UserName, then CreatureName; reordering
	/// these lines would swap values between fields of the same type or misread the stream.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.Guild.GuildAttendUserInfo result )
	{
		ReadStream( reader, out result.UserID );
		ReadStream( reader, out result.UserName );
		ReadStream( reader, out result.CreatureName );
	}

	/// <summary>
	/// Count-prefixed array of attendance entries; each element consumes its three fields before
	/// the next begins.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.Guild.GuildAttendUserInfo[] result )
	{
		ushort arrayLength = reader.ReadArraySize();
		result = new ServerLibrary.Packets.Guild.GuildAttendUserInfo[arrayLength];
		
		for ( int i = 0; i < arrayLength; i++ )
		{
			ReadStream( reader, out result[i] );
		}
	}

	/// <summary>
	/// The emblem is seven values read in a fixed order, pairing each index with its colour(s):
	/// base index, inner and outer base colours, main index and colour, then sub index and colour.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.Guild.GuildEmblemInfo result )
	{
		ReadStream( reader, out result.BaseIndex );
		ReadStream( reader, out result.BaseInnerColor );
		ReadStream( reader, out result.BaseOutterColor );
		ReadStream( reader, out result.MainIndex );
		ReadStream( reader, out result.MainColor );
		ReadStream( reader, out result.SubIndex );
		ReadStream( reader, out result.SubColor );
	}

	/// <summary>
	/// Reads nineteen fields in order; the nested reads (level, experience, prove method, attendee
	/// list and emblem) each consume their full encoding inline, so every later field starts
	/// exactly where the previous nested value ended.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.Guild.GuildInfo result )
	{
		ReadStream( reader, out result.GuildID );
		ReadStream( reader, out result.GuildName );
		ReadStream( reader, out result.LeaderUserID );
		ReadStream( reader, out result.GuildNotify );
		ReadStream( reader, out result.GuildLevel );
		ReadStream( reader, out result.GuildExp );
		ReadStream( reader, out result.GuildGold );
		ReadStream( reader, out result.GuildProveMethod );
		ReadStream( reader, out result.GuildAttendCount );
		// If this field is an array, its own ushort count precedes its elements, and the read of
		// GuildLastDayUserCount only begins after the last element.
		ReadStream( reader, out result.GuildAttendUserInfos );
		ReadStream( reader, out result.GuildLastDayUserCount );
		ReadStream( reader, out result.GuildUserCount );
		ReadStream( reader, out result.GuildWeekContribution );
		ReadStream( reader, out result.GuildTotalContribution );
		ReadStream( reader, out result.GuildContributionWeekKey );
		ReadStream( reader, out result.GuildAttendDay );
		// The emblem is the seven-field sequence read by the GuildEmblemInfo overload, and it
		// comes before the two shop values that close the structure.
		ReadStream( reader, out result.GuildEmblem );
		ReadStream( reader, out result.ShopActiveRemainSec );
		ReadStream( reader, out result.ActiveShopTableID );
	}

	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.Guild.GuildEmblemChangeConfirmPacket.ResultType result )
	{
		int readValue;
		reader.Read( out readValue );
		result = (ServerLibrary.Packets.Guild.GuildEmblemChangeConfirmPacket.ResultType)readValue;
	}

	/// <summary>
	/// Another int-coded result; the cast keeps whatever value arrived.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.Guild.GuildForceLeaveConfirmPacket.ResultType result )
	{
		int readValue;
		reader.Read( out readValue );
		result = (ServerLibrary.Packets.Guild.GuildForceLeaveConfirmPacket.ResultType)readValue;
	}

	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.Guild.GuildGetOnlinePartyInviteMemberInfoConfirmPacket.ResultType result )
	{
		int readValue;
		reader.Read( out readValue );
		result = (ServerLibrary.Packets.Guild.GuildGetOnlinePartyInviteMemberInfoConfirmPacket.ResultType)readValue;
	}

	/// <summary>
	/// Reads five fields in order: UserID, ClassID, Level, UserName, then GuildName.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.UserInfo result )
	{
		ReadStream( reader, out result.UserID );
		ReadStream( reader, out result.ClassID );
		ReadStream( reader, out result.Level );
		ReadStream( reader, out result.UserName );
		ReadStream( reader, out result.GuildName );
	}

	/// <summary>
	/// Array of user summaries, count first; a count of 0 leaves an empty array.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.UserInfo[] result )
	{
		ushort arrayLength = reader.ReadArraySize();
		result = new ServerLibrary.Packets.UserInfo[arrayLength];
		
		for ( int i = 0; i < arrayLength; i++ )
		{
			ReadStream( reader, out result[i] );
		}
	}

	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.Guild.GuildGradeChangeConfirmPacket.ResultType result )
	{
		int readValue;
		reader.Read( out readValue );
		result = (ServerLibrary.Packets.Guild.GuildGradeChangeConfirmPacket.ResultType)readValue;
	}

	/// <summary>
	/// Int-coded result for the guild info response, cast without validation.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.Guild.GuildInfoConfirmPacket.ResultType result )
	{
		int readValue;
		reader.Read( out readValue );
		result = (ServerLibrary.Packets.Guild.GuildInfoConfirmPacket.ResultType)readValue;
	}

	/// <summary>
	/// Starts with the same UserID, ClassID, Level, UserName order as UserInfo, but then reads
	/// CreatureName and ConnectTime and has no GuildName, so the two cannot share a reader.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.Guild.GuildAcceptInfo result )
	{
		ReadStream( reader, out result.UserID );
		ReadStream( reader, out result.ClassID );
		ReadStream( reader, out result.Level );
		ReadStream( reader, out result.UserName );
		ReadStream( reader, out result.CreatureName );
		ReadStream( reader, out result.ConnectTime );
	}

	/// <summary>
	/// Count-prefixed array of join-request entries read with the overload above.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.Guild.GuildAcceptInfo[] result )
	{
		ushort arrayLength = reader.ReadArraySize();
		result = new ServerLibrary.Packets.Guild.GuildAcceptInfo[arrayLength];
		
		for ( int i = 0; i < arrayLength; i++ )
		{
			ReadStream( reader, out result[i] );
		}
	}

	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.Guild.GuildInsertNoticeBoardConfirmPacket.ResultType result )
	{
		int readValue;
		reader.Read( out readValue );
		result = (ServerLibrary.Packets.Guild.GuildInsertNoticeBoardConfirmPacket.ResultType)readValue;
	}

	/// <summary>
	/// Seven fields per board entry; the member grade sits between the creature name and the
	/// message text, and RegTime is read last.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.Guild.GuildNoticeBoardInfo result )
	{
		ReadStream( reader, out result.UserID );
		ReadStream( reader, out result.ClassID );
		ReadStream( reader, out result.UserName );
		ReadStream( reader, out result.CreatureName );
		ReadStream( reader, out result.GuildMemberGrade );
		ReadStream( reader, out result.Message );
		ReadStream( reader, out result.RegTime );
	}

	/// <summary>
	/// Board entries arrive as a counted array; each entry's Message length is part of its own
	/// encoding, so entries vary in size.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.Guild.GuildNoticeBoardInfo[] result )
	{
		ushort arrayLength = reader.ReadArraySize();
		result = new ServerLibrary.Packets.Guild.GuildNoticeBoardInfo[arrayLength];
		
		for ( int i = 0; i < arrayLength; i++ )
		{
			ReadStream( reader, out result[i] );
		}
	}

	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.Guild.GuildJoinCancelConfirmPacket.ResultType result )
	{
		int readValue;
		reader.Read( out readValue );
		result = (ServerLibrary.Packets.Guild.GuildJoinCancelConfirmPacket.ResultType)readValue;
	}

	/// <summary>
	/// Int-coded result read for the join info response.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.Guild.GuildJoinInfoConfirmPacket.ResultType result )
	{
		int readValue;
		reader.Read( out readValue );
		result = (ServerLibrary.Packets.Guild.GuildJoinInfoConfirmPacket.ResultType)readValue;
	}

	/// <summary>
	/// Reads ten fields: guild identity and level, five leader fields, the member count and finally
	/// the emblem, whose seven values close the entry.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.Guild.GuildJoinInfo result )
	{
		ReadStream( reader, out result.GuildID );
		ReadStream( reader, out result.GuildName );
		ReadStream( reader, out result.GuildLevel );
		ReadStream( reader, out result.LeaderUserID );
		ReadStream( reader, out result.LeaderUserName );
		ReadStream( reader, out result.LeaderCreatureName );
		ReadStream( reader, out result.LeaderLevel );
		ReadStream( reader, out result.LeaderClassID );
		ReadStream( reader, out result.GuildUserCount );
		ReadStream( reader, out result.GuildEmblem );
	}

	/// <summary>
	/// Count-prefixed list of joinable guilds.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.Guild.GuildJoinInfo[] result )
	{
		ushort arrayLength = reader.ReadArraySize();
		result = new ServerLibrary.Packets.Guild.GuildJoinInfo[arrayLength];
		
		for ( int i = 0; i < arrayLength; i++ )
		{
			ReadStream( reader, out result[i] );
		}
	}

	/// <summary>
	/// Int-coded result; out-of-range values pass through the cast unchanged.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.Guild.GuildJoinConfirmPacket.ResultType result )
	{
		int readValue;
		reader.Read( out readValue );
		result = (ServerLibrary.Packets.Guild.GuildJoinConfirmPacket.ResultType)readValue;
	}

	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.Guild.GuildLeaderChangeConfirmPacket.ResultType result )
	{
		int readValue;
		reader.Read( out readValue );
		result = (ServerLibrary.Packets.Guild.GuildLeaderChangeConfirmPacket.ResultType)readValue;
	}

	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.Guild.GuildLeaveConfirmPacket.ResultType result )
	{
		int readValue;
		reader.Read( out readValue );
		result = (ServerLibrary.Packets.Guild.GuildLeaveConfirmPacket.ResultType)readValue;
	}

	/// <summary>
	/// Int-coded result for the name change response.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.Guild.GuildNameChangeConfirmPacket.ResultType result )
	{
		int readValue;
		reader.Read( out readValue );
		result = (ServerLibrary.Packets.Guild.GuildNameChangeConfirmPacket.ResultType)readValue;
	}

	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.Guild.GuildNoticeBoardConfirmPacket.ResultType result )
	{
		int readValue;
		reader.Read( out readValue );
		result = (ServerLibrary.Packets.Guild.GuildNoticeBoardConfirmPacket.ResultType)readValue;
	}

	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.Guild.GuildNotifyChangeConfirmPacket.ResultType result )
	{
		int readValue;
		reader.Read( out readValue );
		result = (ServerLibrary.Packets.Guild.GuildNotifyChangeConfirmPacket.ResultType)readValue;
	}

	/// <summary>
	/// Int-coded result for the prove method change, distinct from the byte-coded GuildProveMethod
	/// itself.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.Guild.GuildProveMethodChangeConfirmPacket.ResultType result )
	{
		int readValue;
		reader.Read( out readValue );
		result = (ServerLibrary.Packets.Guild.GuildProveMethodChangeConfirmPacket.ResultType)readValue;
	}

	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.Guild.GuildRandomConfirmPacket.ResultType result )
	{
		int readValue;
		reader.Read( out readValue );
		result = (ServerLibrary.Packets.Guild.GuildRandomConfirmPacket.ResultType)readValue;
	}

	/// <summary>
	/// Shares its first nine fields and their order with GuildJoinInfo, then reads the byte-coded
	/// GuildProveMethod before the emblem, which here is the GuildEmblemInfo field; that extra byte
	/// is what keeps the two layouts apart.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.Guild.GuildRandomInfo result )
	{
		ReadStream( reader, out result.GuildID );
		ReadStream( reader, out result.GuildName );
		ReadStream( reader, out result.GuildLevel );
		ReadStream( reader, out result.LeaderUserID );
		ReadStream( reader, out result.LeaderUserName );
		ReadStream( reader, out result.LeaderCreatureName );
		ReadStream( reader, out result.LeaderLevel );
		ReadStream( reader, out result.LeaderClassID );
		ReadStream( reader, out result.GuildUserCount );
		// One byte, read through the GuildProveMethod overload when the field has that type.
		ReadStream( reader, out result.GuildProveMethod );
		ReadStream( reader, out result.GuildEmblemInfo );
	}

	/// <summary>
	/// Counted array of random guild suggestions.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.Guild.GuildRandomInfo[] result )
	{
		ushort arrayLength = reader.ReadArraySize();
		result = new ServerLibrary.Packets.Guild.GuildRandomInfo[arrayLength];
		
		for ( int i = 0; i < arrayLength; i++ )
		{
			ReadStream( reader, out result[i] );
		}
	}

	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.Guild.GuildSearchConfirmPacket.ResultType result )
	{
		int readValue;
		reader.Read( out readValue );
		result = (ServerLibrary.Packets.Guild.GuildSearchConfirmPacket.ResultType)readValue;
	}

	/// <summary>
	/// The shop info carries a single field, GuildShopOpenStep, so its encoding is exactly that one
	/// value.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.Guild.GuildShopInfo result )
	{
		ReadStream( reader, out result.GuildShopOpenStep );
	}

	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.Guild.GuildShopOpenConfirmPacket.ResultType result )
	{
		int readValue;
		reader.Read( out readValue );
		result = (ServerLibrary.Packets.Guild.GuildShopOpenConfirmPacket.ResultType)readValue;
	}

	/// <summary>
	/// TeamType is byte-coded like GuildProveMethod and ProcessType, not int-coded.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.Guild.TeamType result )
	{
		byte readValue;
		reader.Read( out readValue );
		result = (ServerLibrary.Packets.Guild.TeamType)readValue;
	}

	/// <summary>
	/// Guild battle result codes use the same int-then-cast pattern as the guild ones.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.GuildBattle.GuildBattleStartConfirmPacket.ResultType result )
	{
		int readValue;
		reader.Read( out readValue );
		result = (ServerLibrary.Packets.GuildBattle.GuildBattleStartConfirmPacket.ResultType)readValue;
	}

	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.GuildBattle.GuildBattleWeeklyRewardConfirmPacket.ResultType result )
	{
		int readValue;
		reader.Read( out readValue );
		result = (ServerLibrary.Packets.GuildBattle.GuildBattleWeeklyRewardConfirmPacket.ResultType)readValue;
	}

	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.GuildBattle.GuildRankingInfoConfirmPacket.ResultType result )
	{
		int readValue;
		reader.Read( out readValue );
		result = (ServerLibrary.Packets.GuildBattle.GuildRankingInfoConfirmPacket.ResultType)readValue;
	}

	/// <summary>
	/// Six fields per ranking row: id, name, a mini emblem, level, then Ranking and RankScore as
	/// the last two values.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.Guild.GuildRankingInfo result )
	{
		ReadStream( reader, out result.GuildID );
		ReadStream( reader, out result.GuildName );
		ReadStream( reader, out result.GuildEmblemMiniInfo );
		ReadStream( reader, out result.GuildLevel );
		ReadStream( reader, out result.Ranking );
		ReadStream( reader, out result.RankScore );
	}

	/// <summary>
	/// Ranking rows arrive as a counted array in the order they were written; no sorting is done
	/// here.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.Guild.GuildRankingInfo[] result )
	{
		ushort arrayLength = reader.ReadArraySize();
		result = new ServerLibrary.Packets.Guild.GuildRankingInfo[arrayLength];
		
		for ( int i = 0; i < arrayLength; i++ )
		{
			ReadStream( reader, out result[i] );
		}
	}

	/// <summary>
	/// Per-member battle score: NetID first, then KillCount and RankScore.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.GuildMemberScore result )
	{
		ReadStream( reader, out result.NetID );
		ReadStream( reader, out result.KillCount );
		ReadStream( reader, out result.RankScore );
	}

	/// <summary>
	/// Counted array of member scores; up to 65535 entries per the ushort count.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.GuildMemberScore[] result )
	{
		ushort arrayLength = reader.ReadArraySize();
		result = new ServerLibrary.Packets.GuildMemberScore[arrayLength];
		
		for ( int i = 0; i < arrayLength; i++ )
		{
			ReadStream( reader, out result[i] );
		}
	}

	/// <summary>
	/// Per-guild score: GuildID, RankScore and BuffZoneTaskScore, in that order.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.GuildScore result )
	{
		ReadStream( reader, out result.GuildID );
		ReadStream( reader, out result.RankScore );
		ReadStream( reader, out result.BuffZoneTaskScore );
	}

	/// <summary>
	/// Counted array of guild scores.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.GuildScore[] result )
	{
		ushort arrayLength = reader.ReadArraySize();
		result = new ServerLibrary.Packets.GuildScore[arrayLength];
		
		for ( int i = 0; i < arrayLength; i++ )
		{
			ReadStream( reader, out result[i] );
		}
	}

	/// <summary>
	/// Warfare result codes are int-coded and cast like the guild ones.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.GuildWarfare.GuildWarfareBaseInfosConfirmPacket.ResultType result )
	{
		int readValue;
		reader.Read( out readValue );
		result = (ServerLibrary.Packets.GuildWarfare.GuildWarfareBaseInfosConfirmPacket.ResultType)readValue;
	}

	/// <summary>
	/// Territory owner entry: the territory id precedes the guild id, name and mini emblem.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.Guild.TerritoryOccupationGuildInfo result )
	{
		ReadStream( reader, out result.TerritoryID );
		ReadStream( reader, out result.GuildID );
		ReadStream( reader, out result.GuildName );
		ReadStream( reader, out result.GuildEmblemMiniInfo );
	}

	/// <summary>
	/// Counted array of territory owners; an empty array means the count read was 0.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.Guild.TerritoryOccupationGuildInfo[] result )
	{
		ushort arrayLength = reader.ReadArraySize();
		result = new ServerLibrary.Packets.Guild.TerritoryOccupationGuildInfo[arrayLength];
		
		for ( int i = 0; i < arrayLength; i++ )
		{
			ReadStream( reader, out result[i] );
		}
	}

	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.GuildWarfare.GuildWarfareInfoConfirmPacket.ResultType result )
	{
		int readValue;
		reader.Read( out readValue );
		result = (ServerLibrary.Packets.GuildWarfare.GuildWarfareInfoConfirmPacket.ResultType)readValue;
	}

	/// <summary>
	/// Reads the same six leading fields as GuildRankingInfo in the same order, then appends
	/// WinCount, LoseCount and DrawCount.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.Guild.WarFareApplicationGuildInfo result )
	{
		ReadStream( reader, out result.GuildID );
		ReadStream( reader, out result.GuildName );
		ReadStream( reader, out result.GuildEmblemMiniInfo );
		ReadStream( reader, out result.GuildLevel );
		ReadStream( reader, out result.Ranking );
		ReadStream( reader, out result.RankScore );
		ReadStream( reader, out result.WinCount );
		ReadStream( reader, out result.LoseCount );
		ReadStream( reader, out result.DrawCount );
	}

	/// <summary>
	/// ProcessType is read from a single byte and cast.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.Guild.ProcessType result )
	{
		byte readValue;
		reader.Read( out readValue );
		result = (ServerLibrary.Packets.Guild.ProcessType)readValue;
	}

	/// <summary>
	/// Counted array of application entries, each nine fields long.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.Guild.WarFareApplicationGuildInfo[] result )
	{
		ushort arrayLength = reader.ReadArraySize();
		result = new ServerLibrary.Packets.Guild.WarFareApplicationGuildInfo[arrayLength];
		
		for ( int i = 0; i < arrayLength; i++ )
		{
			ReadStream( reader, out result[i] );
		}
	}

	/// <summary>
	/// This enum is read as an int, unlike the byte-coded guild enums above it, so it takes the
	/// wider read.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.Guild.WarfareSkillType result )
	{
		int readValue;
		reader.Read( out readValue );
		result = (ServerLibrary.Packets.Guild.WarfareSkillType)readValue;
	}

	/// <summary>
	/// Each skill entry is the int-coded skill type followed by Level and Exp.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.Guild.WarfareSkillInfo result )
	{
		ReadStream( reader, out result.WarfareSkillType );
		ReadStream( reader, out result.Level );
		ReadStream( reader, out result.Exp );
	}

	/// <summary>
	/// Counted array of skill entries.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.Guild.WarfareSkillInfo[] result )
	{
		ushort arrayLength = reader.ReadArraySize();
		result = new ServerLibrary.Packets.Guild.WarfareSkillInfo[arrayLength];
		
		for ( int i = 0; i < arrayLength; i++ )
		{
			ReadStream( reader, out result[i] );
		}
	}

	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.GuildWarfare.GuildWarfareRegistConfirmPacket.ResultType result )
	{
		int readValue;
		reader.Read( out readValue );
		result = (ServerLibrary.Packets.GuildWarfare.GuildWarfareRegistConfirmPacket.ResultType)readValue;
	}

	/// <summary>
	/// Int-coded result for the warfare start response.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.GuildWarfare.GuildWarfareStartConfirmPacket.ResultType result )
	{
		int readValue;
		reader.Read( out readValue );
		result = (ServerLibrary.Packets.GuildWarfare.GuildWarfareStartConfirmPacket.ResultType)readValue;
	}

	/// <summary>
	/// Per-member warfare score: NetID, then user kills, tank kills and relic skill count.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.WarfareMemberScore result )
	{
		ReadStream( reader, out result.NetID );
		ReadStream( reader, out result.UserKillCount );
		ReadStream( reader, out result.TankKillCount );
		ReadStream( reader, out result.RelicSkillCount );
	}

	/// <summary>
	/// Counted array of warfare member scores.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.WarfareMemberScore[] result )
	{
		ushort arrayLength = reader.ReadArraySize();
		result = new ServerLibrary.Packets.WarfareMemberScore[arrayLength];
		
		for ( int i = 0; i < arrayLength; i++ )
		{
			ReadStream( reader, out result[i] );
		}
	}

	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.GuildWarfare.TerritoryRewardConfirmPacket.ResultType result )
	{
		int readValue;
		reader.Read( out readValue );
		result = (ServerLibrary.Packets.GuildWarfare.TerritoryRewardConfirmPacket.ResultType)readValue;
	}

	/// <summary>
	/// Byte-coded enum; the cast accepts any byte value.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out NeedPossessionType result )
	{
		byte readValue;
		reader.Read( out readValue );
		result = (NeedPossessionType)readValue;
	}

	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.GuildWarfare.WarfareWeeklyRewardConfirmPacket.ResultType result )
	{
		int readValue;
		reader.Read( out readValue );
		result = (ServerLibrary.Packets.GuildWarfare.WarfareWeeklyRewardConfirmPacket.ResultType)readValue;
	}

	/// <summary>
	/// The hall of fame and halidom result codes below all use the int-then-cast pattern.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.HalidomAskActivateConfirmPacket.ResultType result )
	{
		int readValue;
		reader.Read( out readValue );
		result = (ServerLibrary.Packets.HalidomAskActivateConfirmPacket.ResultType)readValue;
	}

	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.HallOfFameActivateHalidomConfirmPacket.ResultType result )
	{
		int readValue;
		reader.Read( out readValue );
		result = (ServerLibrary.Packets.HallOfFameActivateHalidomConfirmPacket.ResultType)readValue;
	}

	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.HallOfFameCheerConfirmPacket.ResultType result )
	{
		int readValue;
		reader.Read( out readValue );
		result = (ServerLibrary.Packets.HallOfFameCheerConfirmPacket.ResultType)readValue;
	}

	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.HallOfFameSpeechBubbleConfirmPacket.ResultType result )
	{
		int readValue;
		reader.Read( out readValue );
		result = (ServerLibrary.Packets.HallOfFameSpeechBubbleConfirmPacket.ResultType)readValue;
	}

	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.HallOfFameTouchHalidomConfirmPacket.ResultType result )
	{
		int readValue;
		reader.Read( out readValue );
		result = (ServerLibrary.Packets.HallOfFameTouchHalidomConfirmPacket.ResultType)readValue;
	}

	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.LastWeekRankConfirmPacket.ResultType result )
	{
		int readValue;
		reader.Read( out readValue );
		result = (ServerLibrary.Packets.LastWeekRankConfirmPacket.ResultType)readValue;
	}

	/// <summary>
	/// Twelve fields per past ranker; the numeric values come first and the three strings, user,
	/// creature and guild names, are read last.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.LastWeekTotalRankerInfo result )
	{
		ReadStream( reader, out result.UserID );
		ReadStream( reader, out result.ClassID );
		ReadStream( reader, out result.Ranking );
		ReadStream( reader, out result.RankScore );
		ReadStream( reader, out result.Stage );
		ReadStream( reader, out result.InfinityTowerLevel );
		ReadStream( reader, out result.PlayTime );
		ReadStream( reader, out result.Level );
		ReadStream( reader, out result.CheerCount );
		ReadStream( reader, out result.UserName );
		ReadStream( reader, out result.CreatureName );
		ReadStream( reader, out result.GuildName );
	}

	/// <summary>
	/// Counted array of last week's rankers.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.LastWeekTotalRankerInfo[] result )
	{
		ushort arrayLength = reader.ReadArraySize();
		result = new ServerLibrary.Packets.LastWeekTotalRankerInfo[arrayLength];
		
		for ( int i = 0; i < arrayLength; i++ )
		{
			ReadStream( reader, out result[i] );
		}
	}

	/// <summary>
	/// String array: the count comes first and each element is read by the string overload in turn;
	/// a count of 0 gives an empty array.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out string[] result )
	{
		ushort arrayLength = reader.ReadArraySize();
		result = new string[arrayLength];
		
		for ( int i = 0; i < arrayLength; i++ )
		{
			ReadStream( reader, out result[i] );
		}
	}

	/// <summary>
	/// RankType is int-coded and cast without a range check.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out RankType result )
	{
		int readValue;
		reader.Read( out readValue );
		result = (RankType)readValue;
	}

	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.IAPEndConfirmPacket.ResultType result )
	{
		int readValue;
		reader.Read( out readValue );
		result = (ServerLibrary.Packets.IAPEndConfirmPacket.ResultType)readValue;
	}

	/// <summary>
	/// Reads eighteen fields in a fixed order: balances, inventory lists, honor point, free shop
	/// info, mail and purchase attendance lists, the four reward values, then three point balances
	/// and the time option list last.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.ShopResultProduct result )
	{
		ReadStream( reader, out result.Gem );
		ReadStream( reader, out result.Gold );
		ReadStream( reader, out result.TicketCount );
		ReadStream( reader, out result.TicketRemainSec );
		ReadStream( reader, out result.InventoryItems );
		ReadStream( reader, out result.StackInventoryItems );
		ReadStream( reader, out result.HonorPoint );
		ReadStream( reader, out result.FreeShopInfo );
		ReadStream( reader, out result.MailBoxInfos );
		ReadStream( reader, out result.PurchaseAttendInfos );
		ReadStream( reader, out result.RewardGem );
		ReadStream( reader, out result.RewardGold );
		ReadStream( reader, out result.RewardTicketCount );
		ReadStream( reader, out result.RewardHonorPoint );
		ReadStream( reader, out result.Akkad );
		ReadStream( reader, out result.GuildPoint );
		ReadStream( reader, out result.MileagePoint );
		ReadStream( reader, out result.TimeOptionInfos );
	}

	/// <summary>
	/// The purchase failure reason is read as an int and cast to the engine's enum type.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out Assets.Script.Engine.PurchaseFailureReason result )
	{
		int readValue;
		reader.Read( out readValue );
		result = (Assets.Script.Engine.PurchaseFailureReason)readValue;
	}

	/// <summary>
	/// All seven fields are read whatever Success holds, so a successful purchase still consumes
	/// the failure reason and the strings after it.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out PurchaseResult result )
	{
		ReadStream( reader, out result.Success );
		ReadStream( reader, out result.Receipt );
		// FailureReason is read through the int-coded PurchaseFailureReason overload when the
		// field has that type, between Receipt and CurrencyCode.
		ReadStream( reader, out result.FailureReason );
		ReadStream( reader, out result.CurrencyCode );
		ReadStream( reader, out result.PriceString );
		ReadStream( reader, out result.PayType );
		ReadStream( reader, out result.Payload );
	}

	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.IAPStartConfirmPacket.ResultType result )
	{
		int readValue;
		reader.Read( out readValue );
		result = (ServerLibrary.Packets.IAPStartConfirmPacket.ResultType)readValue;
	}

	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.InfinityTower.InfinityTowerEndConfirmPacket.ResultType result )
	{
		int readValue;
		reader.Read( out readValue );
		result = (ServerLibrary.Packets.InfinityTower.InfinityTowerEndConfirmPacket.ResultType)readValue;
	}

	/// <summary>
	/// Holds much of the same data as LastWeekTotalRankerInfo but in a different order: Name and
	/// CreatureName come before ClassID and Level, and there is no CheerCount or GuildName.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.RankerInfo result )
	{
		ReadStream( reader, out result.UserID );
		ReadStream( reader, out result.Ranking );
		ReadStream( reader, out result.RankScore );
		ReadStream( reader, out result.PlayTime );
		ReadStream( reader, out result.StageCount );
		ReadStream( reader, out result.InfinityTowerLevel );
		ReadStream( reader, out result.Name );
		ReadStream( reader, out result.CreatureName );
		ReadStream( reader, out result.ClassID );
		ReadStream( reader, out result.Level );
	}

	/// <summary>
	/// Counted array of current rankers.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.RankerInfo[] result )
	{
		ushort arrayLength = reader.ReadArraySize();
		result = new ServerLibrary.Packets.RankerInfo[arrayLength];
		
		for ( int i = 0; i < arrayLength; i++ )
		{
			ReadStream( reader, out result[i] );
		}
	}

	/// <summary>
	/// Two fields: the tower level, then whether an advanced start is available at it.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.InfinityTowerAdvancedStartAvailableInfo result )
	{
		ReadStream( reader, out result.InfinityTowerLevel );
		ReadStream( reader, out result.AdvancedStartAvailable );
	}

	/// <summary>
	/// Result code for the second tower end response, int-coded and cast.
	/// </summary>
	private static void ReadStream(ServerLibrary.Packets.Reader reader, out ServerLibrary.Packets.InfinityTower.InfinityTowerEnd_2_ConfirmPacket.ResultType result )
	{
		int readValue;
		reader.Read( out readValue );
		result = (ServerLibrary.Packets.InfinityTower.InfinityTowerEnd_2_ConfirmPacket.ResultType)readValue;
	}
}
