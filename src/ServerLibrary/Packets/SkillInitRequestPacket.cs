/*
 * Internal request with a SkillInitType and a byte array of tab indices, both assigned after the
 * empty constructor.
 */
using System;

namespace ServerLibrary.Packets
{
    class SkillInitRequestPacket : AbstractRequestPacket, IPacket
    {
        public SkillInitType SkillInitType;
        public Byte[] TabIndices;

        public SkillInitRequestPacket()
        {
        }

        public PacketID ID
        {
            get
            {
                return PacketID.SkillInitRequest;
            }
        }
    }
}
