/*
 * Carries the map, the own guild, an opponent, a room number and a gem flag as public fields, plus
 * whatever AbstractRequestPacket holds.
 */
using System;
using UnityEngine;
using Assets.Script.Common;
using Assets.Script.Engine;
using ServerLibrary.Packets.Guild;

namespace ServerLibrary.Packets.GuildBattle
{
    public class GuildBattleStartRequestPacket : AbstractRequestPacket, IPacket
    {
        public MapID MapID;
        public GuildID GuildID;
        public UserID OpponentID;
        public int RoomID;
        public bool UseGem;

        #region IPacket member

        public PacketID ID
        {
            get { return PacketID.GuildBattleStartRequest; }
        }

        #endregion
    }
}
