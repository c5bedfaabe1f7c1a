/*
 * Defines the packets for starting a party battle. The request carries a combat type, a map, bless
 * flags and a time value. The confirm reply carries a result, cancel infos and a required gem. Two
 * server notices report a battle started on a map and room, or a cancellation with cancel infos.
 */
using System.Runtime.CompilerServices;


namespace ServerLibrary.Packets
{
	class PartyBattleStartRequestPacket : AbstractRequestPacket, IPacket
	{
		public PartyBattleStartRequestPacket() : base()
		{
		}

		public CombatType CombatType;
		public MapID MapID;
		public bool[] UsingBless;
		public long InfoTime;

		public PacketID ID
		{
			get { return PacketID.PartyBattleStartRequest; }
		}
	}

	class PartyBattleStartConfirmPacket : IPacket, ISuccessCheckPacket
	{
		public PartyBattleStartConfirmPacket()
		{
		}

		public enum ResultType : int
		{
			SUCCESS
		}

		public ResultType Result;

		public PartyBattleCancelInfo[] CancelInfos;

		public PacketID ID
		{
			get { return PacketID.PartyBattleStartConfirm; }
		}

		public bool IsSuccess
		{
			get { return true; }
		}

		public int MessageIndex
		{
			// Passes Result on as a plain number; SUCCESS is 0 because it is the enum's first
			// member.
			get { return (int)Result; }
		}

		public Gem RequiredGem;
	}

	class PartyBattleStartFromServerNotifyPacket : IPacket
	{
		public PartyBattleStartFromServerNotifyPacket()
		{
		}

		public MapID MapID;
		public int RoomID;

		public PacketID ID
		{
			get { return PacketID.PartyBattleStartFromServerNotify; }
		}
	}

	class PartyBattleCancelFromServerNotifyPacket : IPacket
	{
		public PartyBattleCancelFromServerNotifyPacket()
		{
		}

		public enum ResultType : int
		{
			SUCCESS
		}

		public ResultType Result;

		public PartyBattleCancelInfo[] CancelInfos;

		public PacketID ID
		{
			get { return PacketID.PartyBattleCancelFromServerNotify; }
		}
	}
}
