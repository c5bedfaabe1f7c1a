/*
 * Holds the server's reply when a weekday dungeon ends. It exposes that reply through the
 * single-battle result interface, so shared result code can read clear state, gold, reward items
 * and the gacha reward. The reply carries no experience, level or map clear level, so those
 * accessors return fixed Invalid or Zero values.
 */
using System.Collections.Generic;

namespace ServerLibrary.Packets
{
    public class WeekdayDungeonEndConfirmPacket : ISingleBattleResult, IPacket, ISuccessCheckPacket
    {
        /// <summary>
        /// SUCCESS is 0, so IsSuccess holds only for 0, and MessageIndex passes any other code
        /// through as its number.
        /// </summary>
        public enum ResultType {
            SUCCESS = 0,
        }
        public ResultType Result;

        public bool IsStageCleared;
        public Gold Gold;
        public Gem Gem;
        public int HonorPoint;
        public InventoryItem[] InventoryItems;
        public StackInventoryItem[] StackInventoryItems;
        public int RestSeconds;
        public StackInventoryItem PotionStackItem;
        public StackInventoryItem PotionStackItem2;
        public GachaResult GachaResult;

        #region IPacket Members

        public PacketID ID
        {
            get { return PacketID.WeekdayDungeonEndConfirm; }
        }

        #endregion

        #region ISuccessCheckPacket member
        public bool IsSuccess
        {
            get { return Result == ResultType.SUCCESS; }
        }

        public int MessageIndex
        {
            get { return (int)Result; }
        }
        #endregion

        public bool IsCleared
        {
            get { return IsStageCleared; }
        }

        public GachaResult IGachaResults
        {
            // Returns the gacha reward received in the GachaResult field.
            get { return GachaResult; }
        }

        public Exp IExp
        {
            get { return Exp.Invalid; }
        }

        public Level ILevel
        {
            get { return Level.Invalid ; }
        }

        /// <summary>
        /// Builds a new array of table IDs from InventoryItems on every read, keeping their order.
        /// InventoryItems must be non-null here, and an empty array gives an empty result.
        /// </summary>
        public ItemTableID[] IRewardItems
        {
            get
            {
                var list = new List<ItemTableID>();
                foreach(var item in this.InventoryItems)
                {
                    list.Add(item.ItemTableID);
                }
                return list.ToArray();
            }
        }

        public StackInventoryItem[] IRewardStackItems
        {
            get { return this.StackInventoryItems; }
        }

        /// <summary>
        /// Reports zero win experience, while IExp reports Invalid.
        /// </summary>
        public Exp IWinExp
        {
            get { return Exp.Zero; }
        }

        public Gold IRewardGold
        {
            get { return Gold; }
        }

        public MapClearLevel IMapClearLevel
        {
            get { return MapClearLevel.Invalid; }
        }
    }
}
