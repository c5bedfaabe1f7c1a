/*
 * Request with no fields for the village user list, identified only by its packet ID.
 */
using Assets.Script.Engine;
using UnityEngine;

namespace ServerLibrary.Packets
{
    public class VillageGetUserListRequestPacket : IPacket
    {
        #region IPacket member

        public PacketID ID
        {
            get { return PacketID.VillageGetUserListRequest; }
        }

        #endregion
    }
}
