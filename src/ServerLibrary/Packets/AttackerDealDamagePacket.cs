/*
 * Reports how damage between an attacker and a target resolved. It carries whether the attacker
 * was blocked, whether the target counterattacked, whether the attack was long range, its
 * priority, whether it was a groggy attack and whether the target died.
 */
namespace ServerLibrary.Packets
{
    public class AttackerDealDamagePacket : IPacket
    {
        public NetID NetID;
        public NetID AttackerNetID;
        public bool AttackerBlocked;
        public bool TargetCounterAttacked;
        public bool IsLongRange;
        public AttackTable.AttackPriority AttackPriority;
        public bool IsGroggyAttack;
        public bool DeadNow;

        /// <summary>
        /// Copies all eight arguments into their fields unchanged.
        /// </summary>
        public AttackerDealDamagePacket(NetID netID, NetID attackerNetID, bool attackerBlocked, bool targetCounterAttacked, bool isLongRange, AttackTable.AttackPriority attackPriority, bool isGroggyAttack, bool deadNow)
        {
            NetID = netID;
            AttackerNetID = attackerNetID;
            AttackerBlocked = attackerBlocked;
            TargetCounterAttacked = targetCounterAttacked;
            IsLongRange = isLongRange;
            AttackPriority = attackPriority;
            IsGroggyAttack = isGroggyAttack;
            DeadNow = deadNow;
        }

        public AttackerDealDamagePacket() { }

        public PacketID ID
        {
            get { return PacketID.AttackerDealDamage; }
        }
    }
}
