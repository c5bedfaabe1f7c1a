/*
 * Request to fire a trigger. It sends the acting NetID, the trigger's NetID, a PermitSameKey flag
 * and an interaction count, and the four-argument constructor sets every field.
 */
using Assets.Script.Engine;
using UnityEngine;

namespace ServerLibrary.Packets
{
    public class TriggerRequestPacket : IPacket
    {
        public NetID NetID;

        public NetID TriggerID;

        public bool PermitSameKey;

        public int InteractionCount;

        #region IPacket ¸â¹ö

        public PacketID ID
        {
            get { return PacketID.TriggerRequest; }
        }

        #endregion

        public TriggerRequestPacket(NetID netID, NetID triggerID, bool permitSameKey, int interactionCount)
        {
            this.NetID = netID;
            TriggerID = triggerID;
            this.PermitSameKey = permitSameKey;
            this.InteractionCount = interactionCount;
        }

        /// <summary>
        /// Leaves all four fields at their default values, so the fields can be filled one at a
        /// time.
        /// </summary>
        public TriggerRequestPacket()
        {
        }
    }
}
