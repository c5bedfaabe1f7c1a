/*
 * Pairs a NetID with an integer Value for using an HP potion. The two-argument constructor sets
 * both fields, and the parameterless one leaves them at their defaults.
 */
using Assets.Script.Engine;
using UnityEngine;

namespace ServerLibrary.Packets
{
    public class UseHpPotionPacket : IPacket
    {
        public NetID NetID;
        public int Value;

        #region IPacket 멤버

        public PacketID ID
        {
            get { return PacketID.UseHpPotion; }
        }

        #endregion

        public UseHpPotionPacket(NetID netID, int value)
        {
            this.NetID = netID;
            this.Value = value;
        }

        public UseHpPotionPacket()
        {
        }
    }
}
