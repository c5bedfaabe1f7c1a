/*
 * Request packet that asks the server to start an in-app purchase of the shop row ShopTableID. The
 * parameterless constructor leaves ShopTableID at 0 and IsEventGoods false.
 */
using System;
using UnityEngine;
using Assets.Script.Common;
using Assets.Script.Engine;
using ServerLibrary.Packets.Guild;

namespace ServerLibrary.Packets
{
    /// <summary>
    /// Starts an in-app purchase of a shop product.
    /// </summary>
    public class IAPStartRequestPacket : AbstractRequestPacket, IPacket
    {
        public int ShopTableID;
        public bool IsEventGoods;

        public IAPStartRequestPacket()
        {
        }

        /// <summary>
        /// This constructor never sets IsEventGoods, so it stays false unless the caller sets it
        /// afterwards.
        /// </summary>
        public IAPStartRequestPacket(int shopTableID)
        {
            this.ShopTableID = shopTableID;
        }

        #region IPacket member

        public PacketID ID
        {
            get { return PacketID.IAPStartRequest; }
        }

        #endregion
    }
}
