/*
 * Request naming a mail number and an item type. The item type enum comes from
 * Assets.Script.Common.
 */
using Assets.Script.Common;
using ServerLibrary.Packets;
using ServerLibrary;

namespace ServerLibrary.Packets
{
    public class ItemSelectedRequestPacket : AbstractRequestPacket, IPacket
    {
        public long MailNO;
        public ItemType ItemType;

        public PacketID ID
        {
            get { return PacketID.ItemSelectedRequest; }
        }
    }
}
