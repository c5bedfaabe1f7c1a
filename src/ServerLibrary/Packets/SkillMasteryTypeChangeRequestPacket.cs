using System;
using UnityEngine;
using Assets.Script.Common;
using Assets.Script.Engine;
using ServerLibrary.Packets.Guild;

namespace ServerLibrary.Packets
{
    /// <summary>
    /// Asks to change the mastery type of the character's skills.
    /// </summary>
    public class SkillMasteryTypeChangeRequestPacket : AbstractRequestPacket, IPacket
    {
        public SkillMasteryType SkillMasteryType;

        #region IPacket member

        public PacketID ID
        {
            get { return PacketID.SkillMasteryTypeChangeRequest; }
        }

        #endregion
    }
}
