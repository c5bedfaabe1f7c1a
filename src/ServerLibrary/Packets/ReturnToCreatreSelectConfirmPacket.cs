/*
 * Boolean-result response under PacketID.ReturnToCreatureSelectConfirm; IsSuccess returns Success
 * directly, and MessageIndex is always -1 because there is no result code.
 */
using System;

namespace ServerLibrary.Packets
{
    public class ReturnToCreatreSelectConfirmPacket : IPacket, ISuccessCheckPacket
    {
        public Boolean Success;

        public ReturnToCreatreSelectConfirmPacket()
        {
        }

        public PacketID ID
        {
            get { return PacketID.ReturnToCreatureSelectConfirm; }
        }

        public bool IsSuccess
        {
            get
            {
                return this.Success;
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
