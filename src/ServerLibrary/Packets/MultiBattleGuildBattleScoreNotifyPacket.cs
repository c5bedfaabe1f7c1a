using System;
using UnityEngine;
using Assets.Script.Common;
using Assets.Script.Engine;
using ServerLibrary.Packets.Guild;

namespace ServerLibrary.Packets
{
    /// <summary>
    /// The scores of every player and every guild during a guild battle.
    /// </summary>
    public class MultiBattleGuildBattleScoreNotifyPacket : IPacket
    {
        public FreeForAllScore[] Scores;
        public GuildScore[] GuildScores;

        #region IPacket member

        public PacketID ID
        {
            get { return PacketID.MultiBattleGuildBattleScoreNotify; }
        }

        #endregion
    }
}
