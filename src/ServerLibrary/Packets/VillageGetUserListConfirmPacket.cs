/*
 * Reply that lists users as a UserInfo array; the parameterless constructor leaves UserInfos null
 * until it is assigned.
 */
using Assets.Script.Engine;
using UnityEngine;

namespace ServerLibrary.Packets
{
    public class VillageGetUserListConfirmPacket : IPacket
    {
        public UserInfo[] UserInfos;

        public VillageGetUserListConfirmPacket()
        {
        }

        #region IPacket member

        public PacketID ID
        {
            get { return PacketID.VillageGetUserListConfirm; }
        }

        #endregion
    }
}
