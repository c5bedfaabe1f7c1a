/*
 * Chat message that holds the sender's UserID, ClassID, chat title ID and NetID alongside the text
 * in Msg.
 */
using Assets.Script.Engine;
using UnityEngine;

namespace ServerLibrary.Packets
{
    public class VillageChatPacket : IPacket
    {
        public UserID UserID;
        public ClassID ClassID;
        public int ChatTitleID;
        public NetID NetID;
        public string Msg;


        #region IPacket member

        public PacketID ID
        {
            get { return PacketID.VillageChat; }
        }

        #endregion
    }
}
