/*
 * A request with no fields: its PacketID and the AbstractRequestPacket base are all it carries
 * when asking for ranking info.
 */
using System;
using UnityEngine;
using Assets.Script.Common;
using Assets.Script.Engine;
using ServerLibrary.Packets.Guild;

namespace ServerLibrary.Packets.GuildBattle
{
    public class GuildRankingInfoRequestPacket : AbstractRequestPacket, IPacket
    {
        #region IPacket member

        public PacketID ID
        {
            get { return PacketID.GuildRankingInfoRequest; }
        }

        #endregion
    }
}
