/*
 * Holds the end of a purchase: a delete-receipt flag, the shop table number and the resulting
 * product. IsSuccess is true only when Result is zero, and MessageIndex returns the code as an
 * int.
 */
using System;
using UnityEngine;
using Assets.Script.Common;
using Assets.Script.Engine;
using ServerLibrary.Packets.Guild;

namespace ServerLibrary.Packets
{
    /// <summary>
    /// What the purchase gave, and whether the store receipt may be dropped.
    /// </summary>
    public class IAPEndConfirmPacket : IPacket, ISuccessCheckPacket
    {
        public enum ResultType : int
        {
            Success = 0,
        }

        public ResultType Result;
        /// <summary>
        /// A separate field; nothing here ties it to Result, so it is read on its own whether or
        /// not IsSuccess is true.
        /// </summary>
        public bool DeleteReceipt;
        public int ShopTableID;
        public ShopResultProduct ResultProduct;

        #region IPacket member

        public PacketID ID
        {
            get { return PacketID.IAPEndConfirm; }
        }

        #endregion

        #region ISuccessCheckPacket member

        public bool IsSuccess
        {
            get { return Result == ResultType.Success; }
        }

        public int MessageIndex
        {
            get { return (int)Result; }
        }

        #endregion
    }
}
