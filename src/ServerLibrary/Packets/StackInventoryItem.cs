namespace ServerLibrary.Packets
{
	/// <summary>
	/// A stack of one stackable item kind in the inventory. The fields are in wire order.
	/// </summary>
	public class StackInventoryItem
	{
		public StackItemTableID StackItemTableID;
		public int Count;
		public int RemainSec;
		public byte LimitType;
		public long DeleteTime;

		public StackInventoryItem()
		{
		}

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

		/// <summary>
		/// As InventoryItem.IsExpired: a limited stack ends RemainSec seconds after the server time,
		/// a days-limited one at its FinishDay; LimitID -1 never expires.
		/// </summary>
		public bool IsExpired()
		{
			var info = Info;
			if ( info == null || info.LimitID == -1 )
				return false;

			switch ( info.LimitInfo.Type )
			{
				case ELimitItemType.Limit:
					return Util.GetGameTimeSince() > Util.GetServerTime().AddSeconds( RemainSec );

				case ELimitItemType.LimitDays:
					return Util.GetGameTimeSince() > info.LimitInfo.FinishDay;
			}
			return false;
		}
	}
}
