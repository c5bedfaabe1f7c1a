/*
 * Reply that carries the whole treasure box state, the slot limit and the item list, in one
 * TreasureBoxInfos object.
 */
using Assets.Script.Engine;
using UnityEngine;

namespace ServerLibrary.Packets
{
    public class TreasureBoxInfoConfirmPacket : IPacket, ISuccessCheckPacket
    {
        public TreasureBoxInfos _TreasureBoxInfos;

        #region IPacket member

        public PacketID ID
        {
            get { return PacketID.TreasureBoxInfoConfirm; }
        }

        #endregion

        #region ISuccessCheckPacket member

        public bool IsSuccess
        {
            // Always true, so callers that use the success check treat every such reply as a
            // success.
            get { return true; }
        }

        public int MessageIndex
        {
            get { return -1; }
        }

        #endregion
    }
}
