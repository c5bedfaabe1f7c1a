/*
 * Reply to a village move, giving a result and the target village's IP, port, ID and instant key.
 * Success is derived from Result rather than stored as a flag.
 */
using Assets.Script.Engine;
using UnityEngine;

namespace ServerLibrary.Packets
{
    // 이건 마을 서버가 직접 보냄
    public class VillageMoveConfirmPacket : IPacket, ISuccessCheckPacket
    {
        public ResultType Result;
        public string VillageIP;
        public ushort VillagePort;
        public int VillageID;
        public long InstantKey;

        #region IPacket member

        public PacketID ID
        {
            get { return PacketID.VillageMoveConfirm; }
        }

        #endregion

        #region ISuccessCheckPacket member

        public bool IsSuccess
        {
            get
            {
                return Result == ResultType.SUCCESS;
            }
        }

        public int MessageIndex
        {
            get
            {
                // The numeric Result also serves as the message index, so SUCCESS gives 0.
                return (int)Result;
            }
        }

        #endregion

        public enum ResultType
        {
            SUCCESS = 0,
        }
    }
}
