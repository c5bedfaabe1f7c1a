/*
 * Has no fields; its PacketID and the AbstractRequestPacket base are all the request holds.
 */
using System;
using UnityEngine;
using Assets.Script.Common;
using Assets.Script.Engine;
using ServerLibrary.Packets.Guild;

namespace ServerLibrary.Packets
{
    /// <summary>
    /// Touches the halidom.
    /// </summary>
    public class HallOfFameTouchHalidomRequestPacket : AbstractRequestPacket, IPacket
    {
        #region IPacket member

        public PacketID ID
        {
            get { return PacketID.HallOfFameTouchHalidomRequest; }
        }

        #endregion
    }
}
