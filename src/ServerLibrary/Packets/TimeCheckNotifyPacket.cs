using System;
using UnityEngine;
using Assets.Script.Common;
using Assets.Script.Engine;
using ServerLibrary.Packets.Guild;

namespace ServerLibrary.Packets
{
    /// <summary>
    /// Turns the time check of the data manager on or off.
    /// </summary>
    public class TimeCheckNotifyPacket : IPacket
    {
        public bool IsTimeCheck;

        #region IPacket member

        public PacketID ID
        {
            get { return PacketID.TimeCheckNotify; }
        }

        #endregion
    }
}
