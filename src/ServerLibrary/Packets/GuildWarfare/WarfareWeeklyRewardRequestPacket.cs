using System;
using UnityEngine;
using Assets.Script.Common;
using Assets.Script.Engine;
using ServerLibrary.Packets.Guild;

namespace ServerLibrary.Packets.GuildWarfare
{
    /// <summary>
    /// Asks for the weekly reward of a territory.
    /// </summary>
    public class WarfareWeeklyRewardRequestPacket : AbstractRequestPacket, IPacket
    {
        public int TerritoryID;

        #region IPacket member

        public PacketID ID
        {
            get { return PacketID.WarfareWeeklyRewardRequest; }
        }

        #endregion
    }
}
