/*
 * Packet pairs for changing and levelling up an elemental. Requests carry the ElementalType
 * together with either a ClassID or a position and stack items. The confirms count a _Result of 0
 * as success and pass _Result out as the message index, alongside the elemental type or infos,
 * items and gold.
 */
using System;
using ServerLibrary.Packets;
namespace ServerLibrary.Packets.Elemental
{
	// エレメンタル変更要求
	public class ElementalChangeRequestPacket : AbstractRequestPacket, IPacket
	{
		#region IPacket メンバ

		public PacketID ID
		{
			get { return PacketID.ElementalChangeRequest; }
		}

		public ClassID ClassID;
		public ElementalType ElementalType;

		#endregion
	}
	// エレメンタル変更要求
	public class ElementalChangeConfirmPacket : IPacket, ISuccessCheckPacket
	{
		#region IPacket メンバ

		public PacketID ID
		{
			get { return PacketID.ElementalChangeConfirm; }
		}

		public bool IsSuccess
		{
			get { return _Result == 0; }
		}

		public int MessageIndex
		{
			get { return _Result; }
		}
		#endregion
		public Int32 _Result;
		public ElementalType ElementalType;
	}

	// エレメンタルレベルアップ
	public class ElementalLevelupRequestPacket : AbstractRequestPacket, IPacket
	{
		#region IPacket メンバ

		public PacketID ID
		{
			get { return PacketID.ElementalLevelupRequest; }
		}

		public ElementalType ElementalType;	// 対象エレメンタルタイプ
		/// <summary>
		/// Position is a byte whose comment marks whether the target is the tank, and the level-up
		/// confirm carries a Position field of the same type.
		/// </summary>
		public byte Position;				// 対象はタンクかどうか
		public StackInventoryItem[] StackInventoryItems;
		#endregion
	}

	// エレメンタルレベルアップ
	public class ElementalLevelupConfirmPacket : IPacket, ISuccessCheckPacket
	{
		#region IPacket メンバ

		public PacketID ID
		{
			get { return PacketID.ElementalLevelupConfirm; }
		}

		public bool IsSuccess
		{
			get { return _Result == 0; }
		}

		public int MessageIndex
		{
			get { return _Result; }
		}

		public Int32 _Result;
		public ElementalInfo[] ElementalInfos;
		public byte Position;			// 対象はタンクかどうか
		public StackInventoryItem[] StackInventoryItems;
		public Gold Gold;	// 所持ゴールド
		#endregion
	}

}
