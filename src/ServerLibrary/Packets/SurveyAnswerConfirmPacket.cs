/*
 * Reply to a survey answer: Result plus the mail box entries that hold the rewards. Success is 0,
 * so IsSuccess is true only for 0. MessageIndex gives Result's number unchanged as the message
 * index.
 */
using System;
using UnityEngine;
using Assets.Script.Common;
using Assets.Script.Engine;
using ServerLibrary.Packets.Guild;

namespace ServerLibrary.Packets
{
    /// <summary>
    /// The rewards for answering, sent to the mail box.
    /// </summary>
    public class SurveyAnswerConfirmPacket : IPacket, ISuccessCheckPacket
    {
        public enum ResultType : int
        {
            Success = 0,
        }

        public ResultType Result;
        public MailBoxInfo[] MailBoxInfos;

        #region IPacket member

        public PacketID ID
        {
            get { return PacketID.SurveyAnswerConfirm; }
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
