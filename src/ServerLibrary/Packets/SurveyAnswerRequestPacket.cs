/*
 * Request carrying the answers to survey SurveyID in mode Mode. AnwserCount is sent as its own
 * field, and nothing here keeps it equal to Answers.Length.
 */
using System;
using UnityEngine;
using Assets.Script.Common;
using Assets.Script.Engine;
using ServerLibrary.Packets.Guild;

namespace ServerLibrary.Packets
{
    /// <summary>
    /// The answers to a survey.
    /// </summary>
    public class SurveyAnswerRequestPacket : AbstractRequestPacket, IPacket
    {
        public int SurveyID;
        public CombatType Mode;
        public int AnwserCount;
        public SurveyAnswerInfo[] Answers;

        #region IPacket member

        public PacketID ID
        {
            get { return PacketID.SurveyAnswerRequest; }
        }

        #endregion
    }
}
