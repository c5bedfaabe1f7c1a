/*
 * Reply to expanding the treasure box open slots, carrying a result code, the new open-slot limit
 * and a nested ClientUpdaterNotifyPacket.
 */
using Assets.Script.Engine;
using UnityEngine;

namespace ServerLibrary.Packets
{
    public class TreasureBoxOpenSlotExpansionConfirmPacket : IPacket, ISuccessCheckPacket
    {
        public int _Result;
        //SUCCESSªÀ½Ã

        public int _OpenSlotMaxCount;

        public ClientUpdaterNotifyPacket _ClientUpdater;

        #region IPacket member

        public PacketID ID
        {
            get { return PacketID.TreasureBoxOpenSlotExpansionConfirm; }
        }

        #endregion

        #region ISuccessCheckPacket member

        public bool IsSuccess
        {
            // Fixed to true whatever _Result holds; MessageIndex is likewise fixed at -1.
            get { return true; }
        }

        public int MessageIndex
        {
            get { return -1; }
        }

        #endregion
    }
}
