// Stands in for the game's servers: what an account keeps of the challenge menu and the rest: tower records and tickets, day dungeon plays, the proof tower's last clear, dispatch, treasure boxes, alarms.
using System;
using System.Collections.Generic;
using ServerLibrary.Packets;

namespace GameServerStandIn
{
	public partial class Account
	{
		// The challenge stage a start entered, until its end.
		public MapID ChallengeMapID = MapID.Invalid;

		// Infinity tower: -1 until the first info fills them to FormulaTable's cap.
		public int InfinityTowerTickets = -1;
		public sbyte InfinityTowerLevel;
		public int InfinityTowerBestStage;
		public int InfinityTowerPlayTime;

		// Day dungeons played, by weekday type (Everyday is the gold dungeon).
		public readonly Dictionary<WeekdayType, int> WeekdayDungeonPlays = new Dictionary<WeekdayType, int>();

		// Exploration day tickets: -1 until the first info fills them.
		public int ExplorationTickets = -1;

		// Proof tower: the highest floor's map cleared, -1 for none.
		public int ProofTowerLastClearMapID = -1;

		// The dispatch under way (the DispatchMapTable map and the classes sent), none when its map is -1.
		public int DispatchMapID = -1;
		public int[] DispatchClassTypes;
		public DateTime DispatchEndTime;

		// Treasure boxes (at most five), with when each one being opened is open; release slots opened.
		public readonly List<TreasureBoxItem> TreasureBoxes = new List<TreasureBoxItem>();
		public readonly Dictionary<long, DateTime> TreasureBoxOpenTimes = new Dictionary<long, DateTime>();
		public int TreasureBoxSlots = 1;
		public long LastTreasureBoxSortNum;

		// The push and SMS alarms the settings chose.
		public AlarmInfo PushAlarm = AlarmInfo.None;
		public AlarmInfo SmsAlarm = AlarmInfo.None;
	}
}
