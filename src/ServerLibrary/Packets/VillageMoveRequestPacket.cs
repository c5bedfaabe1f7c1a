/*
 * Move request that names the destination VillageID, added to the AbstractRequestPacket base; the
 * parameterless constructor leaves VillageID at 0.
 */
using Assets.Script.Engine;
using UnityEngine;

namespace ServerLibrary.Packets
{
    // 마을 서버에서 다른 마을 서버로 이동 요청을 보내는 패킷
    public class VillageMoveRequestPacket : AbstractRequestPacket, IPacket
    {
        public int VillageID;

        #region IPacket member

        public PacketID ID
        {
            get { return PacketID.VillageMoveRequest; }
        }

        #endregion

        public VillageMoveRequestPacket(int villageID)
        {
            this.VillageID = villageID;
        }

        public VillageMoveRequestPacket()
        {
        }
    }
}
