/*
 * Holds target and origin NetIDs, a BuffTypeID and four Int32 values (BuffLevel, ProbabilityPerTT,
 * CurrentGeneration, SeedDamage) under PacketID.RequestBuff; the full constructor assigns each
 * parameter to the field of the same name.
 */
using System;

namespace ServerLibrary.Packets
{
    public class RequestBuffPacket : IPacket
    {
        public NetID NetID;
        public NetID OriginNetID;
        public BuffTypeID BuffTypeID;
        public int BuffLevel;
        public int ProbabilityPerTT;
        public int CurrentGeneration;
        public Int32 SeedDamage;

        /// <summary>
        /// currentGeneration is declared Int32 while the field is int; these are the same type, so
        /// no conversion occurs.
        /// </summary>
        public RequestBuffPacket( NetID netId, NetID originNetId, BuffTypeID buffTypeID, int buffLevel, int probabilityPerTT, Int32 currentGeneration, Int32 seedDamage )
        {
            this.NetID = netId;
            this.OriginNetID = originNetId;
            this.BuffTypeID = buffTypeID;
            this.BuffLevel = buffLevel;
            this.ProbabilityPerTT = probabilityPerTT;
            this.CurrentGeneration = currentGeneration;
            this.SeedDamage = seedDamage;
        }

        public RequestBuffPacket()
        {
        }

        public PacketID ID
        {
            get { return PacketID.RequestBuff; }
        }
    }
}
