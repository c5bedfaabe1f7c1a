/*
 * Carries the village, village server, guild and key for an agit move as public fields and names
 * its PacketID; anything else comes from AbstractRequestPacket.
 */
using System;
using UnityEngine;
using Assets.Script.Common;
using Assets.Script.Engine;
using ServerLibrary.Packets.Guild;

namespace ServerLibrary.Packets
{
    /// <summary>
    /// Asks to move into the guild agit.
    /// </summary>
    public class AgitMoveRequestPacket : AbstractRequestPacket, IPacket
    {
        public int VillageID;
        public int VillageServerID;
        public GuildID GuildID;
        public long InstantKey;

        #region IPacket member

        public PacketID ID
        {
            get { return PacketID.AgitMoveRequest; }
        }

        #endregion
    }
}
