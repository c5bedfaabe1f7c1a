/*
 * Notice that pairs a NetID with its new integer royal rank.
 */
using Assets.Script.Engine;
using UnityEngine;

namespace ServerLibrary.Packets
{
	public class VillageUserRoyalRankChangedPacket : IPacket
    {
        public NetID NetID;
        public int RoyalRank;

        #region IPacket member

        public PacketID ID
        {
            get { return PacketID.VillageUserRoyalRankChanged; }
        }

        #endregion
    }
}
