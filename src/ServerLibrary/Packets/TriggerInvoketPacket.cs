/*
 * Notice that a trigger fired, naming the acting NetID, the trigger's NetID and an interaction
 * count.
 */
using Assets.Script.Engine;
using UnityEngine;

namespace ServerLibrary.Packets
{
    // Ʈ°Å ¹ßµ¿ ¾Ë¸².
    public class TriggerInvoketPacket : IPacket
    {
        public NetID NetID;
        public NetID TriggerID;
        public int InteractionCount;

        #region IPacket ¸â¹ö

        public PacketID ID
        {
            get { return PacketID.TriggerInvoke; }
        }

        #endregion

        public TriggerInvoketPacket(NetID netID, NetID triggerID, int interactionCount)
        {
            this.NetID = netID;
            this.TriggerID = triggerID;
            this.InteractionCount = interactionCount;
        }

        /// <summary>
        /// Leaves both NetIDs and the count at their defaults, so the object can be filled one
        /// field at a time after it is created.
        /// </summary>
        public TriggerInvoketPacket()
        {
        }
    }
}
