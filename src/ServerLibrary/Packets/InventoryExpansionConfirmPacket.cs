/*
 * Carries an expansion outcome with a byte expansion count and a Gem value; IsSuccess compares
 * Result with Success, and MessageIndex returns Result as an int, 0 for Success.
 */
using System;

namespace ServerLibrary.Packets
{
    public class InventoryExpansionConfirmPacket : IPacket, ISuccessCheckPacket
    {
        public InventoryExpansionConfirmPacket.ResultType Result;
        public byte ExpansionCount;
        public Gem Gem;

        public PacketID ID
        {
            get { return PacketID.InventoryExpansionConfirm; }
        }

        public enum ResultType
        {
            Success,
        }
        public bool IsSuccess
        {
            get { return Result.Equals(ResultType.Success); }
        }

        public int MessageIndex
        {
            get { return (int)Result; }
        }
    }
}
