/*
 * Reply to starting to open a treasure box, with an integer result code and a nested
 * ClientUpdaterNotifyPacket.
 */
using Assets.Script.Engine;
using UnityEngine;

namespace ServerLibrary.Packets
{
    public class TreasureBoxOpenStartConfirmPacket : IPacket, ISuccessCheckPacket
    {
        public int _Result;
        //¦ö½ÃªSUCCESS

        public ClientUpdaterNotifyPacket _ClientUpdater;

        #region IPacket member

        public PacketID ID
        {
            get { return PacketID.TreasureBoxOpenStartConfirm; }
        }

        #endregion

        #region ISuccessCheckPacket member

        public bool IsSuccess
        {
            // Fixed to true, so the success check never reflects _Result; MessageIndex stays at
            // -1.
            get { return true; }
        }

        public int MessageIndex
        {
            get { return -1; }
        }

        #endregion
    }
}
