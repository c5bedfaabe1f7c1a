/*
 * Carries one creature's airborne state: its NetID, where it is, its Y rotation, how long it stays
 * up (LifeTime), the NetID of the creature that threw it, and a HeightOffset. ID tags the packet
 * as PacketID.InTheAir.
 */
using System;
using UnityEngine;
using Assets.Script.Common;
using Assets.Script.Engine;
using ServerLibrary.Packets.Guild;

namespace ServerLibrary.Packets
{
    /// <summary>
    /// A creature thrown into the air.
    /// </summary>
    public class InTheAirPacket : IPacket
    {
        public NetID NetID;
        public Vector3 Position;
        public float RotationY;
        public float LifeTime;
        public NetID AttackerNetID;
        public float HeightOffset;

        #region IPacket member

        public PacketID ID
        {
            get { return PacketID.InTheAir; }
        }

        #endregion
    }
}
