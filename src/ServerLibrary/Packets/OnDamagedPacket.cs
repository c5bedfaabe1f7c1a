/*
 * Carries one damage report: the damaged NetID, the attacker's NetID, critical and long-range
 * flags, damage, HP and an exploration monster ID.
 */
namespace ServerLibrary.Packets
{
    public class OnDamagedPacket : IPacket
    {
        public NetID NetID;
        public NetID AttackerNetID;

        public bool IsCritical;
        public int Damage;
        public int Hp;
        public bool IsLongRange;
        public int ExplorationMonsterID;

        /// <summary>
        /// Copies all seven arguments straight into the fields; nothing is checked or derived.
        /// </summary>
        public OnDamagedPacket(NetID netId, NetID attackerNetID, bool isCritical, int damage, int hp, bool isLongRange, int explorationMonsterID)
        {
            this.NetID = netId;
            this.AttackerNetID = attackerNetID;
            this.IsCritical = isCritical;
            this.Damage = damage;
            this.Hp = hp;
            this.IsLongRange = isLongRange;
            this.ExplorationMonsterID = explorationMonsterID;
        }

        public OnDamagedPacket()
        {
        }

        public PacketID ID { get { return PacketID.OnDamaged; } }
    }
}
