// Stands in for the game's servers: one account of the game-server stand-in, made from what the client sends and kept in memory only.
using System;
using System.Collections.Generic;
using System.Threading;
using ServerLibrary.Packets;
using UnityEngine;
using PlatformID = ServerLibrary.Packets.PlatformID;

namespace GameServerStandIn
{
	/// <summary>
	/// An account as the client has told it: the platform token it logs in with, its (knightage)
	/// name, the characters it created, the one it selected, and the keys handed out to enter the
	/// game and village servers.
	/// </summary>
	public partial class Account
	{
		public UserID UserID;
		public string AccessToken;
		public PlatformID PlatformID;
		public string UserName = string.Empty;

		public Gold Gold = new Gold(0);
		public Gem Gem = new Gem(0);
		// One per UserTicketType, in type order (TicketManager.Set puts each at the index of its type).
		public UserTicketInfo[] UserTicketInfos;
		// By class: what each character owns.
		public readonly Dictionary<int, CreatureInventory> Inventories = new Dictionary<int, CreatureInventory>();

		public readonly List<CreatureInfo> Creatures = new List<CreatureInfo>();
		public int SelectedClassID = -1;
		// By class: -1 until the client says how far it has gone, which asks whether to play it.
		public readonly Dictionary<int, int> TutorialSequences = new Dictionary<int, int>();

		public long InstantKey;
		public long VillageKey;
		public int VillageID;
		public NetID VillageNetID = NetID.Invalid;
		public Vector3 VillagePosition;
		public float VillageRotationY;
		public VillageUserState VillageState;
		public DateTime AuthorizedAt;

		public CreatureInfo FindCreature(int classID)
		{
			return Creatures.Find(c => c.ClassID == classID);
		}

		/// <summary>
		/// What the character of the class owns, made empty the first time it is asked for.
		/// </summary>
		public CreatureInventory GetInventory(int classID)
		{
			CreatureInventory inventory;
			if (Inventories.TryGetValue(classID, out inventory) == false)
			{
				inventory = new CreatureInventory();
				Inventories[classID] = inventory;
			}
			return inventory;
		}

		/// <summary>
		/// The selected character's goods, or null before one is selected.
		/// </summary>
		public CreatureInventory SelectedInventory
		{
			get { return SelectedClassID == -1 ? null : GetInventory(SelectedClassID); }
		}

		/// <summary>
		/// A new item of the table id with an id no other item of the stand-in has, unequipped (in no
		/// slot group), its value the lowest of its ItemTable row (MinValue), its sockets empty.
		/// </summary>
		public static InventoryItem NewItem(ItemTableID itemTableID)
		{
			int value = DataTables.Int(DataTables.Find("ItemTable", "Id", itemTableID.RawValue.ToString()), "MinValue");
			return new InventoryItem(new ItemID(Interlocked.Increment(ref s_lastItemID)), itemTableID, EquipIndex.None, value, 1, 0, new DynamicOption[0], EmptySockets(itemTableID))
			{
				LegendDynamicOptions = new DynamicOption[0],
				EquipmentSlotGroup = EquipmentSlotGroup.INVALID_EQUIPMENT_SLOT_GROUP,
			};
		}

		private static long s_lastItemID;

		/// <summary>
		/// The account's tickets at their caps: the PVE cap is the story tickets LevelTable gives
		/// the highest level of its characters (level 1 with none), the guild warfare one 1 (as
		/// TicketManager.UserTicketTypeMaxCount has them); a type with no cap gets none.
		/// </summary>
		public void FillUserTickets()
		{
			List<UserTicketInfo> infos = new List<UserTicketInfo>();
			foreach (UserTicketType type in DistinctValues<UserTicketType>())
			{
				infos.Add(new UserTicketInfo { UserTicketType = type, TicketFormula = TicketFormula.TIME, TicketCount = UserTicketCap(type) });
			}
			UserTicketInfos = infos.ToArray();
		}

		private int UserTicketCap(UserTicketType type)
		{
			return type == UserTicketType.PVE ? StoryTicketCap() : type == UserTicketType.GUILD_WARFARE ? 1 : 0;
		}

		/// <summary>
		/// A character's tickets at the caps FormulaTable gives (TicketManager.TicketTypeMaxCount).
		/// </summary>
		public TicketInfo[] NewTicketInfos()
		{
			List<TicketInfo> infos = new List<TicketInfo>();
			foreach (TicketType type in DistinctValues<TicketType>())
			{
				int count;
				switch (type)
				{
					case TicketType.PVE: count = StoryTicketCap(); break;
					case TicketType.PVP: count = DataTables.Formula("Max_PvpLeague_Ticket_Count"); break;
					case TicketType.DEFENCE: count = DataTables.Formula("Max_Defence_Ticket_count"); break;
					case TicketType.COOP: count = DataTables.Formula("Max_Coop_Ticket_Count"); break;
					case TicketType.FREE_FOR_ALL: count = DataTables.Formula("Max_FreeForAll_Ticket_Count"); break;
					case TicketType.GUILD_BATTLE: count = DataTables.Formula("Max_GuildBattle_Ticket_Count"); break;
					default: count = 0; break;
				}
				infos.Add(new TicketInfo { TicketType = type, TicketCount = count });
			}
			return infos.ToArray();
		}

		private int StoryTicketCap()
		{
			int level = 1;
			foreach (CreatureInfo creature in Creatures)
			{
				level = Math.Max(level, creature.Level.RawValue);
			}
			Dictionary<string, string> row = DataTables.Find("LevelTable", "Level", level.ToString());
			int cap;
			return row != null && int.TryParse(row["Max_StoryTicket"], out cap) ? cap : 0;
		}

		private static List<T> DistinctValues<T>() where T : struct, Enum
		{
			List<T> values = new List<T>();
			foreach (T value in Enum.GetValues<T>())
			{
				if (values.Contains(value) == false)
				{
					values.Add(value);
				}
			}
			values.Sort();
			return values;
		}

		public int GetTutorialSequence(int classID)
		{
			int sequence;
			return TutorialSequences.TryGetValue(classID, out sequence) ? sequence : -1;
		}

		/// <summary>
		/// Whole seconds since the game server authorized this account.
		/// </summary>
		public int SecondsConnected
		{
			get { return (int)(DateTime.UtcNow - AuthorizedAt).TotalSeconds; }
		}
	}
}
