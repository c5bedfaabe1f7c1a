using System;
using Assets.Script;
using Assets.Script.Engine;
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
}
