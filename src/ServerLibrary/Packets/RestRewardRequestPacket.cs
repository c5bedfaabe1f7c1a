/*
 * Request with a RestRewardType and a minute count; with no setting constructor, both are assigned
 * after construction.
 */
using System;

namespace ServerLibrary.Packets
{
    public class RestRewardRequestPacket : AbstractRequestPacket, IPacket
    {
        public RestRewardType Type;
        public int UsedRestMinutesForReward;

        public RestRewardRequestPacket()
        {
        }

        public PacketID ID
        {
            get { return PacketID.RestRewardRequest; }
        }
    }
}
