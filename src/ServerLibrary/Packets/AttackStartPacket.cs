/*
 * Starts an attack for one entity. It bundles the entity's position and facing, whether a move was
 * requested, the attack type, the skill and hit indices and a target ID, along with dash and
 * teleport options and a random seed. Instances are built either empty or fully through the long
 * constructor.
 */
using UnityEngine;
using Assets.Script.Engine;


namespace ServerLibrary.Packets
{
    public class AttackStartPacket : IPacket
    {
        public NetID NetID;
        public Vector3 Position;
        public float RotationY;
        public bool MoveRequested;
        public AttackType AttackType;
        /// <summary>
        /// Skill and hit indices are plain ints with no range check in this packet.
        /// </summary>
        public int SkillIndex;
        public int HitIndex;
        public NetID TargetNetID;
        public bool DashForAttack;
        public float DashTimeForAttack;
        public bool IsTeleport;
        public int RandomSeed;

        /// <summary>
        /// Assigns all twelve arguments to their fields in order, with no validation.
        /// </summary>
        public AttackStartPacket(NetID netId, Vector3 position, float rotationY, bool moveRequested, AttackType attackType, int skillIndex, int hitIndex, NetID targetNetID, bool dashForAttack, float dashTimeForAttack, bool isTeleport, int randomSeed)
        {
            this.NetID = netId;
            Position = position;
            RotationY = rotationY;
            MoveRequested = moveRequested;
            AttackType = attackType;
            SkillIndex = skillIndex;
            HitIndex = hitIndex;
            TargetNetID = targetNetID;
            DashForAttack = dashForAttack;
            DashTimeForAttack = dashTimeForAttack;
            IsTeleport = isTeleport;
            RandomSeed = randomSeed;
        }

        public AttackStartPacket() { }

        public PacketID ID { get { return PacketID.AttackStart; } }
    }
}
