/*
 * Describes an exploration multi battle to a client. It carries the host flag, the client's own
 * NetID, member creatures with spawn indexes and positions, trigger conditions and event IDs, and
 * tickets, gold, gems and time options.
 */
using ServerLibrary;

namespace ServerLibrary.Packets
{
    using UnityEngine;

    public class MultiBattleExplorationMemberInfoPacket : IPacket
    {
        public bool IsHost;
        public NetID MyNetID;
        public CreatureInfo[] Members;
        public int[] MemberSpawnIndexs;
        public Vector3[] Positions;
        public bool IsStart;
        public ExplorationConditionData[] TriggerCondition;
        public int[] TriggerEventIDs;

        public int TicketCount;
        public int TicketRemainTime;
        public Gold Gold;
        public Gem Gem;
        public TimeOptionInfo[] TimeOptionInfos;

        public MultiBattleExplorationMemberInfoPacket()
        { }

        /// <summary>
        /// The property is virtual, so a subclass can report a different PacketID.
        /// </summary>
        public virtual PacketID ID
        {
            get { return PacketID.MultiBattleExplorationMemberInfo; }
        }
    }
}
