/*
 * Describes a defeated object sent flying. It carries the object's NetID, Unity position and Y
 * rotation, a flight time rate and height, and flags for smash and long range. Only the
 * seven-argument constructor fills the fields.
 */
using ServerLibrary;
using UnityEngine;

namespace ServerLibrary.Packets
{
    public class FlyingDefeatResultPacket : IPacket
    {
        public NetID NetID;
        public Vector3 Position;
        public float RotationY;
        public float FlyingTimeRate;
        public float FlyingHeight;
        public bool IsSmash;
        public bool IsLongRange;

        /// <summary>
        /// Assigns each argument, in order, to the field of the same name. Position is a Vector3
        /// struct and is copied by value.
        /// </summary>
        public FlyingDefeatResultPacket(NetID netId, Vector3 position, float rotationY, 
                                        float flyingTimeRate, float flyingHeight, 
                                        bool isSmash, bool isLongRange)
        {
            this.NetID = netId;
            this.Position = position;
            this.RotationY = rotationY;
            this.FlyingTimeRate = flyingTimeRate;
            this.FlyingHeight = flyingHeight;
            this.IsSmash = isSmash;
            this.IsLongRange = isLongRange;
        }

        public FlyingDefeatResultPacket()
        { }

        public PacketID ID
        {
            get { return PacketID.FlyingDefeatResult; }
        }
    }
}
