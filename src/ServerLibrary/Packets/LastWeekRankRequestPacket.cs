using System;
using UnityEngine;
using Assets.Script.Common;
using Assets.Script.Engine;
using ServerLibrary.Packets.Guild;

namespace ServerLibrary.Packets
{
    /// <summary>
    /// Asks for last week's ranking of one kind.
    /// </summary>
    public class LastWeekRankRequestPacket : AbstractRequestPacket, IPacket
    {
        public RankType RankType;

        #region IPacket member

        public PacketID ID
        {
            get { return PacketID.LastWeekRankRequest; }
        }

        #endregion
    }
}
