using UnityEngine;
using ServerLibrary.Packets;

namespace ServerLibrary.Packets
{
	/// <summary>
	/// 인벤토리의 포장지 해체 요청 패킷.
	/// </summary>
	public class DisassembleRequestPacket : AbstractRequestPacket, IPacket
	{
		/// <summary>
		/// Holds every item to be broken down in one request.
		/// </summary>
		public ItemID[] ItemID;


		public PacketID ID
		{
			get { return PacketID.DisassembleRequest; }
		}
	}
}
