/*
 * Defines data classes exchanged with the server. ClientUpdaterNotifyPacket carries arrays of
 * account state and turns its gold, gem and mail entries into a list of RewardInfo. MapClearInfo
 * merges clear levels through MapClearLevel.Max. CreatureInfo is a serializable character snapshot
 * whose methods edit skill mastery entries, matching them by mastery type and tab index.
 */
using Assets.Script.Common;
using System;
using System.Collections.Generic;
using Assets.Script.Engine;

namespace ServerLibrary.Packets
{
	// 클라이언트 정보 갱신 통지 패킷 (로그인후 한번만 받아야 하는 정보들)
	
	public class ClientUpdaterNotifyPacket : IPacket
	{
		public ClientUpdaterGold[] _Golds;									// 골드
		public ClientUpdaterGem[] _Gems;									// 젬
		public ClientUpdaterItem[] _Items;									// 아이템
		public ClientUpdaterMap[] _Maps;									// 맵 클리어 정보		
		public ClientUpdaterStackItem[] _StackItems;						// 중첩가능한 아이템
		public ClientUpdaterTreasureBox[] _TreasureBoxs;					// 대상자판기 
		public MailBoxInfo[] _Mails;										// 메일
		public Exp[] _Exps;
		public Level[] _Levels;
		public ClientUpdaterMoney[] _Moneys;
		public CombatInfo[] _CombatInfos;
		public int[] SkillPoints;
		public KingdomStoneInfo[] _KingdomStoneInfos;						// 장대기
		public ClientDispatchInfo[] _DispatchMapInfos;						// 출진맵정보		

		#region Init

		public ClientUpdaterNotifyPacket()
		{
		}

		#endregion
		public PacketID ID { get { return PacketID.ClientUpdaterNotify; } }


		/// <summary>
		/// Rewards come out in a fixed order: gold entries first, then gem entries, then mails.
		/// _Golds, _Gems and _Mails must all be non-null, because a foreach over a null array
		/// throws.
		/// </summary>
		public List<RewardInfo> GetRewardInfos()
		{
			List<RewardInfo> retInfos = new List<RewardInfo>();
			
			foreach (ClientUpdaterGold goldInfo in _Golds)
			{
				// An update is added only when Gold(0) compares less than it under Gold's own <
				// operator; the reward then carries the raw m_value.
				if (new Gold(0L) < goldInfo._UpdateGold)
					retInfos.Add(new RewardInfo(RewardType.Gold, goldInfo._UpdateGold.m_value));
			}

			foreach (ClientUpdaterGem gemInfo in _Gems)
			{
				if (new Gem(0L) < gemInfo._UpdateGem)
					retInfos.Add(new RewardInfo(RewardType.Gem, gemInfo._UpdateGem.m_value));
			}

			foreach (MailBoxInfo mailInfo in _Mails)
			{
				// Each listed mail type maps to one reward type carrying MailTypeValue. Mail types
				// not named in the switch add no reward.
				switch (mailInfo.MailType)
				{
					case MailType.ItemPackage:
						retInfos.Add(new RewardInfo(RewardType.PackageItem, mailInfo.MailTypeValue));
						break;
					case MailType.Gold:
						retInfos.Add(new RewardInfo(RewardType.Gold, mailInfo.MailTypeValue));
						break;
					case MailType.Gem:
						retInfos.Add(new RewardInfo(RewardType.Gem, mailInfo.MailTypeValue));
						break;
					case MailType.PVE_TICKET:
						retInfos.Add(new RewardInfo(RewardType.Ticket, mailInfo.MailTypeValue));
						break;
					case MailType.Level_ItemPackage:
						retInfos.Add(new RewardInfo(RewardType.LevelPackageItem, mailInfo.MailTypeValue));
						break;
					case MailType.HonorPoint:
						retInfos.Add(new RewardInfo(RewardType.HonorPoint, mailInfo.MailTypeValue));
						break;
					case MailType.Akkad:
						retInfos.Add(new RewardInfo(RewardType.Akkad, mailInfo.MailTypeValue));
						break;
				}
			}

			return retInfos;
		}
	}

	// 맵 클리어 정보
	public class MapClearInfo
	{
		public MapID MapID;
		public MapClearLevel Level;


		public MapClearInfo() { }

		/// <summary>
		/// 맵 클리어 정보를 새로운 정보로 갱신함. 기존에 보유하고 있는 정보보다 높은 정보인 경우에만 갱신됨.
		/// </summary>
		/// <param name="newClearInfo"></param>
		public void Refresh(MapClearInfo newClearInfo)
		{
			// MapID is neither compared nor changed, so only the level is merged from
			// newClearInfo.
			Level	= MapClearLevel.Max(Level, newClearInfo.Level);
		}
	}

	// Guild 아지트 정보
	public class GuildAgitInfo
	{
		public int						PlayerAgitNetID;
		public AgitRoomInfo[]			RoomInfos;

		public GuildAgitInfo() { }
	}

	[Serializable]
	public class CreatureInfo
	{
		public CreatureType	CreatureType;					// 客体种类
		public string		UserName;						// 接受对象的UserName
		public string		CreatureName;					// 生成的怪物的名称
		public UserID		UserID;							// 占领权限的 Actor
		public int			ClassID;						// 配置类型
		public NetID		NetID;							// 网络 I D
		public bool[]		UsingBless;						// use of blessing
		public int			MaxHp;							// 最大 HP
		public Level		Level;							// Level
		public Exp			Exp;							// 经验值
		public InventoryItem[]		EquipItems;				// 设备项目（物品归客户控制，但是服务器是主要的）
		public SkillGrownID[]		MasteredSkillGrownIDs;	// 复合技能 I d 列表
		public int					EquippedTitle;			// 装备了头衔
		public int					RoyalRank;				//	陆军首领等级 
		public int					HallOfFameRank;			//	名人堂等级 
		public KingdomStoneLevelInfo[]	KingdomStoneLevelInfos;// 各大行政区镇级信息
		public GuildID				GuildID;				// 公会 I d 
		public string				GuildName;				// 工会的名字
		public ServerLibrary.Packets.Guild.GuildEmblemMiniInfo	GuildEmblemMiniInfo;	// 会徽缩微模型信息

		public ServerSkillMasteryInfo[]	SkillMasteryInfos;			// 所有的Skill精通 点数
		public SkillMasteryType			CurrentSkillMastery;		// 现在Skill精通 角色

		public MapClearInfo[]		MapClearInfos;			// 所有地图的通关信息

		public SealedBookInfo[]		SealedBookInfos;		// 角色的全部封印书信息
		public TimeOptionInfo[]		TimeOptionInfos;        // 角色 Buff 信息
		public ElementalType		ElementalType;			// 带属性角色
		public ElementalInfo[]		ElementalInfos;			// 属性

		#region Init

		/// <summary>
		/// Sets empty names, level 1 and empty arrays for equipment, mastered skills and time
		/// options. SkillMasteryInfos, ElementalInfos and the remaining arrays stay null.
		/// </summary>
		public CreatureInfo()
		{
			UserName			= string.Empty;
			CreatureName		= string.Empty;
			Level				= new Level(1);
			EquipItems			= new InventoryItem[0];
			MasteredSkillGrownIDs = new SkillGrownID[0];
			TimeOptionInfos     = new TimeOptionInfo[0];
		}

		public CreatureInfo(CreatureType creatureType, string userName, string creatureName, int classID, NetID netID, int maxHp, Level level, Exp exp,
			InventoryItem[] equipItems, SkillGrownID[] masteredSkillGrownIDs, TimeOptionInfo[] timeOptionInfos, ElementalType elementalType, ElementalInfo[] elementalInfos)
		{
			CreatureType		= creatureType;
			UserName			= userName;
			CreatureName		= creatureName;
			ClassID				= classID;
			NetID				= netID;
			MaxHp				= maxHp;
			Level				= level;
			Exp					= exp;
			EquipItems			= equipItems;
			MasteredSkillGrownIDs = masteredSkillGrownIDs;
			TimeOptionInfos     = timeOptionInfos;
			ElementalType		= elementalType;
			ElementalInfos		= elementalInfos;
		}

		/// <summary>
		/// Only the constructor's fields are copied, with NetID set to Invalid. UserID, bless
		/// flags, title, ranks, guild, skill mastery, map clear and sealed book data keep their
		/// defaults. The four arrays are copied into new arrays, but their elements are not cloned,
		/// and each of the four must be non-null.
		/// </summary>
		public CreatureInfo CloneInvalidNetID()
		{
			return new CreatureInfo(CreatureType, UserName, CreatureName, ClassID, ServerLibrary.Packets.NetID.Invalid, MaxHp, Level, Exp,
				new List<InventoryItem>(EquipItems).ToArray(), new List<SkillGrownID>(MasteredSkillGrownIDs).ToArray(), new List<TimeOptionInfo>(TimeOptionInfos).ToArray(), ElementalType, new List<ElementalInfo>(ElementalInfos).ToArray());
		}

		#endregion

		public override string ToString()
		{
			return string.Format("{0}[{1}]", UserName, ClassID);
		}

		//===========================================================================
		// Skill精通可变
		//===========================================================================

		public void RegistSkillMasteryInfo(ServerSkillMasteryInfo[] skillMasteryInfos)
		//===========================================================================
		{
			// The whole array is replaced. The other overload and the reset methods read its
			// Length, so it must be non-null before they are called.
			SkillMasteryInfos = skillMasteryInfos;
		}

		public void RegistSkillMasteryInfo(ServerSkillMasteryInfo info)
		//===========================================================================
		{
			// The first entry with the same mastery type and tab gets the new IDs assigned in
			// place, and the method stops there.
			for(int i = 0; i < SkillMasteryInfos.Length; i++)
			{
				if(info.SkillMasteryType == SkillMasteryInfos[i].SkillMasteryType
					&& info.TabIndex == SkillMasteryInfos[i].TabIndex)
				{
					SkillMasteryInfos[i].SkillMasteryIDs = info.SkillMasteryIDs;
					return;
				}
			}

			// When nothing matches, a new array one element longer is built with info appended;
			// for example, 3 entries become 4.
			List<ServerSkillMasteryInfo> list = new List<ServerSkillMasteryInfo>();
			list.AddRange(SkillMasteryInfos);
			list.Add(info);
			SkillMasteryInfos = list.ToArray();
		}

		//===========================================================================
		// 初始化明确现在的 Skill精通 Tab
		//===========================================================================

		public void TabInitSKillMasteryInfos(byte tabIndex)
		//===========================================================================
		{
			// Only entries of the current mastery type with the given tab are reset. Unlike
			// RegistSkillMasteryInfo, this loop does not stop at the first match.
			for(int i = 0; i < SkillMasteryInfos.Length; i++)
			{
				if(SkillMasteryInfos[i].SkillMasteryType == CurrentSkillMastery
					&& SkillMasteryInfos[i].TabIndex == tabIndex)
				{
					// A fresh array of four -1 values is made for each matching entry, so reset
					// entries never share one array.
					int[] eInit = new int[]	{	-1,-1,-1,-1	};
					SkillMasteryInfos[i].SkillMasteryIDs = eInit;
				}
			}
		}

		//===========================================================================
		// 将包含所有 tabs 的 Skill精通 的初始化
		//===========================================================================

		public void AllInitSKillMasteryInfos()
		//===========================================================================
		{
			// Every tab of the current mastery type is reset, while entries of other mastery types
			// are left untouched.
			for(int i = 0; i < SkillMasteryInfos.Length; i++)
			{
				if(SkillMasteryInfos[i].SkillMasteryType == CurrentSkillMastery)
				{
					int[] eInit = new int[]	{	-1,-1,-1,-1	};
					SkillMasteryInfos[i].SkillMasteryIDs = eInit;
				}
			}
		}

		//===========================================================================
		// 更改 Skill精通 模式
		//===========================================================================

		public void ChangeSkillMasteryType(SkillMasteryType type)
		//===========================================================================
		{
			// Only the current type changes; stored entries stay as they are, and the type only
			// decides which entries the reset methods touch.
			CurrentSkillMastery = type;
		}
	}
}
