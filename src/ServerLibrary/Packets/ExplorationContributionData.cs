/*
 * Records the 64-bit damage total credited to one network ID.
 */
using System;

namespace ServerLibrary.Packets
{
	public struct ExplorationContributionData
	{
		public NetID NetID;
		public System.Int64 Damage;
	}
}
