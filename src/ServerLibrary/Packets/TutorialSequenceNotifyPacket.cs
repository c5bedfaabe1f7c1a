/*
 * Notice that carries a single integer tutorial sequence value and has only the default
 * constructor.
 */
using Assets.Script.Engine;
using UnityEngine;

namespace ServerLibrary.Packets
{
    public class TutorialSequenceNotifyPacket : IPacket
    {
        public int TutorialSequence;

        #region IPacket member

        public PacketID ID
        {
            get { return PacketID.TutorialSequenceNotify; }
        }

        #endregion
    }
}
