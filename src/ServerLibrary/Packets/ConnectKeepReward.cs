
/*
 * Request and confirm packets for a connection-keep reward. The request carries only its ID. The
 * confirm returns a result plus gem, gold, inventory items and mail.
 */
namespace ServerLibrary.Packets
{
    #region [ INPUT ]

  public class ConnectKeepRewardRequestPacket : AbstractRequestPacket, IPacket
  {
    public PacketID ID
    {
      get
      {
        return PacketID.ConnectKeepRewardRequest;
      }
    }
  }

    #endregion

    #region [ OUTPUT ]

  public class ConnectKeepRewardConfirmPacket : IPacket, ISuccessCheckPacket
  {
    public enum ResultType
    {
      SUCCESS = 0,
    }

    public ResultType Result;
    public Gem Gem;
    public Gold Gold;
    public InventoryItem[] InventoryItems;
    public StackInventoryItem[] StackInventoryItems;
    public MailBoxInfo[] MailBoxInfos;

    public PacketID ID
    {
      get
      {
        return PacketID.ConnectKeepRewardConfirm;
      }
    }

    public bool IsSuccess
    {
      get
      {
        // Only SUCCESS (0) counts as success. MessageIndex is the raw result cast to int, so
        // success gives 0.
        return (Result == ResultType.SUCCESS);
      }
    }

    public int MessageIndex
    {
      get
      {
        return (int)Result;
      }
    }
  }

    #endregion
}
