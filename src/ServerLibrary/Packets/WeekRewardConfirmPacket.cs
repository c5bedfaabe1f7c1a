/*
 * Weekly reward reply carrying a result, gem and gold values, honor points and mail box entries.
 * Both the success check and the message index come from Result.
 */
using Assets.Script.Engine;
using UnityEngine;

namespace ServerLibrary.Packets
{
    public class WeekRewardConfirmPacket : IPacket, ISuccessCheckPacket
    {
        public ResultType Result;
        public Gem Gem;
        public Gold Gold;
        public int HonorPoint;
        public MailBoxInfo[] MailBoxInfos;

        #region IPacket member

        public PacketID ID
        {
            get { return PacketID.WeekRewardConfirm; }
        }

        #endregion

        #region ISuccessCheckPacket member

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
                // A cast of Result, so SUCCESS gives 0; any other value read from the wire passes
                // through as its number.
                return (int)Result;
            }
        }

        #endregion

        //현재 종류가 많지 않아서 XML 따로 안정리함 0820
        public enum ResultType
        {
            SUCCESS = 0,
        }
    }
}
