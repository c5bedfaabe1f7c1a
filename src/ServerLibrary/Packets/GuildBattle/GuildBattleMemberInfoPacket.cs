using System;
using UnityEngine;
using Assets.Script.Common;
using Assets.Script.Engine;
using ServerLibrary.Packets.Guild;

namespace ServerLibrary.Packets.GuildBattle
{
    /// <summary>
    /// The members of both teams and where they spawn; MyCreaturePos is the index of the player in MyCreatureInfos.
    /// </summary>
    public class GuildBattleMemberInfoPacket : IPacket
    {
        public bool IsHost;
        public int MyCreaturePos;
        public CreatureInfo[] MyCreatureInfos;
        public CreatureInfo[] TargetCreatureInfos;
        public int[] MyTeamSpawnIndexs;
        public int[] TargetTeamSpawnIndexs;
        public TeamType MyTeamType;
        public TeamType TargetTeamType;
        public int TicketCount;
        public Gold Gold;
        public Gem Gem;

        #region IPacket member

        public PacketID ID
        {
            get { return PacketID.GuildBattleMemberInfo; }
        }

        #endregion
    }
}
