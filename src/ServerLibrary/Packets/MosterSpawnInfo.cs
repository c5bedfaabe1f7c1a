/*
 * Spawn data: NetID, Unity position vector, float rotation and max HP.
 */
namespace ServerLibrary.Packets
{
	public struct MosterSpawnInfo
    {
        public NetID NetID;
        public UnityEngine.Vector3 Position;
        public float Rotation;
        public int MaxHP;
    }
}
