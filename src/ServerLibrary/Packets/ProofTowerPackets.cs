/*
 * Request and confirm pairs for the proof tower. The info pair returns the last cleared map. The
 * start pair sends the map and the bless choices and gets back tickets, a timer, gold, gems and
 * time options. The end pair sends the clear flag and the battle result and gets back the rewards.
 * Each confirm's IsSuccess is true only for SUCCESS, the enum's first and so zero value, and
 * MessageIndex passes Result through as an int. The end confirm also serves ISingleBattleResult,
 * whose members either read the packet's own fields or return fixed values.
 */
using System.Runtime.CompilerServices;
using Assets.Script.Engine;


namespace ServerLibrary.Packets
{
	public class ProofTowerEndRequestPacket : AbstractRequestPacket, IPacket
	{
		public ProofTowerEndRequestPacket() : base()
		{
		}

		public ProofTowerEndRequestPacket(bool isClear, BattleResult battleResult) : base()
		{
			this.IsClear = isClear;
			this.BattleResult = battleResult;
		}

		public bool IsClear;

		public BattleResult BattleResult;

		public PacketID ID
		{
			get { return PacketID.ProofTowerEndRequest; }
		}
	}

	public class ProofTowerEndConfirmPacket : ISingleBattleResult, IPacket, ISuccessCheckPacket
	{
		public ProofTowerEndConfirmPacket()
		{
		}

		public enum ResultType : int
		{
			SUCCESS
		}

		public ResultType Result;

		public Gold Gold;
		public Gem Gem;
		public GachaResult GachaResult;
		public InventoryItem InventoryItem;
		public StackInventoryItem StackInventoryItem;

		public PacketID ID
		{
			get { return PacketID.ProofTowerEndConfirm; }
		}

		public bool IsSuccess
		{
			get { return this.Result == ResultType.SUCCESS; }
		}

		public int MessageIndex
		{
			get { return (int)Result; }
		}

		public int RestSeconds;

		public StackInventoryItem PotionStackItem;

		public StackInventoryItem PotionStackItem2;

		public bool IsClear;

		public int HonorPoint;

		/// <summary>
		/// ISingleBattleResult view of IsClear.
		/// </summary>
		public bool IsCleared
		{
			get { return this.IsClear; }
		}

		public GachaResult IGachaResults
		{
			get { return this.GachaResult; }
		}

		/// <summary>
		/// This result never reports experience or a level through the interface: Exp and Level
		/// give Invalid, WinExp gives Zero and the map clear level gives Invalid.
		/// </summary>
		public Exp IExp
		{
			get { return Exp.Invalid; }
		}

		public Level ILevel
		{
			get { return Level.Invalid; }
		}

		public ItemTableID[] IRewardItems
		{
			// Builds a new array on every read. It holds the single InventoryItem's table ID when
			// that item exists and its ID is not ItemID.Invalid, and is empty otherwise.
			// StackInventoryItem and the two potion stacks never appear in it.
			get
			{
                var items = new System.Collections.Generic.List<ItemTableID>();
                if (null != this.InventoryItem && this.InventoryItem.ID != ItemID.Invalid)
                {
                    items.Add(this.InventoryItem.ItemTableID);
                }
                return items.ToArray();
			}
		}

		public StackInventoryItem[] IRewardStackItems { get; private set; }

		public Exp IWinExp
		{
			get { return Exp.Zero; }
		}

		/// <summary>
		/// Only Gold is exposed here. Gem and HonorPoint have no member on this interface.
		/// </summary>
		public Gold IRewardGold
		{
			get { return this.Gold; }
		}

		public MapClearLevel IMapClearLevel
		{
			get { return MapClearLevel.Invalid; }
		}
	}

	public class ProofTowerInfoRequestPacket : AbstractRequestPacket, IPacket
	{
		public ProofTowerInfoRequestPacket() : base()
		{
		}

		public PacketID ID
		{
			get { return PacketID.ProofTowerInfoRequest; }
		}
	}

	public class ProofTowerInfoConfirmPacket : IPacket, ISuccessCheckPacket
	{
		public ProofTowerInfoConfirmPacket()
		{
		}

		public enum ResultType : int
		{
			SUCCESS
		}

		public ResultType Result;

		/// <summary>
		/// A plain int, unlike the MapID type the start request uses.
		/// </summary>
		public int LastClearMapID;

		public PacketID ID
		{
			get { return PacketID.ProofTowerInfoConfirm; }
		}

		public bool IsSuccess
		{
			get { return this.Result == ResultType.SUCCESS; }
		}

		public int MessageIndex
		{
			get { return (int)Result; }
		}
	}

	public class ProofTowerStartRequestPacket : AbstractRequestPacket, IPacket
	{
		public ProofTowerStartRequestPacket() : base()
		{
		}

		public ProofTowerStartRequestPacket(MapID mapID, bool[] usingBless) : base()
		{
			this.MapID = mapID;
			this.UsingBless = usingBless;
		}

		public MapID MapID;

		/// <summary>
		/// The constructor stores the caller's array reference, so later changes the caller makes
		/// to that array show in the packet.
		/// </summary>
		public bool[] UsingBless;

		public PacketID ID
		{
			get { return PacketID.ProofTowerStartRequest; }
		}
	}

	public class ProofTowerStartConfirmPacket : IPacket, ISuccessCheckPacket
	{
		public ProofTowerStartConfirmPacket()
		{
		}

		public enum ResultType : int
		{
			SUCCESS,
		}

		public ResultType Result;

		public int TicketCount;

		public int RemainSec;

		public Gold Gold;
		public Gem Gem;

		public TimeOptionInfo[] TimeOptionInfos;

		public PacketID ID
		{
			get { return PacketID.ProofTowerStartConfirm; }
		}

		public bool IsSuccess
		{
			get { return this.Result == ResultType.SUCCESS; }
		}

		public int MessageIndex
		{
			get { return (int)Result; }
		}
	}
}
