/*
 * Plain NetID-keyed score and contribution record; not an IPacket, so PacketFactory never
 * registers it.
 */
using UnityEngine;

namespace ServerLibrary.Packets
{
    public class ExplorationRanking
    {
        public NetID NetID;
        public long Score;

        public int Contribution;

        public ExplorationRanking() { }
    }
}
