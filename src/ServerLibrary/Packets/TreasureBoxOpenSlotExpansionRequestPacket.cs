/*
 * Request to expand the treasure box open slots; it carries no fields beyond the
 * AbstractRequestPacket base.
 */
using Assets.Script.Engine;
using UnityEngine;

namespace ServerLibrary.Packets
{
    public class TreasureBoxOpenSlotExpansionRequestPacket : AbstractRequestPacket, IPacket
    {
        #region IPacket member

        public PacketID ID
        {
            get { return PacketID.TreasureBoxOpenSlotExpansionRequest; }
        }

        #endregion
    }
}
