/*
 * Describes a free-for-all match to a client. It carries a spawn index, member creatures with
 * positions and health points, a start flag, the ticket count, remaining seconds and total gems.
 */
using ServerLibrary;
using UnityEngine;

namespace ServerLibrary.Packets
{
    public class MultiBattleFreeForAllMemberInfoPacket : IPacket
    {
        public int SpawnIndex;
        public CreatureInfo[] Members;
        public Vector3[] Position;
        public int[] HealthPoint;
        public bool IsStart;
        public int TicketCount;
        public int RemainSec;
        public Gem TotalGem;

        public MultiBattleFreeForAllMemberInfoPacket()
        {}

        public PacketID ID
        {
            get { return PacketID.MultiBattleFreeForAllMemberInfo; }
        }
    }
}
