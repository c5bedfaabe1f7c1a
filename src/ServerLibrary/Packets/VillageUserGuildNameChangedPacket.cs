/*
 * Notice of a guild change for one NetID, carrying the new guild name and its GuildEmblemMiniInfo.
 */
using Assets.Script.Engine;
using UnityEngine;
using ServerLibrary.Packets.Guild;

namespace ServerLibrary.Packets
{
    public class VillageUserGuildNameChangedPacket : IPacket
    {
        public NetID NetID;
        public string GuildName;
        public GuildEmblemMiniInfo GuildEmblemMiniInfo;

        #region IPacket member

        public PacketID ID
        {
            get { return PacketID.VillageUserGuildNameChanged; }
        }

        #endregion
    }
}
