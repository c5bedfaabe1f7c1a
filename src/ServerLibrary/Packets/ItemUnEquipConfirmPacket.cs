/*
 * Holds the unequip result as a plain bool. IsSuccess returns that bool, and MessageIndex is
 * always -1.
 */
using ServerLibrary.Packets;
using ServerLibrary;

namespace ServerLibrary.Packets
{
    class ItemUnEquipConfirmPacket : IPacket, ISuccessCheckPacket
    {
        public bool Success;

        public ItemUnEquipConfirmPacket(bool success)
        {
            this.Success = success;
        }

        /// <summary>
        /// Leaves Success false, so IsSuccess is false until the field is assigned.
        /// </summary>
        public ItemUnEquipConfirmPacket()
        {
        }

        public PacketID ID
        {
            get { return PacketID.ItemUnEquipConfirm; }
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
