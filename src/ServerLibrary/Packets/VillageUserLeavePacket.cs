/*
 * Notice that the user with this NetID left; NetID is its only field.
 */
using Assets.Script.Engine;
using UnityEngine;

namespace ServerLibrary.Packets
{
    public class VillageUserLeavePacket : IPacket
    {
        public NetID NetID;

        #region IPacket member

        public PacketID ID
        {
            get { return PacketID.VillageUserLeave; }
        }

        #endregion
    }
}
