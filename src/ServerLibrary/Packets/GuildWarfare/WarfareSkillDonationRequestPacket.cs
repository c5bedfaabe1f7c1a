using System;
using UnityEngine;
using Assets.Script.Common;
using Assets.Script.Engine;
using ServerLibrary.Packets.Guild;

namespace ServerLibrary.Packets.GuildWarfare
{
    /// <summary>
    /// Donates gold or gems to a warfare skill of the guild.
    /// </summary>
    public class WarfareSkillDonationRequestPacket : AbstractRequestPacket, IPacket
    {
        public WarfareSkillType _WarfareSkillType;
        public NeedPossessionType _NeedPossessionType;
        public int _DonationCount;

        #region IPacket member

        public PacketID ID
        {
            get { return PacketID.WarfareSkillDonationRequest; }
        }

        #endregion
    }
}
