/*
 * Holds the warfare skills, the gem and gold totals, and the donated gem and gold sums. Its result
 * is a bare int in _Result rather than an enum, but it follows the same rule as the other confirm
 * packets.
 */
using System;
using UnityEngine;
using Assets.Script.Common;
using Assets.Script.Engine;
using ServerLibrary.Packets.Guild;

namespace ServerLibrary.Packets.GuildWarfare
{
    /// <summary>
    /// The guild's warfare skills after the donation, and what is left.
    /// </summary>
    public class WarfareSkillDonationConfirmPacket : IPacket, ISuccessCheckPacket
    {
        public int _Result;
        public WarfareSkillInfo[] _WarfareSkillInfos;
        public Gem _TotalGem;
        public Gold _TotalGold;
        public long _TotalDonationGem;
        public long _TotalDonationGold;

        #region IPacket member

        public PacketID ID
        {
            get { return PacketID.WarfareSkillDonationConfirm; }
        }

        #endregion

        #region ISuccessCheckPacket member

        public bool IsSuccess
        {
            // Zero is success; every other value, negatives included, is passed to MessageIndex
            // unchanged.
            get { return _Result == 0; }
        }

        public int MessageIndex
        {
            get { return _Result; }
        }

        #endregion
    }
}
