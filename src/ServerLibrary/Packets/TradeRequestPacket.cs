/*
 * Request naming a trade ID and a trade count.
 */
using ServerLibrary.Packets;
using ServerLibrary;

namespace ServerLibrary.Packets {
  class TradeRequestPacket : AbstractRequestPacket, IPacket {
    public int TradeID;
    public int TradeCount;

    public PacketID ID {
      get {
        return PacketID.TradeRequest;
      }
    }
  }
}
