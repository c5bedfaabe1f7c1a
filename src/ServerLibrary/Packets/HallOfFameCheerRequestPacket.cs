/*
 * Cheers one hall-of-fame ranker, who is named by a user ID and a class ID sent together.
 */
using System;
using UnityEngine;
using Assets.Script.Common;
using Assets.Script.Engine;
using ServerLibrary.Packets.Guild;

namespace ServerLibrary.Packets
{
    /// <summary>
    /// Cheers a ranker of the hall of fame.
    /// </summary>
    public class HallOfFameCheerRequestPacket : AbstractRequestPacket, IPacket
    {
        public UserID UserID;
        public ClassID ClassID;

        #region IPacket member

        /// <summary>
        /// A constant, so the reader and writer for this class are chosen from the ID alone.
        /// </summary>
        public PacketID ID
        {
            get { return PacketID.HallOfFameCheerRequest; }
        }

        #endregion
    }
}
