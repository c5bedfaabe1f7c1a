/*
 * Asks for the weekly reward of one RankType. The parameterless constructor leaves RankType at its
 * default value.
 */
using Assets.Script.Engine;
using UnityEngine;
using Assets.Script.Common;

namespace ServerLibrary.Packets
{
    public class WeekRewardRequestPacket : AbstractRequestPacket, IPacket
    {
        #region IPacket member
        public PacketID ID
        {
            get { return PacketID.WeekRewardRequest; }
        }
        #endregion

        public WeekRewardRequestPacket(RankType rankType)
        {
            this.RankType = rankType;
        }

        public WeekRewardRequestPacket()
        {
        }
        public RankType RankType;
    }
}
