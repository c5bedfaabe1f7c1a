/*
 * Holds the damaged NetID, the attacker's NetID, an Int32 damage amount, and critical and
 * long-range flags under PacketID.RequestDamage.
 */
using System;

namespace ServerLibrary.Packets
{
    public class RequestDamagePacket : IPacket
    {
        public NetID NetID;
        public NetID AttackerNetID;
        public Boolean IsCritical;
        public Int32 Damage;
        public Boolean IsLongRange;

        public RequestDamagePacket( NetID netId, NetID attackerNetID, Boolean isCritical, Int32 damage, Boolean isLongRange )
        {
            this.NetID = netId;
            this.AttackerNetID = attackerNetID;
            this.IsCritical = isCritical;
            this.Damage = damage;
            this.IsLongRange = isLongRange;
        }

        /// <summary>
        /// Leaves both flags false and Damage at 0.
        /// </summary>
        public RequestDamagePacket()
        {
        }

        public PacketID ID
        {
            get { return PacketID.RequestDamage; }
        }
    }
}
