/*
 * Collects the end-of-battle figures in public fields: a MultiBattleResult, scores, ranking, the
 * FreeForAllScore and GuildScore lists, gold, guild points and ticket use. It implements only
 * IPacket, so no success check comes with it.
 */
using System;
using UnityEngine;
using Assets.Script.Common;
using Assets.Script.Engine;
using ServerLibrary.Packets.Guild;

namespace ServerLibrary.Packets.GuildBattle
{
    /// <summary>
    /// The end of a guild battle and what it gave.
    /// </summary>
    public class MultiGuildBattleEndPacket : IPacket
    {
        public MultiBattleResult Result;
        public long Score;
        public int Ranking;
        public FreeForAllScore[] AllScores;
        public GuildScore[] GuildScores;
        public long MyScore;
        public int WinWithGuildMember;
        public Gold Gold;
        public int GuildPoint;
        public long TotalMyScore;
        public bool UseTicket;
        public int TicketCount;

        #region IPacket member

        public PacketID ID
        {
            get { return PacketID.MultiGuildBattleEnd; }
        }

        #endregion
    }
}
