/*
 * Carries a result code and an InventoryItem for accessory selection; IsSuccess holds only when
 * Result is SUCCESS, and MessageIndex returns Result as an int, 0 for SUCCESS.
 */
using System;

namespace ServerLibrary.Packets
{
    class AccessoriesSelectConfirmPacket : IPacket, ISuccessCheckPacket
    {
        public enum ResultType
        {
            SUCCESS,

        }

        public ResultType Result;
        public InventoryItem InventoryItem;

        public PacketID ID { get { return PacketID.AccessoriesSelectConfirm; } }
        public bool IsSuccess { get { return Result.Equals(ResultType.SUCCESS); } }
        public int MessageIndex { get { return (int)Result; } }
    }
}
