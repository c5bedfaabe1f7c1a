// Stands in for the game's servers: one account of the game-server stand-in, made from what the client sends and kept in memory only.
using System;
using System.Collections.Generic;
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

		// The tables that would give a new account its gold and gems are not in the data, so a new
		// account has none.
		public Gold Gold = new Gold(0);
		public Gem Gem = new Gem(0);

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
