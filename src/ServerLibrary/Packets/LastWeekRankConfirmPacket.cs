/*
 * Reply carrying last week's ranking: the list of rankers, the player's own entry, speech strings,
 * the rank type, two enable flags and a Ratio. IsSuccess is true only when Result is Success (0).
 * MessageIndex is Result cast to int, so a successful reply gives message index 0.
 */
using System;
using UnityEngine;
using Assets.Script.Common;
using Assets.Script.Engine;
using ServerLibrary.Packets.Guild;

namespace ServerLibrary.Packets
{
    public class LastWeekRankConfirmPacket : IPacket, ISuccessCheckPacket
    {
        /// <summary>
        /// Only Success is declared. Any other number the reply carries makes IsSuccess false and
        /// passes through MessageIndex unchanged.
        /// </summary>
        public enum ResultType : int
        {
            Success = 0,
        }

        public ResultType Result;
        public LastWeekTotalRankerInfo[] RankerInfoList;
        public LastWeekTotalRankerInfo MyRankInfo;
        public string[] SpeechInfoList;
        public RankType RankType;
        public bool EnableCheer;
        public bool EnableActivate;
        public int Ratio;

        #region IPacket member

        public PacketID ID
        {
            get { return PacketID.LastWeekRankConfirm; }
        }

        #endregion

        #region ISuccessCheckPacket member

        public bool IsSuccess
        {
            get { return Result == ResultType.Success; }
        }

        public int MessageIndex
        {
            get { return (int)Result; }
        }

        #endregion
    }
}
