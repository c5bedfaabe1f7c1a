/*
 * Message that places an entity, by NetID, at a position and Y rotation, together with its HP and
 * respawn count.
 */
using UnityEngine;

namespace ServerLibrary.Packets
{
    public class SpawnPacket : IPacket
    {
        public PacketID ID { get { return PacketID.Spawn; } }

        public NetID NetID;
        public Vector3 Position;
        public float RotationY;
        public int HP;
        public int RespawnCount;

        /// <summary>
        /// Parameterless constructor leaves every field at its default.
        /// </summary>
        public SpawnPacket()
        {
        }
        public SpawnPacket(NetID netId, Vector3 position, float rotationY, int hp,int respawnCnt)
        {
            this.NetID = netId;
            this.Position = position;
            this.RotationY = rotationY;
            this.HP = hp;
            this.RespawnCount = respawnCnt;
        }
    }
}
