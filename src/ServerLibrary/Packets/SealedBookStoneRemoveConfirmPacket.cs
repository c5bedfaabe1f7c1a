
/*
 * Internal response holding a ResultType and a ClientUpdaterNotifyPacket, with IsSuccess true only
 * for SUCCESS and MessageIndex giving Result as an int.
 */
namespace ServerLibrary.Packets
{
    class SealedBookStoneRemoveConfirmPacket : IPacket, ISuccessCheckPacket
    {
        public SealedBookStoneRemoveConfirmPacket.ResultType Result;
        public ClientUpdaterNotifyPacket _ClientUpdater;

        public SealedBookStoneRemoveConfirmPacket()
        {
        }

        public PacketID ID
        {
            get
            {
                return PacketID.SealedBookStoneRemoveConfirm;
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
        /// With SUCCESS as 0, MessageIndex is 0 on success and the raw failure value otherwise.
        /// </summary>
        public enum ResultType : int
        {
            SUCCESS,
        }
    }
}
