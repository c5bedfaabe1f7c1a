/*
 * Holds the equip result as a plain bool rather than a code. IsSuccess returns that bool, and
 * MessageIndex is fixed at -1.
 */
using ServerLibrary.Packets;
using ServerLibrary;

namespace ServerLibrary.Packets
{
    public class ItemEquipConfirmPacket : IPacket, ISuccessCheckPacket
    {
        public bool Success;

        public ItemEquipConfirmPacket(bool success)
        {
            this.Success = success;
        }

        /// <summary>
        /// Leaves Success false, so a packet built this way reports failure until the field is set.
        /// </summary>
        public ItemEquipConfirmPacket()
        {
        }

        public PacketID ID
        {
            get { return PacketID.ItemEquipConfirm; }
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
