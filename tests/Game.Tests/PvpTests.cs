using System.Collections.Generic;
using System.Reflection;
using Assets.Script.Common;
using GameServerStandIn;
using ServerLibrary;
using ServerLibrary.Packets;
using Xunit;

/// <summary>
/// xUnit runs the tests of one collection one after another, so these never overlap the other
/// "Engine" tests that share the static engine.
/// </summary>
[Collection("Engine")]
public class PvpTests
{
	[Fact]
	public void LeagueAndFriendDuelsArePvpButOnlyTheLeagueAndFreeForAllGoThroughTheServer()
	{
		Assert.True(CombatType.PvPLeague.IsPvpType());
		Assert.True(CombatType.AsyncBattle.IsPvpType());
		// The free-for-all is not counted as PvP by IsPvpType, yet it is a player-versus fight.
		Assert.False(CombatType.FreeForAll.IsPvpType());
		Assert.True(CombatType.FreeForAll.IsPlayerVSFightType());
		Assert.False(CombatType.Coop.IsPlayerVSFightType());

		// The friend duel is fought against a recorded opponent on this device.
		Assert.False(CombatType.AsyncBattle.IsNetworkPlay());
		// Of the player-versus types checked, only the friend duel is played without the server.
		Assert.True(CombatType.PvPLeague.IsNetworkPlay());
		Assert.True(CombatType.FreeForAll.IsNetworkPlay());
	}

	[Fact]
	public void OnlyTheFreeForAllLetsAFallenPlayerBackAndNoPvpGetsTheGuildBuff()
	{
		Assert.True(CombatType.FreeForAll.IsRevivePossible());
		Assert.False(CombatType.PvPLeague.IsRevivePossible());
		Assert.False(CombatType.AsyncBattle.IsRevivePossible());
		Assert.False(CombatType.PvPLeague.CanApplyGuildBuff());
		Assert.False(CombatType.AsyncBattle.CanApplyGuildBuff());
		Assert.True(CombatType.Coop.CanApplyGuildBuff());
	}

	[Fact]
	public void ALeaguePlayerAloneFightsARecordedOpponentAndTheWinCountsInTheLeague()
	{
		// Disposing the session closes every client it connected and stops its server.
		using (StandInSession session = new StandInSession())
		{
			ClientNetwork player = session.Enter("Cid");
			RankingLeagueInfo before = session.Request<RankingLeagueInfoConfirmPacket>(player, new RankingLeagueInfoRequestPacket()).RankingLeagueInfo;
			// A new account starts in league class 3.
			Assert.Equal(3, before.LeagueClass);
			// No league week has ended yet: no week reward to take.
			Assert.False(session.Request<WeekRewardConfirmPacket>(player, new WeekRewardRequestPacket(RankType.LEAGUE_BATTLE)).IsSuccess);
			Assert.True(session.Request<RankingLeagueStartConfirmPacket>(player, new RankingLeagueStartRequestPacket(Assets.Script.Engine.Engine.pvpMapID)).IsSuccess);
			// Loaded, the player is matched at once (the league's waiting room sends no MatchMakePublic).
			session.Request<LoadingCompleteConfirmPacket>(player, new LoadingCompleteRequestPacket());

			MultiBattlePvpLeagueMemberInfoPacket info = PartyTests.Next<MultiBattlePvpLeagueMemberInfoPacket>(player);
			// AIPlay, side A and an invalid enemy user id together show that the player was
			// matched with a recorded opponent rather than a live one.
			Assert.True(info.AIPlay);
			Assert.Equal(PvpSide.SideA, info.PvpSide);
			Assert.Equal(UserID.Invalid, info.EnemyInfo.UserID);
			// The start notice comes only after the ready request.
			session.Request<ReadyToStartConfirmPacket>(player, new ReadyToStartRequestPacket());
			PartyTests.Next<MultiBattlePvpLeagueStartPacket>(player);

			// A single win from a fresh record gives 20 rank score, a streak of 1 and 10 honor
			// points.
			RankingBattleResult result = session.Request<RankingLeagueEndConfirmPacket>(player, new RankingLeagueEndRequestPacket(true)).RankingBattleResult;
			Assert.Equal(20, result.RankScore);
			Assert.Equal(1, result.Successive_win);
			Assert.Equal(10, result.HonorPoint);
			Assert.Equal(1, session.Request<RankingLeagueInfoConfirmPacket>(player, new RankingLeagueInfoRequestPacket()).RankingLeagueInfo.TotalWin);
		}
	}

	[Fact]
	public void AFreeForAllStartsForWhoeverHasLoadedWithTheirOffenceSummed()
	{
		using (StandInSession session = new StandInSession())
		{
			ClientNetwork player = session.Enter("Dee");
			FreeForAllInfoConfirmPacket info = session.Request<FreeForAllInfoConfirmPacket>(player, new FreeForAllInfoRequestPacket());
			Assert.True(info.TicketCount > 0);
			Assert.True(session.Request<FreeForAllStartConfirmPacket>(player, new FreeForAllStartRequestPacket(Assets.Script.Engine.Engine.freeForAllMapID, false)).IsSuccess);
			// The start spends exactly one free-for-all ticket.
			Assert.Equal(info.TicketCount - 1, session.Request<FreeForAllInfoConfirmPacket>(player, new FreeForAllInfoRequestPacket()).TicketCount);
			session.Request<LoadingCompleteConfirmPacket>(player, new LoadingCompleteRequestPacket());

			MultiBattleFreeForAllMemberInfoPacket members = PartyTests.Next<MultiBattleFreeForAllMemberInfoPacket>(player);
			// IsStart is already set with the one loaded member, so no second player is awaited.
			Assert.True(members.IsStart);
			Assert.Equal("Dee", Assert.Single(members.Members).CreatureName);
			// Sent without waiting for a reply, the offence of 70 is summed into the start
			// notice's TotalDamage; with one user the total is 70.
			player.Send(new MultiBattleTotalOffenseRequestPacket(70));
			session.Request<ReadyToStartConfirmPacket>(player, new ReadyToStartRequestPacket());
			MultiBattleFreeForAllStartPacket start = PartyTests.Next<MultiBattleFreeForAllStartPacket>(player);
			Assert.Equal(70, start.TotalDamage);
			Assert.Equal(1, start.UserCount);
		}
	}

	[Fact]
	public void TheFreeForAllHudGivesAMemberItNeverHeardOfItsFallbackName()
	{
		UnityEngine.GameObject hud = new UnityEngine.GameObject("hud");
		hud.SetActive(false);
		CombatHUDLeftBlockMultiBattle block = hud.AddComponent<CombatHUDLeftBlockMultiBattle>();
		// A score or buff notice may name a member before (or without) its join reaching the HUD.
		Assert.Equal("fail", block.GetCreatureName(new NetID(7)));
		Assert.Null(block.GetCreatureInfo(new NetID(7)));
		UnityEngine.Object.DestroyImmediate(hud);
	}

	[Fact]
	public void AFreeForAllsResultRanksTheMostKillsFirst()
	{
		using (StandInSession session = new StandInSession())
		{
			// The member list is expected in entry order, so members[0] is the first player and
			// members[1] is the killer.
			ClientNetwork first = session.Enter("Fay"), killer = session.Enter("Gus");
			foreach (ClientNetwork player in new[] { first, killer })
			{
				// Both players start and finish loading before either one is ready.
				session.Request<FreeForAllStartConfirmPacket>(player, new FreeForAllStartRequestPacket(Assets.Script.Engine.Engine.freeForAllMapID, false));
				session.Request<LoadingCompleteConfirmPacket>(player, new LoadingCompleteRequestPacket());
			}
			CreatureInfo[] members = PartyTests.Next<MultiBattleFreeForAllMemberInfoPacket>(first).Members;
			foreach (ClientNetwork player in new[] { first, killer })
				session.Request<ReadyToStartConfirmPacket>(player, new ReadyToStartRequestPacket());
			PartyTests.Next<MultiBattleFreeForAllStartPacket>(first);
			// The one who came second kills the first; its time is up (the stand-in's 180 s clock, ended here).
			first.Send(new DeadPacket { NetID = members[0].NetID, AttackerNetID = members[1].NetID });
			// The packet was only queued by Send; flushing pushes it out so that the killer's
			// relayed copy can be read next.
			first.FlushSend();
			PartyTests.Next<DeadPacket>(killer);
			// Both hear the scores at once, the killer its kills in a row.
			Assert.Equal(1, PartyTests.Next<MultiBattleFreeForAllScoreNotifyPacket>(first).Scores[0].KillCount);
			Assert.Equal(1, PartyTests.Next<MultiBattleFreeForAllSerialKillNotifyPacket>(killer).SerialKillCount);
			// The first room in the server's private room list is the only one both players share.
			object room = ((List<BattleRoom>)typeof(GameServer).GetField("m_rooms", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(session.Server))[0];
			// Ending the room directly stands in for its clock running out; SendNotices then
			// delivers the queued end packets, so both clients can read them.
			typeof(GameServer).GetMethod("EndFreeForAll", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(session.Server, new[] { room });
			typeof(GameServer).GetMethod("SendNotices", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(session.Server, null);
			// The end scores put the highest kill count first: the killer with 1 kill, ahead of
			// the player who died.
			FreeForAllScore best = PartyTests.Next<MultiBattleFreeForAllEndPacket>(first).AllScores[0];
			Assert.Equal(members[1].NetID, best.NetID);
			Assert.Equal(1, best.KillCount);
			Assert.Equal(1, PartyTests.Next<MultiBattleFreeForAllEndPacket>(killer).MaxSerialKillCount);
		}
	}
}
