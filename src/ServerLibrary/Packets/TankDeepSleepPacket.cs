/*
 * Tells that a tank creature (NetID) is put into deep sleep at Position, facing RotationY, caused
 * by AttackerNetID. The four-argument constructor copies each argument into the matching field.
 * The empty one leaves every field at its default.
 */
using System;
using UnityEngine;
using Assets.Script.Common;
using Assets.Script.Engine;
using ServerLibrary.Packets.Guild;

namespace ServerLibrary.Packets
{
    /// <summary>
    /// A tank put into deep sleep where it stands.
    /// </summary>
    public class TankDeepSleepPacket : IPacket
    {
        public NetID NetID;
        public Vector3 Position;
        public float RotationY;
        public NetID AttackerNetID;

        public TankDeepSleepPacket()
        {
        }

        public TankDeepSleepPacket(NetID netID, Vector3 position, float rotationY, NetID attackerNetID)
        {
            this.NetID = netID;
            this.Position = position;
            this.RotationY = rotationY;
            this.AttackerNetID = attackerNetID;
        }

        #region IPacket member

        public PacketID ID
        {
            get { return PacketID.TankDeepSleep; }
        }

        #endregion
    }
}
