
/*
 * Response with a ResultType, the resulting socket type and a ClientUpdaterNotifyPacket; IsSuccess
 * compares Result with SUCCESS, and MessageIndex returns it as an int.
 */
namespace ServerLibrary.Packets
{
    public class SealedBookSocketChangeConfirmPacket : IPacket, ISuccessCheckPacket
    {
        public SealedBookSocketChangeConfirmPacket.ResultType Result;
        public int ResultSocketType;
        public ClientUpdaterNotifyPacket _ClientUpdater;

        public SealedBookSocketChangeConfirmPacket()
        {
        }

        public PacketID ID
        {
            get
            {
                return PacketID.SealedBookSocketChangeConfirm;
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
        /// Only SUCCESS (0) is declared; any other integer cast into Result reports failure.
        /// </summary>
        public enum ResultType : int
        {
            SUCCESS,
        }
    }
}
