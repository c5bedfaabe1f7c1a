/*
 * Empty apart from its PacketID: the packet itself is the whole signal, with no fields and no
 * success check.
 */
using System;
using UnityEngine;
using Assets.Script.Common;
using Assets.Script.Engine;
using ServerLibrary.Packets.Guild;

namespace ServerLibrary.Packets.GuildBattle
{
    /// <summary>
    /// The guild battle begins.
    /// </summary>
    public class MultiGuildBattleStartPacket : IPacket
    {
        #region IPacket member

        public PacketID ID
        {
            get { return PacketID.MultiGuildBattleStart; }
        }

        #endregion
    }
}
