/*
 * Gathers the end-of-warfare figures: a MultiBattleResult, score, ranking, the FreeForAllScore
 * list, guild member wins, guild gold and point totals, and ticket use. Unlike
 * MultiGuildBattleEndPacket it has no GuildScore list and no own-score fields.
 */
using System;
using UnityEngine;
using Assets.Script.Common;
using Assets.Script.Engine;
using ServerLibrary.Packets.Guild;

namespace ServerLibrary.Packets.GuildWarfare
{
    /// <summary>
    /// The end of a guild warfare and what it gave.
    /// </summary>
    public class MultiGuildWarfareEndPacket : IPacket
    {
        public MultiBattleResult Result;
        public long Score;
        public int Ranking;
        public FreeForAllScore[] AllScores;
        public int WinWithGuildMember;
        public long TotalGuildGold;
        public int TotalGuildPoint;
        public bool UseTicket;
        public int TicketCount;

        #region IPacket member

        public PacketID ID
        {
            get { return PacketID.MultiGuildWarfareEnd; }
        }

        #endregion
    }
}
