namespace ServerLibrary
{
	/// <summary>
	/// Tells, from a PacketID, which creature packets go out while the host plays with only AI
	/// partners (SyncTo.GameServerSendSomePackets).
	/// </summary>
	public static class PacketIDHelper
	{
		/// <summary>
		/// The client-to-battle block, Spawn through CoopSyncPlayersPos, only keeps other players'
		/// clients in step, so with no other player it is not sent; every other packet is.
		/// </summary>
		public static bool ShouldSendAll( PacketID id )
		{
			return id < PacketID.Spawn || id > PacketID.CoopSyncPlayersPos;
		}
	}
}
