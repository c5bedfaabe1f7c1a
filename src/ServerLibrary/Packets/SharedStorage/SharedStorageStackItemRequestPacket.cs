/*
 * Request naming a SharedStorageType, a StackItemTableID and an int count; the three-argument
 * constructor sets each field from its parameter.
 */
using Assets.Script.Common;

namespace ServerLibrary.Packets.SharedStorage
{
    public class SharedStorageStackItemRequestPacket : AbstractRequestPacket, IPacket
    {
        public SharedStorageType SharedStorageType;
        public StackItemTableID StackItemTableID;
        public int StackCount;

        public SharedStorageStackItemRequestPacket( SharedStorageType sharedStorageType, StackItemTableID stackItemTableID, int stackCount )
        {
            this.SharedStorageType = sharedStorageType;
            this.StackItemTableID = stackItemTableID;
            this.StackCount = stackCount;
        }

        /// <summary>
        /// Leaves StackCount at 0 and both IDs at default.
        /// </summary>
        public SharedStorageStackItemRequestPacket()
        {
        }

        public PacketID ID
        {
            get { return PacketID.SharedStorageStackItemRequest; }
        }
    }
}
