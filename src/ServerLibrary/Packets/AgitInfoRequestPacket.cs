using System;
using UnityEngine;
using Assets.Script.Common;
using Assets.Script.Engine;
using ServerLibrary.Packets.Guild;

namespace ServerLibrary.Packets
{
    /// <summary>
    /// Asks the game server which agit rooms the guild has.
    /// </summary>
    public class AgitInfoRequestPacket : AbstractRequestPacket, IPacket
    {
        public GuildID GuildID;

        #region IPacket member

        public PacketID ID
        {
            get { return PacketID.AgitInfoRequest; }
        }

        #endregion
    }
}
