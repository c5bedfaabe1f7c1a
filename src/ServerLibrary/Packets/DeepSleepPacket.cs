/*
 * Carries a deep-sleep event for one creature: its NetID, position and Y rotation, and the NetID
 * of the attacker.
 */
using UnityEngine;

namespace ServerLibrary.Packets
{
    public class DeepSleepPacket : IPacket
    {
        public NetID NetID;
        public Vector3 Position;
        public float RotationY;
        public NetID AttackerNetID;

        public DeepSleepPacket()
        {

        }

        public DeepSleepPacket(NetID netID, Vector3 position, float rotationY, NetID attackerNetID)
        {
            NetID = netID;
            Position = position;
            RotationY = rotationY;
            AttackerNetID = attackerNetID;
        }

        #region IPacket Implementation
        
        /// <summary>
        /// Always reports PacketID.DeepSleep, whatever the field values are.
        /// </summary>
        public PacketID ID { get { return PacketID.DeepSleep; } }

        #endregion
    }
}
