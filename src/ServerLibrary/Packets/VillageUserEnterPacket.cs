/*
 * Describes an arriving user with creature info, village state, map, match room ID, position and
 * rotation. It has no constructors and is filled one field at a time.
 */
using Assets.Script.Engine;
using UnityEngine;

namespace ServerLibrary.Packets
{
    /// <summary>
    /// 마을서버에 새로 들어온 유저가 있음을 알림.
    /// </summary>
    public class VillageUserEnterPacket : IPacket
    {
        public CreatureInfo PlayerInfo;
        public VillageUserState State;
        public MapID MapID;
        public int MatchRoomID;
        public Vector3 Position;
        public float Rotation;

        #region IPacket member

        public PacketID ID
        {
            get { return PacketID.VillageUserEnter; }
        }

        #endregion
    }
}
