/*
 * Response with a Boolean Success and arrays of regular and stack inventory items; IsSuccess
 * returns Success, and MessageIndex is fixed at -1.
 */
using System;

namespace ServerLibrary.Packets.SharedStorage
{
    public class SharedStorageInfoConfirmPacket : IPacket, ISuccessCheckPacket
    {
        public Boolean Success;
        public InventoryItem[] InventoryItems;
        public StackInventoryItem[] StackInventoryItems;

        public SharedStorageInfoConfirmPacket()
        {
        }

        public PacketID ID
        {
            get { return PacketID.SharedStorageInfoConfirm; }
        }

        public bool IsSuccess
        {
            get
            {
                return Success;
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
