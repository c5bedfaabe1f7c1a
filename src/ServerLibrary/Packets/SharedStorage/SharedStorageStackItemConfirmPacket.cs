/*
 * Response with a ResultType, a storage type, a stack item ID and two counts, StackCount and
 * StorageStackCount; IsSuccess compares Result with SUCCESS, and MessageIndex returns it as an
 * int.
 */
using Assets.Script.Common;

namespace ServerLibrary.Packets.SharedStorage
{
    public class SharedStorageStackItemConfirmPacket : IPacket, ISuccessCheckPacket
    {
        public SharedStorageStackItemConfirmPacket.ResultType Result;
        public SharedStorageType SharedStorageType;
        public StackItemTableID StackItemTableID;
        public int StackCount;
        public int StorageStackCount;

        public SharedStorageStackItemConfirmPacket()
        {
        }

        public PacketID ID
        {
            get { return PacketID.SharedStorageStackItemConfirm; }
        }

        public bool IsSuccess
        {
            get
            {
                return Result == ResultType.SUCCESS;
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
        /// SUCCESS is 0; any other value cast into Result reports failure and becomes MessageIndex.
        /// </summary>
        public enum ResultType : int
        {
            SUCCESS,
        }
    }
}
