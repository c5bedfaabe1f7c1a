/*
 * Request to start opening the treasure box whose sort number is _SortNum, the same number as in
 * TreasureBoxItem._SortNum.
 */
using Assets.Script.Engine;
using UnityEngine;

namespace ServerLibrary.Packets
{
    public class TreasureBoxOpenStartRequestPacket : AbstractRequestPacket, IPacket
    {
        #region IPacket member

        public PacketID ID
        {
            get { return PacketID.TreasureBoxOpenStartRequest; }
        }

        #endregion

        public long _SortNum;
    }
}
