/*
 * Packets for the exploration mode: info query, host change, condition updates, start, gacha
 * updates, monster spawn reports, dropped item pickup and contribution results. Requests derive
 * from AbstractRequestPacket. The confirms decide success in different ways: the info confirm
 * reads its Success field with MessageIndex 0, the start and pickup confirms succeed when Result
 * is SUCCESS (0), and the monster spawn and contribution confirms always report success.
 */
using System;

namespace ServerLibrary.Packets
{
	// 探索情報リクエスト
	public class ExplorationInfoRequestPacket : AbstractRequestPacket, IPacket
	{
		#region IPacket メンバ

		public PacketID ID
		{
			get { return PacketID.ExplorationInfoRequest; }
		}

		#endregion
	}

	// 探索準備情報要求
	public class ExplorationInfoConfirmPacket : IPacket, ISuccessCheckPacket
	{
		#region IPacket メンバ

		public PacketID ID
		{
			get { return PacketID.ExplorationInfoConfirm; }
		}

		#endregion
		#region ISuccessCheckPacket メンバ
		public bool Success;

		/// <summary>
		/// Success is a plain field on the packet, and MessageIndex stays 0 whether or not it
		/// succeeded.
		/// </summary>
		public bool IsSuccess
		{
			get { return Success; }
		}

		public int MessageIndex
		{
			get { return 0; }
		}
		public Int64 DamageScore;			// 総ダメージスコア
		public int Akkad;					// 現在持っているアッカド
		public int ExplorationDayTicket;	// 現在持っている探索参加チケット
		#endregion

	}

	public class ExplorationChangeHostPacket : IPacket
	{
		#region IPacket メンバ
		public int ZoneID;	// ゾーンID

		/// <summary>
		/// This packet reports PacketID.ZoneChangeHost, not an exploration-specific ID, and carries
		/// only the zone.
		/// </summary>
		public PacketID ID
		{
			get { return PacketID.ZoneChangeHost; }
		}
		#endregion
	}
	// 探索条件更新通知
	public class ExplorationConditionUpdateNotifyPacket : IPacket
	{
		#region IPacket メンバ
		public ExplorationConditionData[] TriggerCondition;
		public int[] TriggerEventIDs;

		public PacketID ID
		{
			get { return PacketID.ExplorationConditionUpdateNotify; }
		}
		#endregion
	}
	public struct ExplorationConditionData
	{
		public int ConditionID;
		public int[] ExplorationConditionValue;
		public int ExplorationConditionState;

		public enum STATE
		{
			NONE,
			PROCESSING,
			COMPLETE,
			FAIL,
		};
		/// <summary>
		/// Casts the raw state number: 0 is NONE, 1 PROCESSING, 2 COMPLETE and 3 FAIL. A number
		/// outside 0 to 3 still casts, without error, to an unnamed STATE value.
		/// </summary>
		public STATE State
		{
			get
			{
				return (STATE)ExplorationConditionState;
			}
		}
	}
	// 探索開始要求
	public class ExplorationStartConfirmPacket : IPacket, ISuccessCheckPacket
	{
		public ExplorationStartConfirmPacket(ResultType result, Int32 matchRoomID, Int32 hallOfFameRank)
		{
			Result = result;
			MatchRoomID = matchRoomID;
			HallOfFameRank = hallOfFameRank;
		}

		/// <summary>
		/// The parameterless form leaves Result at its default of 0, which is SUCCESS, so an
		/// unfilled packet reads as successful.
		/// </summary>
		public ExplorationStartConfirmPacket()
		{
		}

		public enum ResultType
		{
			SUCCESS = 0,
		};

		public ResultType Result;
		public Int32 MatchRoomID;		// マッチルームID
		public Int32 HallOfFameRank; 	// 名誉の殿堂ランク

		#region IPacket メンバ

		public PacketID ID
		{
			get { return PacketID.ExplorationStartConfirm; }
		}

		public bool IsSuccess
		{
			get { return Result == ResultType.SUCCESS; }
		}

		public int MessageIndex
		{
			get { return (int)Result; }
		}

		#endregion
	}

	// ガチャ情報更新通知
	public class ExplorationGachaNotifyPacket : IPacket
	{
		#region IPacket メンバ

		public PacketID ID
		{
			get { return PacketID.ExplorationGachaNotify; }
		}
		#endregion
		public int PicupGachaID;
		public GachaResult[] GachaResult;
	}

	// 探索モンスター討伐成功
	public class ExplorationMonsterSpawnConfirmPacket : IPacket, ISuccessCheckPacket
	{
		public enum ResultType
		{
			SUCCESS = 0,
		}
		public ResultType Result;
		public Int32 ZoneID;	// ゾーンID

		#region IPacket メンバ

		public PacketID ID
		{
			get { return PacketID.ExplorationMonsterSpawnConfirm; }
		}

		/// <summary>
		/// This is always true whatever Result holds, while MessageIndex still reports (int)Result.
		/// </summary>
		public bool IsSuccess
		{
			get { return true; }
		}

		public int MessageIndex
		{
			get { return (int)Result; }
		}
		#endregion
	}

	// 探索モンスター討伐報告
	public class ExplorationMonsterSpawnRequestPacket : AbstractRequestPacket, IPacket
	{
		public Int32 ZoneID;	// ゾーンID
		public MosterSpawnInfo[] MonsterInfos;
		/// <summary>
		/// Stores the given array itself, so later changes to that array show in the packet.
		/// </summary>
		public ExplorationMonsterSpawnRequestPacket(int zoneID, MosterSpawnInfo[] infos)
		{
			this.ZoneID = zoneID;
			this.MonsterInfos = infos;
		}

		public ExplorationMonsterSpawnRequestPacket()
		{
		}
		#region IPacket メンバ
		public PacketID ID
		{
			get { return PacketID.ExplorationMonsterSpawnRequest; }
		}
		#endregion
	}

	// 探索堕とし物闘歌報告
	public class ExplorationPickUpItemRequestPacket : AbstractRequestPacket, IPacket
	{
		public StackItemTableID PicUpItemID;	// 拾ったアイテム
		public int PickUpCount;			// 拾ったアイテムの数
		public int TriggerEventID;

		public ExplorationPickUpItemRequestPacket(StackItemTableID itemID, int count, int triggerEventID)
		{
			this.PicUpItemID = itemID;
			this.PickUpCount = count;
			this.TriggerEventID = triggerEventID;
		}

		public ExplorationPickUpItemRequestPacket()
		{
		}

		#region IPacket メンバ

		public PacketID ID
		{
			get { return PacketID.ExplorationPickUpItemRequest; }
		}
		#endregion
	}

	// 探索堕とし物取得確認
	public class ExplorationPickUpItemConfirmPacket : IPacket, ISuccessCheckPacket
	{
		public enum ResultType
		{
			SUCCESS = 0,
		}
		public ResultType Result;

		#region IPacket メンバ

		public PacketID ID
		{
			get { return PacketID.ExplorationPickUpItemConfirm; }
		}

		/// <summary>
		/// A default Result of 0 equals SUCCESS; any other value counts as failure and also becomes
		/// MessageIndex.
		/// </summary>
		public bool IsSuccess
		{
			get { return Result == ResultType.SUCCESS; }
		}

		public int MessageIndex
		{
			get { return (int)Result; }
		}
		#endregion
	}

	// 探索報酬確認
	public class ExplorationContributionConfirmPacket : IPacket, ISuccessCheckPacket
	{
		public enum ResultType
		{
			SUCCESS = 0,
		}
		public ExplorationContributionData[] DamageDatas;
		public Int64 TotalDamage;

		#region IPacket メンバ

		public PacketID ID
		{
			get { return PacketID.ExplorationContributionConfirm; }
		}

		/// <summary>
		/// Success is fixed at true and MessageIndex at 0, and the results travel in DamageDatas
		/// and TotalDamage.
		/// </summary>
		public bool IsSuccess
		{
			get { return true; }
		}

		public int MessageIndex
		{
			get { return 0; }
		}
		#endregion
	}


	// 探索報酬要求
	public class ExplorationContributionRequestPacket : AbstractRequestPacket, IPacket
	{
		#region IPacket メンバ

		public PacketID ID
		{
			get { return PacketID.ExplorationContributionRequest; }
		}
		#endregion
	}


}
