using System;
using UnityEngine;
using Assets.Script.Common;
using Assets.Script.Engine;
using ServerLibrary.Packets.Guild;

namespace ServerLibrary.Packets.GuildBattle
{
    /// <summary>
    /// A buff zone of the guild battle has been activated.
    /// </summary>
    public class GuildBattleBuffZoneActivatePacket : IPacket
    {
        #region IPacket member

        public PacketID ID
        {
            get { return PacketID.GuildBattleBuffZoneActivate; }
        }

        #endregion
    }
}
