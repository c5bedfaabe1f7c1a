/*
 * One piece of a split payload: a divide ID, the total size and piece count, this piece's index
 * and its bytes.
 */
using System;

namespace ServerLibrary.Packets
{
    public class DividedPacket : IPacket
    {
        public int DivideID;

        public int TotalSize;
        public UInt16   TotalCount;
        public UInt16   CurrentIndex;

        public byte[] Contents;

        public PacketID ID { get { return PacketID.DividedPacketID; } }
    }
}
