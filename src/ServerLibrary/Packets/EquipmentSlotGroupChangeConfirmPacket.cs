/*
 * Carries the result of an equipment slot group change under its packet ID. IsSuccess and
 * MessageIndex both come from Result, whose only value, SUCCESS, casts to 0.
 */
namespace ServerLibrary.Packets {
  class EquipmentSlotGroupChangeConfirmPacket : IPacket, ISuccessCheckPacket {
    public enum ResultType {
      SUCCESS
    }

    public ResultType Result;


    public PacketID ID {
      get {
        return PacketID.EquipmentSlotGroupChangeConfirm;
      }
    }


    public bool IsSuccess {
      get {
        return this.Result == ResultType.SUCCESS;
      }
    }

    public int MessageIndex {
      get {
        return (int)Result;
      }
    }
  }
}
