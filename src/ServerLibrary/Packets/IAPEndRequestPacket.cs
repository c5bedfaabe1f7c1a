/*
 * Hands the store's purchase result to the server for checking; the packet can be built empty or
 * around a result.
 */
using System;
using UnityEngine;
using Assets.Script.Common;
using Assets.Script.Engine;
using ServerLibrary.Packets.Guild;

namespace ServerLibrary.Packets
{
    /// <summary>
    /// The store's answer to a purchase, for the server to check.
    /// </summary>
    public class IAPEndRequestPacket : AbstractRequestPacket, IPacket
    {
        public PurchaseResult PurchaseResult;

        /// <summary>
        /// Leaves PurchaseResult at its default until it is set.
        /// </summary>
        public IAPEndRequestPacket()
        {
        }

        /// <summary>
        /// Stores the given result as it is; nothing here checks it.
        /// </summary>
        public IAPEndRequestPacket(PurchaseResult purchaseResult)
        {
            this.PurchaseResult = purchaseResult;
        }

        #region IPacket member

        public PacketID ID
        {
            get { return PacketID.IAPEndRequest; }
        }

        #endregion
    }
}
