/*
 * Declares the request and confirm packets for the loading-complete step. The confirm reports
 * success only through its Success field, and its MessageIndex is always -1.
 */
namespace ServerLibrary.Packets
{
	// Arbitary
	public class LoadingCompleteRequestPacket : AbstractRequestPacket, IPacket
	{
		public PacketID ID { get { return PacketID.LoadingCompleteRequest; } }
	}

	public class LoadingCompleteConfirmPacket: IPacket, ISuccessCheckPacket// Arbitary
	{
		public PacketID ID { get { return PacketID.LoadingCompleteConfirm; } }
		
		public bool	Success; // SERVER_CONFIG
		
		public bool IsSuccess
		{
			get { return this.Success; }
		}
		
		public int MessageIndex
		{
			get { return -1; }
		}
	}
} // namespace ServerLibrary.Packets
