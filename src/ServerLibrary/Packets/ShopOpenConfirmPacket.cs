/*
 * Response with a ShopEventInfo array, an int mileage point total and a byte reward step;
 * IsSuccess is always true, and MessageIndex is always -1.
 */
using System;

namespace ServerLibrary.Packets
{
    // Server
    public class ShopOpenConfirmPacket : IPacket, ISuccessCheckPacket
    {
        public ShopEventInfo[] ShopEventInfos;  //이벤트 상품
        public int MileagePoint;
        public Byte MileageRewardStep;

        public ShopOpenConfirmPacket() { }

        public PacketID ID
        {
            get { return PacketID.ShopOpenConfirm; }
        }

        public bool IsSuccess
        {
            get
            {
                return true;
            }
        }

        public int MessageIndex
        {
            get
            {
                return -1;
            }
        }
    }
}
