/*
 * Has no fields of its own; only its PacketID and what AbstractRequestPacket supplies travel with
 * it.
 */
using System;
using UnityEngine;
using Assets.Script.Common;
using Assets.Script.Engine;
using ServerLibrary.Packets.Guild;

namespace ServerLibrary.Packets.GuildBattle
{
    public class GuildBattleWeeklyRewardRequestPacket : AbstractRequestPacket, IPacket
    {
        #region IPacket member

        public PacketID ID
        {
            get { return PacketID.GuildBattleWeeklyRewardRequest; }
        }

        #endregion
    }
}
