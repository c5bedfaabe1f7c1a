/*
 * Carries one GuildID beside the AbstractRequestPacket base, naming the guild whose warfare base
 * info is wanted.
 */
using System;
using UnityEngine;
using Assets.Script.Common;
using Assets.Script.Engine;
using ServerLibrary.Packets.Guild;

namespace ServerLibrary.Packets.GuildWarfare
{
    public class GuildWarfareBaseInfosRequestPacket : AbstractRequestPacket, IPacket
    {
        public GuildID GuildID;

        #region IPacket member

        public PacketID ID
        {
            get { return PacketID.GuildWarfareBaseInfosRequest; }
        }

        #endregion
    }
}
