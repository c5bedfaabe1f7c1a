/*
 * Authorization request that bundles a UserID, an instant key, a village ID, and a position with Y
 * rotation. The five-argument constructor copies each argument into the public field of the same
 * name.
 */
using Assets.Script.Engine;
using UnityEngine;

namespace ServerLibrary.Packets
{
    // 유저 서버에서 마을 서버로 사용자 인가 요청
    public class AuthorizeVillageRequestPacket : IPacket
    {
        public UserID UserID;
        public long InstantKey;
        public int VillageID;
        public Vector3 Position;
        public float RotationY;

        #region IPacket member

        public PacketID ID
        {
            get { return PacketID.AuthorizeVillageRequest; }
        }

        #endregion

        public AuthorizeVillageRequestPacket(UserID userID, long instantKey, int villageID, Vector3 position, float rotationY)
        {
            this.UserID = userID;
            this.InstantKey = instantKey;
            this.VillageID = villageID;
            this.Position = position;
            this.RotationY = rotationY;
        }

        /// <summary>
        /// Leaves UserID, InstantKey, VillageID, Position and RotationY at their default values,
        /// for code that creates the packet first and fills the fields afterwards.
        /// </summary>
        public AuthorizeVillageRequestPacket()
        {
        }
    }
}
