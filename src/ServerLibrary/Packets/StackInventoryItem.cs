namespace ServerLibrary.Packets
{
	/// <summary>
	/// A stack of one stackable item kind in the inventory. The fields are in wire order.
	/// </summary>
	public struct StackInventoryItem
	{
		public StackItemTableID StackItemTableID;
		public int Count;
		public int RemainSec;
		public byte LimitType;
		public long DeleteTime;

		public StackInventoryItem( StackItemTableID stackItemTableID, int count, int remainSec )
		{
			StackItemTableID = stackItemTableID;
			Count = count;
			RemainSec = remainSec;
			LimitType = 0;
			DeleteTime = 0;
		}

		/// <summary>
		/// The table row of this item kind.
		/// </summary>
		public StackItemInfo Info
		{
			get { return StackItemTable.GetInfo( StackItemTableID ); }
		}
	}
}
