using System;
using UnityEngine;
using Assets.Script.Common;
using Assets.Script.Engine;
using ServerLibrary.Packets.Guild;

namespace ServerLibrary.Packets
{
    /// <summary>
    /// Keep-alive; the type alone is the message.
    /// </summary>
    public class IamAlivePacket : IPacket
    {
        #region IPacket member

        public PacketID ID
        {
            get { return PacketID.IamAlive; }
        }

        #endregion
    }
}
