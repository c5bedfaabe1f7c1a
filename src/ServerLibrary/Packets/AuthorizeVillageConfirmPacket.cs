/*
 * Confirm reply to a village authorization, carrying a Success flag and a NetID; IsSuccess returns
 * Success directly.
 */
using Assets.Script.Engine;
using UnityEngine;

namespace ServerLibrary.Packets
{
    public class AuthorizeVillageConfirmPacket : IPacket, ISuccessCheckPacket
    {
        public bool Success;
        public NetID NetID;


        #region IPacket member

        public PacketID ID
        {
            get { return PacketID.AuthorizeVillageConfirm; }
        }

        #endregion

        #region ISuccessCheckPacket member

        public bool IsSuccess
        {
            get { return Success; }
        }
        /// <summary>
        /// Fixed at -1 whatever Success holds, so this reply never supplies a message index.
        /// </summary>
        public int MessageIndex
        {
            get { return -1; }
        }

        #endregion
    }
}
