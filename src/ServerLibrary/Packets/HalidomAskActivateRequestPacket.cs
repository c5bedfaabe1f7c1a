/*
 * Asks the server whether the halidom may be activated; the class adds no fields beyond
 * AbstractRequestPacket, so its ID alone names the request.
 */
using System;
using UnityEngine;
using Assets.Script.Common;
using Assets.Script.Engine;
using ServerLibrary.Packets.Guild;

namespace ServerLibrary.Packets
{
    /// <summary>
    /// Asks whether the halidom may be activated.
    /// </summary>
    public class HalidomAskActivateRequestPacket : AbstractRequestPacket, IPacket
    {
        #region IPacket member

        public PacketID ID
        {
            get { return PacketID.HalidomAskActivateRequest; }
        }

        #endregion
    }
}
