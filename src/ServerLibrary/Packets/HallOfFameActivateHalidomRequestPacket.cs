using System;
using UnityEngine;
using Assets.Script.Common;
using Assets.Script.Engine;
using ServerLibrary.Packets.Guild;

namespace ServerLibrary.Packets
{
    /// <summary>
    /// Activates the halidom with the chosen buff and a speech.
    /// </summary>
    public class HallOfFameActivateHalidomRequestPacket : AbstractRequestPacket, IPacket
    {
        public int SelectedBuff;
        public string Message;

        #region IPacket member

        public PacketID ID
        {
            get { return PacketID.HallOfFameActivateHalidomRequest; }
        }

        #endregion
    }
}
