/*
 * Wraps an array of aggro entries for syncing; the constructor stores the caller's array
 * reference, so later changes to that array show through.
 */
using UnityEngine;


namespace ServerLibrary.Packets
{
    public class AggroDataSyncPacket : IPacket
    {
        public Assets.Script.Engine.AggroData[] m_aggroArray;


        public AggroDataSyncPacket() { }

        public AggroDataSyncPacket(Assets.Script.Engine.AggroData[] aggroArray)
        {
            m_aggroArray = aggroArray;
        }

        public PacketID ID { get { return PacketID.AggroDataSync; } }
    }
}
