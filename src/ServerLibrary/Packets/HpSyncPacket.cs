using System;
using UnityEngine;
using Assets.Script.Common;
using Assets.Script.Engine;
using ServerLibrary.Packets.Guild;

namespace ServerLibrary.Packets
{
    /// <summary>
    /// The hit points of a creature before and after a change.
    /// </summary>
    public class HpSyncPacket : IPacket
    {
        public NetID NetID;
        public long PreviousHp;
        public long CurrentHp;

        #region IPacket member

        public PacketID ID
        {
            get { return PacketID.HpSync; }
        }

        #endregion
    }
}
