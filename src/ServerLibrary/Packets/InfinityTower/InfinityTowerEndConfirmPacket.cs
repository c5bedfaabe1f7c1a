/*
 * Holds the fields sent under the InfinityTowerEndConfirm packet ID: ranking and ranker list,
 * honor points, gold and gem balances, a gacha result, an inventory item, stack items including
 * two potion slots, rest seconds and advanced-start availability. IsSuccess is true only when
 * Result equals SUCCESS, and MessageIndex returns Result cast to int, so SUCCESS yields 0.
 */
using System;

namespace ServerLibrary.Packets.InfinityTower
{
	public class InfinityTowerEndConfirmPacket : IPacket, ISuccessCheckPacket
	{
        
        public PacketID ID
        {
            get { return PacketID.InfinityTowerEndConfirm; }
        }

        public InfinityTowerEndConfirmPacket.ResultType Result;
        public int Ranking;
        public RankerInfo[] RankerInfos;
        public int HonorPoint;
        public Gold Gold;
        public Gem Gem;
        public GachaResult GachaResult;
        public InventoryItem InventoryItem;
        public StackInventoryItem StackInventoryItem;
        public int RestSeconds;
        public StackInventoryItem PotionStackItem;
        public StackInventoryItem PotionStackItem2;
        public InfinityTowerAdvancedStartAvailableInfo InfinityTowerAdvancedStartAvailableInfo;


        public bool IsSuccess
        {
            get { return Result.Equals(ResultType.SUCCESS); }
        }

        public int MessageIndex
        {
            get { return (int)Result; }
        }

        public enum ResultType
        {
            SUCCESS,

        }
    }
}
