/*
 * Notice of a treasure box reward, with a result code and a nested ClientUpdaterNotifyPacket; it
 * has no success-check members.
 */
using Assets.Script.Engine;
using UnityEngine;

namespace ServerLibrary.Packets
{
    public class TreasureBoxRewardNotifyPacket : IPacket
    {
        public int _Result;
        //¦ö½ÃªSUCCESS

        public ClientUpdaterNotifyPacket _ClientUpdater;

        #region IPacket member

        public PacketID ID
        {
            get { return PacketID.TreasureBoxRewardNotify; }
        }

        #endregion
    }
}
