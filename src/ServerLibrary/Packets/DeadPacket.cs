/*
 * Carries one creature's death: the NetID that died, the NetID credited with it, the fall position
 * and Y rotation, the defeat type and the creature id.
 */
using UnityEngine;
using Assets.Script.Engine;

namespace ServerLibrary.Packets
{
    public class DeadPacket : IPacket
    {
        public NetID NetID;
        public NetID AttackerNetID;
        public Vector3 Position;
        public float RotationY;
        public DefeatType DefeatType;
        public int CreatureID;

        public DeadPacket(NetID netId, NetID attackerNetID, Vector3 position, float rotationY, DefeatType defeatType, int creatureID)
        {
            NetID = netId;
            AttackerNetID = attackerNetID;
            Position = position;
            RotationY = rotationY;
            DefeatType = defeatType;
            CreatureID = creatureID;
        }

        /// <summary>
        /// Leaves every field at its default so the fields can be set afterwards.
        /// </summary>
        public DeadPacket()
        {

        }

        #region IPacket Implementation

        /// <summary>
        /// Fixed packet kind, whatever the field values are.
        /// </summary>
        public PacketID ID { get { return PacketID.Dead; } }

        #endregion
    }
}
