/*
 * Holds a single TeamType and its PacketID, the same shape as the start and cancel packets, so the
 * id is what marks a completed zone.
 */
using System;
using UnityEngine;
using Assets.Script.Common;
using Assets.Script.Engine;
using ServerLibrary.Packets.Guild;

namespace ServerLibrary.Packets.GuildBattle
{
    /// <summary>
    /// A team has taken a buff zone.
    /// </summary>
    public class GuildBattleBuffZoneCompletePacket : IPacket
    {
        public TeamType TeamType;

        #region IPacket member

        public PacketID ID
        {
            get { return PacketID.GuildBattleBuffZoneComplete; }
        }

        #endregion
    }
}
