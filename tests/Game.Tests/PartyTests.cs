using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Assets.Script;
using Assets.Script.Common;
using Assets.Script.Engine;
using GameHost;
using ServerLibrary;
using ServerLibrary.Packets;
using Xunit;
using GameEngine = Assets.Script.Engine.Engine;

[Collection("Engine")]
public class PartyTests
{
	// The party notifies are internal to the game assembly; they are made and filled as the reader does.
	static IPacket Notify(string name, string field, object value)
	{
		Type type = typeof(PartyManager).Assembly.GetType("ServerLibrary.Packets." + name, true);
		object packet = Activator.CreateInstance(type, true);
		if (field != null)
		{
			type.GetField(field).SetValue(packet, value);
		}
		return (IPacket)packet;
	}

	static CreatureInfo Member(int netID, long userID)
	{
		return new CreatureInfo { NetID = new NetID(netID), UserID = new UserID(userID) };
	}

	[Fact]
	public void TheNotifiesOfTheServerAddMoveAndDropMembers()
	{
		PartyManager party = new PartyManager();
		Assert.True(party.ProcessPackets(Notify("PartyMemberAddFromServerNotifyPacket", "Member", Member(1, 100))));
		party.ProcessPackets(Notify("PartyMemberAddFromServerNotifyPacket", "Member", Member(2, 200)));
		Assert.True(party.IsPartyMember(new UserID(100)));

		// An update seats the member under its new NetID and lets the old seat go.
		party.ProcessPackets(Notify("PartyMemberUpdateFromServerNotifyPacket", "Member", Member(3, 100)));
		party.RemoveMember(new NetID(3));
		Assert.False(party.IsPartyMember(new UserID(100)));

		party.ProcessPackets(Notify("PartyMemberDelFromServerNotifyPacket", "UserID", new UserID(200)));
		Assert.False(party.IsPartyMember(new UserID(200)));

		// Any other packet is left to the caller.
		Assert.False(party.ProcessPackets(new FriendDeleteConfirmPacket()));
	}

	[Fact]
	public void ADisbandedPartyForgetsItsAIButPreviousPlayersAreKeptPerMode()
	{
		PartyManager party = new PartyManager();
		party.AddAI(new UserID(7));
		party.AddMember(new NetID(1), new UserID(100));
		Assert.True(party.IsPartyMember(new UserID(7)));
		party.ProcessPackets(Notify("PartyDelFromServerNotifyPacket", null, null));
		Assert.False(party.IsPartyMember(new UserID(7)));
		Assert.False(party.IsPartyMember(new UserID(100)));

		party.AddPreviousePlayMember(CombatType.Coop, new UserID(100));
		Assert.True(party.IsPreviousePlayMember(CombatType.Coop, new UserID(100)));
		Assert.False(party.IsPreviousePlayMember(CombatType.Defence, new UserID(100)));
		party.ClearPreviousePlayMember(CombatType.Coop);
		Assert.False(party.IsPreviousePlayMember(CombatType.Coop, new UserID(100)));
	}

	[Fact]
	public void WithoutAGuildTheInviteTabsComeFromTheFriendListsAtOnce()
	{
		GameEngine.Instance = new GameEngine(null);
		FriendInfo friend = new FriendInfo { UserID = new UserID(9), CreatureName = "Bo", IsOnline = true };
		GameEngine.Instance.FriendsManager.Add(FriendListType.FriendList, new WarppedFriendInfo(friend));
		PartyManager party = GameEngine.Instance.PartyManager;

		bool completed = false;
		party.ReqInviteList(() => completed = true);

		Assert.True(completed);
		PartyMemberInfo[] friends = party.GetInviteMemberList(PartyInviteType.Friend);
		Assert.Equal("Bo", Assert.Single(friends).userInfo.UserName);
		Assert.True(friends[0].isOnline);
		Assert.Empty(party.GetInviteMemberList(PartyInviteType.Village));
		Assert.Empty(party.GetInviteMemberList(PartyInviteType.Guild));
	}

	// The next packet of that type the server sends unasked; the others before it are dropped.
	public static T Next<T>(ClientNetwork network) where T : class, IPacket
	{
		return (T)WaitFor(() => network.PopSinglePacket() as T);
	}

	static T WaitFor<T>(Func<T> get) where T : class
	{
		Stopwatch watch = Stopwatch.StartNew();
		T got;
		while ((got = get()) == null)
		{
			Assert.True(watch.ElapsedMilliseconds < 15000, "no answer within 15 s");
			Thread.Sleep(10);
		}
		return got;
	}

	[Fact]
	public void TwoPlayersOfOneRaidAreMatchedPlayTogetherAndAreBothRewarded()
	{
		using (StandInSession session = new StandInSession())
		{
			ClientNetwork host = session.Enter("Ann");
			ClientNetwork guest = session.Enter("Bob");
			MapID raid = new MapID(1000020);
			// Too few gems to pay for it (the map asks 200): refused.
			Assert.False(session.Request<CoopBattleStartConfirmPacket>(host, new CoopBattleStartRequestPacket(raid, UserID.Invalid, -1, new bool[4]) { UseNormalTicket = true }).IsSuccess);
			foreach (ClientNetwork player in new[] { host, guest })
			{
				Assert.True(session.Request<CoopBattleStartConfirmPacket>(player, new CoopBattleStartRequestPacket(raid, UserID.Invalid, -1, new bool[4])).IsSuccess);
				Assert.True(session.Request<LoadingCompleteConfirmPacket>(player, new LoadingCompleteRequestPacket()).IsSuccess);
				Assert.True(session.Request<MatchMakePublicConfirmPacket>(player, new MatchMakePublicRequestPacket()).IsSuccess);
			}
			Assert.Equal("Ann", Next<MultiBattleMemberJoinPacket>(guest).OtherMember.CreatureName);
			Assert.Equal("Bob", Next<MultiBattleMemberJoinPacket>(host).OtherMember.CreatureName);

			// After the wait for others the room starts: the first to come is the host.
			MultiBattleCoopMemberInfoPacket hostInfo = Next<MultiBattleCoopMemberInfoPacket>(host);
			MultiBattleCoopMemberInfoPacket guestInfo = Next<MultiBattleCoopMemberInfoPacket>(guest);
			Assert.True(hostInfo.IsHost);
			Assert.Equal(1, guestInfo.spawnIndex);
			Assert.Equal(2, guestInfo.Members.Length);
			session.Request<ReadyToStartConfirmPacket>(host, new ReadyToStartRequestPacket());
			session.Request<ReadyToStartConfirmPacket>(guest, new ReadyToStartRequestPacket());
			Next<MultiBattleCoopStartPacket>(host);
			Next<MultiBattleCoopStartPacket>(guest);

			// What one plays the other sees; the host's clear ends it for both, with the map's gold.
			host.Send(new MultiBattleChatPacket("go"));
			host.FlushSend();
			Assert.Equal("go", Next<MultiBattleChatPacket>(guest).Message);
			host.Send(new CoopLevelClearPacket());
			host.FlushSend();
			foreach (ClientNetwork player in new[] { host, guest })
			{
				MultiBattleCoopEndPacket end = Next<MultiBattleCoopEndPacket>(player);
				Assert.Equal(MultiBattleResult.Win, end.Result);
				Assert.Equal(100, end.TotalGold.RawValue - (player == host ? hostInfo : guestInfo).Gold.RawValue);
				Assert.Equal(100, end.Exp.RawValue);
				Assert.Equal(30, end.TicketCount); // the normal tickets, which the client's end sets
			}
		}
	}

	[Fact]
	public void AnEliteRaidsStartSpendsACoopTicketAndIsRefusedWithNoneLeft()
	{
		using (StandInSession session = new StandInSession())
		{
			ClientNetwork player = session.Enter("Eli");
			// As EliteRaidDialog starts it: a normal ticket asked for.
			CoopEliteBattleStartRequestPacket start = new CoopEliteBattleStartRequestPacket(new MapID(1000070), UserID.Invalid, -1, new bool[4], 0) { UseNormalTicket = true };
			int tickets = session.Request<CoopEliteBattleInfoConfirmPacket>(player, new CoopEliteBattleInfoRequestPacket()).TicketCount;
			Assert.True(tickets > 0);
			for (int i = 0; i < tickets; i++)
				Assert.True(session.Request<CoopEliteBattleStartConfirmPacket>(player, start).IsSuccess);
			Assert.Equal(0, session.Request<CoopEliteBattleInfoConfirmPacket>(player, new CoopEliteBattleInfoRequestPacket()).TicketCount);
			Assert.False(session.Request<CoopEliteBattleStartConfirmPacket>(player, start).IsSuccess);
		}
	}

	/// <summary>
	/// As the user taps it: a recipe's material names the co-op raid as its source; its dungeon button is the raid's
	/// entry from the camp, locked (one notice) until stage 1-1 is cleared.
	/// </summary>
	[Fact]
	public void ARaidMaterialsDungeonButtonIsTheRaidsEntryLockedUntilItsPreviousMap()
	{
		StartTests.ToTheCamp((errors, log) =>
		{
			Assert.True(Commands.Tap("m_button@BuildUpItem"));
			// Its row is the table's last (Renderer18 here; rows other parts append come before it once merged).
			StartTests.RunUntil(() => Enumerable.Range(0, 40).Any(i => Commands.Tap("Renderer" + i + "@MakeSpecialPotion")), "the raid material's recipe");
			StartTests.RunUntil(() => Commands.Tap("MaterialRenderer0/InventoryEquipSlot(Clone)"), "the material");
			StartTests.RunUntil(() => Commands.Tap("renderer0@Raid"), "the material's dungeon button");
			StartTests.RunUntil(() => Commands.Look().Contains("CanNotOpenDungeonByUnlockPreviousMap"), "the lock notice");
			Assert.True(Commands.Tap("ConfirmButton"));
			StartTests.RunUntil(() => !Commands.Look().Contains("CanNotOpenDungeonByUnlockPreviousMap"), "one notice only");
			lock (errors)
				Assert.True(errors.Count == 0, string.Join("\n", errors));
		});
	}
}
