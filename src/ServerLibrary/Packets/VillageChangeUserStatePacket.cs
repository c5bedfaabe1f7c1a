/*
 * Carries one VillageUserState. The one-argument constructor sets it, and the parameterless one
 * leaves State at its default value.
 */
using Assets.Script.Engine;
using UnityEngine;

namespace ServerLibrary.Packets
{
    public class VillageChangeUserStatePacket : IPacket
    {
        public VillageUserState State;
        #region IPacket member

        public PacketID ID
        {
            get { return PacketID.VillageChangeUserState; }
        }

        #endregion

        public VillageChangeUserStatePacket(VillageUserState state)
        {
            State = state;
        }

        public VillageChangeUserStatePacket()
        {
        }

    }


}
