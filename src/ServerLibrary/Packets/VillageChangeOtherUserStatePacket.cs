using Assets.Script.Engine;
using UnityEngine;

namespace ServerLibrary.Packets
{
    // 유저가 마을 서버에 보내는 ChangeState에 대한
    // 마을에 있는 다른 유저들에게의 Notify 패킷.
    public class VillageChangeOtherUserStatePacket : IPacket
    {
        /// <summary>
        /// Sent to other users; MapID and MatchRoomID say where the user now is.
        /// </summary>
        public NetID NetID;
        public VillageUserState State;
        public MapID MapID;
        public int MatchRoomID;

        #region IPacket member

        public PacketID ID
        {
            get { return PacketID.VillageChangeOtherUserState; }
        }

        #endregion
    }
}
