/*
 * Request to sell stack items by table ID, with a count and a sell type taken from
 * Assets.Script.Common.
 */
using Assets.Script.Common;
using ServerLibrary.Packets;
using ServerLibrary;
namespace ServerLibrary.Packets {
  class StackItemSellRequestPacket : AbstractRequestPacket, IPacket {
    public StackItemSellType StackItemSellType;
    public StackItemTableID[] StackItemTableIDs;
    public int StackCount;

    public PacketID ID {
      get {
        return PacketID.StackItemSellRequest;
      }
    }
  }
}
