using System;
using Assets.Script;
using ServerLibrary.Packets;
using Xunit;
using GameEngine = Assets.Script.Engine.Engine;

[Collection("Engine")]
public class FriendsTests
{
	public FriendsTests()
	{
		GameEngine.Instance = new GameEngine(null);
	}

	/// <summary>
	/// Builds the minimal FriendInfo the list tests need: a user id and a display name; removals
	/// below match on the id even when the name differs or is empty.
	/// </summary>
	static FriendInfo Friend(long id, string name)
	{
		return new FriendInfo { UserID = new UserID(id), CreatureName = name };
	}

	[Fact]
	public void TwoAccountsFindEachOtherBecomeFriendsSendATicketByMailAndPart()
	{
		using (StandInSession session = new StandInSession())
		{
			var ann = session.Enter("Ann");
			var bo = session.Enter("Bo");
			// A name no account has is not found; the found account's id is reused for every
			// request aimed at it.
			Assert.False(session.Request<SearchUserNameConfirmPacket>(ann, new SearchUserNameRequestPacket { Name = "Nobody" }).Success);
			UserID boID = session.Request<SearchUserNameConfirmPacket>(ann, new SearchUserNameRequestPacket { Name = "Bo" }).ToFriendInfo.UserID;
			// With only two accounts, the random suggestions hold exactly the other one.
			Assert.Equal(boID, Assert.Single(session.Request<RandomFriendConfirmPacket>(ann, new RandomFriendRequestPacket()).RandomFriendInfos).UserID);
			Assert.True(session.Request<FriendInviteConfirmPacket>(ann, new FriendInviteRequestPacket { InviteUserID = boID }).IsSuccess);
			// A second invite to the same user while the first is pending is refused.
			Assert.False(session.Request<FriendInviteConfirmPacket>(ann, new FriendInviteRequestPacket { InviteUserID = boID }).IsSuccess);

			// The invitee learns the inviter's id only from the invite notice on its own
			// connection.
			UserID annID = session.Notice<FriendInviteNotifyPacket>(bo).FriendInfo.UserID;
			Assert.True(session.Request<RequestFriendAcceptConfirmPacket>(bo, new RequestFriendAcceptRequestPacket { AcceptUserID = annID }).IsSuccess);
			Assert.Equal("Bo", session.Notice<FriendAcceptNotifyPacket>(ann).FriendInfo.CreatureName);

			// A ticket a day: it reaches the friend's mail box.
			Assert.True(session.Request<FriendSendTicketConfirmPacket>(ann, new FriendSendTicketRequestPacket { FriendUserID = boID }).IsSuccess);
			Assert.False(session.Request<FriendSendTicketConfirmPacket>(ann, new FriendSendTicketRequestPacket { FriendUserID = boID }).IsSuccess);
			MailBoxInfo ticket = Assert.Single(session.Request<NewMailConfirmPacket>(bo, new NewMailRequestPacket()).MailBoxInfos);
			Assert.Equal("Ann", ticket.SenderName);
			// Taking the mail's item by its MailNO adds tickets; the sender's online list then
			// marks that friend as sent to (IsSend).
			MailItemReceiveConfirmPacket taken = session.Request<MailItemReceiveConfirmPacket>(bo, new MailItemReceiveRequestPacket { MailNO = ticket.MailNO });
			Assert.True(taken.TicketCount > 0);
			Assert.True(Assert.Single(session.Request<FriendOnlineInfoConfirmPacket>(ann, new FriendOnlineInfoRequestPacket()).FriendInfos).IsSend);

			// Deleting works from the invitee's side too; the other account gets a deleted notice
			// naming the deleter's id.
			Assert.True(session.Request<FriendDeleteConfirmPacket>(bo, new FriendDeleteRequestPacket { DeleteUserID = annID }).IsSuccess);
			Assert.Equal(boID, session.Notice<FriendDeletedNotifyPacket>(ann).FriendUserID);
			// Invited again, Bo turns it down.
			session.Request<FriendInviteConfirmPacket>(ann, new FriendInviteRequestPacket { InviteUserID = boID });
			// A cancel from the invitee ends the pending invite: the inviter is notified with
			// IsSentInvite set and its sent-invitation list is empty.
			Assert.True(session.Request<RequestFriendCancelConfirmPacket>(bo, new RequestFriendCancelRequestPacket { CancelUserID = annID }).IsSuccess);
			Assert.True(session.Notice<FriendInviteCanceledNotifyPacket>(ann).IsSentInvite);
			Assert.Empty(session.Request<FriendOnlineInfoConfirmPacket>(ann, new FriendOnlineInfoRequestPacket()).SendInvitations);
		}
	}

	[Fact]
	public void AnInvitedRandomPlayerMovesToTheInvitedListAndAnAcceptedOneToTheFriendList()
	{
		// Replays the client's own steps for a suggested player: remove from RandomList, add to
		// InvitedFriendList; FindListType then reports the new list.
		FriendsListManager friends = GameEngine.Instance.FriendsManager;
		// RandomFriendConfirm fills the suggested list; the invite confirm moves the player over.
		friends.AddList(FriendListType.RandomList, new[] { new RandomFriendInfo { UserID = new UserID(5), UserName = "Ann" } });
		friends.Remove(FriendListType.RandomList, new WarppedFriendInfo(Friend(5, "Ann")));
		friends.Add(FriendListType.InvitedFriendList, new WarppedFriendInfo(Friend(5, "Ann")));

		FriendListType type;
		Assert.True(friends.FindListType(new UserID(5), out type));
		Assert.Equal(FriendListType.InvitedFriendList, type);
		Assert.Empty(friends.GetList(FriendListType.RandomList));

		// Accepting a request: the entry looked up before the removals is the one filed as friend.
		friends.Add(FriendListType.RequestFriendList, new WarppedFriendInfo(Friend(9, "Bo")));
		WarppedFriendInfo request = friends.IndexToFriendInfo(FriendListType.RequestFriendList, new UserID(9));
		// The remove key carries only the user id, so the name checked later comes from the entry
		// fetched just before.
		friends.Remove(FriendListType.RequestFriendList, new WarppedFriendInfo(new FriendInfo { UserID = new UserID(9) }));
		friends.Add(FriendListType.FriendList, request);
		Assert.Equal("Bo", friends.IndexToFriendInfo(FriendListType.FriendList, new UserID(9)).m_info.CreatureName);
		Assert.True(friends.IsMyFriend(new UserID(9)));
	}

	[Fact]
	public void AddRefusesAKnownUserAndRemoveTakesOnlyTheFirstMatch()
	{
		// A fresh manager rather than the engine's, so its lists and dirty flag reflect only this
		// test.
		FriendsListManager friends = new FriendsListManager();
		friends.Add(FriendListType.FriendList, new WarppedFriendInfo(Friend(1, "A")));
		// The flag is cleared before the duplicate add, so a false DirtyFlag shows the refused add
		// changed nothing.
		friends.ClearDirty();
		friends.Add(FriendListType.FriendList, new WarppedFriendInfo(Friend(1, "A again")));
		Assert.False(friends.DirtyFlag());
		Assert.Single(friends.GetList(FriendListType.FriendList));

		// A batch is taken as it comes, duplicates and all; a remove takes one of them.
		friends.AddList(FriendListType.FriendList, new[] { Friend(2, "B"), Friend(2, "B") });
		// Id 1 plus two copies of id 2 make three entries; removing one id-2 entry leaves two, and
		// id 2 is still a friend.
		friends.Remove(FriendListType.FriendList, new WarppedFriendInfo(Friend(2, "")));
		Assert.Equal(2, friends.GetList(FriendListType.FriendList).Length);
		Assert.True(friends.IsMyFriend(new UserID(2)));

		// A user in no list is unknown.
		FriendListType type;
		Assert.False(friends.FindListType(new UserID(3), out type));
		// No entry was ever put in RandomList, so HasSameTypeList reports false.
		Assert.False(friends.HasSameTypeList(FriendListType.RandomList));
	}

	[Fact]
	public void AnOnlineInfoUpdatesTheListedFriendAndRestartsItsTicketBlock()
	{
		FriendsListManager friends = new FriendsListManager();
		friends.Add(FriendListType.FriendList, new WarppedFriendInfo(Friend(4, "Old")));
		// A new entry has no ticket block: its time is DateTime.MinValue.
		Assert.Equal(DateTime.MinValue, friends.GetList(FriendListType.FriendList)[0].blockSendTicketUntil);

		FriendInfo online = Friend(4, "New");
		online.IsOnline = true;
		online.RemainSec = 3600;
		// FriendInfoDataChange replaces the info of the listed entry with the same id, and
		// RemainSec 3600 sets the block about an hour ahead; checking against 59 minutes allows
		// for time passing during the test.
		friends.FriendInfoDataChange(FriendListType.FriendList, new WarppedFriendInfo(online));

		WarppedFriendInfo listed = friends.GetList(FriendListType.FriendList)[0];
		Assert.Equal("New", listed.m_info.CreatureName);
		Assert.True(listed.m_info.IsOnline);
		Assert.True(listed.blockSendTicketUntil > DateTime.Now.AddMinutes(59));
	}
}
