/*
 * Pairs a monster ID with how many of it were killed.
 */
using System;

namespace ServerLibrary.Packets
{
	public struct ExplorationMonsterKilledData
	{
		public System.Int32 MonsterID;
		public System.Int32 MonsterCount;
	}
}
