/*
 * Request and confirm packets for dispatch: querying map dispatch state, starting a dispatch on a
 * map, and ending one. Each class reports a fixed PacketID. The confirms expose success through
 * ISuccessCheckPacket, where start and end treat a _Result of 0 as success and pass _Result on as
 * the message index.
 */
using System;
// Dispatch情報要求
namespace ServerLibrary.Packets
{
	public class DispatchMapInfo 
	{
		public Int32 _TableMapID;		// MapクエストID
		public Int32 [] _ClassType;		// [0-3] クラスタイプ
		public Int32 _RemainTime;		// 残り時間（秒）
	}
	
	public class DispatchInfoRequestPacket : AbstractRequestPacket, IPacket
	{
	
		#region IPacket メンバ

		public PacketID ID
		{
			get { return PacketID.DispatchInfoRequest; }
		}
		#endregion
	}
	
	// Dispatch情報確認
	public class DispatchInfoConfirmPacket : IPacket, ISuccessCheckPacket
	{
		public DispatchMapInfo [] _DispatchMapInfos;
		
		#region IPacket メンバ

		public PacketID ID
		{
			get { return PacketID.DispatchInfoConfirm; }
		}

		/// <summary>
		/// Success is reported unconditionally, even when _DispatchMapInfos is null or empty, and
		/// MessageIndex is fixed at -1.
		/// </summary>
		public bool IsSuccess
		{
			get { return true; }
		}

		public int MessageIndex
		{
			get { return -1; }
		}
		#endregion
	}
	
	// Dispatch開始要求
	public class DispatchStartRequestPacket : AbstractRequestPacket, IPacket
	{
		public Int32 [] _ClassType;
		public Int32 _TableMapID;		// MapクエストID
		
		#region IPacket メンバ

		public PacketID ID
		{
			get { return PacketID.DispatchStartRequest; }
		}
		#endregion
	}
	// Dispatch開始要求
	public class DispatchStartConfirmPacket : IPacket, ISuccessCheckPacket
	{
		public Int32 _Result;
		public ClientUpdaterNotifyPacket _ClientUpdater;
		
		#region IPacket メンバ

		public PacketID ID
		{
			get { return PacketID.DispatchStartConfirm; }
		}

		/// <summary>
		/// For example, a _Result of 3 gives IsSuccess false and MessageIndex 3.
		/// </summary>
		public bool IsSuccess
		{
			get { return _Result == 0; }
		}

		public int MessageIndex
		{
			get { return _Result; }
		}
		#endregion
	}
	
	// Dispatch終了要求
	public class DispatchEndRequestPacket : AbstractRequestPacket, IPacket
	{
		public Int32 _TableMapID;		// MapクエストID
		
		/// <summary>
		/// Unnumbered members take 0, 1 and 2 in declaration order, so REMOVE is 0, COMPLETE is 1
		/// and USEGEM is 2, and reordering them changes those numbers.
		/// </summary>
		public enum OPCodeType {
			REMOVE,		// 終了
			COMPLETE,	// 完了
			USEGEM,		// 即時完了
		};
		
		public OPCodeType _OPCode;
		#region IPacket メンバ

		public PacketID ID
		{
			get { return PacketID.DispatchEndRequest; }
		}
		#endregion
	}
	
	// Dispatch終了要求
	public class DispatchEndConfirmPacket : IPacket, ISuccessCheckPacket
	{
		public Int32 _Result;
		public ClientUpdaterNotifyPacket _ClientUpdater;
		
		#region IPacket メンバ

		public PacketID ID
		{
			get { return PacketID.DispatchEndConfirm; }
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
	}
}
