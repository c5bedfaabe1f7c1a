/*
 * Coupon registration: the request sends a coupon code string. The confirm returns a result, a
 * failure message string and any mail. The confirm declares only IPacket, yet still defines
 * IsSuccess and MessageIndex.
 */
using System;

namespace ServerLibrary.Packets
{
  public class CouponRegisterRequestPacket : AbstractRequestPacket, IPacket
  {
    public String CouponCode;

    public CouponRegisterRequestPacket()
    {
    }

    #region IPacket 멤버

    public PacketID ID
    {
      get
      {
        return PacketID.CouponRegisterRequest;
      }
    }

    #endregion
  }

  public class CouponRegisterConfirmPacket : IPacket
  {
    #region Enum

    public enum ResultType
    {
      SUCCESS = 0,
    }

    #endregion

    #region 멤버 필드

    public ResultType Result;

    public String FailMsg;

    public MailBoxInfo[] MailBoxInfos;

    #endregion

    #region 프로퍼티

    public PacketID ID
    {
      get
      {
        return PacketID.CouponRegisterConfirm;
      }
    }

    public bool IsSuccess
    {
      get
      {
        // Only SUCCESS (0) is success. Any other value is passed on unchanged by MessageIndex.
        return Result == ResultType.SUCCESS;
      }
    }

    public int MessageIndex
    {
      get
      {
        return (int)Result;
      }
    }

    #endregion
  }
}
