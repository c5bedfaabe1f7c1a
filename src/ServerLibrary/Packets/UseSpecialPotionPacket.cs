/*
 * Uses the same NetID-plus-integer layout as the HP and MP potion packets and differs from them
 * only in its packet ID. Both constructors mirror theirs: one sets both fields, and the other
 * leaves them at their defaults.
 */
using Assets.Script.Engine;
using UnityEngine;

namespace ServerLibrary.Packets
{
    /// <summary>
    /// Desc : 특수모드 남은 시간 변경
    /// </summary>
    public class UseSpecialPotionPacket : IPacket
    {
        public NetID NetID;
        public int Value;

        #region IPacket 멤버

        public PacketID ID
        {
            get { return PacketID.UseSpecialPotion; }
        }

        #endregion

        public UseSpecialPotionPacket(NetID netID, int value)
        {
            this.NetID = netID;
            this.Value = value;
        }

        public UseSpecialPotionPacket()
        {
        }
    }
}
