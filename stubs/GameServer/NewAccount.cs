// Stands in for the game's servers: what a new account and a new character start with, from NewAccount.txt beside the stand-in.
using System;
using System.Collections.Generic;
using System.IO;
using ServerLibrary.Packets;

namespace GameServerStandIn
{
	/// <summary>
	/// The settings of NewAccount.txt (copied beside the program): the gold and gems a new
	/// account gets, and the items and stack items, by table id, a new character gets.
	/// </summary>
	public static class NewAccount
	{
		private static long m_gold;
		private static long m_gem;
		private static readonly List<KeyValuePair<int, int>> m_items = new List<KeyValuePair<int, int>>();
		private static readonly List<KeyValuePair<int, int>> m_stackItems = new List<KeyValuePair<int, int>>();
		private static bool m_loaded;

		private static void Load()
		{
			if (m_loaded)
			{
				return;
			}
			m_loaded = true;
			string path = Path.Combine(AppContext.BaseDirectory, "NewAccount.txt");
			if (File.Exists(path) == false)
			{
				return;
			}
			foreach (string line in File.ReadAllLines(path))
			{
				string[] words = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
				if (words.Length < 2 || words[0].StartsWith("#"))
				{
					continue;
				}
				switch (words[0])
				{
					case "Gold": m_gold = long.Parse(words[1]); break;
					case "Gem": m_gem = long.Parse(words[1]); break;
					case "Item": m_items.Add(new KeyValuePair<int, int>(int.Parse(words[1]), int.Parse(words[2]))); break;
					case "StackItem": m_stackItems.Add(new KeyValuePair<int, int>(int.Parse(words[1]), int.Parse(words[2]))); break;
				}
			}
		}

		/// <summary>
		/// A new account's gold, gems and tickets.
		/// </summary>
		public static void Give(Account account)
		{
			lock (m_items)
			{
				Load();
				account.Gold = new Gold(m_gold);
				account.Gem = new Gem(m_gem);
			}
			account.FillUserTickets();
		}

		/// <summary>
		/// A new character's items of its class, stack items and tickets.
		/// </summary>
		public static void Give(Account account, int classID)
		{
			CreatureInventory inventory = account.GetInventory(classID);
			lock (m_items)
			{
				Load();
				foreach (KeyValuePair<int, int> item in m_items)
				{
					if (item.Key == classID)
					{
						inventory.Items.Add(Account.NewItem(new ItemTableID(item.Value)));
					}
				}
				foreach (KeyValuePair<int, int> stackItem in m_stackItems)
				{
					inventory.StackItems.Add(new StackInventoryItem(new StackItemTableID(stackItem.Key), stackItem.Value, 0));
				}
			}
			inventory.TicketInfos = account.NewTicketInfos();
		}
	}
}
