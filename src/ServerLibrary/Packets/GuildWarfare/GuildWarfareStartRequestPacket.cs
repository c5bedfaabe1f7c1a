/*
 * Carries the start data for a warfare: map, guild, opponent, room and territory, the bool array
 * UsingBless and the skill list; nothing here fixes the length of either array.
 */
using System;
using UnityEngine;
using Assets.Script.Common;
using Assets.Script.Engine;
using ServerLibrary.Packets.Guild;

namespace ServerLibrary.Packets.GuildWarfare
{
    public class GuildWarfareStartRequestPacket : AbstractRequestPacket, IPacket
    {
        public MapID MapID;
        public GuildID GuildID;
        public UserID OpponentID;
        public int RoomID;
        public int TerritoryID;
        public bool[] UsingBless;
        public WarfareSkillInfo[] WarfareSkillInfos;

        #region IPacket member

        public PacketID ID
        {
            get { return PacketID.GuildWarfareStartRequest; }
        }

        #endregion
    }
}
