using System;
using System.Collections.Generic;
using System.Threading;
using Assets.Script.Common;
using ServerLibrary;
using ServerLibrary.Packets;
using ServerLibrary.Packets.LoginServer;
using GameHost;
using UnityEngine;
using Xunit;

/// <summary>
/// Users of the client's own ClientNetwork in the village of the game-server stand-in, as
/// ServerConnectorScript and VillageServerConnectorScript take them there: login, authorize,
/// a character (StandInSession), VillageRequest, AuthorizeVillage on the village server and the
/// state the scene's logic sends.
/// </summary>
[Collection("Engine")]
public class VillageTests
{
	class User
	{
		public ClientNetwork Game;
		public ClientNetwork Village;
		public UserID UserID;
		public NetID NetID;
	}

	static void Send(ClientNetwork network, IPacket packet)
	{
		network.Send(packet);
		network.FlushSend();
	}

	static User Enter(StandInSession session, string name, Vector3 position = default(Vector3))
	{
		User user = new User { Game = session.Enter(name), UserID = session.UserID };
		VillageConfirmPacket village = session.Request<VillageConfirmPacket>(user.Game, new VillageRequestPacket());
		user.Village = session.Connect(village.VillagePort);
		AuthorizeVillageConfirmPacket authorized = session.Request<AuthorizeVillageConfirmPacket>(user.Village,
			new AuthorizeVillageRequestPacket(user.UserID, village.InstantKey, village.VillageID, position, 0f));
		Assert.True(authorized.IsSuccess);
		user.NetID = authorized.NetID;
		return user;
	}

	[Fact]
	public void UsersInOneChannelSeeEachOtherEnterMoveChatAndLeaveForTheCamp()
	{
		using (StandInSession session = new StandInSession())
		{
			User ann = Enter(session, "Ann");
			User bob = Enter(session, "Bob");
			Send(ann.Village, new VillageChangeUserStatePacket(VillageUserState.VILLAGE_NORMAL));
			Send(bob.Village, new VillageChangeUserStatePacket(VillageUserState.VILLAGE_NORMAL));

			VillageUserEnterPacket bobSeen = session.Notice<VillageUserEnterPacket>(ann.Village);
			Assert.Equal(bob.NetID, bobSeen.PlayerInfo.NetID);
			Assert.Equal("Bob", bobSeen.PlayerInfo.CreatureName);
			Assert.Equal(ann.NetID, session.Notice<VillageUserEnterPacket>(bob.Village).PlayerInfo.NetID);

			Send(bob.Village, new MoveDirectionPacket(bob.NetID, new Vector3(3f, 0f, 4f), 90f, true));
			MoveDirectionPacket move = session.Notice<MoveDirectionPacket>(ann.Village);
			Assert.Equal(bob.NetID, move.NetID);
			Assert.Equal(3f, move.Position.x);

			Send(bob.Village, new VillageSendChatPacket("hello"));
			VillageChatPacket chat = session.Notice<VillageChatPacket>(ann.Village);
			Assert.Equal("hello", chat.Msg);
			Assert.Equal(bob.NetID, chat.NetID);

			Send(bob.Village, new VillageChangeUserStatePacket(VillageUserState.CAMP));
			Assert.Equal(bob.NetID, session.Notice<VillageUserLeavePacket>(ann.Village).NetID);
			Send(bob.Village, new VillageSendChatPacket("from the camp"));
			Send(bob.Village, new VillageChangeUserStatePacket(VillageUserState.VILLAGE_NORMAL));
			Assert.Equal(bob.NetID, session.Notice<VillageUserEnterPacket>(ann.Village).PlayerInfo.NetID);
			Assert.Null(ann.Village.PopSinglePacket());
		}
	}

	[Fact]
	public void AWhisperReachesTheNamedUserAndAnUnknownNameIsRefused()
	{
		using (StandInSession session = new StandInSession())
		{
			User ann = Enter(session, "Ann");
			User bob = Enter(session, "Bob");

			Assert.True(session.Request<WhisperConfirmPacket>(bob.Game, new WhisperRequestPacket("Ann", "psst")).IsSuccess);
			WhisperNotifyPacket whisper = session.Notice<WhisperNotifyPacket>(ann.Village);
			Assert.Equal("psst", whisper.Message);
			Assert.Equal("Bob", whisper.SenderCreatureName);

			Assert.False(session.Request<WhisperConfirmPacket>(bob.Game, new WhisperRequestPacket("Nobody", "psst")).IsSuccess);
		}
	}

	[Fact]
	public void AChannelMoveLeavesTheOldChannelAndChannelZeroIsRefused()
	{
		using (StandInSession session = new StandInSession())
		{
			User ann = Enter(session, "Ann");
			User bob = Enter(session, "Bob");
			Send(ann.Village, new VillageChangeUserStatePacket(VillageUserState.VILLAGE_NORMAL));
			Send(bob.Village, new VillageChangeUserStatePacket(VillageUserState.VILLAGE_NORMAL));
			session.Notice<VillageUserEnterPacket>(ann.Village);

			Assert.False(session.Request<VillageMoveConfirmPacket>(bob.Game, new VillageMoveRequestPacket(0)).IsSuccess);
			VillageMoveConfirmPacket moved = session.Request<VillageMoveConfirmPacket>(bob.Game, new VillageMoveRequestPacket(2));
			Assert.True(moved.IsSuccess);
			ClientNetwork second = session.Connect(moved.VillagePort);
			Assert.True(session.Request<AuthorizeVillageConfirmPacket>(second, new AuthorizeVillageRequestPacket(bob.UserID, moved.InstantKey, 2, Vector3.zero, 0f)).IsSuccess);
			Assert.Equal(bob.NetID, session.Notice<VillageUserLeavePacket>(ann.Village).NetID);

			// The socket of the old channel closing tells nobody anything more.
			bob.Village.Close();
			Send(second, new VillageChangeUserStatePacket(VillageUserState.VILLAGE_NORMAL));
			Send(second, new VillageSendChatPacket("channel two"));
			Thread.Sleep(200);
			Assert.Null(ann.Village.PopSinglePacket());
		}
	}

	[Fact]
	public void ANameChangeSpendsItsMailAndANameTakenIsRefused()
	{
		using (StandInSession session = new StandInSession())
		{
			User ann = Enter(session, "Ann");
			User bob = Enter(session, "Bob");
			// The shop's name change ticket (ShopTable 31) comes as the mail NameChangeDialog spends.
			MailBoxInfo mail = Assert.Single(session.Request<ShopPurchaseConfirmPacket>(bob.Game, new ShopPurchaseRequestPacket(31)).ResultProduct.MailBoxInfos);
			Assert.Equal(MailType.NickNameChange, mail.MailType);
			Func<string, NameChangeConfirmPacket> rename = name => session.Request<NameChangeConfirmPacket>(bob.Game, new NameChangeRequestPacket(name, (int)mail.MailNO, new ClassID(1)));

			Assert.False(rename("Ann").IsSuccess);
			Assert.True(rename("Robert").IsSuccess);
			Assert.False(rename("Bobby").IsSuccess);
			Send(ann.Village, new VillageChangeUserStatePacket(VillageUserState.VILLAGE_NORMAL));
			Send(bob.Village, new VillageChangeUserStatePacket(VillageUserState.VILLAGE_NORMAL));
			Assert.Equal("Robert", session.Notice<VillageUserEnterPacket>(ann.Village).PlayerInfo.CreatureName);
		}
	}

	[Fact]
	public void ATradeSpendsTheProductAndCoinsForTheResultAndTooFewCoinsAreRefused()
	{
		using (StandInSession session = new StandInSession())
		{
			ClientNetwork game = session.Enter("Ann");
			Assert.Contains(session.Authorized.EventInfos, e => e.ServerEventType == ServerEventType.Trade_Open && e.Value == 1);
			// TradeTable 1: 2 potions (30001) and 10 trade coins (39002) a time for a token (39001); a new
			// character has 10 potions and 30 coins.
			TradeConfirmPacket traded = session.Request<TradeConfirmPacket>(game, new TradeRequestPacket { TradeID = 1, TradeCount = 2 });
			Assert.True(traded.IsSuccess);
			Assert.Equal(new[] { 6, 10, 2 }, Array.ConvertAll(traded.StackInventoryItems, item => item.Count));
			Assert.False(session.Request<TradeConfirmPacket>(game, new TradeRequestPacket { TradeID = 1, TradeCount = 2 }).IsSuccess);
		}
	}

	[Fact]
	public void AfterReturningToCharacterSelectANameTakenIsRefusedAndTheOthersSeeTheNextCharacterSelected()
	{
		using (StandInSession session = new StandInSession())
		{
			User ann = Enter(session, "Ann");
			User bob = Enter(session, "Bob");

			Assert.True(session.Request<ReturnToCreatreSelectConfirmPacket>(bob.Game, new ReturnToCreatureSelectRequestPacket()).Success);
			Assert.Equal((CreateCreatureConfirmPacket.ResultType)LoginConfirmPacket.ResultType.NameDuplicated,
				session.Request<CreateCreatureConfirmPacket>(bob.Game, new CreateCreatureRequestPacket { ClassID = new ClassID(2), CreatureName = "Ann" }).Result);
			session.Request<CreateCreatureConfirmPacket>(bob.Game, new CreateCreatureRequestPacket { ClassID = new ClassID(2), CreatureName = "Bobby" });
			Assert.True(session.Request<SelectCreatureConfirmPacket>(bob.Game, new SelectCreatureRequestPacket(new ClassID(2))).Success);
			Send(ann.Village, new VillageChangeUserStatePacket(VillageUserState.VILLAGE_NORMAL));
			Send(bob.Village, new VillageChangeUserStatePacket(VillageUserState.VILLAGE_NORMAL));
			Assert.Equal("Bobby", session.Notice<VillageUserEnterPacket>(ann.Village).PlayerInfo.CreatureName);
		}
	}

	[Fact]
	public void TheAuctionGivesAKeyOnEnteringAndLeavingItTwiceFails()
	{
		using (StandInSession session = new StandInSession())
		{
			User ann = Enter(session, "Ann");

			Assert.NotEqual(0, session.Request<EnterAuctionConfirmPacket>(ann.Game, new EnterAuctionRequestPacket()).AuthKey);
			LeaveAuctionConfirmPacket left = session.Request<LeaveAuctionConfirmPacket>(ann.Game, new LeaveAuctionRequestPacket());
			Assert.True(left.IsSuccess);
			Assert.False(left.UpdateInventory || left.UpdateStackInventory || left.UpdateGem);
			Assert.False(session.Request<LeaveAuctionConfirmPacket>(ann.Game, new LeaveAuctionRequestPacket()).IsSuccess);
		}
	}

	/// <summary>
	/// As the user plays it: the town entry, a walk up into the training ground's gate (its scene loads and the stand-in
	/// sees the player in the battle zone), a walk up into its gate back to the village, with no error logged.
	/// </summary>
	[Fact]
	public void AWalkIntoTheGateEntersTheTrainingGroundAndItsGateLeadsBackToTheVillage()
	{
		StartTests.ToTheCamp((errors, log) =>
		{
			Func<string, int> seen = ToTheVillage(log);
			Commands.Run("move 0 100 4");
			StartTests.RunUntil(() => seen("enters zone 2 of channel 1 (VILLAGE_BATTLE)") == 1 && Commands.Look().Contains("<pauseButton>"), "the training ground");
			Commands.Run("move 0 100 4");
			StartTests.RunUntil(() => seen("leaves zone 2") == 1 && seen("enters zone 1 of channel 1") == 2, "the village again");
			BackToTheCamp();
			lock (errors)
				Assert.True(errors.Count == 0, string.Join("\n", errors));
		});
	}

	// From the camp into the village, its event missions closed; what counts the stand-in's log lines that hold a text.
	static Func<string, int> ToTheVillage(List<string> log)
	{
		Func<string, int> seen = text => { lock (log) return log.FindAll(line => line.Contains(text)).Count; };
		Assert.True(Commands.Tap("m_button@TownBtnLabel"));
		StartTests.RunUntil(() => Commands.Look().Contains("<m_exitButton>") && seen("enters zone 1 of channel 1") == 1, "the village");
		Assert.True(Commands.Tap("m_exitButton"));
		return seen;
	}

	// Back to the camp by the menu bar (after a move: the village's menu shows once the player has stopped), where the
	// next start comes back to.
	static void BackToTheCamp()
	{
		Commands.Run("move 100 0 0.5");
		StartTests.RunUntil(() => Assets.Script.Engine.Engine.Instance.UIContainer.HudScene.IsPossibleButtonEvent, "the village's menu");
		Assert.True(Commands.Tap("m_button@Camp"));
		StartTests.RunUntil(() => Commands.Look().Contains("<ConfirmButton>"), "the camp's question");
		Assert.True(Commands.Tap("ConfirmButton"));
		StartTests.RunUntil(() => UnityEngine.Object.FindObjectOfType<Assets.Script.CampFireLogicScript>() != null, "the camp");
	}

	// The host runs until the other user's socket has had a packet of that type (others before it are passed over).
	static T Heard<T>(ClientNetwork network, string what) where T : class, IPacket
	{
		T heard = null;
		StartTests.RunUntil(() =>
		{
			for (IPacket packet; heard == null && (packet = network.PopSinglePacket()) != null;)
				heard = packet as T;
			return heard != null;
		}, what);
		return heard;
	}

	/// <summary>
	/// The host's player and another user (the test's own client) in one village: the other's emote plays on their
	/// character; one's own, from the emotion dialog a touch on one's character opens, reaches them with one's NetID; a
	/// touch on their character opens its community menu, whose whisper reaches them and whose block lists them.
	/// </summary>
	[Fact]
	public void EmotesGoBothWaysAndATouchOnAnotherCharacterWhispersToThemAndBlocksThem()
	{
		StartTests.ToTheCamp((errors, log) =>
		{
			ToTheVillage(log);
			Assets.Script.Engine.CreatureScript me = Assets.Script.Engine.Engine.Instance.Player;
			using (StandInSession session = new StandInSession(Config.LoginServerPort))
			{
				// Beside the player, nearer the camera (which looks down -z): a touch reaches each of them.
				User bob = Enter(session, "Bob", me.Position + new Vector3(-2f, 0f, 2f));
				Send(bob.Village, new VillageChangeUserStatePacket(VillageUserState.VILLAGE_NORMAL));
				Assets.Script.Engine.CreatureScript bobSeen = null;
				StartTests.RunUntil(() => (bobSeen = Assets.Script.Engine.Engine.Instance.CreatureRepository.Get(bob.NetID)) != null, "Bob's character");

				Send(bob.Village, new ActiviconPacket(ActiviconState.nonbattle_smile));
				StartTests.RunUntil(() => bobSeen.CurrentStateType == Assets.Script.Engine.CreatureStateType.Acting, "Bob's smile played");
				Commands.Run("touch Knights1");
				StartTests.RunUntil(() => Commands.Look().Contains("<m_smileButton>"), "the emotion dialog");
				Assert.True(Commands.Tap("m_smileButton"));
				ActiviconPacket smile = Heard<ActiviconPacket>(bob.Village, "the player's smile");
				Assert.Equal(me.NetID, smile.NetID);
				Assert.Equal(ActiviconState.nonbattle_smile, smile.State);

				Commands.Run("touch Bob");
				StartTests.RunUntil(() => Commands.Look().Contains("SendWhisper"), "Bob's community menu");
				Assert.True(Commands.Tap("m_button@SendWhisper"));
				UnityEngine.Host.RunFrames(10);
				// The chat dialog opens on its whisper tab, its field filled with the name; the line typed after it.
				ChatDialog chat = Assets.Script.Engine.Engine.Instance.UIContainer.GetChatDialog;
				Assert.Equal("ChatTargetWhisper", chat.GetComponentInChildren<TabContainer>().selectedTabbutton.label.text);
				UIInput field = Array.Find(chat.GetComponentsInChildren<UIInput>(), input => input.name == "m_chatInputField");
				Assert.Equal("Bob ", field.value);
				Assert.True(Commands.Type("m_chatInputField", "Bob psst"));
				Assert.Equal("psst", Heard<WhisperNotifyPacket>(bob.Village, "the whisper").Message);

				Commands.Run("touch Bob");
				StartTests.RunUntil(() => Commands.Look().Contains("BlockUserBlock"), "Bob's community menu again");
				Assert.True(Commands.Tap("m_button@BlockUserBlock"));
				StartTests.RunUntil(() => Commands.Look().Contains("<ConfirmButton>"), "the block's question");
				Assert.True(Commands.Tap("ConfirmButton"));
				Assert.True(BlockUsers.IsBlockUser(bob.UserID.RawValue));
				// The list is the process's (a later test's user may have the same id).
				BlockUsers.Remove(bob.UserID.RawValue);
			}
			BackToTheCamp();
			lock (errors)
				Assert.True(errors.Count == 0, string.Join("\n", errors));
		});
	}
}
