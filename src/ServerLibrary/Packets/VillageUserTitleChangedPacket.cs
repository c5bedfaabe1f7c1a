/*
 * Notice that pairs a NetID with the title table ID that user now shows.
 */
using Assets.Script.Engine;
using UnityEngine;

namespace ServerLibrary.Packets
{
    public class VillageUserTitleChangedPacket : IPacket
    {

        /*
         * 마을서버에 들어와있는 모든 유저에게 broadcast 하는 패킷
         */
        public NetID NetID;
        public int TitleTableID;

        #region IPacket member

        public PacketID ID
        {
            get { return PacketID.VillageUserTitleChanged; }
        }

        #endregion
    }
}
