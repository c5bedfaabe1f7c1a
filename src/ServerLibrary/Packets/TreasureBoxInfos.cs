/*
 * Plain data holders: TreasureBoxInfos holds the open-slot limit and an array of TreasureBoxItem
 * entries, each with a sort number, item table ID, slot index and remaining time.
 */
using Assets.Script.Engine;
using UnityEngine;

namespace ServerLibrary.Packets
{
    public class TreasureBoxItem
    {
	    public long _SortNum;
	    public int _ItemTableID;
	    public int _OpenSlotIndex;
	    public int _RemainTime;

        public TreasureBoxItem()
        { 
        }
    }

    public class TreasureBoxInfos
    {
        public int _OpenSlotMaxCount;
        public TreasureBoxItem[] _TreasureBoxItems;

        public TreasureBoxInfos()
        { 
        }
    }

}
