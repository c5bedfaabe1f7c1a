/*
 * Tells that one creature (NetID) is stuck on a weapon bone of its attacker (AttackerNetID), and
 * gives the bone type and the defeat type. The four-argument constructor sets all four fields in
 * one call. The empty constructor leaves them at their defaults.
 */
using System;
using UnityEngine;
using Assets.Script.Common;
using Assets.Script.Engine;
using ServerLibrary.Packets.Guild;

namespace ServerLibrary.Packets
{
    /// <summary>
    /// A creature stuck on the weapon bone of its attacker.
    /// </summary>
    public class StickedPacket : IPacket
    {
        public NetID NetID;
        public NetID AttackerNetID;
        public WeaponBoneType WeaponBoneType;
        public DefeatType DefeatType;

        public StickedPacket()
        {
        }

        public StickedPacket(NetID netID, NetID attackerNetID, WeaponBoneType weaponBoneType, DefeatType defeatType)
        {
            this.NetID = netID;
            this.AttackerNetID = attackerNetID;
            this.WeaponBoneType = weaponBoneType;
            this.DefeatType = defeatType;
        }

        #region IPacket member

        public PacketID ID
        {
            get { return PacketID.Sticked; }
        }

        #endregion
    }
}
