/*
 * Holds only the chat text in Msg; the parameterless constructor leaves Msg null until it is
 * assigned.
 */
using Assets.Script.Engine;
using UnityEngine;

namespace ServerLibrary.Packets
{
    // 유저가 서버로 보내는 채팅 패킷
    public class VillageSendChatPacket : IPacket
    {
        public string Msg;

        #region IPacket member

        public PacketID ID
        {
            get { return PacketID.VillageSendChat; }
        }

        #endregion

        public VillageSendChatPacket(string msg)
        {
            this.Msg = msg;
        }

        public VillageSendChatPacket() { }
    }
}
