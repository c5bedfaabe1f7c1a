/*
 * Holds the fields sent under the InfinityTowerEnd_2_Confirm packet ID: ranking and rankers, honor
 * points, gold and gem, a gacha result, inventory and stack items including two potion slots, rest
 * seconds, advanced-start availability and a play time in milliseconds. IsSuccess compares Result
 * with SUCCESS, and MessageIndex returns Result as an int, 0 for SUCCESS.
 */
using System;

namespace ServerLibrary.Packets.InfinityTower
{
	public class InfinityTowerEnd_2_ConfirmPacket : IPacket, ISuccessCheckPacket
	{
        
        public PacketID ID
        {
            get { return PacketID.InfinityTowerEnd_2_Confirm; }
        }

        public InfinityTowerEnd_2_ConfirmPacket.ResultType Result;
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
        public int PlayMiliSecond;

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
