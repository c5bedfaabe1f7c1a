/*
 * Holds a single bool, Result, and its PacketID; unlike the confirm packets it has no
 * ISuccessCheckPacket members, so a reader checks Result directly.
 */
using System;
using UnityEngine;
using Assets.Script.Common;
using Assets.Script.Engine;
using ServerLibrary.Packets.Guild;

namespace ServerLibrary.Packets.GuildBattle
{
    /// <summary>
    /// Whether an opponent guild was found.
    /// </summary>
    public class GuildBattleSearchResultNotifyPacket : IPacket
    {
        public bool Result;

        #region IPacket member

        public PacketID ID
        {
            get { return PacketID.GuildBattleSearchResultNotify; }
        }

        #endregion
    }
}
