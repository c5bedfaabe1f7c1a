/*
 * Carries only a territory number besides what AbstractRequestPacket holds, under the
 * GuildWarfareInfoRequest id.
 */
using System;
using UnityEngine;
using Assets.Script.Common;
using Assets.Script.Engine;
using ServerLibrary.Packets.Guild;

namespace ServerLibrary.Packets.GuildWarfare
{
    public class GuildWarfareInfoRequestPacket : AbstractRequestPacket, IPacket
    {
        public int TerritoryID;

        #region IPacket member

        public PacketID ID
        {
            get { return PacketID.GuildWarfareInfoRequest; }
        }

        #endregion
    }
}
