/*
 * Request and confirm messages for buying skill points. The request holds the amount asked for,
 * and the confirm reports the result with the remaining and purchased SP and a Gem.
 */
using Assets.Script.Common;

namespace ServerLibrary.Packets
{
    class SkillPointPurchaseRequestPacket : AbstractRequestPacket, IPacket
    {
        public PacketID ID { get { return PacketID.SkillPointPurchaseRequest; } }
        public int SkillPoint;
    }

    class SkillPointPurchaseConfirmPacket : IPacket, ISuccessCheckPacket
    {
        public PacketID ID { get { return PacketID.SkillPointPurchaseConfirm; } }
        /// <summary>
        /// SUCCESS is the enum's first member, 0, so MessageIndex is 0 on success.
        /// </summary>
        public bool IsSuccess { get { return Result == ResultType.SUCCESS; } }
        public int MessageIndex { get { return (int)Result; } }

        public enum ResultType
        {
            SUCCESS,
        }

        public ResultType Result;
        public int RemainSP;
        public int PurchaseSP;
        public Gem Gem;
    }
}
