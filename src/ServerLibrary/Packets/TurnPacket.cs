/*
 * Turn update for one networked object, with its NetID, position, Y rotation and a TurnType. The
 * four-argument constructor fills every field, and the parameterless one leaves them at their
 * defaults.
 */
using Assets.Script.Engine;
using UnityEngine;

namespace ServerLibrary.Packets
{
    public class TurnPacket : IPacket
    {
        public NetID NetID;
        public Vector3 Position;
        public float RotationY;
        public TurnType TurnType;


        #region IPacket member

        public PacketID ID
        {
            get { return PacketID.Turn; }
        }

        #endregion

        public TurnPacket(NetID netID, Vector3 position, float rotationY, TurnType turnType)
        {
            this.NetID = netID;
            this.Position = position;
            this.RotationY = rotationY;
            this.TurnType = turnType;
        }

        public TurnPacket()
        {
        }
    }
}
