/*
 * Notice that pairs the user's NetID with the new Level that user reached.
 */
using Assets.Script.Engine;
using UnityEngine;

namespace ServerLibrary.Packets
{
    public class VillageUserLevelChangedPacket : IPacket
    {
        public NetID NetID;
        public Level Level;

        #region IPacket member

        public PacketID ID
        {
            get { return PacketID.VillageUserLevelChanged; }
        }

        #endregion
    }
}
