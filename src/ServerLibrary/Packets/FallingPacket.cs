/*
 * Reports that the object NetID is falling. It carries a Unity world Position, a Direction float
 * and the attacker's NetID.
 */
using ServerLibrary;
using UnityEngine;

namespace ServerLibrary.Packets
{
    public class FallingPacket : IPacket
    {
        public NetID NetID;
        public Vector3 Position;
        public float Direction;
        public NetID AttackerNetID;

        /// <summary>
        /// Copies the four arguments into their fields. Vector3 is a struct, so Position holds its
        /// own copy.
        /// </summary>
        public FallingPacket(NetID netId, Vector3 position, float direction, NetID attackerNetID)
        {
            this.NetID = netId;
            this.Position = position;
            this.Direction = direction;
            this.AttackerNetID = attackerNetID;
        }

        public FallingPacket()
        { }

        public PacketID ID
        {
            get { return PacketID.Falling; }
        }
    }
}
