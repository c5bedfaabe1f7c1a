
/*
 * Internal response with a ResultType and a ClientUpdaterNotifyPacket; IsSuccess is true only for
 * SUCCESS, and MessageIndex returns Result as an int.
 */
namespace ServerLibrary.Packets
{
    class SealedBookStoneAppendConfirmPacket : IPacket, ISuccessCheckPacket
    {
        public SealedBookStoneAppendConfirmPacket.ResultType Result;
        public ClientUpdaterNotifyPacket _ClientUpdater;

        public SealedBookStoneAppendConfirmPacket()
        {
        }

        public PacketID ID
        {
            get
            {
                return PacketID.SealedBookStoneAppendConfirm;
            }
        }

        public bool IsSuccess
        {
            get
            {
                return this.Result == ResultType.SUCCESS;
            }
        }

        public int MessageIndex
        {
            get
            {
                return ( int ) Result;
            }
        }

        /// <summary>
        /// SUCCESS is 0, so a default-constructed packet reports success.
        /// </summary>
        public enum ResultType : int
        {
            SUCCESS,
        }
    }
}
