/*
 * Checks the client mail box two ways. Against a session, mail comes at login and from the
 * accrue-time reward, one gold mail is received, then the rest all at once, and a shop product's
 * rune choice mail is spent. On a bare MailBoxManager, Refresh sorts mail into category tabs by
 * MailType, ReceiveMail takes one out and Update counts timed mail down. A list row is also
 * checked for passing a mail number beyond int range to its callback.
 */
using System;
using Assets.Script.Common;
using Assets.Script.Engine;
using ServerLibrary.Packets;
using ServerLibrary.Packets.LoginServer;
using Xunit;

/// <summary>
/// The mail box as MailBoxAction fills it from NewMailConfirm and MailBoxDialog empties it on a
/// MailItemReceiveConfirm; the dialog's tabs read the per-category counts.
/// </summary>
[Collection("Engine")]
public class MailBoxManagerTests
{
	[Fact]
	public void AMailTheServerSentIsReceivedIntoTheWalletOnceAndLeavesTheBox()
	{
		Engine engine = new Engine(null);
		Engine.Instance = engine;
		using (StandInSession session = new StandInSession())
		{
			var game = session.Enter("Mailer");
			// The day's attendance comes by mail at login, the first accrue-time tier in its reply; NewMail
			// has nothing more (the box would show each twice).
			engine.MailBoxManager.Refresh(session.Authorized.MailBoxInfos);
			// The reward confirm carries its mails in the client updater, not in MailBoxInfos;
			// both lists go through the same Refresh.
			engine.MailBoxManager.Refresh(session.Request<AccrueRewardReceiveConfirmPacket>(game, new AccrueRewardReceiveRequestPacket())._ClientUpdater._Mails);
			Assert.Empty(session.Request<NewMailConfirmPacket>(game, new NewMailRequestPacket()).MailBoxInfos);
			int presents = engine.MailBoxManager.GetMailTypeCount(MailBoxCategory.Presents);
			// More than one present is needed: one gold mail is taken singly below and the rest
			// must still be there for the receive-all.
			Assert.True(presents > 1);
			// Each is titled by its kind's DialogTable text (the attendances', the accrue time's), as its row reads it.
			GrowthTests.LoadTable("DialogTable", DialogTable.Load);
			Assert.All(engine.MailBoxManager.Get(MailBoxCategory.Presents), m => Assert.Matches("^Dialog300[1-3]$", UIUnitConverter.StringIndexToString(m.StringIndex, m.SenderName)));
			// The first gold mail of the tab; gold.MailNO is read next, so the tab must hold one.
			MailBoxInfo gold = engine.MailBoxManager.Get(MailBoxCategory.Presents).Find(m => m.MailType == MailType.Gold);

			MailItemReceiveConfirmPacket taken = session.Request<MailItemReceiveConfirmPacket>(game, new MailItemReceiveRequestPacket { MailNO = gold.MailNO });
			Assert.True(taken.IsSuccess);
			// The server's confirm does not change the local box; ReceiveMail with the confirmed
			// number takes it out, so the count falls from presents to presents - 1.
			engine.MailBoxManager.ReceiveMail(MailBoxCategory.Presents, taken.MailNO);
			Assert.Equal(presents - 1, engine.MailBoxManager.GetMailTypeCount(MailBoxCategory.Presents));
			// Asking for the same number again is refused, so a mail pays out only once.
			Assert.False(session.Request<MailItemReceiveConfirmPacket>(game, new MailItemReceiveRequestPacket { MailNO = gold.MailNO }).IsSuccess);

			MailItemReceiveAllConfirmPacket all = session.Request<MailItemReceiveAllConfirmPacket>(game, new MailItemReceiveRequestAllPacket { MailBoxCategory = MailBoxCategory.Presents });
			// Every remaining present is deleted: with three presents and one taken above, two
			// numbers come back.
			Assert.Equal(presents - 1, all.DeleteMailNOs.Length);
			// The receive-all reply's Gold must exceed the single receive's, the remaining mail
			// having added to it.
			Assert.True(all.Gold.RawValue > taken.Gold.RawValue);
			Assert.Empty(session.Request<NewMailConfirmPacket>(game, new NewMailRequestPacket()).MailBoxInfos);
		}
	}

	[Fact]
	public void ARuneChoiceMailGivesTheRuneChosenOnceAndNoneOutsideItsRow()
	{
		Engine.Instance = new Engine(null);
		using (StandInSession session = new StandInSession())
		{
			var game = session.Enter("Chooser");
			// Shop product 15 answers with mail in its result; the first of them must be the rune
			// choice.
			MailBoxInfo mail = session.Request<ShopPurchaseConfirmPacket>(game, new ShopPurchaseRequestPacket(15)).ResultProduct.MailBoxInfos[0];
			Assert.Equal(MailType.SelectedRune, mail.MailType);
			Func<byte, SelectedRuneConfirmPacket> choose = position =>
				session.Request<SelectedRuneConfirmPacket>(game, new SelectedRuneRequestPacket { MailNO = mail.MailNO, Position = position });

			// Position 2 is refused, and the mail is still there to be chosen from afterwards.
			Assert.False(choose(2).IsSuccess);
			SelectedRuneConfirmPacket chosen = choose(1);
			Assert.True(chosen.IsSuccess);
			Assert.Equal(31002, chosen.StackInventoryItem.StackItemTableID.m_value);
			Assert.Equal(1, chosen.StackInventoryItem.Count);
			// Once a rune is chosen the mail is spent, and choosing the same position again fails.
			Assert.False(choose(1).IsSuccess);
		}
	}

	static MailBoxInfo Mail(long mailNo, MailType type, PeriodType period, int remainSec)
	{
		return new MailBoxInfo { MailNO = mailNo, MailType = type, PeriodType = period, RemainSec = remainSec };
	}

	[Fact]
	public void AMailRowHandsItsWholeMailNumberToTheReceiveCallback()
	{
		Engine.Instance = new Engine(null);
		GrowthTests.LoadTable("UiStringTable", UIStringTable.Load);
		MailBoxListRenderer row = (MailBoxListRenderer)UnityEngine.Host.AddFilled(new UnityEngine.GameObject(), typeof(MailBoxListRenderer));
		long claimed = 0;
		// 5000000000 is above int.MaxValue (2147483647), so narrowing the mail number to int on
		// its way to the callback would change it.
		row.setData(Mail(5000000000L, MailType.Gold, PeriodType.Permanent, 0), (mailNo, type, value) => claimed = mailNo);

		// The click calls the callback before returning, so claimed can be checked at once.
		row.OnButtonClick();

		Assert.Equal(5000000000L, claimed);
		UIStringTable.Clear();
	}

	[Fact]
	public void NewMailIsSortedIntoTabsAndAReceiveConfirmTakesTheMailOut()
	{
		MailBoxManager mailBox = new MailBoxManager();
		mailBox.Refresh(new[]
		{
			Mail(1, MailType.PVE_TICKET, PeriodType.Permanent, 0),
			Mail(2, MailType.StackItem, PeriodType.Permanent, 0),
			Mail(3, MailType.SelectedRune, PeriodType.Permanent, 0),
			Mail(4, MailType.Gold, PeriodType.Permanent, 0),
		});

		// PVE_TICKET goes to Tickets, StackItem and SelectedRune both to Gachas, Gold to Presents.
		Assert.Equal(1, mailBox.GetMailTypeCount(MailBoxCategory.Tickets));
		Assert.Equal(2, mailBox.GetMailTypeCount(MailBoxCategory.Gachas));
		Assert.Equal(1, mailBox.GetMailTypeCount(MailBoxCategory.Presents));

		mailBox.ReceiveMail(MailBoxCategory.Gachas, 2);

		Assert.Equal(3, mailBox.GetTotalMailCount());
		Assert.Equal(new long[] { 3 }, mailBox.Get(MailBoxCategory.Gachas).ConvertAll(m => m.MailNO).ToArray());
	}

	[Fact]
	public void TimedMailCountsDownInWholeSecondsAndIsDroppedWhenItRunsOutButPermanentMailStays()
	{
		MailBoxManager mailBox = new MailBoxManager();
		MailBoxInfo timed = Mail(1, MailType.Gold, PeriodType.Peroid, 3);
		mailBox.Refresh(new[] { timed, Mail(2, MailType.Gem, PeriodType.Permanent, 0) });

		// Update adds up fractional seconds: 0.6 is short of a whole second, so RemainSec stays 3;
		// the next 0.6 makes 1.2, one second off with 0.2 carried; 1.0 more makes 2.2 and
		// RemainSec 1. The manager changes the very object passed to Refresh.
		mailBox.Update(0.6f);
		Assert.Equal(3, timed.RemainSec);
		mailBox.Update(0.6f);
		Assert.Equal(2, timed.RemainSec);
		mailBox.Update(1.0f);
		Assert.Equal(1, timed.RemainSec);
		Assert.Equal(2, mailBox.GetTotalMailCount());

		// At 3.2 seconds the timed gold mail runs out and leaves the box; only the permanent gem
		// mail stays in Presents.
		mailBox.Update(1.0f);
		Assert.Equal(new long[] { 2 }, mailBox.Get(MailBoxCategory.Presents).ConvertAll(m => m.MailNO).ToArray());
	}
}
