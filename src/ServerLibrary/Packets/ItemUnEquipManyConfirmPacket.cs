/*
 * Holds the result of unequipping several items as one bool for the whole batch. IsSuccess returns
 * that bool, and MessageIndex is always -1.
 */
using ServerLibrary.Packets;
using ServerLibrary;

namespace ServerLibrary.Packets
{
    class ItemUnEquipManyConfirmPacket : IPacket, ISuccessCheckPacket
    {
        public bool Success;

        public ItemUnEquipManyConfirmPacket(bool success)
        {
            this.Success = success;
        }

        /// <summary>
        /// Leaves Success false, so a packet built this way reads as a failure.
        /// </summary>
        public ItemUnEquipManyConfirmPacket()
        {
        }

        public PacketID ID
        {
            get { return PacketID.ItemUnEquipManyConfirm; }
        }


        public bool IsSuccess
        {
            get { return Success; }
        }

        public int MessageIndex
        {
            get { return -1; }
        }
    }
}
