/*
 * Syncs an attacking entity's position, input rotation and whether a move is requested, either
 * through the four-argument constructor or by setting fields on an empty instance.
 */
using UnityEngine;


namespace ServerLibrary.Packets
{
    public class AttackSyncPacket : IPacket
    {
        public NetID NetID;
        public Vector3 Position;
        public float InputRotationY;
        public bool MoveRequested;

        public AttackSyncPacket(NetID netId, Vector3 position, float inputRotationY, bool moveRequested)
        {
            this.NetID = netId;
            Position = position;
            InputRotationY = inputRotationY;
            MoveRequested = moveRequested;
        }

        public AttackSyncPacket() { }

        public PacketID ID { get { return PacketID.AttackSync; } }
    }
}
