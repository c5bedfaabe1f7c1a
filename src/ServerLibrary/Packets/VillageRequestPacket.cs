/*
 * Request with no fields, identified only by its VillageRequest packet ID.
 */
using Assets.Script.Engine;
using UnityEngine;

namespace ServerLibrary.Packets
{
    public class VillageRequestPacket : IPacket
    {
        #region IPacket member

        public PacketID ID
        {
            get { return PacketID.VillageRequest; }
        }

        #endregion
    }
}
