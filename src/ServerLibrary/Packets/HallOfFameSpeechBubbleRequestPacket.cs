/*
 * Carries one string, Message, besides the AbstractRequestPacket base; nothing here limits its
 * length or checks it for null.
 */
using System;
using UnityEngine;
using Assets.Script.Common;
using Assets.Script.Engine;
using ServerLibrary.Packets.Guild;

namespace ServerLibrary.Packets
{
    /// <summary>
    /// Sets the speech of a ranker.
    /// </summary>
    public class HallOfFameSpeechBubbleRequestPacket : AbstractRequestPacket, IPacket
    {
        public string Message;

        #region IPacket member

        public PacketID ID
        {
            get { return PacketID.HallOfFameSpeechBubbleRequest; }
        }

        #endregion
    }
}
