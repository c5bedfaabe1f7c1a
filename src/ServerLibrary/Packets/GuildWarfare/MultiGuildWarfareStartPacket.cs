/*
 * Holds no data; receiving its PacketID is the whole message, as with MultiGuildBattleStartPacket
 * for battles.
 */
using System;
using UnityEngine;
using Assets.Script.Common;
using Assets.Script.Engine;
using ServerLibrary.Packets.Guild;

namespace ServerLibrary.Packets.GuildWarfare
{
    /// <summary>
    /// The guild warfare begins.
    /// </summary>
    public class MultiGuildWarfareStartPacket : IPacket
    {
        #region IPacket member

        public PacketID ID
        {
            get { return PacketID.MultiGuildWarfareStart; }
        }

        #endregion
    }
}
