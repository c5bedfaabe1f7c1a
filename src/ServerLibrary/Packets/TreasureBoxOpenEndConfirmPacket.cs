/*
 * Reply to ending a treasure box opening, carrying an integer _Result and a nested
 * ClientUpdaterNotifyPacket.
 */
using Assets.Script.Engine;
using UnityEngine;

namespace ServerLibrary.Packets
{
    public class TreasureBoxOpenEndConfirmPacket : IPacket, ISuccessCheckPacket
    {
        public int _Result;
        //¦ö½ÃªSUCCESS

        public ClientUpdaterNotifyPacket _ClientUpdater;

        #region IPacket member

        public PacketID ID
        {
            get { return PacketID.TreasureBoxOpenEndConfirm; }
        }

        #endregion

        #region ISuccessCheckPacket member

        public bool IsSuccess
        {
            // Fixed to true; the success check does not read _Result, and MessageIndex stays at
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
