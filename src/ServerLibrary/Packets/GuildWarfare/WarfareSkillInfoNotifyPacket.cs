/*
 * Carries only the WarfareSkillInfo array and its PacketID, with no result code, so there is no
 * success check to make.
 */
using System;
using UnityEngine;
using Assets.Script.Common;
using Assets.Script.Engine;
using ServerLibrary.Packets.Guild;

namespace ServerLibrary.Packets.GuildWarfare
{
    /// <summary>
    /// The guild's warfare skills changed.
    /// </summary>
    public class WarfareSkillInfoNotifyPacket : IPacket
    {
        public WarfareSkillInfo[] _WarfareSkillInfos;

        #region IPacket member

        public PacketID ID
        {
            get { return PacketID.WarfareSkillInfoNotify; }
        }

        #endregion
    }
}
