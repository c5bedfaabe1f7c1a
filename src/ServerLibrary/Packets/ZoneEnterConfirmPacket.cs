/*
 * Answers a zone entry with a host flag, the zone ID, the NetIDs of the users and the monster
 * infos.
 */
using ServerLibrary;

namespace ServerLibrary.Packets
{
    public class ZoneEnterConfirmPacket : IPacket, ISuccessCheckPacket
    {
        public enum ResultType : int
        {
            SUCCESS = 0
        }

        public ZoneEnterConfirmPacket.ResultType Result;
        public bool Success;
        public bool IsHost;
        public int ZoneID;
        public NetID[] UserNetIDs;
        public MonsterInfo[] MonsterInfos;

        public ZoneEnterConfirmPacket()
        { }

        public PacketID ID
        {
            get { return PacketID.ZoneEnterConfirm; }
        }

        /// <summary>
        /// IsSuccess reads the bool Success, not Result. MessageIndex comes from Result, which
        /// stays 0 (SUCCESS) unless it is set.
        /// </summary>
        public bool IsSuccess
        {
            get { return Success; }
        }

        public int MessageIndex
        {
            get { return (int)Result; }
        }
    }
}
