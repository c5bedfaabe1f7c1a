/*
 * Five chat tests. A guild notify is censored and raises one alarm, and a blocked sender's line is
 * left out. A village line sent with no connection becomes a system line. Channels merge newest
 * first and are capped. The block list has its limits. Banned words are replaced.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using Assets.Script.Common;
using Assets.Script.Engine;
using ServerLibrary.Packets;
using ServerLibrary.Packets.Guild;
using Xunit;

/// <summary>
/// ChatManager as Engine builds it and the game-server connector feeds it notify packets; the chat
/// dialog reads the lines back with GetMultipleTypesChats. Its logs, the banned-word table and the
/// block list are static, so these tests run one at a time.
/// </summary>
[Collection("Engine")]
public class ChatManagerTests
{
	/// <summary>
	/// Builds a table with the header Word and one banned word per line, and loads it as the shared
	/// banned-word table.
	/// </summary>
	static void LoadBannedWords(params string[] words)
	{
		string text = "Word\n" + string.Join("\n", words) + "\n";
		UnusableWorldTable.Load(new MemoryStream(Encoding.UTF8.GetBytes(text)));
	}

	[Fact]
	public void GuildChatNotifyIsFilteredRaisesTheAlarmAndABlockedSendersLineIsDropped()
	{
		LoadBannedWords("ogre");
		ChatManager chat = new ChatManager();
		List<bool> alarms = new List<bool>();
		chat.OnNewChat += alarms.Add;
		BlockUsers.Set(902, "Pest");
		try
		{
			// OGRE matches the banned word ogre regardless of case and becomes the substitution
			// text, ***.
			chat.ProcessGameServerPacekt(new GuildChattingNotifyPacket { UserID = new UserID(901), ClassID = new ClassID(0), CreatureName = "Ann", Msg = "you OGRE" });
			chat.ProcessGameServerPacekt(new GuildChattingNotifyPacket { UserID = new UserID(902), ClassID = new ClassID(1), CreatureName = "Pest", Msg = "spam" });

			Assert.Equal(new[] { "you ***" }, chat.GetMultipleTypesChats(new[] { ChatType.Guild }, 10, false, false));
			// One alarm, for Ann's line alone; Pest's blocked line raised none.
			Assert.Equal(new[] { true }, alarms);
			Assert.False(chat.HasNewChat(ChatType.Guild));
		}
		finally
		{
			BlockUsers.Remove(902);
			UnusableWorldTable.Clear();
		}
	}

	[Fact]
	public void AVillageLineSentWithNoVillageConnectionIsToldInSystemChatInstead()
	{
		Engine engine = new Engine(null);
		Engine.Instance = engine;

		new ChatAction().OnVillageSendChat("hello");

		Assert.True(engine.ChatManager.HasNewChat(ChatType.System));
		Assert.Single(engine.ChatManager.GetMultipleTypesChats(new[] { ChatType.All }, 10, false, false));
	}

	[Fact]
	public void ChannelsMergeNewestFirstAndAChannelKeepsOnlyItsLastHundredLines()
	{
		ChatManager chat = new ChatManager();
		for (int i = 1; i <= 101; i++)
			chat.AddSystemChat("system " + i);
		chat.AddPublicChat(ChatType.Guild, "guild", "Ann", new UserID(901), new ClassID(0));
		chat.AddSystemChat("system 102");

		// 101 system lines, then the guild line, then system 102; the three newest across both
		// channels, newest first, are system 102, guild and system 101.
		Assert.Equal(new[] { "system 102", "guild", "system 101" }, chat.GetMultipleTypesChats(new[] { ChatType.Guild, ChatType.System }, 3, false, false));
		List<string> system = chat.GetMultipleTypesChats(new[] { ChatType.System }, 1000, false, false);
		Assert.Equal(ChatManager.MAX_CAPACITY, system.Count);
		Assert.Equal("system 3", system[system.Count - 1]);
	}

	[Fact]
	public void TheBlockListRefusesAnEmptyNameARepeatAndAnyoneBeyondFifty()
	{
		try
		{
			// An empty name is refused; BLOCKED_USER_MAX_COUNT distinct ids then fill the list,
			// after which both a repeat id and one more user are refused.
			Assert.False(BlockUsers.Set(1000, string.Empty));
			for (int i = 0; i < BlockUsers.BLOCKED_USER_MAX_COUNT; i++)
				Assert.True(BlockUsers.Set(1000 + i, "user" + i));
			Assert.False(BlockUsers.Set(1000, "again"));
			Assert.False(BlockUsers.Set(2000, "one too many"));
			Assert.False(BlockUsers.IsBlockUser(2000));
		}
		finally
		{
			for (int i = 0; i <= BlockUsers.BLOCKED_USER_MAX_COUNT; i++)
				BlockUsers.Remove(1000 + i);
		}
	}

	[Fact]
	public void BannedWordsAreMatchedWithoutCaseLongestFirstAndEveryTime()
	{
		LoadBannedWords("bad", "badword");
		try
		{
			string text = "Bad BADWORD bad!";
			UnusableWorldTable.ReplaceText(ref text, ChatManager.CHAT_SUBSTITUTION_TEXT);
			// Longest first: BADWORD becomes *** whole, not *** followed by word, and every
			// occurrence is replaced.
			Assert.Equal("*** *** ***!", text);

			// A banned word that the substitute holds: replaced once, the search goes on after the substitute.
			LoadBannedWords("**");
			text = "a ** b";
			// Runs on a background thread with a 5-second join, so a replacement that keeps
			// finding ** inside *** fails the test instead of hanging it.
			Thread filter = new Thread(() => UnusableWorldTable.ReplaceText(ref text, ChatManager.CHAT_SUBSTITUTION_TEXT)) { IsBackground = true };
			filter.Start();
			Assert.True(filter.Join(5000), "the filter within 5 s");
			Assert.Equal("a *** b", text);
		}
		finally
		{
			UnusableWorldTable.Clear();
		}
	}
}
