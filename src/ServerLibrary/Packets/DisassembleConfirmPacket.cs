/*
 * Carries the server's reply to an inventory wrapper disassembly. It holds a result code and two
 * stack item arrays, and reports its packet ID, a success flag and a message index, all derived
 * from that result.
 */
using UnityEngine;
using ServerLibrary.Packets;

namespace ServerLibrary.Packets
{
	/// <summary>
	/// 인벤토리의 포장지 해체 결과 패킷. 해체 결과는 Success만 존재.
	/// </summary>
	public class DisassembleConfirmPacket : IPacket, ISuccessCheckPacket
	{
		public enum ResultType
		{
			Success = 0
		}
		public ResultType Result;
		public StackInventoryItem[] TotalStackItems;
		public StackInventoryItem[] OffsetStackItems;


		public PacketID ID
		{
			get { return PacketID.DisassembleConfirm; }
		}
		public bool IsSuccess
		{
			get { return Result == ResultType.Success; }
		}
		public int MessageIndex
		{
			// Casts the enum to int, so the only result, Success, gives message index 0.
			get { return (int)Result; }
		}
	}
}
