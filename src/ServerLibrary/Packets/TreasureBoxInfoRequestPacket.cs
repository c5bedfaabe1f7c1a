/*
 * Request for treasure box information; it adds only its packet ID to the AbstractRequestPacket
 * base.
 */
using Assets.Script.Engine;
using UnityEngine;

namespace ServerLibrary.Packets
{
    public class TreasureBoxInfoRequestPacket : AbstractRequestPacket, IPacket
    {
        #region IPacket member

        public PacketID ID
        {
            get { return PacketID.TreasureBoxInfoRequest; }
        }

        #endregion
    }
}
