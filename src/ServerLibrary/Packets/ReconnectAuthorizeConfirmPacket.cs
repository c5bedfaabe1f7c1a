/*
 * Carries a reconnect Success flag and a ReconnectInfo; IsSuccess mirrors Success, and
 * MessageIndex is fixed at -1 because there is no result code to report.
 */
using System;

namespace ServerLibrary.Packets
{
    public class ReconnectAuthorizeConfirmPacket : IPacket, ISuccessCheckPacket
    {
        public Boolean Success;
        public ReconnectInfo ReconnectInfo;

        public ReconnectAuthorizeConfirmPacket()
        {

        }

        public PacketID ID
        {
            get { return PacketID.ReconnectAuthorizeConfirm; }
        }


        public bool IsSuccess
        {
            get
            {
                return this.Success;
            }
        }

        public int MessageIndex
        {
            get
            {
                return -1;
            }
        }
    }
}
