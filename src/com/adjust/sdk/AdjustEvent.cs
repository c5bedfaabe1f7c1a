// Stands in for the adjust SDK's AdjustEvent: one event to track, with its revenue if any.
namespace com.adjust.sdk
{
	public class AdjustEvent
	{
		internal string eventToken;
		internal double? revenue;
		internal string currency;
		internal string transactionId;

		public AdjustEvent(string eventToken)
		{
			this.eventToken = eventToken;
		}

		public void setRevenue(double amount, string currency)
		{
			this.revenue = amount;
			this.currency = currency;
		}

		public void setTransactionId(string transactionId)
		{
			this.transactionId = transactionId;
		}
	}
}
