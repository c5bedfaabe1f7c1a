/*
 * Request to finish a treasure box: _SortNum names the box and _OPCode chooses the action.
 */
using Assets.Script.Engine;
using UnityEngine;

namespace ServerLibrary.Packets
{
    public class TreasureBoxOpenEndRequestPacket : AbstractRequestPacket, IPacket
    {
        #region IPacket member

        public PacketID ID
        {
            get { return PacketID.TreasureBoxOpenEndRequest; }
        }

        public enum OPCodeType
        {
	        REMOVE = 0,
	        /// <summary>
	        /// Values count up from REMOVE = 0, so COMPLETE is 1, USEGEM is 2 and ADVERTISEMENT is
	        /// 3.
	        /// </summary>
	        COMPLETE,
	        USEGEM,
	        ADVERTISEMENT,
        }

        public long _SortNum;
        public OPCodeType _OPCode;
        #endregion
    }
}
