/*
 * Monster snapshot: zone, NetID, Unity position vector, float rotation, HP, transform index,
 * groggy flag and spawn count.
 */
namespace ServerLibrary.Packets
{
    public struct MonsterInfo
    {
        public int ZoneID;
        public NetID NetID;
        public UnityEngine.Vector3 Position;
        public float Rotation;
        public int HP;
        public int TransformIndex;
        public bool IsGroggy;
        public int SpawnCount;
    }
}
