/*
 * Holds the state of the running game session in one object reachable through the static Instance,
 * next to scene names, navigation area masks and fixed network ID ranges. Create builds the
 * instance, ReCreate builds a replacement that takes over long-lived objects from the old one, and
 * the static Initialize resets per-scene state and finds or creates the object pool, audio
 * controller, blood decal maker and optionally the UI root. OnSelectCreatureReceived loads the
 * chosen character's inventory, map clears and progress from the server packet into the managers
 * and the player-info dictionary. Level changes run through LoadCombatLevel, LoadPvpLevel or
 * LoadPeaceLevel. These pass into LoadLevelCoroutine, which ends the current level, optionally
 * starts the new one with the server, commits the new combat state and then loads the scene from
 * asset bundles. Update, called once per frame, advances the manual unscaled clock and then ticks
 * the managers that depend on it.
 */
namespace Assets.Script.Engine
{
using Assets.Script.Common;
using Assets.Script.Engine.BloodDecal;
using static Assets.Script.Engine.CameraScript;
using Assets.Script.Engine.Option;
using ServerLibrary.Packets;
using ServerLibrary.Packets.Guild;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
/// <summary>
/// Implements IEngine as a single live object stored in the static Instance. The copy constructor
/// lets ReCreate move the data manager, audio controller, pool, blood decal maker, shop data and
/// support repositories into a fresh instance. Everything else is rebuilt.
/// </summary>
public class Engine : IEngine
{
		public static bool GuestLoginMode			= false;					// 게스트 로그인 여부

		public const float DEFAULT_TARGET_SEARCH_RANGE = 30f; //대상 선택 기본 거리.

		public const float PLAYER_TARGET_SEARCH_RANGE = 7.0f;				// 플레이어의 대상 선정 시 거리
		public static string SceneEventRoyalRankUp = "SceneVillage_R_RoyalRankUpEvent"; 	// PC 랭크 업 이벤트 씬 이름
		public static string SceneEventGuardianReborn = "SceneVillage_R_GuardianRebornEvent"; // 수호신 부활 이벤트 씬 이름
		/// <summary>
		/// The list is filled once at type initialization with the two strings held at that moment,
		/// so later assignments to SceneEventRoyalRankUp or SceneEventGuardianReborn do not change
		/// its contents.
		/// </summary>
		public static readonly List<string> SceneEvents = new List<string>{SceneEventRoyalRankUp, SceneEventGuardianReborn};  // 결과 카메라 연출을 보고 이벤트를 표시하기 위한 리스트

		public const string SceneVillage = "SceneVillage_R";							// 마을 씬 이름
		public const string SceneSelectPC = "Character_Select_Stage";
		public const string SceneLoading = "SceneLoading";								// 로딩 씬 이름
		public const string SceneStart = "SceneStart";									// 시작 화면 씬 이름
		public const string SceneBooting = "SceneBooting";								// 영웅 선택 화면 씬 이름
		public const string SceneCampFire = "Campfire_Map_R";							// 캠프로 이동하기 전에 거쳐가는 씬
		public const string ScenePartyCamp = "Party_Camp";								// 파티 캠프 씬
		public const string SceneCredit = "Credit_Stage";								// 크레딧 씬
		public const string SceneVillageBattleZone = "SceneVillage_training_ground_R";	// 마을 대전 장소 씬
		public const string SceneGuildAgit = "T03_GuildAgit_001";						// 길드 아지트 씬
		public static string SceneDataManager = "SceneDataManager";						// 데이터 로드 씬
		
		public static string PrefabDataManager = "Assets/Resources/Items/DataManagers/DataManager2.prefab|asset/items.ab";					// 데이터 매니저 프리팹 이름
		
		/// <summary>
		/// These are bit flags combined with bitwise OR; for example NAV_WALKABLE_WAY is 1 | 64 =
		/// 65, so it matches both the default area and the tank area.
		/// </summary>
		public const int NAV_DEFAULT_WAY = 1 << 0;						// 기본 이동 구간
		public const int NAV_MONSTER_WAY = 1 << 3;						// 몬스터 구간
		public const int NAV_FALLING_ZONE = 1 << 4;						// 낙하 구간
		public const int NAV_EXPLORATION_BATTLE_ZONE = 1 << 5;			// 맵 탐색 중 전투 구간
		public const int NAV_TANK_WAY = 1 << 6;                         // 탱크전 (시간에 따른 확장 구간과 확장 전 구간)
		public const int NAV_WALKABLE_WAY = (1 << 0) | (1 << 6); 	    // 탱크전에 이동 가능한 구간 (기본 이동 구간 + 시간에 따른 확장 구간)
		
		public static readonly ServerLibrary.Packets.MapID pvpMapID = new ServerLibrary.Packets.MapID(1000001);					// pvp 맵 ID
		public static readonly ServerLibrary.Packets.MapID abyssDungeonHighMapID = new ServerLibrary.Packets.MapID(1000004);		// 어둠의 심연 고급 난이도 zh(맵)
		public static readonly ServerLibrary.Packets.MapID abyssDungeonMiddleMapID = new ServerLibrary.Packets.MapID(1000005);		// 어둠의 심연 중급 난이도 zh(맵 
		public static readonly ServerLibrary.Packets.MapID abyssDungeonLowMapID = new ServerLibrary.Packets.MapID(1000006);			// 어둠의 심연 초급 난이도 zh(맵 )
		public static readonly ServerLibrary.Packets.MapID abyssDungeonLowestMapID = new ServerLibrary.Packets.MapID(1000007);			// 어둠의 심연 최하급 난이도 ( 튜토리얼용 )
		public static readonly ServerLibrary.Packets.MapID freeForAllMapID = new ServerLibrary.Packets.MapID(1000040);
		public static readonly ServerLibrary.Packets.MapID guildBattleMapID = new ServerLibrary.Packets.MapID(1000041);


		public const int CORE_NET_ID = 1000;							// 코어 네트워크 ID
		public const int CORE2_NET_ID = 1001;							// 차기 코어 네트워크 ID
		public const int CORE3_NET_ID = 1002;							// 차차기 코어 네트워크 ID
		/// <summary>
		/// The fixed ranges are spaced 10,000,000 apart: level objects from 10,000,000, summoned
		/// objects from 20,000,000 and summoned creatures from 30,000,000. GetDynamicNetID and
		/// GetDynamicCreatureNetID count upward from the latter two.
		/// </summary>
		public const int START_NET_ID_UNIT = 10000000;					// 시작 네트워크 ID 단위
		public const int BACKGROUND_START_NET_ID = 0;					// 백그라운드 시작 네트워크 ID
		public const int LEVEL_START_NET_ID = 10000000;					// 시작 네트워크 ID
		public const int DYNAMIC_START_NET_ID = 20000000;				// 소환된 오브젝트들을 위한 시작 네트워크 ID
		public const int DYNAMIC_START_CREATURE_NET_ID = 30000000;		// 소환된 크리쳐를 위한 시작 네트워크 ID
		public const int STAGE_CLEAR_NET_ID = 10000000;					// 스테이지 클리어 DummyTarget용 ID
		public const int NET_ID_TYPE_UNIT = 1000000;					// 네트워크 ID 타입 공통 증분값
		public const int DEFAULT_PLAYER_NET_ID = 0;                     // 기본플레이어 지정 번호

        public const int DEFAULT_FRIEND_NET_ID_VALUE = 10; // 일반적인 Friend의 Net Id를 지정해줄 때의 기본값

        /// <summary>
        /// Each stage ID is one NET_ID_TYPE_UNIT above the previous one: creature 1,000,000,
        /// trigger 2,000,000, event receiver 3,000,000, crash 4,000,000, golden toad 5,000,000, etc
        /// 6,000,000 and scene event 7,000,000. All of them stay below LEVEL_START_NET_ID.
        /// </summary>
        public const int STAGE_CREATURE_NET_ID = NET_ID_TYPE_UNIT * 1;				// 스테이지 크리쳐에 부여되는 netID
		public const int STAGE_TRIGGER_NET_ID = NET_ID_TYPE_UNIT + STAGE_CREATURE_NET_ID;		// triger에 부여되는 netID
		public const int STAGE_EVENT_RECEIVER_NET_ID = NET_ID_TYPE_UNIT + STAGE_TRIGGER_NET_ID;	// eventReceiver
		public const int STAGE_CRASH_NET_ID = NET_ID_TYPE_UNIT + STAGE_EVENT_RECEIVER_NET_ID;		// CrashObject
		public const int GOLDEN_TOAD_NET_ID = NET_ID_TYPE_UNIT + STAGE_CRASH_NET_ID;				// 황금 두꺼비용
		public const int ETC_NET_ID = NET_ID_TYPE_UNIT + GOLDEN_TOAD_NET_ID;   					//한시적(?) 네트워크 id
		public const int SCENE_EVENT_NET_ID = NET_ID_TYPE_UNIT + ETC_NET_ID;  						//한시적(?) 씬 이벤트

		/// <summary>
		/// Login data is static, so it outlives ReCreate, which replaces only the Instance object.
		/// </summary>
		public static string AccessToken;
		public static string PushToken;
		public static ServerLibrary.Packets.PlatformID[] LoginedAccount;
		public static ServerLibrary.Packets.LoginConfirmPacket.ServerTypeEnum ServerType;
		/// <summary>
		/// Assigned by Create and ReCreate; many members below reach shared state through this
		/// reference rather than through this.
		/// </summary>
		public static IEngine Instance;

		private GraphicQualityOption m_graphicQualityOption;
		/// <summary>
		/// Stays null until the MapClearInfos setter or AppendMapClearInfo runs. Both writers sort
		/// it ascending by MapID, so readers can treat the last element as the highest ID.
		/// </summary>
		private List<ServerLibrary.Packets.MapClearInfo> m_mapClearInfos;
		private List<int> m_earnedTitles;
		private ServerLibrary.Packets.UserID m_userID;
		private bool m_isBattleTagType;
		private ServerConnectorScript m_serverConnectorScript;
		private readonly IColliderPicker m_colliderPicker;
		/// <summary>
		/// The five halts are force-broken by Initialize on every scene reset, so no hidden marks,
		/// control halt, battle halt or no-damage state carries over into a new scene.
		/// </summary>
		private readonly UserControlHalt m_hideCharacterMark = new UserControlHalt();
		private readonly UserControlHalt m_hideCharacterSpeechBubble = new UserControlHalt();
		private readonly UserControlHalt m_userControlHalt = new UserControlHalt();
		private readonly UserControlHalt m_battleHalt = new UserControlHalt();
		private readonly UserControlHalt m_noDamage = new UserControlHalt();
		/// <summary>
		/// Locked by LoadLevelCoroutine while LevelStarter runs. It is unlocked there only when
		/// starting fails; after a successful start it stays locked until Initialize clears it.
		/// </summary>
		private readonly PacketPopLocker m_packetPopLocker = new PacketPopLocker();

		/// <summary>
		/// With an original, the new instance takes over the data manager, audio controller, blood
		/// decal maker, object pool, shop data and both support repositories, then calls
		/// original.Clear() so the old instance drops its held assets and server connector. Without
		/// an original, only the repositories and shop data are created new; the Unity-side objects
		/// are left for Initialize to find or create.
		/// </summary>
		public Engine(Engine original)
		{
			if (original != null)
			{
				m_dataManager = original.m_dataManager;
				m_audioController = original.m_audioController;
				m_bloodDecalMaker = original.m_bloodDecalMaker;
				m_gameObjectPool = original.m_gameObjectPool;
				m_shopDataManager = original.m_shopDataManager;
				m_supportGiveBirthRepository = original.m_supportGiveBirthRepository;
				// Clears the activated support sets so the new session starts with none active;
				// ActivateSupportGiveBirth picks them again during the next scene load.
				m_supportGiveBirthRepository.DeleteActivatedSet();
				m_supportSkillRepository = original.m_supportSkillRepository;
				m_supportSkillRepository.DeleteActivated();
				original.Clear();
			}
			else
			{
				m_supportGiveBirthRepository = new SupportGiveBirthRepository();
				m_supportSkillRepository = new SupportSkillRepository();
				m_shopDataManager = new ShopDataManager();
			}

			// Field initializers run before this constructor body, so m_tutorialGuideManager
			// already exists when the TutorialChecker is built from it.
			m_colliderPicker = new ColliderPicker();
			m_tutorialChecker = new TutorialChecker(m_tutorialGuideManager);

			MapID = ServerLibrary.Packets.MapID.Invalid;
			StageEnvironment = new StageEnvironment();
			CameraTracing = new CameraTracingOption();
			GraphicOption = GraphicQualityOption.High;
			StageClearScript = new DummyStageClearScript();
			TicketManager = new TicketManager();
			RestManager = new RestManager();
			ConnectKeepManager = new ConnectKeepManager();
			ChallengeModeDataManager = new ChallengeModeDataManager();
			ChatManager = new ChatManager();
			GuildManager = new GuildManager();
			PartyManager = new PartyManager();
			ContentsLogicManager = new ContentsLogicManager();
			EventUIManager = new EventUIManager();
			BetterEquipedItemManager = new BetterEquipedItemManager();
			BattleInviteManager = new BattleInviteManager();
			SurveyManager = new SurveyManager();
			MarbleEventManager = new MarbleEventManager();

			// Starts with these halts released so control, battle and name marks are active from
			// the first scene.
			m_hideCharacterMark.ForceBreakHalt();
			m_hideCharacterSpeechBubble.ForceBreakHalt();
			m_userControlHalt.ForceBreakHalt();
			m_battleHalt.ForceBreakHalt();

			// -1 stays in place until LoadLevelInternal records the variation of a real level.
			NextLevelVariation = -1;
			IsShowHalidomInfo = true;
			FlatRateCRMShowState = false;
		}

		public Engine() : this(null)
		{
		}

		private Vector3 _baseCampPosition = Vector3.zero;
		public Vector3 BaseCampPosition
		{
			get { return _baseCampPosition; }
			set { _baseCampPosition = value; } 
		}

		Vector3 _bossSpawnPosition = Vector3.zero;
		public Vector3 BossSpawnPosition
		{
			get { return _bossSpawnPosition; }
			set { _bossSpawnPosition = value; }
		}
		
		bool _findBossSpawnPosition = false;
		public bool FindBossSpawnPosition
		{
			get { return _findBossSpawnPosition;}
			set { _findBossSpawnPosition = value; }
		}
		/// <summary>
		/// Static so it survives ReCreate. Create and ReCreate set it to ShowWaiting, and
		/// CheckReserarchState recomputes it from the map clears.
		/// </summary>
		public static ResearchNoticeState ResearchLinkDialogState; // 리서치 링크 다이얼로그 상태
        /// <summary>
        /// Written by LoadLevelInternal and LoadLevelAfterLoading before a scene switch;
        /// LoadLevelAfterLoading sets only the name and add scene, leaving the variation from the
        /// previous load.
        /// </summary>
        public string NextLevelName
        {
			get;
            private set;
        }

		public int NextLevelVariation
		{
			get;
			private set;
		}

		public string NextAddSceneName
		{
			get;
			private set;
		}

		public int MatchingRoomID
		{
			get;
			set;
		}


		public ServerLibrary.Packets.MapID MapID
		{
			get;
			set;
		}

		public bool PrevSceneIsCombatScene
		{
			get;
			set;
		}

		public ServerLibrary.Packets.GuardinRewardType GuardinRewardType
		{
			get;
			set;
		}

		private ServerLibrary.Packets.MapID _reservedStageToOpenOnVillage = ServerLibrary.Packets.MapID.Invalid;
		public ServerLibrary.Packets.MapID reservedStageToOpenOnVillage
		{
			get { return _reservedStageToOpenOnVillage; }
			set { _reservedStageToOpenOnVillage = value; }
		}

		/// <summary>
		/// 유저가 접속해 있는 동안 활성화 되어있는 이벤트들의 정보.
		/// </summary>
		public ServerLibrary.Packets.AuthorizeConfirmPacket.AttendInfo[] EventAttendInfos { get; set; }

		/// <summary>
		/// 유저가 접속해 있는 동안 활성화 되어있는 인게임에서 판매하고 있는(현질) 이벤트들의 정보.
		/// </summary>
		public ServerLibrary.Packets.AuthorizeConfirmPacket.AttendInfo[] PurchaseAttendInfos { get; set; }

		/// <summary>
		/// 출석체크 보상(판매 상품) id.
		/// </summary>
		public int AttendRewardID { get; set; }

		/// <summary>
		/// 출석체크 보상 수량.
		/// </summary>
		public sbyte AttendCount { get; set; }
		
		/// <summary>
		/// 출석체크 보상 여부.
		/// </summary>
		public bool AttendReward { get; set; }

		public bool IsShowHalidomInfo { get; set; }

		/// <summary>
		/// 지역 ID
		/// </summary>
		public int RegionID { get; set; }
		public long RoyalRankExp { get; set; }
		public sbyte RoyalRankSkillIndex { get; set; }
		/// <summary>
		/// 게임에 사용되는 난이도 변수 목록
		/// </summary>
		private bool[] m_enableStageBless = new bool[4];//축복
		public bool[] StageBlessEnableArray
		{
			get { return m_enableStageBless; }
		}
		private bool[] m_infinityEnableStageBless = new bool[4];//축복
		public bool[] InfinityStageBlessEnableArray
		{
			get { return m_infinityEnableStageBless; }
		}
		private bool[] m_rebornGuideDialog = new bool[4];//축복
		public bool[] RebornGuideDialog
		{
			get { return m_rebornGuideDialog; }
		}
		private bool[] m_abyssdungeonEnableStageBless = new bool[4];//축복
		public bool[] AbyssdungeonStageBlessEnableArray
		{
			get { return m_abyssdungeonEnableStageBless; }
		}
		private bool[] m_weekdayDungeonEnableStageBless = new bool[4];//축복
		public bool[] WeekdayDungeonStageBlessEnableArray
		{
			get { return m_weekdayDungeonEnableStageBless; }
		}
		private bool[] m_proofTowerEnableStageBless = new bool[4];//축복
		public bool[] ProofTowerStageBlessEnableArray
		{
			get { return m_proofTowerEnableStageBless; }
		}
		private bool[] m_guildWarFareEnableStageBless = new bool[4];//축복
		public bool[] GuildWarFareEnableStageBlessEnableArray
		{
			get { return m_guildWarFareEnableStageBless; }
		}

		/// <summary>
		/// Three skill slots filled only through SetGuildWarFareSelectSkillID; slots left at the
		/// default parameters get None with level 1.
		/// </summary>
		private WarfareSkillInfo[] m_guildWarFareSelectSkills = new WarfareSkillInfo[3];
		public WarfareSkillInfo[] GuildWarFareSelectSkills
		{
			get { return m_guildWarFareSelectSkills; }
		}
		public List<MissionQuestBookInfo> QuestCompleteList { get; set; } //내가 완료한 퀘스트(입장재료 충족 체크용)

		public DateTime EliteRaidStartTime { get; set; }
		public DateTime EliteRaidEndTime { get; set; }
		public ServerLibrary.Packets.MapID SeleteLevelChoice { get; set; }
		public int GoldRemainTicket { get; set; }
		public int BattleTagSubClassId { get; set; }

        /// <summary>
        /// The current CombatType takes priority over the type argument unless it is Normal. So a
        /// call made while CombatType is Defence writes the abyss array even when CombatType.Normal
        /// is passed. Any type without its own case falls to the default array.
        /// </summary>
        public void SetStageBlessEnable(bool enable1, bool enable2, bool enable3, bool enable4, CombatType type = CombatType.Normal)
        {
	        if (CombatType != CombatType.Normal)
	        {
		        type = CombatType;
	        }

	        switch (type)
            {
                case CombatType.InfinityTower:
                    m_infinityEnableStageBless[0] = enable1;
                    m_infinityEnableStageBless[1] = enable2;
                    m_infinityEnableStageBless[2] = enable3;
                    m_infinityEnableStageBless[3] = enable4;
                    break;
                case CombatType.Defence:
                    m_abyssdungeonEnableStageBless[0] = enable1;
                    m_abyssdungeonEnableStageBless[1] = enable2;
                    m_abyssdungeonEnableStageBless[2] = enable3;
                    m_abyssdungeonEnableStageBless[3] = enable4;
                    break;
                case CombatType.WeekdayDungeon:
                    m_weekdayDungeonEnableStageBless[0] = enable1;
                    m_weekdayDungeonEnableStageBless[1] = enable2;
                    m_weekdayDungeonEnableStageBless[2] = enable3;
                    m_weekdayDungeonEnableStageBless[3] = enable4;
                    break;
				case CombatType.ProofTower:
					m_proofTowerEnableStageBless[0] = enable1;
					m_proofTowerEnableStageBless[1] = enable2;
					m_proofTowerEnableStageBless[2] = enable3;
					m_proofTowerEnableStageBless[3] = enable4;
					break;
				case CombatType.GuildWarFare:
					m_guildWarFareEnableStageBless[0] = enable1;
					m_guildWarFareEnableStageBless[1] = enable2;
					m_guildWarFareEnableStageBless[2] = enable3;
					m_guildWarFareEnableStageBless[3] = enable4;
					break;
                default:
                    m_enableStageBless[0] = enable1;
                    m_enableStageBless[1] = enable2;
                    m_enableStageBless[2] = enable3;
                    m_enableStageBless[3] = enable4;
                    break;
            }
        }

		public void SetGuildWarFareSelectSkillID(WarfareSkillType skillID0 = WarfareSkillType.None, int skillLevel0 = 1, WarfareSkillType skillID1 = WarfareSkillType.None, int skillLevel1 = 1, WarfareSkillType skillID2 = WarfareSkillType.None, int skillLevel2 = 1)
		{
			m_guildWarFareSelectSkills[0].WarfareSkillType = skillID0;
			m_guildWarFareSelectSkills[0].Level = skillLevel0;
			m_guildWarFareSelectSkills[1].WarfareSkillType = skillID1;
			m_guildWarFareSelectSkills[1].Level = skillLevel1;
			m_guildWarFareSelectSkills[2].WarfareSkillType = skillID2;
			m_guildWarFareSelectSkills[2].Level = skillLevel2;
		}

		/// <summary>
		/// OnSelectCreatureReceived replaces these backup arrays with new ones, so a reference
		/// fetched before character selection no longer points at the stored flags.
		/// </summary>
		public bool[] _infinityBackupedStageBlessEnableArray = new bool[4];
		public bool[] InfinityBackupedStageBlessEnableArray
		{
			get { return _infinityBackupedStageBlessEnableArray; }
		}
		public bool[] _abyssdungeonBackupedStageBlessEnableArray = new bool[4];
		public bool[] AbyssdungeonBackupedStageBlessEnableArray
		{
			get { return _abyssdungeonBackupedStageBlessEnableArray; }
		}
		public bool[] _weekdayDungeonBackupedStageBlessEnableArray = new bool[4];
		public bool[] WeekdayDungeonBackupedStageBlessEnableArray
		{
			get { return _weekdayDungeonBackupedStageBlessEnableArray; }
		}
		public bool[] _proofTowerBackupedStageBlessEnableArray = new bool[4];
		public bool[] ProofTowerBackupedStageBlessEnableArray
		{
			get { return _proofTowerBackupedStageBlessEnableArray; }
		}
		public bool[] _guildWarFareBackupedStageBlessEnableArray = new bool[4];
		public bool[] GuildWarFareBackupedStageBlessEnableArray
		{
			get { return _guildWarFareBackupedStageBlessEnableArray; }
		}
		public bool[] _BackupedStageBlessEnableArray = new bool[4];
		public bool[] BackupedStageBlessEnableArray
		{
			get { return _BackupedStageBlessEnableArray; }
		}
		/// <summary>
		/// ApplyStageBless replaces this list with a new one each time it gets past its early
		/// checks, holding one handle per bless option it added.
		/// </summary>
		public List<IOptionHandle> StageBlessOptionHandleArray
		{
			get;set;
		}

		public bool IsCombatLevel
		{
			get;
			set;
		}

		public bool IsMatchFailed
		{
			get;
			set;
		}

		public GameObject UIRoot
		{
			get;
			set;
		}

		public UIContainer UIContainer
		{
			get;
			set;
		}
		private UnityEngine.Camera m_uiCamera;
		public UnityEngine.Camera UICamera
		{
			get { return m_uiCamera; }
		}
		/// <summary>
		/// Keyed by ClassID, one CreatureInfo per character of the account; PlayerInfo reads the
		/// entry for PCClassID.
		/// </summary>
		Dictionary<int, ServerLibrary.Packets.CreatureInfo> m_playerInfos = new Dictionary<int, ServerLibrary.Packets.CreatureInfo>();
		/// <summary>
		/// At or below the Max_Class_Level formula value, only the current character is updated.
		/// Above it, the same level and exp are also copied onto every other character whose level
		/// reports IsGuardianLevel. For example, with a limit of 12 and playerLevel 13, each other
		/// guardian-level character gets level 13 and the same exp.
		/// </summary>
		public void SetCreatureLevelExp(ServerLibrary.Packets.Level playerLevel, ServerLibrary.Packets.Exp playerExp)
		{
			if(playerLevel <= new Level(FormulaTable.Get(FormulaDataTitle.Max_Class_Level).Value))
			{
				PlayerInfo.Level = playerLevel;
				PlayerInfo.Exp = playerExp;
			}
			else
			{
				PlayerInfo.Level = playerLevel;
				PlayerInfo.Exp = playerExp;

				// 내가 12랩넘었을때는 다른 계정 정보에 적혀있는 레벨과경험치를 12랩 정보로 맞춰준다.
                foreach (var info in m_playerInfos)
				{
					if(PlayerInfo.ClassID != info.Value.ClassID && info.Value.Level.IsGuardianLevel())
					{
						info.Value.Level = playerLevel; 
						info.Value.Exp = playerExp;
					}
				}
			}
		}

		/// <summary>
		/// Scans every character and keeps the strictly highest level. Ties keep the first one
		/// seen, and an empty dictionary yields Level(0).
		/// </summary>
		public ServerLibrary.Packets.Level GetCharacterMaxLevel()
		{
			ServerLibrary.Packets.Level level = new ServerLibrary.Packets.Level(0);

            foreach (var info in m_playerInfos)
			{
				if(info.Value.Level > level)
					level = info.Value.Level;

			}

			return level;

		}

		/// <summary>
		/// Tracks the class of the strictly highest level above Level(0). If no character beats
		/// Level(0), classID stays 0 and the result is GetPlayerInfo(0), which is null when class 0
		/// has no entry.
		/// </summary>
		public ServerLibrary.Packets.CreatureInfo GetMaxLevelCharacter()
		{
			ServerLibrary.Packets.Level level = new ServerLibrary.Packets.Level(0);
			int classID = 0;

            foreach (var info in m_playerInfos)
			{
				if(info.Value.Level > level)
				{
					level = info.Value.Level;
					classID = info.Value.ClassID;
				}

			}

			return GetPlayerInfo(classID);

		}

        /// <summary>
        /// Each visibility flag is stored in Options per character class, indexed by PCClassID, so
        /// switching characters switches the whole set of flags.
        /// </summary>
        public bool InvisibleHelmet
        {
            get
            {
				int index = this.PCClassID;
                return Options.GetInvisibleHelmet(index);
            }
            set
            {
				int index = this.PCClassID;
                Options.SetInvisibleHelmet(index, value);
            }
        }
        public bool InvisibleCloak
        {
            get
            {
				int index = this.PCClassID;
                return Options.GetInvisibleCloak(index);
            }
            set
            {
				int index = this.PCClassID;
                Options.SetInvisibleCloak(index, value);
            }
        }
        public bool InvisibleCostumeWeapon
        {
            get
            {
	            int index = this.PCClassID;
				return Options.GetInvisibleCostumeWeapon(index);
            }
            set
            {
				int index = this.PCClassID;
                Options.SetInvisibleCostumeWeapon(index, value);
            }
        }
        public bool InvisibleCostumeArmor
        {
            get
            {
	            int index = this.PCClassID;
                return Options.GetInvisibleCostumeArmor(index);
            }
            set
            {
	            int index = this.PCClassID;
                Options.SetInvisibleCostumeArmor(index, value);
            }
        }
        public bool InvisibleCostumeUnderwear
        {
            get
            {
	            int index = this.PCClassID;
                return Options.GetInvisibleCostumeUnderwear(index);
            }
            set
            {
	            int index = this.PCClassID;
                Options.SetInvisibleCostumeUnderwear(index, value);
            }
        }

        /// <summary>
        /// 펫의 착용 여부 프로퍼티 ( 1 : 착용 , 0 : 착용하지 않음 )
        /// </summary>
        public bool InvisiblePet
        {
            get
            {
	            int index = this.PCClassID;
                return Options.GetInvisiblePet(index);
            }
            set
            {
                int index = this.PCClassID;
                Options.SetInvisiblePet(index, value);
            }
        }

		/// <summary>
		/// 플레이어가 가지고 있는 왕국석 정보 목록. 마을에서만 사용됨.
		/// </summary>
		public KingdomStoneInfo[] PlayerHaveKingdomStone { get; set; }
		
		/// <summary>
		/// 특정 왕국석의 정보를 받아오는 함수.
		/// </summary>
		/// <param name="id"> 받아 오고 싶은 왕국석의 ID </param>
		/// <returns> 받아 온 스테이지 정보값 </returns>
		public KingdomStoneInfo GetCurrentKingdomStoneInfo(int id)
		{
			// Returns a default KingdomStoneInfo when nothing matches. The loop does not stop at
			// the first hit, so with duplicate IDs the last match wins. It needs
			// PlayerHaveKingdomStone to be assigned, because OnSelectCreatureReceived resets it to
			// null.
			KingdomStoneInfo  Info = new KingdomStoneInfo();

			for (int i = 0; i < PlayerHaveKingdomStone.Length; i++)
			{
				if (PlayerHaveKingdomStone[i].KingdomStoneID == id)
				{
					Info = PlayerHaveKingdomStone[i];
				}

			}

			return Info;
		}
        /// <summary>
        /// 서버와 씬을 동기화 하는 수단
        /// </summary>
        public SyncTo HasToSync { get; set; }

		public TicketManager TicketManager { get; private set; }
		public RestManager RestManager { get; private set; }
		public ConnectKeepManager ConnectKeepManager { get; private set; }
		public ChallengeModeDataManager ChallengeModeDataManager { get; set; }
		public ChatManager ChatManager { get; private set; }
		public GuildManager GuildManager { get; private set; }
		public PartyManager PartyManager { get; private set; }
		public ContentsLogicManager ContentsLogicManager { get; private set; }
		public EventUIManager EventUIManager { get; private set; }
		public BetterEquipedItemManager BetterEquipedItemManager { get; private set; }
		public BattleInviteManager BattleInviteManager { get; private set; }
		public SurveyManager SurveyManager { get; private set; }
		public MarbleEventManager MarbleEventManager { get; private set; }
		public bool FlatRateCRMShowState { get; set; }
		public ServerLibrary.Packets.GuildAgitInfo AgitInfo { get; set; }

		/// <summary>
		/// 맵 클리어 정보. 맵 ID 순으로 정렬되어 있음.
		/// </summary>
		public ServerLibrary.Packets.MapClearInfo[] MapClearInfos
		{
			// Returns a copy, or an empty array while nothing has been stored, so callers cannot
			// reorder the internal list.
			get
			{
				if (m_mapClearInfos == null)
				{
					return new ServerLibrary.Packets.MapClearInfo[0];
				}

				return m_mapClearInfos.ToArray();
			}
			set
			{
				// Copies the incoming array, sorts it by MapID and then recomputes the research
				// dialog state from the new list.
				m_mapClearInfos = new List<ServerLibrary.Packets.MapClearInfo>(value);
				m_mapClearInfos.Sort((a, b) => a.MapID.CompareTo(b.MapID));
				CheckReserarchState();
			}
		}

		public ServerLibrary.Packets.MapID LastCleardMapID
		{
			get
			{
				if (m_mapClearInfos == null || m_mapClearInfos.Count == 0)
				{
					return ServerLibrary.Packets.MapID.Invalid;
				}

				// Because the list is sorted by MapID, this is the highest cleared map ID, not the
				// most recently cleared map.
				return MapClearInfos.Last().MapID;
			}
		}

		public ServerLibrary.Packets.InfinityTowerAdvancedStartAvailableInfo[] InfinityTowerInfos { get; set; }

		/// <summary>
		/// An Invalid map counts as cleared, so a map with no prerequisite passes. IDs passed in
		/// appendixClearMaIds are treated as cleared too; for example, IsClearedMap(id, id) is true
		/// even with no clear record. It reads m_mapClearInfos directly, so the list must already
		/// have been set.
		/// </summary>
		public bool IsClearedMap(ServerLibrary.Packets.MapID mapID, params ServerLibrary.Packets.MapID[] appendixClearMaIds)
		{
			if (mapID == ServerLibrary.Packets.MapID.Invalid)
			{
				return true;
			}

			for (int i = 0; i < m_mapClearInfos.Count; i++)
			{
				if (m_mapClearInfos[i].MapID == mapID)
				{
					return true;
				}
			}

			if (appendixClearMaIds != null && appendixClearMaIds.Length > 0)
			{
				for (int i = 0; i < appendixClearMaIds.Length; i++)
				{
					if (appendixClearMaIds[i] == mapID)
					{
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Unlike IsClearedMap, an Invalid ID returns false here. A map counts as open when it is
		/// cleared itself or appears in NextUnLockMapIds of any cleared map found in MapTable;
		/// stored entries with an Invalid MapID are skipped.
		/// </summary>
		public bool IsOpenedMap(ServerLibrary.Packets.MapID mapId)
		{
			if (mapId == ServerLibrary.Packets.MapID.Invalid)
			{
				return false;
			}

			MapTable.MapInfo mapInfo = null;
			for (int i = 0; i < m_mapClearInfos.Count; i++)
			{
				if (m_mapClearInfos[i].MapID == ServerLibrary.Packets.MapID.Invalid)
				{
					continue;
				}

				if (m_mapClearInfos[i].MapID == mapId)
				{
					return true;
				}

				mapInfo = MapTable.Get(m_mapClearInfos[i].MapID);
				if (mapInfo != null && mapInfo.NextUnLockMapIds.Length > 0)
				{
					for (int j = 0; j < mapInfo.NextUnLockMapIds.Length; j++)
					{
						if (mapInfo.NextUnLockMapIds[j] == mapId)
						{
							return true;
						}
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Adds Level.RawValue + 1 for each cleared map that is in mapIds, so a clear at raw level
		/// 0 still counts. For example, raw levels 0 and 2 give 1 + 3 = 4, and uncleared maps add
		/// nothing.
		/// </summary>
		public int GetMapClearLevelInCategory(List<ServerLibrary.Packets.MapID> mapIds)
		{
			int clearLevel = 0;
			for (int i = 0; i < m_mapClearInfos.Count; i++)
			{
				if (mapIds.Contains(m_mapClearInfos[i].MapID))
				{
					clearLevel += m_mapClearInfos[i].Level.RawValue + 1;
				}
			}

			return clearLevel;
		}

		/// <summary>
		/// Both directions copy, so the stored list and the arrays handed out never share storage;
		/// when nothing is stored the getter returns an empty array.
		/// </summary>
		public int[] EarnedTitles
		{
			get
			{
				if (m_earnedTitles == null || m_earnedTitles.Count == 0)
				{
					return new int[0];
				}

				return m_earnedTitles.ToArray();
			}
			set
			{
				m_earnedTitles = new List<int>();
				for (int i = 0; i < value.Length; i++)
				{
					m_earnedTitles.Add(value[i]);
				}
			}
		}

		public int VillageID { get; set; }

		/// <summary>
		/// Assigning the current value does nothing. A change calls RefreshLightQuality on every
		/// CreatureScript found in the loaded scenes, so existing creatures pick up the new quality
		/// at once.
		/// </summary>
		public GraphicQualityOption GraphicOption
		{
			get { return m_graphicQualityOption; }
			set
			{
				if (m_graphicQualityOption == value)
					return;

				m_graphicQualityOption = value;

				CreatureScript[] creatures = UnityEngine.Object.FindObjectsOfType<CreatureScript>();
				foreach (CreatureScript creature in creatures)
				{
					creature.RefreshLightQuality();
				}
			}
		}

		public bool HideInteractiveUI { get; set; }

		public UserControlHalt UserControlHalt
		{
			get { return m_userControlHalt; }
		}

		public UserControlHalt HideCharacterMark
		{
			get { return m_hideCharacterMark; }
		}

		public UserControlHalt HideCharacterSpeechBubble
		{
			get { return m_hideCharacterSpeechBubble; }
		}

		public UserControlHalt BattleHalt
		{
			get { return m_battleHalt; }
		}

		public UserControlHalt NoDamage
		{
			get { return m_noDamage; }
		}

		public bool ButtonPressed { get; set; }

		public bool AttackButtonPressed { get; set; }

		/// <summary>
		/// Persists the ID to LocalDataContainer and saves it only when the value actually changes,
		/// so repeated assignment of the same ID does not write again.
		/// </summary>
		public ServerLibrary.Packets.UserID UserID
		{
			get { return m_userID; }
			set
			{
				if (m_userID != value)
				{
					m_userID = value;
					LocalDataContainer.UserID = m_userID.RawValue;
					LocalDataContainer.SaveData();
				}
			}
		}

		public ServerLibrary.Packets.NetID VillageNetID { get; set; }

		public bool IsFps { get; set; }

		public ServerLibrary.Packets.CreatureInfo AsyncBattleOpponentCreatureInfo { get; set; }

		/// <summary>
		/// Routes the packet according to HasToSync. None means the creature was made in the
		/// background and nothing is sent. GameServerSendSomePackets forwards only IDs for which
		/// ShouldSendAll is true. Each server target silently drops the packet when its connection
		/// is not alive.
		/// </summary>
		public void SendCreaturePacket(ServerLibrary.IPacket packet)
		{
			if (HasToSync == SyncTo.None)
			{
				return; //이 경우는 background 에서 크리쳐를 만든 상황이다. 패킷을 보낼 수 없으니까 리턴
            }

			if (HasToSync == SyncTo.GameServerSendSomePackets && !ServerLibrary.PacketIDHelper.ShouldSendAll(packet.ID))
			{
                return;
            }

			switch (HasToSync)
			{
			case SyncTo.GameServer:
			case SyncTo.GameServerSendSomePackets: //packet id 에서 script 전용인지, network game에서도 사용하는지 체크해 주어야 한다.
				if (!NetworkIsAlive)
				{
					return;
				}
				Network.Send(packet, true);
				break;

			case SyncTo.VillageServer:
				if (!VillageNetworkIsAlive)
				{
					return;
				}
				VillageNetwork.Send(packet, false);
				break;

			case SyncTo.GuildAgitServer:
				if (!GuildAgitNetworkIsAlive)
				{
					return;
				}
				GuildAgitNetwork.Send(packet, false);
				break;
			}
		}

		/// <summary>
		/// An entry with the same MapID is replaced in place through Refresh only when the new
		/// level is strictly higher; an equal or lower level is ignored. For example, a stored
		/// level 2 ignores a new 2 and takes a new 3. Both cases return before the sort, which is
		/// not needed because the MapID did not change. A new map is appended, the list is
		/// re-sorted, the research state is recomputed, and the current character's CreatureInfo
		/// receives a snapshot array of the list.
		/// </summary>
		public void AppendMapClearInfo(ServerLibrary.Packets.MapClearInfo newMapClearInfo)
		{
			if (m_mapClearInfos == null)
			{
				m_mapClearInfos = new List<ServerLibrary.Packets.MapClearInfo>();
			}

			foreach (ServerLibrary.Packets.MapClearInfo clearInfo in m_mapClearInfos)
			{
				if (clearInfo.MapID == newMapClearInfo.MapID)
				{
					if (newMapClearInfo.Level.RawValue <= clearInfo.Level.RawValue)
					{
						return;
					}

					clearInfo.Refresh(newMapClearInfo);
					return;
				}
			}

			m_mapClearInfos.Add(newMapClearInfo);
			m_mapClearInfos.Sort((a, b) => a.MapID.CompareTo(b.MapID));
			CheckReserarchState();

			ServerLibrary.Packets.CreatureInfo info = GetPlayerInfo(PlayerInfo.ClassID);
			info.MapClearInfos = m_mapClearInfos.ToArray();
		}

		/// <summary>
		/// Returns Done as soon as any cleared map exists in MapTable, has CombatType Normal and
		/// has a raw ID of 2010 or more; otherwise ShowWaiting. For example, clears of Normal maps
		/// 2005 and 2010 give Done, while 2005 alone gives ShowWaiting.
		/// </summary>
		private void CheckReserarchState()
		{
			bool researchDone = false;
			for (int i = 0; i < m_mapClearInfos.Count; i++)
			{
				MapTable.MapInfo mapInfo = MapTable.Get(m_mapClearInfos[i].MapID);
				if (mapInfo != null && mapInfo.CombatType == CombatType.Normal && m_mapClearInfos[i].MapID.RawValue >= 2010)
				{
					researchDone = true;
				}
			}

			if (researchDone)
			{
				ResearchLinkDialogState = ResearchNoticeState.Done;
			}
			else
			{
				ResearchLinkDialogState = ResearchNoticeState.ShowWaiting;
			}
		}

		/// <summary>
		/// Unity's float Range includes both ends.
		/// </summary>
		public float RandomRange(float inclusiveMin, float inclusiveMax)
		{
			return UnityEngine.Random.Range(inclusiveMin, inclusiveMax);
		}

		/// <summary>
		/// Unity's int Range excludes the maximum, so RandomRange(0, 3) returns 0, 1 or 2.
		/// </summary>
		public int RandomRange(int inclusiveMin, int exclusiveMax)
		{
			return UnityEngine.Random.Range(inclusiveMin, exclusiveMax);
		}
		
		//서버에게서 SelectCreatureReceived 받았을 때 씬 초기화 등
		public void OnSelectCreatureReceived(ServerLibrary.Packets.SelectCreatureConfirmPacket packet)
		{
			WorldMapCategorySelector.Initialize();
			AutoGameMode = AutoGameMode.None;
			m_additionalAudioController = null;
			// Set first because the PlayerInfo getter and the per-class options below look up by
			// PCClassID.
			PCClassID = packet.classID.RawValue;
			// Invalid and -1 mark the old level, exp and stats as not yet captured;
			// LoadCombatLevel stores real old stat values from Player before each combat level.
			PlayerOldExp = ServerLibrary.Packets.Exp.Invalid;
			PlayerOldLevel = ServerLibrary.Packets.Level.Invalid;
			PlayerOldFinalDefenceValue = -1;
			PlayerOldFinalOffenceValue = -1;
			PlayerOldTotalMaxHpValue = -1;
			CampSelectClassID = -1;
			CurrentEquipmentSlotGroup = packet.ActivatedEquipmentSlotGroup;
			IsAutoPlayBackup = false;

			// Clears the current bless flags, within the CombatType override rule of
			// SetStageBlessEnable, and gives every backup a fresh four-flag array.
			SetStageBlessEnable(false, false, false, false, CombatType.Normal);
			_BackupedStageBlessEnableArray = new bool[4];
			_weekdayDungeonBackupedStageBlessEnableArray = new bool[4];
			_abyssdungeonBackupedStageBlessEnableArray = new bool[4];
			_infinityBackupedStageBlessEnableArray = new bool[4];
			_proofTowerBackupedStageBlessEnableArray = new bool[4];
			_guildWarFareBackupedStageBlessEnableArray = new bool[4];

			// Clears before adding so no items of the previously selected character remain.
			InventoryManager.Clear();
			InventoryManager.AddOrAppendItem(packet.InventoryItems, false, true, false);
			InventoryManager.AddStackItem(packet.StackInventoryItems);
			InventoryManager.FirstAddedItemFlag = false;

			InventoryManager.CurrentSP = packet.SP;
			InventoryManager.PurchaseSP = packet.PurchaseSP;
			InventoryManager.CurrentAkkad = packet.Akkad;

			ServerLibrary.Packets.MissionTable.MissionSyncDataRefresh();
			Instance.GuardinRewardType = packet.GuardinRewardType;

			// The base slot count comes from the formula table, and the purchased expansions are
			// stored separately from it.
			InventoryManager.InventoryCount = FormulaTable.Get(FormulaDataTitle.Default_Inventory_Count).Value;
			InventoryManager.InventoryExpansionCount = packet.ExpansionCount;
			InventoryManager.PetExtentionCount = packet.PetExpansionCount;

			InventoryManager.EquipPotionItem = packet.EquipStackItem;
			InventoryManager.EquipSpecialPotionItem = packet.EquipStackItem2;
			InventoryManager.BetterEquipedItemClear();

			PlayerHaveKingdomStone = null;
			SkillGrownLockManager.Init(packet.SkillGrownLockIDs);
			TicketManager.Set(packet.TicketInfos);
			RestManager.RestTime = packet.RestSeconds;
			ConnectKeepManager.ConnectKeepKeepTime = packet.ConnectKeepSeconds;

			// MapClearInfo - 맵 클리어에 관한 정보를 서버로부터 받아옴.
			MapClearInfos = packet.MapClearInfos;
			
			InfinityTowerInfos = packet.InfinityTowerAdvancedStartAvailableInfos;
			
			RoyalRankExp = packet.RoyalRankExp;
			RoyalRankSkillIndex = packet.RoyalRankSkillIndex;

			this.TutorialGuideManager.Init(-3);
			
			// 로그인 컨펌을 하면 퀘스트 북을 초기화 한다. 
			QuestCompleteList = new List<ServerLibrary.Packets.MissionQuestBookInfo>();

			EarnedTitles = packet.EarnedTitles;

			RegionID = packet.RegionID;
			// Casts 0, 1 and 2 to WorldMapDisplayType, so one category is set for each of the
			// first three display types before the highest playable one is chosen.
			for (int i = 0; i < 3; i++)
			{
				WorldMapCategorySelector.SetWorldMapCategory((WorldMapDisplayType)i);
			}
			WorldMapCategorySelector.SetCanPlayHighestCategory();

			ShopDataManager.ProcessPacketShopProductStateInfos(packet.ShopProductOpenInfos);

		    Util.ClearSubstitutions();

			MyAssetHolder.ReadyHoldMyPlayerAssets();

            // These assignments need PlayerInfo to be non-null, that is, an entry for the selected
            // class must already exist in m_playerInfos.
            PlayerInfo.SkillMasteryInfos    = packet.SkillMasteryInfos;
            PlayerInfo.CurrentSkillMastery  = packet.CurrentSkillMastery;
            OpenSkillMastery                = packet.OpenSkillMastery;

			// 마을에서 선택화면으로 나가면 전투 타입으로 캐지않게 했더니 받아온 값을 문파 세팅
			Instance.BattleTagSubClassId = LocalDataContainer.GetSubClassID(PlayerInfo.ClassID);
		}

		public bool IsShowCombo { get; set; }
		public bool IsShowAllDamage { get; set; }
		public float ShowDamageCheatTimer { get; set; }
		public int ShowDamageCheatAllDamage { get; set; }
		public int [,] DamageAndComboCheatArray { get; set; }
		public int ShowDamageCheatIndex { get; set; }
		public List<ShowDamageAndCritical> DamageAndCriticals { get; set; }
		public HitAndCriticalCount HitAndCriticalCount { get; set; }

		public bool CheatForAdjustStat { get; set; }
		public AdjustStatStruct AdjustStat { get; set; }
        public SkillMasteryType OpenSkillMastery { get; set; }

        public bool IsHost { get; set; }
		
		public bool IsWaitingRoomHost { get; set; }

		public CreatureScript	Core { get; set; }			// 코어

		/// <summary>
		/// 1주일간 무한의 탑 상위 랭킹자 정보
		/// </summary>
		public LatWeekRankerInfo[] InfinityTowerRankerInfos { get; set; }
		
		/// <summary>
		/// Vibrates only when the option allows it and the device is a handheld; otherwise it does
		/// nothing.
		/// </summary>
		public void Vibrate()
		{
			if(!Options.EnableVibrate)
				return;

			if(SystemInfo.deviceType == DeviceType.Handheld)
				Handheld.Vibrate();
		}

		public ServerLibrary.Packets.CreatureInfo PlayerInfo
		{
			// Null when PCClassID has no entry, for example before SetPlayerInfos has been called.
			get { return GetPlayerInfo(PCClassID); }
		}
		
		public ServerLibrary.Packets.CreatureInfo GetPlayerInfo(int classID)
		{
			if (!m_playerInfos.ContainsKey(classID))
				return null;

			return m_playerInfos[classID];
		}
		
		/// <summary>
		/// Replaces the whole dictionary. Dictionary.Add throws ArgumentException if the array
		/// holds two entries with the same ClassID.
		/// </summary>
		public void SetPlayerInfos(ServerLibrary.Packets.CreatureInfo[] playerInfos)
		{
			m_playerInfos.Clear();
            foreach (ServerLibrary.Packets.CreatureInfo info in playerInfos)
            {
                m_playerInfos.Add(info.ClassID, info);
            }
		}

        /// <summary>
        /// Inserts or overwrites the entry for info.ClassID, so a duplicate replaces the old object
        /// instead of throwing.
        /// </summary>
        public void SetPlayerInfo(ServerLibrary.Packets.CreatureInfo info)
        {
            if (m_playerInfos.ContainsKey(info.ClassID))
            {
                m_playerInfos[info.ClassID] = info;
            }
            else
            {
                m_playerInfos.Add(info.ClassID, info);
            }
        }
		
		public bool IsConquestMap
		{
			// True only for Normal and Defence combat types.
			get { return (CombatType == CombatType.Normal || CombatType == CombatType.Defence); }
		}

		/// <summary>
		/// Plays the encounter track at once, then a coroutine on the DataManager waits the
		/// configured delay and plays the loop track. Because PlayMusic stops the current BGM
		/// first, the loop replaces the encounter track. If finish music was played in the
		/// meantime, the loop call is ignored.
		/// </summary>
		public void PlayBossEncounterSound()
		{

			PlayMusic(DataManager.m_bosseEcounterSound);

			DataManager.StartCoroutine(PlayBossEncounterSoundLoopCoroutine());
            
		}
        
        IEnumerator PlayBossEncounterSoundLoopCoroutine()
        {
			yield return new WaitForSeconds(DataManager.m_bosseEcounterSoundLoopDelay);
			PlayMusic(DataManager.m_bosseEcounterSoundLoop);            
        }
        

		/// <summary>
		/// Both variants of each costume slot share one visibility flag, and slots without a flag
		/// are always shown. The flags are read through Instance, so they follow the current
		/// PCClassID.
		/// </summary>
		public bool IsInvisibleEquip(EquipIndex equipIndex)
		{
			if (equipIndex == EquipIndex.Hat)
			{
                return Instance.InvisibleHelmet;									// 머리 보이지 않음   
            }
			else if (equipIndex == EquipIndex.Cape)
			{
                return Instance.InvisibleCloak;										// 망토 보이지 않음
			}
			else if (equipIndex == EquipIndex.CostumeWeapon || equipIndex == EquipIndex.CostumeWeapon2)
			{
                return Instance.InvisibleCostumeWeapon;								// 무기 보이지 않음
            }
			else if (equipIndex == EquipIndex.CostumeArmor || equipIndex == EquipIndex.CostumeArmor2)
			{
                return Instance.InvisibleCostumeArmor;								// 방어구 보이지 않음
            }
            else if (equipIndex == EquipIndex.CostumeUnderwear || equipIndex == EquipIndex.CostumeUnderwear2)
            {
                return Instance.InvisibleCostumeUnderwear;							// 언더웨어 보이지 않음
            }
            else if (equipIndex == EquipIndex.Friend)
            {
                return Instance.InvisiblePet;										// 펫 보이지 않음
            }
			else
			{
				return false;
			}
		}



		public int PCClassID
		{
			get; set;
		}

		public int CampSelectClassID { get; set; } //우측의 팀프로그램 컨트롤 하던 class id를 임시 보관하기 위한 변수
		public ServerLibrary.Packets.ClassID GetPcClassID()
		{
			return new ClassID((short) PCClassID);
		}

		/// <summary>
		/// 스테이지의 환경에 대한 정보. 씬마다 에디터로 설정됨.
		/// </summary>
		public StageEnvironment StageEnvironment
		{
			get;set;
		}
		
		/// <summary>
		/// Next ID handed out by GetDynamicNetID; InitDynamicNetID resets it to
		/// DYNAMIC_START_NET_ID.
		/// </summary>
		int m_dynamicNetID = DYNAMIC_START_NET_ID;
		
		public int GetDynamicNetID()
		{
			// Returns the current value, then advances it, so the first call after a reset gives
			// 20,000,000 and the next gives 20,000,001.
			int ret = m_dynamicNetID;
			m_dynamicNetID++;
			
			return ret;
		}

		int m_dynamicCreatureNetID = DYNAMIC_START_CREATURE_NET_ID;
		
		public int GetDynamicCreatureNetID()
		{
			int ret = m_dynamicCreatureNetID;
			m_dynamicCreatureNetID++;
			
			return ret;
		}
		
		public void InitDynamicNetID()
		{
			m_dynamicNetID = DYNAMIC_START_NET_ID;
		}
		
		/// <summary>
		/// Each player index gets its own block of 10,000,000 creature IDs; for example,
		/// playerIndex 1 starts at 40,000,000 and playerIndex 2 at 50,000,000.
		/// </summary>
		public void InitDynamicCreatureNetID(int playerIndex=0)
		{
			m_dynamicCreatureNetID = DYNAMIC_START_CREATURE_NET_ID + playerIndex * 10000000;
		}
		/// <summary>
		/// Audio ID of the music that PlayMusic or PlayFinishMusic started last; StopMusic empties
		/// it.
		/// </summary>
		string m_bgmAudioID;

		/// <summary>
		/// Looks for the playing audio object whose ID matches the current BGM and returns its play
		/// position, or 0 when nothing is playing or the BGM is not among the playing objects.
		/// </summary>
		public float GetMusicTime()
		{
			List<AudioObject> list = AudioController.GetPlayingAudioObjects(false);

			if (list == null || list.Count == 0)
			{
				return 0;
			}

			AudioObject audio = list.Find(it => it.audioID == m_bgmAudioID);

			if (audio == null)
			{
				return 0;
			}

			return audio.audioTime;
		}
		/// <summary>
		/// 마을에서 캐릭터 이동 시 위치 값 저장 용도. 마을 씬으로 넘어가기 전에 넣어짐.
		/// </summary>
		public VillagePlayerPositionBackUp VillagePlayerPositionBackup { get; set; }

		/// <summary>
		/// Ignored once finish music has played. A null or empty ID also does nothing and leaves
		/// the current music running. Otherwise the old track is stopped before the new one starts.
		/// </summary>
		public void PlayMusic(string audioId, float startTime = 0)
		{
			if (FinishMusicPlayed)
				return;

			if (!string.IsNullOrEmpty(audioId))
			{
				StopMusic(-1f);
				m_bgmAudioID = audioId;
				AudioController.PlayMusic(audioId, 1f, 0f, startTime);
			}
		}

		/// <summary>
		/// Does not check FinishMusicPlayed but sets it, so every later PlayMusic call is ignored
		/// until Initialize resets the flag.
		/// </summary>
		public void PlayFinishMusic(string audioId, float startTime = 0)
		{
			if (!string.IsNullOrEmpty(audioId))
			{
				StopMusic(-1f);
				m_bgmAudioID = audioId;
				AudioController.PlayMusic(audioId, 1f, 0f, startTime);
				FinishMusicPlayed = true;
			}
		}
		
		/// <summary>
		/// Stops the current BGM only if it is actually playing, but always forgets its ID, so a
		/// second call is harmless.
		/// </summary>
		public void StopMusic(float fadeOutLength = -1f)
		{
			if(!string.IsNullOrEmpty(m_bgmAudioID) && AudioController.IsPlaying(m_bgmAudioID))
				AudioController.Stop(m_bgmAudioID, fadeOutLength);
			
			m_bgmAudioID = string.Empty;
		}

		public MoveController MoveController { get; set; }
		
		public bool IsDebugMode { get; set; }		// 디버그 모드 여부
		
		public GameObject CoreTargetingEffect { get; set; }		// 코어 타게팅 효과

		public IEnumerable<AggroData> LastAggroSyncData { get; set; }

        public bool IsRegularStart { get; set; } //정식 출격이면 true;

		public ServerLibrary.Packets.NetID CurrentTargetNetID { get; set; }

		public bool MoveDeactivate { get; set; }

		public bool GameFinish { get; set; }

		public bool FinishMusicPlayed { get; set; }

        public bool SetOneKill { get; set; }

        public bool IdealRequirementMode { get; set; }

        public bool PlayerUndeadable { get; set; }

        public bool MasterSkill { get; set; }		//테스트 스킬 획득
		
		public int IsInfinityJump { get; set; }

        public SceneLogicType SceneLogicType { get; set; }

		public CombatType PvpCombatType { get; set; }

		public bool SkipSkillCamera { get; set; }
		public bool SkipCutScene { get; set; }
		public EquipmentSlotGroup CurrentEquipmentSlotGroup { get; set; }


		public int AccrueTimeRewardStep { get; set; }

		public bool SaveSkipCutScene { get; set; }

        public IStageClearScript StageClearScript { get; set; }
        
		/// <summary>
		/// The player's own creatures in creation order; CreateMyPlayer appends and Initialize
		/// clears the list.
		/// </summary>
		public List<CreatureScript> Players
		{
			get { return m_players; }
		}

        private readonly List<CreatureScript> m_players = new List<CreatureScript>(); //블랙가드 등 2명의 자기 캐릭터가 존재할 수 있음.

		public CreatureScript Player { get; set; }

		/// <summary>
		/// Needs at least one entry, because it indexes the first element directly.
		/// </summary>
		public CreatureScript MainPlayer
		{
			get { return m_players[0]; }
		}

        /// <summary>
        /// Re-initializes the existing server connector with the configured login URL and port, so
        /// m_serverConnectorScript must already be assigned.
        /// </summary>
        public void SetConnectServerType(bool type)
        {
            m_serverConnectorScript.Init(Config.ServerURL, Config.LoginServerPort);
        }
		
		/// <summary>
		/// Loads a combat map with no opponent, room -1 and no notification, keeping the ticket
		/// type and server-connection choice.
		/// </summary>
		public void LoadCombatLevel(ServerLibrary.Packets.MapID mapID, CombatTicketType ticketType = CombatTicketType.None, bool serverConnection = true)
        {
            LoadCombatLevel(mapID, ServerLibrary.Packets.UserID.Invalid, -1, false, ticketType, serverConnection);
        }

		public void LoadCombatLevel(ServerLibrary.Packets.MapID mapID, ServerLibrary.Packets.UserID opponentID, int roomID,
			bool hasToNotify, CombatTicketType ticketType = CombatTicketType.None, bool serverConnection = true)
		{
			// An Invalid ID throws. A map missing from MapTable returns quietly and leaves MapID
			// and everything else unchanged.
			if (mapID == ServerLibrary.Packets.MapID.Invalid)
				throw new ArgumentException("mapID is invalid");

			var mapInfo = MapTable.Get(mapID);
			if (mapInfo == null)
				return;

			// Set before the coroutine starts because LoadLevelCoroutine reads MapID for the new
			// CombatRecorder and for LevelStarter.
			MapID = mapID;

			// With no opponent the local user hosts the waiting room.
			Instance.IsWaitingRoomHost = opponentID == ServerLibrary.Packets.UserID.Invalid;

			// Snapshots the current player's defence, offence and max HP so the values from before
			// the level change are still available after it.
			if (Player != null)
			{
				PlayerOldFinalDefenceValue = Player.Stat.FinalDefenceValue;
				PlayerOldFinalOffenceValue = Player.Stat.FinalOffenceValue;
				PlayerOldTotalMaxHpValue = Player.Stat.TotalMaxHp.Int;
			}

			StaticMonoBehaviour.Instance.StartCoroutine(LoadLevelCoroutine(mapInfo.SceneName, mapInfo.SceneVariation, mapInfo.AddSceneName, true, mapInfo.CombatType, true, opponentID, roomID, hasToNotify, ticketType, serverConnection));
		}

		/// <summary>
		/// Same flow as LoadCombatLevel, except that the combat type comes from the caller instead
		/// of the map table, it is also stored in PvpCombatType, and no stat snapshot is taken.
		/// </summary>
		public void LoadPvpLevel(ServerLibrary.Packets.MapID mapID, ServerLibrary.Packets.UserID opponentID, int roomID,
			bool hasToNotify, CombatType combatType, CombatTicketType ticketType = CombatTicketType.None)
		{
			if (mapID == ServerLibrary.Packets.MapID.Invalid)
				throw new ArgumentException("mapID is invalid");

			var mapInfo = MapTable.Get(mapID);
			if (mapInfo == null)
				return;

			MapID = mapID;

			Instance.IsWaitingRoomHost = opponentID == ServerLibrary.Packets.UserID.Invalid;

			Instance.PvpCombatType = combatType;

			StaticMonoBehaviour.Instance.StartCoroutine(LoadLevelCoroutine(mapInfo.SceneName, mapInfo.SceneVariation, mapInfo.AddSceneName, true, combatType, true, opponentID, roomID, hasToNotify, ticketType));
		}

		/// <summary>
		/// Invoked by LoadLevelCoroutine only after a successful server start with no ticket type,
		/// followed by a 0.45 second wait before the scene switch.
		/// </summary>
		Action _onLoadLevelSuccessd;
		public System.Action OnLoadLevelSuccessd
		{
			get { return _onLoadLevelSuccessd; }
			set { _onLoadLevelSuccessd = value; }
		}

        /// <summary>
        /// Records only the target name and clears the add scene, then switches straight to the
        /// loading scene. It skips LevelEnder, LevelStarter and the combat-state update that
        /// LoadLevelCoroutine performs.
        /// </summary>
        public void LoadLevelAfterLoading(string levelName)
        {
            NextLevelName = levelName;
			NextAddSceneName = string.Empty;

			SceneManager.LoadScene(SceneLoading);
        }

		/// <summary>
		/// Peace levels use an Invalid MapID, variation 0, no add scene, a non-combat Normal type,
		/// no opponent and room -1.
		/// </summary>
		public void LoadPeaceLevel(string levelName, bool showLoading = true)
		{
			MapID = ServerLibrary.Packets.MapID.Invalid;
			
			StaticMonoBehaviour.Instance.StartCoroutine(LoadLevelCoroutine(levelName, 0, string.Empty, false, CombatType.Normal, showLoading, ServerLibrary.Packets.UserID.Invalid, -1, false));
		}

		/// <summary>
		/// Needs a live Player; the weapon is put away before the agit scene is loaded.
		/// </summary>
		public void LoadGuildAgitLevel()
		{
			Player.GrabWeapon(false);

			LoadPeaceLevel(SceneGuildAgit);
		}

		/// <summary>
		/// Runs the transition in order. LevelEnder is polled every 0.1 seconds, and a failure
		/// aborts the whole load. For combat levels a new recorder and action are created, and with
		/// a server connection LevelStarter is polled the same way under the packet lock. Only
		/// after both succeed are IsCombatLevel, CombatType and CombatTicketType committed, so an
		/// aborted load leaves them at their previous values.
		/// </summary>
		IEnumerator LoadLevelCoroutine(string levelName, int levelVariation, string addSceneName, bool newSceneIsCombatLevel, CombatType newSceneCombatType, bool showLoading, ServerLibrary.Packets.UserID opponentID, int roomID, bool hasToNotify, CombatTicketType ticketType = CombatTicketType.None, bool serverConnection = true)
		{
            LevelEnder ender = new LevelEnder();
			// Receives the current IsCombatLevel and CombatType, which still describe the level
			// being left because they are overwritten only after this step.
			ender.Do(StaticMonoBehaviour.Instance, Network, IsCombatLevel, CombatType, PlayerInfo, Player);
			while (ender.Result == LevelEnder.ResultType.None)
			{
				yield return new WaitForSeconds(0.1f);
			}
			
			if (ender.Result == LevelEnder.ResultType.Fail)
			{
				yield break;
			}
			
			UIInput.CloseKeyboardImmediate();

			if (newSceneIsCombatLevel)
			{
				Instance.CombatRecorder = new CombatRecorder(MapID);
				Instance.CombatAction = new CombatAction();

				if (serverConnection)
				{
					// Stays locked after a successful start; only the failure branch below or
					// Initialize unlocks it.
					PacketPopLocker.Locked = true;
					LevelStarter starter = new LevelStarter();
					starter.Do(StaticMonoBehaviour.Instance, MapID, newSceneCombatType, opponentID, roomID, hasToNotify, ticketType);
					while (starter.Result == LevelStarter.ResultType.None)
					{
						yield return new WaitForSeconds(0.1f);
					}

					if (starter.Result == LevelStarter.ResultType.Fail)
					{
						PacketPopLocker.Locked = false;
						yield break;
					}
					else if (starter.Result == LevelStarter.ResultType.Success && _onLoadLevelSuccessd != null && ticketType == CombatTicketType.None) //일반 매칭이라면 스타팅 확인 창
					{
						_onLoadLevelSuccessd();
						yield return new WaitForSeconds(0.45f);
					}
					
				}
            }
            
			else
			{
				Instance.CombatRecorder = new CombatRecorder();
				Instance.CombatAction = new CombatAction();
			}

			// Committed only after ending and starting succeeded, just before the scene load that
			// depends on the new combat type.
			IsCombatLevel = newSceneIsCombatLevel;
			CombatType = newSceneCombatType;
			CombatTicketType = ticketType;

			LoadLevelInternal(levelName, levelVariation, addSceneName, showLoading);
		}

		/// <summary>
		/// Records the next level data, then runs the scene-loading coroutine on UIContainer, which
		/// must therefore exist.
		/// </summary>
		private void LoadLevelInternal(string levelName, int levelVariation, string addSceneName, bool showLoading, InventoryItem[] bossReward = null, InventoryItem[] semiBossItems = null)
		{	
			NextLevelName = levelName;
			NextLevelVariation = levelVariation;
			NextAddSceneName = addSceneName;

			Instance.UIContainer.StartCoroutine(LoadLevelCoroutine(showLoading, levelName, addSceneName));
		} 
		
		// LoadScene은 assetbundle을 로딩하기 위해서 쓰레드 블럭 시켜서 로딩을 느리게 한다.
		// 멀티씬 로딩을 위해 비동기용 로딩으로 바꿔줌. - 별도로 필요하다면 callback을 beginscene 하면서 두개 ( SceneManager.LoadScene.beginScene... )
        private IEnumerator LoadLevelCoroutine(bool showLoading, string levelName, string addSceneName) //0.03 sec spend
		{
			// With the loading screen enabled it only switches to the loading scene. The direct
			// path below loads the bundles itself, frees held assets and unused bundles, flushes
			// the asset heap, waits for the player's assets and support activation, and only then
			// replaces the scene.
			if (showLoading && Util.ShowLoading)
				SceneManager.LoadScene(Engine.SceneLoading);
			else
			{
				AssetBundleLoadLevelOperation op = AssetBundleUtil.LoadLevelAssetBundle(levelName, addSceneName);
				while (!op.IsDone())
				{
                    yield return null;
				}

				AssetManager.ReleaseHoldedAssets();
				AssetManager.FlushDeleteRequests();

				AssetBundleManager.FlushDeleteRequests(false);
				
				AsyncOperation flushOp = AssetBundleUtil.FlushAssetsHeap();
				while (!flushOp.isDone)
				{
					yield return null;
				}

				// Waits on the player-asset check as a nested yield before the scene is switched.
				yield return Instance.MyAssetHolder.CheckHoldMyPlayerAssets();

                // 서포트 완료
                ActivateSupportGiveBirth();
                while (this.SupportGiveBirthRepository.NowLoading)
                {
                    yield return null;
                }

				// Single-mode load replaces every open scene. The add scene is then layered on top
				// additively, and background bundles are dropped at once while level bundles are
				// unloaded with a delay; without an add scene only background bundles are
				// unloaded, with a delay.
				SceneManager.LoadScene(levelName);
				if (!string.IsNullOrEmpty(addSceneName))
				{
					SceneManager.LoadScene(addSceneName, LoadSceneMode.Additive);

					AssetBundleManager.UnloadBgSceneAssetBundles(DeleteMode.Immidiate);
					AssetBundleManager.UnloadLevelSceneAssetBundles(DeleteMode.Delay);
				}
				else
				{
					AssetBundleManager.UnloadBgSceneAssetBundles(DeleteMode.Delay);
				}
			}
		}

		/// <summary>
		/// Null whenever no server connector is assigned; GuildAgitServerConnector follows the same
		/// rule.
		/// </summary>
		public VillageServerConnectorScript VillageServerConnector
		{
			get
			{
				if (m_serverConnectorScript == null)
				{ 
					return null;
				}
				else
				{
					return m_serverConnectorScript.VillageServerConnector;
				}
			}
		}

		public GuildAgitServerConnectorScript GuildAgitServerConnector
		{
			get
			{
				if (m_serverConnectorScript == null)
				{ 
					return null;
				}
				else
				{
					return m_serverConnectorScript.GuildAgitServerConnector;
				}
			}
		}


		public ServerConnectorScript ServerConnector
		{
			get { return m_serverConnectorScript; }
            set { m_serverConnectorScript = value; }
		}

		/// <summary>
		/// When the game server connection is already alive, onConnected is called at once and
		/// onLoginConfirm is never called; otherwise the connector performs the connection.
		/// </summary>
		public void ConnectToGameServer(Action onConnected, Action<ServerLibrary.Packets.LoginConfirmPacket.ResultType> onLoginConfirm)
		{
			if (NetworkIsAlive)
			{
				if (onConnected != null)
				{
					onConnected();
				}
				return;
			}
			
			m_serverConnectorScript.Connect(onConnected, onLoginConfirm);
		}
        
        string m_knightageName;
        public string KnightAgeName
        {
            get { return m_knightageName; }
            set { m_knightageName = value; }
        }

        public IEnumerator KnightageNameCheck(string name, Action<int> onResult)
        {
            return m_serverConnectorScript.KnightageNameCheck(name, onResult);
        }

		/// <summary>
		/// An alive connection reports KeepGoing at once without reconnecting.
		/// </summary>
		public void ReconnectGameServer(Action<ProgressResult> resultCallback)
		{
			if (NetworkIsAlive)
			{
				if (resultCallback != null)
				{
					resultCallback(ProgressResult.KeepGoing);
				}
                
				return;
			}
            
			m_serverConnectorScript.ReconnectGameServer(resultCallback);
		}

        /// <summary>
        /// Closes the game server connection only when it is alive; unlike ApplicationQuit, the
        /// Network reference is kept.
        /// </summary>
        public void DisconnectGameServer()
        {
            if (!NetworkIsAlive) {return;}
            Network.Close();
        }

        public CombatType CombatType
		{
			get; set;
		}

		public CombatTicketType CombatTicketType
        {
            get; set;
        }


		public bool CanFight
        {
            get;set;
        }

		bool m_isAutoPlay;
		
		/// <summary>
		/// Reads true whenever AutoGameMode is not None, whatever the stored flag says. Setting
		/// true also sets IsAutoPlayed, which setting false does not clear; only Initialize resets
		/// it.
		/// </summary>
		public bool IsAutoPlay
		{
			get
			{
				if (AutoGameMode != AutoGameMode.None)
				{
					return true;
				}
				
				return m_isAutoPlay;
			}
            set
            {
                m_isAutoPlay = value;

				if(value)
					IsAutoPlayed = true;
            }
		}
		
		public bool IsAutoPlayBackup
		{
			get;
			set;
		}
		
		public bool IsAutoSkill
		{
			get;
			set;
		}
		
		public bool IsAutoPlayed
		{
			get;
			set;
		}
		
		public bool HideWeatherEffect
		{
			get;
			set;
		}
		
		public AutoGameMode AutoGameMode
		{
			get;
			set;
		}
		
		public bool AutoGameModeLock
		{
			get;
			set;
		}
		
		public bool IsExplorationAutoMove
		{
			get;
			set;
		}
		
		public bool IsExplorationAutoPointMove
		{
			get;
			set;
		}
		
		public float AddCombatTime
		{
			get;
			set;
		}
		
		public bool MoveRequested
		{
			get;
			set;
		}
        
        InventoryManager m_inventoryManager = new InventoryManager();
        public InventoryManager InventoryManager
        {
            get { return m_inventoryManager; }
        }

		/// <summary>
		/// Read-only and carried over from the original instance by the copy constructor, so shop
		/// state survives ReCreate.
		/// </summary>
		readonly ShopDataManager m_shopDataManager;

		public ShopDataManager ShopDataManager
		{
			get { return m_shopDataManager; }
		}

		private readonly SkillGrownLockManager m_skillGrownLockManager = new SkillGrownLockManager();
		public SkillGrownLockManager SkillGrownLockManager
		{
			get { return m_skillGrownLockManager; }
		}

		private readonly StorageManager m_storageManager = new StorageManager();
		
		public StorageManager StorageManager
		{
			get { return m_storageManager; }
		}

        readonly SupportGiveBirthRepository m_supportGiveBirthRepository;
        public SupportGiveBirthRepository SupportGiveBirthRepository
        {
            get { return m_supportGiveBirthRepository; }
        }

        readonly SupportSkillRepository m_supportSkillRepository;
        public SupportSkillRepository SupportSkillRepository
        {
            get { return m_supportSkillRepository; }
        }


		/// <summary>
		/// With no info or a royal rank below 2, both support repositories are deactivated.
		/// Otherwise the give-birth index is (rank - 2) * 2 + RoyalRankSkillIndex; for example,
		/// rank 3 with skill index 1 gives 3. The skill repository is activated by the rank itself.
		/// </summary>
		public void ActivateSupportGiveBirth()
        {
            ServerLibrary.Packets.CreatureInfo info = GetPlayerInfo(PCClassID);
            if (info == null || info.RoyalRank < 2)
            {
                SupportGiveBirthRepository.DeleteActivatedSet();
                SupportSkillRepository.DeleteActivated();
            }
            else
            {
                int idx = (info.RoyalRank - 2) * 2 + RoyalRankSkillIndex;
                SupportGiveBirthRepository.Activate(idx);
                SupportSkillRepository.Activate(info.RoyalRank);
            }
        }


		private readonly FriendsListManager m_friendsManager = new FriendsListManager();
		
		public FriendsListManager FriendsManager
		{
			get { return m_friendsManager; }
		}
		
		private readonly TutorialGuideManager m_tutorialGuideManager = new TutorialGuideManager();
		
		public TutorialGuideManager TutorialGuideManager { get { return m_tutorialGuideManager; } }
		
		private readonly TutorialChecker m_tutorialChecker;
		
		public TutorialChecker TutorialChecker { get { return m_tutorialChecker; } }
		

		MailBoxManager m_mailBoxManager = new MailBoxManager();
		public MailBoxManager MailBoxManager { get { return m_mailBoxManager; } }

        DataManager m_dataManager;
		
		public DataManager DataManager
		{
			get { return m_dataManager; }
		}
		
		GameObjectPool m_gameObjectPool;
		
		public GameObjectPool GameObjectPool
		{
			get { return m_gameObjectPool; }
		}

		AssetManager m_assetManager = new AssetManager();
		
		public AssetManager AssetManager { get { return m_assetManager; } }

		AudioController m_audioController;
		
		AudioController m_additionalAudioController;
		
		public AudioController AudioController
		{
			get { return m_audioController; }
		}
		
		/// <summary>
		/// Assigning destroys the previous controller's GameObject first, so assigning null, as
		/// Initialize does, removes the current one.
		/// </summary>
		public AudioController AdditionalAudioController
		{
			get { return m_additionalAudioController; }
			set
			{
				if (m_additionalAudioController != null)
				{
					UnityEngine.Object.Destroy(m_additionalAudioController.gameObject);
				}
				
				m_additionalAudioController = value;
			}
		}
		
		TimeOptionManager m_timeOptionManager = new TimeOptionManager();
		
        public TimeOptionManager TimeOptionManager
        {
            get { return m_timeOptionManager; }
        }

        /// <summary>
        /// 이벤트 정보를 관리한다.
        /// </summary>
        EventInfoManager m_eventInfoManager = new EventInfoManager();
        public EventInfoManager EventInfoManager
        {
            get { return m_eventInfoManager; }
        }

        /// <summary>
        /// 보물상자 관리자.
        /// </summary>
        TreasureChestManager m_treasureChestManager = new TreasureChestManager();
        public TreasureChestManager TreasureChestManager
        {
            get { return m_treasureChestManager; }
        }

        /// <summary>
        /// 원정대에 관한 정보를 관리한다.
        /// </summary>
        DispatchManager m_dispatchManager = new DispatchManager();
        public DispatchManager DispatchManager
        {
            get { return m_dispatchManager; }
        }

		public IBloodDecalMaker BloodDecalMaker
		{
			get { return m_bloodDecalMaker; }
		}

		public IColliderPicker ColliderPicker
		{
			get { return m_colliderPicker; }
		}

	    MyAssetHolder m_myAssetHolder = new MyAssetHolder();
		public MyAssetHolder MyAssetHolder
		{
			get { return m_myAssetHolder; }
		}

		PartsAssetHolder m_partsAssetHolder = new PartsAssetHolder();
		public PartsAssetHolder PartsAssetHolder
		{
			get { return m_partsAssetHolder; }
		}

		bool m_isPaused;

		/// <summary>
		/// Pausing sets timeScale to 0, and unpausing always sets it to 1, whatever scale was in
		/// effect before the pause.
		/// </summary>
		public bool IsPaused
		{
			get { return m_isPaused; }
			set 
			{
				m_isPaused = value;

				if (m_isPaused == true)
				{
					Time.timeScale = 0f;
				}
				else
				{
					Time.timeScale = 1f;
				}
			}
		}
		
		public void SetDataManager(DataManager dataManager)
        {
            m_dataManager = dataManager;
        }
		
		//NOTE : BG창 Creature InstantiateCreature
		public CreatureScript InstantiateCreature(int classID, Vector3 position, float rotationY)
		{
			Quaternion rotation = Quaternion.Euler(0, rotationY, 0);

			GameObject prefab = this.DataManager.GetCreaturePrefab(classID);
			if (prefab == null) { return null; }

			CreatureScript creatureScript = prefab.GetComponent<CreatureScript>();

            creatureScript.m_isShowWindowCreature = false;
            GameObject instance = (GameObject)UnityEngine.Object.Instantiate(prefab, position, rotation);
		
			instance.transform.position = position;
			instance.transform.rotation = rotation;
		
			CreatureScript retval = instance.GetComponent<CreatureScript>();
		
			return retval;
		}

		/// <summary>
		/// Marks the prefab's script as a mockup before cloning, creates the copy at the origin
		/// with vertex-only lighting, turns off in-game pet mode and moves the whole hierarchy onto
		/// the ShowWindowCreature layer.
		/// </summary>
		public CreatureScript InstantiateMockCreature(ServerLibrary.Packets.CreatureInfo creatureInfo)
		{
			GameObject prefab = this.DataManager.GetMockCreaturePrefab(creatureInfo.ClassID);
			CreatureScript creatureScript = prefab.GetComponent<CreatureScript>();
			creatureScript.IsMockup = true;

			GameObject instance = (GameObject)UnityEngine.Object.Instantiate(prefab, Vector3.zero, Quaternion.identity);

			CreatureScript script = instance.GetComponent<CreatureScript>();
			script.InitCreature(creatureInfo, true, false, true, false, CreatureShaderUtil.LightQuality.OnlyVertexLight, true, true, false, -1, null, true, KillChildrenOption.None);
			script.SetPetInGameMode(false);

			Util.SetLayerRecursively(instance, LayerMask.NameToLayer("ShowWindowCreature"));

			return script;
		}
		
        public void InitSession()
        {
        }
		
        public void ClearSession()
        {
        }
		
		public string UserName { get; set; }

		public ServerLibrary.Packets.Level PlayerOldLevel { get; set; }
		public ServerLibrary.Packets.Exp PlayerOldExp { get; set; }
		public int PlayerOldFinalOffenceValue { get; set; }
		public int PlayerOldFinalDefenceValue { get; set; }
		public int PlayerOldTotalMaxHpValue { get; set; }

		public CreatureContentsReplacement Pc1Replacement { get; set; }
		public CreatureContentsReplacement Pc2Replacement { get; set; }
		public CreatureContentsReplacement Pc3Replacement { get; set; }
		public CreatureContentsReplacement Pc12Replacement { get; set; }
		public CreatureContentsReplacement Pc22Replacement { get; set; }
		public CreatureContentsReplacement Pc32Replacement { get; set; }
		
		
		/// <summary>
		/// Class IDs 0 to 5 map to the six replacement properties in order; any other ID, or a slot
		/// not set, gives null.
		/// </summary>
		public CreatureContentsReplacement GetCreatureContentsReplacement(int classID)
		{
			CreatureContentsReplacement retval = null;
			
			switch (classID)
			{
			case 0:
				retval = Pc1Replacement;
				break;
			case 1:
				retval = Pc2Replacement;
				break;
			case 2:
				retval = Pc3Replacement;
				break;
			case 3:
				retval = Pc12Replacement;
				break;
			case 4:
				retval = Pc22Replacement;
				break;
			case 5:
				retval = Pc32Replacement;
				break;
			}
			
			if (retval == null)
			{
				return null;
			}

			return retval;
		}

		/// <summary>
		/// A non-empty name on the given replacement wins. Otherwise the creature's default
		/// replacement supplies the name, even if it is empty, and null is returned when there is
		/// no default. The other Get...PrefabName methods below follow the same rule.
		/// </summary>
		public string GetMotionEffectPrefabName(CreatureContentsReplacement replacement, CreatureScript creature)
		{
			if (replacement != null && !string.IsNullOrEmpty(replacement.m_motionEffectPrefabName))
			{
				return replacement.m_motionEffectPrefabName;
			}
			else if (creature.m_defaultReplacement != null)
			{
				return creature.m_defaultReplacement.m_motionEffectPrefabName;
			}

			return null;
		}

		public string GetMotionSoundPrefabName(CreatureContentsReplacement replacement, CreatureScript creature)
		{
			if (replacement != null && !string.IsNullOrEmpty(replacement.m_motionSoundPrefabName))
			{
				return replacement.m_motionSoundPrefabName;
			}
			else if (creature.m_defaultReplacement != null)
			{
				return creature.m_defaultReplacement.m_motionSoundPrefabName;
			}
			
			return null;
		}

		public string GetSkillScriptPrefabName(CreatureContentsReplacement replacement, CreatureScript creature)
		{
			if (replacement != null && !string.IsNullOrEmpty(replacement.m_skillPrefabName))
			{
				return replacement.m_skillPrefabName;
			}
			else if (creature.m_defaultReplacement != null)
			{
				return creature.m_defaultReplacement.m_skillPrefabName;
			}

			return null;
		}

		public string GetCameraAttachmentPrefabName(CreatureContentsReplacement replacement, CreatureScript creature)
		{
			if (replacement != null && !string.IsNullOrEmpty(replacement.m_cameraAttachmentPrefabName))
			{
				return replacement.m_cameraAttachmentPrefabName;
			}
			else if (creature.m_defaultReplacement != null)
			{
				return creature.m_defaultReplacement.m_cameraAttachmentPrefabName;
			}
			
			return null;
		}


		public string GetAnimatorPrefabName(CreatureContentsReplacement replacement, CreatureScript creature)
		{
			if (replacement != null && !string.IsNullOrEmpty(replacement.m_animatorControllerPrefabName))
			{
				return replacement.m_animatorControllerPrefabName;
			}
			else if (creature.m_defaultReplacement != null)
			{
				return creature.m_defaultReplacement.m_animatorControllerPrefabName;
			}
			
			return null;
		}

		public string GetGiveBirthPrefabName(CreatureContentsReplacement replacement, CreatureScript creature)
		{
			if (replacement != null && !string.IsNullOrEmpty(replacement.m_giveBirthPrefabName))
			{
				return replacement.m_giveBirthPrefabName;
			}
			else if (creature.m_defaultReplacement != null)
			{
				return creature.m_defaultReplacement.m_giveBirthPrefabName;
			}
			
			return null;
		}

		public string GetArchmageOrbScriptPrefabName(CreatureContentsReplacement replacement, CreatureScript creature)
		{
			if (replacement != null && !string.IsNullOrEmpty(replacement.m_archmageOrbScriptPrefabName))
			{
				return replacement.m_archmageOrbScriptPrefabName;
			}
			else if (creature.m_defaultReplacement != null)
			{
				return creature.m_defaultReplacement.m_archmageOrbScriptPrefabName;
			}
			
			return null;
		}

		/// <summary>
		/// Limits the camera casting to the leading actor before moving the local Player onto the
		/// result target.
		/// </summary>
		public void GotoResultTarget(DummyTargetScript stageClearTarget, bool disableNavMeshWhenClear)
		{
			CreatureRepository.FilterCasting(CameraAnimationCasting.OnlyLeadingActor, true, Player);
			GotoResultTarget(stageClearTarget, disableNavMeshWhenClear, Player);
		}
		
		/// <summary>
		/// Does nothing for a null or destroyed creature. With a target, the nav agent is
		/// optionally disabled before the warp and the target's rotation is copied. Without one,
		/// only the rotation is reset to the camera's original Y rotation and the position stays as
		/// it is.
		/// </summary>
		public void GotoResultTarget(DummyTargetScript stageClearTarget, bool disableNavMeshWhenClear, CreatureScript creature)
		{
			if(Util.IsNull(creature))
				return;

            if (stageClearTarget != null)
            {
                if (disableNavMeshWhenClear)
                {
                    creature.SetEnableNavMeshAgent(false);
                }
                
				creature.Warp(stageClearTarget.Position);
				creature.RotationY = stageClearTarget.RotationY;
            }
            else
            {
	            creature.RotationY = Camera.OriginalRotationY;
            }
		}
		
		/// <summary>
		/// Returns without changes when the class has no clip for this result. Otherwise it raises
		/// the player's light quality, points the camera at the bottom bone with the clip's height
		/// offset, disables LOD, and plays the clip at Result priority with the same interpolation
		/// time for blending in and out. The casting filter is applied last.
		/// </summary>
		public void PlayResultCameraAnimation(BattleResultType brt, CameraAnimationCasting casting, bool enableCameraLight, float cameraLightIntensity, bool applyCameraLightToBg)
		{
			ResultCameraAnimation cameraAnimation = GetCurrentResultCameraAnimation(brt);
			
			if (cameraAnimation == null)
			{
				return;
			}
			
			Player.ChangeLimitLightQuality(CreatureShaderUtil.LightQuality.ManyPixelLight);
			Player.SetCameraTargetBone("__BOTTOM__", cameraAnimation.m_cameraHeightOffset, 0f,
								int.MaxValue, int.MaxValue);
			Player.SetEnableLod(false);
			Camera.SetCameraAnimation(cameraAnimation.m_animationClip, cameraAnimation.m_interpolationTime,
									cameraAnimation.m_interpolationTime, CameraAnimationPriority.Result, enableCameraLight,
									cameraLightIntensity, applyCameraLightToBg);
			CreatureRepository.FilterCasting(casting, true, Player);
		}
		
		/// <summary>
		/// Win, Fail and Dead each have their own per-class clip; any other result type yields
		/// null, so the caller plays nothing.
		/// </summary>
		ResultCameraAnimation GetCurrentResultCameraAnimation(BattleResultType brt)
		{
			//현재는 뼈쪽에 프리팹으로 들어가 있지만 파라미터를 받아서 처리할 수도 있음.

			switch (brt)
			{
				case BattleResultType.Win:
					return Instance.DataManager.GetResultCameraAnimation(PCClassID);
					
				case BattleResultType.Fail:
					return Instance.DataManager.GetResultFailCameraAnimation(PCClassID);

			    case BattleResultType.Dead:
					return Instance.DataManager.GetResultDeadCameraAnimation(PCClassID);

			}

			//리턴 또는 Assert가 되기 위해선 여기에 도달해선 안됨
			return null;
		}

		public INetwork Network
		{
			get;
			set;
		}
		
		public PacketPopLocker PacketPopLocker
		{
			get { return m_packetPopLocker; }
		}
		
		/// <summary>
		/// False when no connection object is set; the village and agit checks below follow the
		/// same rule.
		/// </summary>
		public bool NetworkIsAlive
		{
			get
			{
				if (Network == null)
				{
					return false;
				}
				
				return Network.Alive;
			}
		}

		public INetwork VillageNetwork
		{
			get;
			set;
		}

		public bool VillageNetworkIsAlive
		{
			get
			{
				if (VillageNetwork == null)
				{
					return false;
				}

				return VillageNetwork.Alive;
			}
		}

		public INetwork GuildAgitNetwork
        {
			get;
			set;
		}

		public bool GuildAgitNetworkIsAlive
        {
			get
			{
				if (GuildAgitNetwork == null)
				{
					return false;
				}

				return GuildAgitNetwork.Alive;
			}
		}

		private bool m_onAllCharacterController = true;
		/// <summary>
		/// Assigning the current value does nothing. A change toggles avoidance on every creature
		/// in CreatureRepository.Targets, so the repository must already exist.
		/// </summary>
		public bool OnAllCharacterController
		{
			get { return m_onAllCharacterController; }
			set 
			{
				if (m_onAllCharacterController == value)
					return;

				m_onAllCharacterController = value;

				foreach (var c in CreatureRepository.Targets)
				{
					c.EnableAvoidance(m_onAllCharacterController);
				}
			}
		}

		public CreatureRepository CreatureRepository { get; set; }

		public CrashObjectRepository CrashObjectRepository { get; set; }

		public TriggerRepository TriggerRepository { get; set; }
		
		public EventReceiverRepository EventReceiverRepository {get; set; }

		public CombatRecorder CombatRecorder { get; set; }

		public CombatAction CombatAction { get; set; }
		
		public Vector2 NdcToUI
		{
			get
			{
				// Half of the 1280-unit UI width horizontally, and the matching height for the UI
				// camera's aspect; for example, a 16:9 aspect gives 640 by 360.
				return new Vector2(640, 640 / m_uiCamera.aspect);
			}
		}

		/// <summary>
		/// Scales a UI position by the UI root's scale, dividing x by the camera aspect as well;
		/// GetUIToScreen then feeds the result to the main camera.
		/// </summary>
		public Vector2 UIPositionToViewport(Vector2 uiPos)
		{
			Vector2 viewport = uiPos;
			viewport.x *= UIRoot.transform.localScale.x / m_uiCamera.aspect;
			viewport.y *= UIRoot.transform.localScale.y;

			return viewport;
		}

		/// <summary>
		/// Returns the off-screen value (10000, 10000, 0) when there is no main camera or the point
		/// lies at 0.1 or less in front of it, that is, behind or too close, so callers can place
		/// markers out of view instead of mirrored.
		/// </summary>
		public Vector3 GetWorldToUIPosition(Vector3 worldPosition)
		{
			if (UnityEngine.Camera.main == null)
			{
				return new Vector3(10000f, 10000f);
			}

			Vector3 viewportPoint = UnityEngine.Camera.main.WorldToViewportPoint(worldPosition);
			if (viewportPoint.z <= 0.1f)
			{
				return new Vector3(10000f, 10000f);
			}

			return GetViewportToUIPosition(viewportPoint);
		}

		/// <summary>
		/// Converts through the UI camera into world space, undoes the UI root scale and flattens z
		/// to 0.
		/// </summary>
		public Vector3 GetViewportToUIPosition(Vector3 viewportPoint)
		{
			Vector3 uiPosition = m_uiCamera.ViewportToWorldPoint(viewportPoint);
			uiPosition.x /= UIRoot.transform.localScale.x;
			uiPosition.y /= UIRoot.transform.localScale.y;
			uiPosition.z = 0f;

			return uiPosition;
		}

		/// <summary>
		/// Needs a main camera; the screen point is converted to viewport space by that camera and
		/// then mapped like any viewport point.
		/// </summary>
		public Vector3 GetScreenToUIPosition(int xPosition, int yPosition)
		{
			Vector3 screenPoint = new Vector3(xPosition, yPosition, 0f);
			Vector3 viewportPoint = UnityEngine.Camera.main.ScreenToViewportPoint(screenPoint);

			return GetViewportToUIPosition(viewportPoint);
		}

		public Vector2 GetUIToScreen(Vector3 uiPos)
		{
			Vector2 viewport = UIPositionToViewport(uiPos);

			return UnityEngine.Camera.main.ViewportToScreenPoint(viewport);
		}

		public int UIWidth
		{
			get { return 1280; }
		}

		public int UIHeight
		{
			// Height for a fixed 1280 width, rounded up; for example, 16:9 gives 720 and 4:3 gives
			// 960.
			get { return Mathf.CeilToInt(1280f / m_uiCamera.aspect); }
		}

		/// <summary>
		/// Creates the UI root only once. The first camera found among its children becomes
		/// m_uiCamera, which every UI coordinate helper above depends on.
		/// </summary>
		public void CreateUIRoot()
		{
			if (UIRoot != null)
				return;

			UIRoot = (GameObject)UnityEngine.Object.Instantiate(Instance.DataManager.m_uiRoot, new Vector3(0f, 0f, 0f), Quaternion.identity);
			UIRoot.name = "UI Root";
			m_uiCamera = UIRoot.GetComponentInChildren<UnityEngine.Camera>();
		}
		
		/// <summary>
		/// Takes the first controller in the scene that is not marked additional, and instantiates
		/// the DataManager prefab only when none exists.
		/// </summary>
		public void CreateAudioController()
		{
			foreach (AudioController controller in UnityEngine.Object.FindObjectsOfType<AudioController>())
			{
				if (!controller.isAdditionalAudioController)
				{
					m_audioController = controller;
					break;
				}
			}

			if(m_audioController ==  null)
				m_audioController = UnityEngine.Object.Instantiate<AudioController>(Instance.DataManager.m_audioControllerPrefab);
		}
		
		/// <summary>
		/// Reuses a pool already in the scene, so repeated Initialize calls do not create extra
		/// pools; the blood decal maker below follows the same find-or-create rule.
		/// </summary>
		public void CreateGameObjectPool()
		{
			m_gameObjectPool = GameObject.FindObjectOfType<GameObjectPool>();
			if(m_gameObjectPool ==  null)
			{
				var res = GameObject.Instantiate(Instance.DataManager.m_gameObjectPool);
				m_gameObjectPool = res.GetComponent<GameObjectPool>();
			}
		}
        
		IBloodDecalMaker m_bloodDecalMaker;
		
		public void CreateBloodDecalMaker()
		{
			m_bloodDecalMaker = GameObject.FindObjectOfType<BloodDecalMakerScript>();
			if(m_bloodDecalMaker == null)
			{
				var res = GameObject.Instantiate(Instance.DataManager.m_bloodDecalMaker);
				m_bloodDecalMaker = res.GetComponent<BloodDecalMakerScript>();
			}
		}

        /// <summary>
        /// Instantiates the prefab for PCClassID and passes it to the overload that sets it up as
        /// the player.
        /// </summary>
        public void CreateMyPlayer(Vector3 position, float rotationY, int netID, GameObject characterLight, CreatureEventScript creatureEventScript, TimeOptionManagerWrap timeOptionManagerWrap)
		{
			CreatureScript script = InstantiateCreature(PCClassID, position, rotationY);

            CreateMyPlayer(script, netID, characterLight, creatureEventScript, timeOptionManagerWrap);
		}

        /// <summary>
        /// Writes NetID and CreatureType onto PlayerInfo before InitCreature reads it. Name marks
        /// are shown under village or agit sync, network play, the tutorial or the party camp, and
        /// HP bars in free-for-all, guild battle and guild warfare. The creature then becomes
        /// Player, is appended to Players and becomes the camera target. Stage bless is applied
        /// last, and it refills HP to the new maximum.
        /// </summary>
        public void CreateMyPlayer(CreatureScript creatureScript, int netID, GameObject characterLight, CreatureEventScript creatureEventScript, TimeOptionManagerWrap timeOptionManagerWrap)
        {
			PlayerInfo.NetID = new ServerLibrary.Packets.NetID(netID);
			PlayerInfo.CreatureType = creatureScript.CreatureType;

            bool hasNameMark = HasToSync == SyncTo.VillageServer || HasToSync == SyncTo.GuildAgitServer || CombatTypeHelper.IsNetworkPlay(CombatType) || CombatType == CombatType.Tutorial || SceneLogicType == SceneLogicType.PartyCamp;
            creatureScript.HasNameMark = hasNameMark;

            creatureScript.HasHpBar = CombatType == CombatType.FreeForAll || CombatType == CombatType.GuildBattle || CombatType == CombatType.GuildWarFare;

	        CreatureScript script = creatureScript;
			GameObject light = characterLight;

            script.InitCreature(PlayerInfo, true, true, true, true, CreatureShaderUtil.LightQuality.OnePixelLight, true, false, false, -1, light, true, KillChildrenOption.None);

			if (creatureEventScript != null)
				creatureScript.SetCreatureEventScript(creatureEventScript);

			creatureScript.InitAI(SystemAIType.Player, Vector3.zero, 0);

			Player = creatureScript;
            Players.Add(Player);
			
	        Camera.SetTarget(new CameraTarget(Player), false);

			if (timeOptionManagerWrap != null)
            {
				timeOptionManagerWrap.ApplyAll(creatureScript);
			}

			if (IsBattleTagType && Instance.UIContainer.CombatHUDScene != null)
			{
				Instance.UIContainer.CombatHUDScene.AddUniqueBuffIcon(Instance.DataManager.m_tagBuffIconURL);
			}

			ApplyStageBless(creatureScript, GetStageBlessArray());

			PlayerCombatUIManager = new PlayerCombatUIManager();
		}

		/// <summary>
		/// Uses the same switch as SetStageBlessEnable; Normal and any type without its own case
		/// read the default array.
		/// </summary>
		public bool[] GetStageBlessArray(CombatType combatType)
        {
			bool[] enableArray = null;
			switch (combatType)
			{
				case CombatType.InfinityTower:
					enableArray = InfinityStageBlessEnableArray;
					break;
				case CombatType.Defence:
					enableArray = AbyssdungeonStageBlessEnableArray;
					break;
				case CombatType.WeekdayDungeon:
					enableArray = WeekdayDungeonStageBlessEnableArray;
					break;
				case CombatType.ProofTower:
					enableArray = ProofTowerStageBlessEnableArray;
					break;
				case CombatType.GuildWarFare:
					enableArray = GuildWarFareEnableStageBlessEnableArray;
					break;
				default:
					enableArray = StageBlessEnableArray;
					break;
			}
			return enableArray;
		}

		public bool[] GetStageBlessArray()
		{
			return GetStageBlessArray(CombatType);
		}

		/// <summary>
		/// Skips arrays that are null or not exactly four long, and Coop or EliteRaid. The bless
		/// entry is looked up with the map table's combat type and bless condition for the current
		/// MapID, so a map missing from either table applies nothing and the previous handle list
		/// is kept.
		/// </summary>
		public void ApplyStageBless(CreatureScript creatureScript, bool[] stageBlessArray)
		{
			if(stageBlessArray == null || stageBlessArray.Length != 4)
				return;

            if(CombatType == CombatType.Coop || CombatType == CombatType.EliteRaid) //협동 축복 무시
                return;

			MapTable.MapInfo info = MapTable.Get(Instance.MapID);
            if(info == null) return;
			StageBlessInfo blessInfo = StageBlessTable.GetInfo(new StageBlessKey(info.CombatType, info.BlessCondition));
			if (blessInfo == null)
				return;

			StageBlessOptionHandleArray = new List<IOptionHandle>();

			const OptionGroup DEFAULT_OPTION_GROUP = Option.OptionGroup.None;
			if (stageBlessArray[0])
			{
				// Every enabled slot adds its option under OptionGroup.None and keeps the handle,
				// and an icon is shown when CanAddBlessBuffIcon allows it.
				StageBlessOptionHandleArray.Add(creatureScript.OptionManager.Add(DEFAULT_OPTION_GROUP, blessInfo.Element1.OptionID));
				if (CanAddBlessBuffIcon(creatureScript))
				{
					Instance.UIContainer.CombatHUDScene.AddUniqueBuffIcon(blessInfo.Element1.InGameIcon);
				}
			}
			if (stageBlessArray[1])
			{
				StageBlessOptionHandleArray.Add(creatureScript.OptionManager.Add(DEFAULT_OPTION_GROUP, blessInfo.Element2.OptionID));
				if (CanAddBlessBuffIcon(creatureScript))
				{
					Instance.UIContainer.CombatHUDScene.AddUniqueBuffIcon(blessInfo.Element2.InGameIcon);
				}
			}
			if (stageBlessArray[2])
			{
				StageBlessOptionHandleArray.Add(creatureScript.OptionManager.Add(DEFAULT_OPTION_GROUP, blessInfo.Element3.OptionID));
				if (CanAddBlessBuffIcon(creatureScript))
				{
					Instance.UIContainer.CombatHUDScene.AddUniqueBuffIcon(blessInfo.Element3.InGameIcon);
				}
			}
			if (stageBlessArray[3])
			{
				StageBlessOptionHandleArray.Add(creatureScript.OptionManager.Add(DEFAULT_OPTION_GROUP, blessInfo.Element4.OptionID));
				if (CanAddBlessBuffIcon(creatureScript))
				{
					Instance.UIContainer.CombatHUDScene.AddUniqueBuffIcon(blessInfo.Element4.InGameIcon);
				}
			}
			
			// Runs after all options are added so the creature starts at its raised maximum HP.
			creatureScript.FillHpToMax();
		}

		/// <summary>
		/// Needs the combat HUD and a creature that is the local user's. In battle tag mode its
		/// class must also equal PCClassID, so only the active character shows bless icons.
		/// </summary>
		private bool CanAddBlessBuffIcon(CreatureScript creatureScript)
		{
			if (IsBattleTagType)
			{
				return UIContainer.CombatHUDScene != null && creatureScript.IsMySelf && creatureScript.ClassID == Instance.PCClassID;
			}
			else
			{
				return UIContainer.CombatHUDScene != null && creatureScript.IsMySelf;
			}
		}

		/// <summary>
		/// Spawns a companion from its own info: the creature is initialized first, its trail
		/// drawers are reset, the AI is set with the given offset, and it is spawned at its current
		/// position and rotation.
		/// </summary>
		public void CreateMyFriend(ServerLibrary.Packets.CreatureInfo creatureInfo, Vector3 position, Vector3 offset, float rotationY, SystemAIType aiType, CreatureScript master, bool enableTrail)
		{
			CreatureScript script = InstantiateCreature(creatureInfo.ClassID, position, rotationY);
            script.InitCreature(creatureInfo, true, false, true, true, CreatureShaderUtil.LightQuality.OnePixelLight, true, false, false, -1, null, true, KillChildrenOption.None);

			foreach (var drawer in script.TrailDrawers.Values)
			{
				drawer.TryReset();
			}

			script.InitAI(aiType, offset, 0);
			
			script.Spawn(script.Position, script.RotationY);
		}

		/// <summary>
		/// True in Camp, PartyCamp and Village scene logic; the flag is passed to
		/// AssetManager.Update each frame.
		/// </summary>
		private bool RequireFlushAssetHeap
		{
			get
			{
				return SceneLogicType == SceneLogicType.Camp || SceneLogicType == SceneLogicType.PartyCamp || SceneLogicType == SceneLogicType.Village;
			}
		}
		
		
		public void Update()
		{
			// Runs first so that UnscaledDeltaTime is already current when MailBoxManager reads
			// it.
			UpdateTime();

			TicketManager.Update();
			MailBoxManager.Update(UnscaledDeltaTime);
			RestManager.Update();
			FriendsManager.Update();
			// Needs the repositories created by Initialize; the combat UI and move controller are
			// optional and skipped when absent.
			EventReceiverRepository.Update(DeltaTime);
			
			AssetManager.Update(RequireFlushAssetHeap);

			if (PlayerCombatUIManager != null)
				PlayerCombatUIManager.Update();

			if (MoveController != null)
				MoveController.Update();
		}


		
		/// <summary>
		/// Shows a timer-closed notice with a timer value of 1.5 through the AttachComponent under
		/// the UI root, and does nothing when that component is missing.
		/// </summary>
		public void CreateNotice(bool refreshData, string text)
		{
			AttachComponent attach = Instance.UIRoot.GetComponentInChildren<AttachComponent>();
			if (attach == null)
				return;

			attach.CreateNotice(refreshData, text, null, string.Empty, NoticeWindow.CloseType.Timer, 1.5f);
		}
		
		public float DeltaTime
		{
			get { return Time.deltaTime; }
		}
        
		public float FixedDeltaTime
		{
			get { return Time.fixedDeltaTime; }
		}

		// NOTE : 실제 unscaledDeltaTime의 변화하는 범위가 0~0.1이 아닌 -1~1까지임을 알게되어 수정
		//			이는 level이 불러와질때의 첫 업데이트 시점인데 불러온 레벨의 시간총합에서 로딩에 쓰인 시간의 총합을 빼줌
		//			LevelLoader에서 만들면 너무 일찍 만들어지기 때문에 이 클래스에서 처리한다.
		float m_prevLevelLoadTime;
		/// <summary>
		/// Computed by UpdateTime from the difference between successive Time.unscaledTime
		/// readings, not taken from Time.unscaledDeltaTime.
		/// </summary>
		float m_unscaledDeltaTime;
		public float UnscaledDeltaTime
		{
			get { return m_unscaledDeltaTime; }
		}

		float m_unscaledTimeSinceLevelLoad;
		public float UnscaledTimeSinceLevelLoad
		{
			get { return m_unscaledTimeSinceLevelLoad; }
		}

		float m_prevUnscaledTimeSinceLevelLoad;
		public float PrevUnscaledTimeSinceLevelLoad
		{
			get { return m_prevUnscaledTimeSinceLevelLoad; }
		}

		public float CurrentTime
        {
			get { return Time.time; }
		}

		/// <summary>
		/// Remembers the current unscaled time, zeroes both accumulators and clears m_timeInit, so
		/// the next UpdateTime can re-base the clock.
		/// </summary>
		public void InitTime()
		{
			m_prevLevelLoadTime = Time.unscaledTime;
			m_unscaledDeltaTime = 0;

			m_prevUnscaledTimeSinceLevelLoad = m_unscaledTimeSinceLevelLoad = 0;

			m_timeInit = false;
		}
		
		/// <summary>
		/// Starts true, so without an InitTime call no re-basing happens and the first delta is
		/// measured from 0.
		/// </summary>
		bool m_timeInit = true;
		
		/// <summary>
		/// After InitTime, the first frame whose unscaled time differs from the stored one re-bases
		/// to now, so that frame's delta is 0 and the time spent loading is not counted. For
		/// example, InitTime at 10.0 followed by a frame at 13.5 gives a delta of 0; a next frame
		/// at 13.52 gives 0.02 and a total of 0.02.
		/// </summary>
		private void UpdateTime()
		{
			float unscaledTime = Time.unscaledTime;

			//NOTE : 이건 무조건 런칭할떄 들어와줘야 하는상황 정도로만 알고있음
			if (!m_timeInit && unscaledTime != m_prevLevelLoadTime)
			{
				 m_prevLevelLoadTime = unscaledTime;
				m_timeInit = true;
			}

			m_unscaledDeltaTime = unscaledTime - m_prevLevelLoadTime;

			m_prevUnscaledTimeSinceLevelLoad = m_unscaledTimeSinceLevelLoad;
			m_unscaledTimeSinceLevelLoad += m_unscaledDeltaTime;

			m_prevLevelLoadTime = unscaledTime;

			ProcessShowDamageCheat();
		}

		/// <summary>
		/// Active only with IsShowAllDamage. Each frame it writes the running damage and the combo
		/// count + 1 into the current row and counts the timer down. When the timer falls below 0,
		/// it resets the damage, parks the timer at float.MaxValue so it does not fire again on its
		/// own, advances the row, logs a tab-separated report of damage, critical and adjust
		/// values, and clears the list. The cheat array, the list, the counts and
		/// PlayerCombatUIManager must all be set.
		/// </summary>
		private void ProcessShowDamageCheat()
		{
			if (!IsShowAllDamage)
				return;

			DamageAndComboCheatArray[ShowDamageCheatIndex, 0] = ShowDamageCheatAllDamage;
			DamageAndComboCheatArray[ShowDamageCheatIndex, 1] = PlayerCombatUIManager.ComboCount + 1;

			ShowDamageCheatTimer -= Instance.DeltaTime;
			if (ShowDamageCheatTimer < 0f)
			{
				ShowDamageCheatAllDamage = 0;
				ShowDamageCheatTimer = float.MaxValue;
				ShowDamageCheatIndex++;

				StringBuilder report = new StringBuilder();
				report.Append(ShowDamageCheatIndex + "\t");
				foreach (ShowDamageAndCritical entry in DamageAndCriticals)
				{
					report.Append(entry.Damage + "\t");
				}

				report.Append("\n\t");
				foreach (ShowDamageAndCritical entry in DamageAndCriticals)
				{
					report.Append(entry.Critical + "\t");
				}

				float criticalRate = HitAndCriticalCount.CriticalCount / HitAndCriticalCount.HitCount * 100f;
				report.Append(criticalRate + "%\n\t");
				foreach (ShowDamageAndCritical entry in DamageAndCriticals)
				{
					report.Append(entry.AdjustPercent + "\t");
				}

				Debug.Log(report);
				DamageAndCriticals.Clear();
			}
		}
        

		/// <summary>
		/// Returns 0 while no DataManager is assigned, for example after ResetForGraphicQuality.
		/// </summary>
		public float ComboValidInterval
		{
			get
            {
				if (m_dataManager == null)
				{ 
					return 0f;
				}

				return m_dataManager.m_comboValidInterval;
			}
		}

		/// <summary>
		/// Reads the DataManager directly, so it needs one to be assigned.
		/// </summary>
		public float CounterAttackTime
		{
			get
			{
				return m_dataManager.m_counterAttackTime;
			}
		}

		#region CameraTracingCode
		public CameraTracingOption CameraTracing {private set; get;}
		
		#endregion


		#region Marble

		public DialogOpener.DialogOpenerReserveInfo villageDialogOpener { get; set; }

		#endregion
		
		#region 캐릭터 카메라 이벤트

		private ICameraScript m_camera;
		
		public ICameraScript Camera
		{
			get { return m_camera; }
			set { m_camera = value; }
		}

		#endregion
		
		#region Time Slow
		
		/// <summary>
		/// Slows triggered by the player in PvPLeague or AsyncBattle are forced past CanSlow, which
		/// would otherwise block both of these types.
		/// </summary>
		public void Slow(bool isPlayer, float delay, float rate, float time, float fadeOutTime, bool forceSlow = false)
		{
			if (isPlayer)
			{
				if (CombatType == CombatType.PvPLeague || CombatType == CombatType.AsyncBattle)
				{
					forceSlow = true;
				}
			}

			Slow(delay, rate, time, fadeOutTime, forceSlow);
		}
		
		public void Slow(float delay, float rate, float time, float fadeOutTime, bool forceSlow = false)
		{
			if (!CanSlow(forceSlow))
			{
				return;
			}

			if (m_camera != null)
			{
				m_camera.Slow(delay, rate, time, fadeOutTime);
			}
		}
		
		/// <summary>
		/// A forced slow always passes. Otherwise slowing is refused under village sync, in network
		/// play and in AsyncBattle, since these modes have other participants depending on the time
		/// flow.
		/// </summary>
		bool CanSlow(bool forceSlow)
		{
			if (forceSlow)
			{
				return true;
			}

			if (HasToSync == SyncTo.VillageServer)
			{
				return false;
			}

			//Slow 는 서버에 영향을 주는 요소
			if (CombatTypeHelper.IsNetworkPlay(CombatType))
			{
				return false;
			}

			if (CombatType == CombatType.AsyncBattle)
			{
				return false;
			}

			return true;
		}
		
		/// <summary>
		/// Has no force or AsyncBattle check. It returns early under village sync or in network
		/// play, and otherwise asks the camera to end its slow.
		/// </summary>
		public void EndSlow()
		{
			if (HasToSync == SyncTo.VillageServer)
			{
				return;
			}

			if (CombatTypeHelper.IsNetworkPlay(CombatType))
			{
				return;
			}

			if (m_camera != null)
			{
				m_camera.EndSlow();
			}
		}
		
		#endregion
		
		/// <summary>
		/// Builds the instance only once; later calls leave the existing one untouched.
		/// </summary>
		public static void Create()
		{
            if (Instance == null)
            {
                Instance = new Engine();
				ResearchLinkDialogState = ResearchNoticeState.ShowWaiting;
            }
		}

		/// <summary>
		/// Needs an existing instance. The old one is handed to the copy constructor, which takes
		/// over its shared objects and then clears it.
		/// </summary>
		public static void ReCreate()
		{
			if (Instance == null)
			{
				return;
            }
            
			Instance = new Engine((Engine)Instance);
			ResearchLinkDialogState = ResearchNoticeState.ShowWaiting;
		}


		/// <summary>
		/// Releases held assets, deactivates the support sets and destroys the server connector.
		/// The audio controller, pool, data manager and decal maker are kept so a replacement
		/// instance can reuse them.
		/// </summary>
		private void Clear()
		{
			if(m_myAssetHolder != null)
				m_myAssetHolder.UnHoldAll();

			if(m_partsAssetHolder != null)
				m_partsAssetHolder.UnHoldAll();

			if(m_assetManager != null)
				m_assetManager.Clear();

            if (m_supportGiveBirthRepository != null)
                m_supportGiveBirthRepository.DeleteActivatedSet();
            
			if (m_supportSkillRepository != null)
				m_supportSkillRepository.DeleteActivated();

			DeleteSeverConnector();
		}

		/// <summary>
		/// Clears first, then destroys the audio controller, pool and DataManager GameObjects and
		/// deletes the decal maker, nulling each so a second call skips them.
		/// </summary>
		public void Destroy()
		{
			Clear();
            
			if (m_audioController != null)
			{
                UnityEngine.Object.Destroy(m_audioController.gameObject);
                m_audioController = null;
            }
            
			if (m_gameObjectPool != null)
			{
                UnityEngine.Object.Destroy(m_gameObjectPool.gameObject);
                m_gameObjectPool = null;
            }

			if (m_dataManager != null)
			{
				UnityEngine.Object.Destroy(m_dataManager.gameObject);
				m_dataManager = null;
			}
			
			if (!Util.IsNull(m_bloodDecalMaker))
			{
				m_bloodDecalMaker.Delete();
				m_bloodDecalMaker = null;
			}
        }
		
		/// <summary>
		/// Closes and forgets all three connections, then saves local data and options.
		/// </summary>
		public void ApplicationQuit()
		{
			if (Network != null)
			{
				Network.Close();
				Network = null;
			}

			if (VillageNetwork != null)
			{
				VillageNetwork.Close();
				VillageNetwork = null;
			}

			if (GuildAgitNetwork != null)
			{
				GuildAgitNetwork.Close();
				GuildAgitNetwork = null;
			}

			LocalDataContainer.SaveData();
			Options.SaveData();
		}

		void DeleteSeverConnector()
		{
			if (m_serverConnectorScript == null)
				return;
			
            UnityEngine.Object.Destroy(m_serverConnectorScript.gameObject);
            m_serverConnectorScript = null;
		}
		

		/// <summary>
		/// Prepares the player assets to be held again, drops parts and asset manager contents and
		/// destroys the DataManager. SetDataManager must supply a new one before anything that
		/// reads DataManager runs.
		/// </summary>
		public void ResetForGraphicQuality()
		{
	        MyAssetHolder.ReadyHoldMyPlayerAssets();
			
	        PartsAssetHolder.UnHoldAll();

			AssetManager.Clear();

			if (m_dataManager != null)
			{
				UnityEngine.Object.Destroy(m_dataManager.gameObject);
				m_dataManager = null;
			}
		}

		/// <summary>
		/// Does nothing without a live Player; otherwise it stores the player's position and Y
		/// rotation for the next village load.
		/// </summary>
		public void BackupPlayerVillagePosition()
		{
			if(Util.IsNull(Instance.Player))
				return;

			Instance.VillagePlayerPositionBackup = new VillagePlayerPositionBackUp(true, Instance.Player.Position, Instance.Player.RotationY);
		}

		/// <summary>
		/// Per-scene reset of the shared instance. It clears replacements, halts, players, time,
		/// auto-play and pause, which restores timeScale to 1. It then finds or creates the pool,
		/// audio controller and decal maker, optionally the UI root, and replaces the four
		/// repositories after clearing the old ones. Instance and its DataManager must exist.
		/// </summary>
		public static void Initialize(bool createUI)
        {
            Instance.AdditionalAudioController = null;
			
			Instance.Pc1Replacement = null;
			Instance.Pc2Replacement = null;
			Instance.Pc3Replacement = null;
			Instance.Pc12Replacement = null;
			Instance.Pc22Replacement = null;
			Instance.Pc32Replacement = null;
			
            Instance.HideInteractiveUI = false;

            Instance.CurrentTargetNetID = ServerLibrary.Packets.NetID.Invalid;
            Instance.MoveController = null;

			Instance.CameraTracing.Init();
			
            Instance.HideCharacterMark.ForceBreakHalt();
	        Instance.HideCharacterSpeechBubble.ForceBreakHalt();
            Instance.BattleHalt.ForceBreakHalt();
            Instance.UserControlHalt.ForceBreakHalt();
	        Instance.NoDamage.ForceBreakHalt();

	        if (Instance.Camera != null)
            {
                Instance.Camera.StopQuake.ForceBreakHalt();
            }
            Instance.Player = null;
			Instance.Players.Clear();
			Instance.InitTime();

			Engine.Instance.IsAutoPlayed = false;
            Engine.Instance.IsAutoPlay = false;
            Engine.Instance.IsAutoSkill = false;
            Engine.Instance.IsInfinityJump = 0;

			Instance.AddCombatTime = 0;

			Instance.IsPaused = false;

			Instance.ButtonPressed = false;

			Instance.AttackButtonPressed = false;

			Instance.MoveDeactivate = false;
			
			Instance.HideWeatherEffect = false;
			
			Instance.IsExplorationAutoMove = false;
			Instance.IsExplorationAutoPointMove = false;
			Instance.Core = null;

			Engine.Instance.CreateGameObjectPool();
			Engine.Instance.CreateAudioController();
			Engine.Instance.CreateBloodDecalMaker();

			if (createUI)
			{
				Engine.Instance.CreateUIRoot();
			}


			Engine.Instance.InitSession();
	
			if (Instance.CreatureRepository != null)
            {
				Instance.CreatureRepository.Clear();
			}

			if (Instance.CrashObjectRepository != null)
			{
				Instance.CrashObjectRepository.Clear();
			}
			
			if (Instance.TriggerRepository != null)
			{
				Instance.TriggerRepository.Clear();
			}

			if (Instance.EventReceiverRepository != null)
			{
				Instance.EventReceiverRepository.Clear();
			}

			Instance.CreatureRepository = new CreatureRepository();
			Instance.CrashObjectRepository = new CrashObjectRepository();
			Instance.TriggerRepository = new TriggerRepository();
			Instance.EventReceiverRepository = new EventReceiverRepository();
			Instance.TutorialChecker.Reset();
			
			
			// Kept when present, so the recorder LoadLevelCoroutine created for the new map
			// survives the reset.
			if (Instance.CombatRecorder == null)
			{
				Instance.CombatRecorder = new CombatRecorder();
			}

			if (Instance.CombatAction == null)
			{
				Instance.CombatAction = new CombatAction();
			}

			// Unlocks packet popping that a successful LevelStarter left locked, and resets
			// creature IDs to player index 0, that is, 30,000,000.
			Instance.PacketPopLocker.Locked = false;
			Instance.InitDynamicNetID();
			Instance.InitDynamicCreatureNetID();
			Instance.LastAggroSyncData = null;

			// 라이프 스타일 컨텐츠용 UI 버튼 식별용 매니저 자료 초기화.
			UIButtonIdentifierManager.ClearAll();

			Instance.GameFinish = false;
			Instance.FinishMusicPlayed = false;
			Instance.CombatType = CombatType.Normal;
			Instance.MoveRequested = false;
		}
		
		/// <summary>
		/// Disables the prefab's NavMeshAgent and sets its show-window flag only around the
		/// Instantiate call, so the clone keeps the disabled agent and the chosen flag while the
		/// prefab is restored afterwards. The clone is then unarmed, without HP bar or name mark,
		/// lit with many pixel lights and moved to the ShowWindowCreature layer.
		/// </summary>
		public static CreatureScript CreateShowWindowCreature(ServerLibrary.Packets.CreatureInfo creatureInfo, Vector3 position, Quaternion rotation, bool isMyself, bool useShowWindowAnimator = true)
		{
            var prefab = Instance.DataManager.GetCreaturePrefab(creatureInfo.ClassID);
			var navAgent = prefab.GetComponent<NavMeshAgent>();
			navAgent.enabled = false;

            var creatureScript = prefab.GetComponent<CreatureScript>();
            creatureScript.m_isShowWindowCreature = useShowWindowAnimator;
			var instance = (GameObject)UnityEngine.Object.Instantiate(prefab, position, rotation);
			var script = instance.GetComponent<CreatureScript>();
			navAgent.enabled = true;
            creatureScript.m_isShowWindowCreature = false;
            script.GrabWeapon( false);
            script.HasHpBar = false;
            script.HasNameMark = false;
            script.InitCreature(creatureInfo, true, isMyself, true, false, CreatureShaderUtil.LightQuality.ManyPixelLight, true, true, false, -1, null, true, KillChildrenOption.None);
		    script.SetPetInGameMode(false);
            Util.SetLayerRecursively(script.gameObject, LayerMask.NameToLayer("ShowWindowCreature"));
            return script;
		}

		public static CreatureScript CreateUIWindowCreature(ServerLibrary.Packets.CreatureInfo creatureInfo, Transform parent, Vector3 position, Quaternion rotation, Vector3 scale, InventoryItem[] equipItems = null)
		{
			// Equipment is assigned to the info returned by CloneInvalidNetID, not to the caller's
			// creatureInfo.
			ServerLibrary.Packets.CreatureInfo info = creatureInfo.CloneInvalidNetID();
			if (equipItems != null)
				info.EquipItems = equipItems;

			var prefab = Instance.DataManager.GetCreaturePrefab(info.ClassID);
			// Parented with local transform values, and the agent is disabled on the instance
			// itself rather than on the prefab. The creature is placed on the UILayer and left
			// standing.
			GameObject creatureObject = UnityEngine.Object.Instantiate(prefab) as GameObject;
			creatureObject.transform.parent = parent;
			creatureObject.transform.localPosition = position;
			creatureObject.transform.localRotation = rotation;
			creatureObject.transform.localScale = scale;
			
			var navAgent = creatureObject.GetComponent<NavMeshAgent>();
			navAgent.enabled = false;
			
			var creatureScript = creatureObject.GetComponent<CreatureScript>();
			creatureScript.GrabWeapon(false);
			creatureScript.HasHpBar = false;
			creatureScript.HasNameMark = false;
			creatureScript.InitCreature(info, true, false, true, false, CreatureShaderUtil.LightQuality.ManyPixelLight, true, true, false, -1, null, true, KillChildrenOption.None, true);
			Util.SetLayerRecursively(creatureScript.gameObject, LayerMask.NameToLayer("UILayer"));
			creatureScript.Stand();
			
			return creatureScript;
		}

		//NOTE : PC 선택 Creature 소환
		public static CreatureScript CreateStuntmanCreature(ServerLibrary.Packets.CreatureInfo creatureInfo, Vector3 position, Quaternion rotation, bool isMyself)
        {
            var prefab = Instance.DataManager.GetCreaturePrefab(creatureInfo.ClassID);
            var navAgent = prefab.GetComponent<NavMeshAgent>();
            navAgent.enabled = false;
            var instance = (GameObject)UnityEngine.Object.Instantiate(prefab, position, rotation);

            var script = instance.GetComponent<CreatureScript>();
            navAgent.enabled = true;
            script.HasHpBar = false;
            script.HasNameMark = false;
			script.InitCreature(creatureInfo, true, isMyself, true, false, CreatureShaderUtil.LightQuality.ManyPixelLight, true, true, false, -1, null, true, KillChildrenOption.None, true);
            script.name += "_stuntman";
            script.m_netID = ServerLibrary.Packets.NetID.StuntmanNetID.RawValue;

			Instance.CreatureRepository.Add(script);

            return script;
		}

        /// <summary>
        /// Shows the fourteen named layers when visible and nothing otherwise; needs a main camera.
        /// </summary>
        public static void CullingMask(bool visible)
        {
            if (visible)
            {
                int mask = LayerMask.GetMask(new string[]{
				"Default", "TransparentFX", "Ignore Raycast", "Water", 
				"UI", "Creature", "DeadCreature", "LightmapObject",
				"Deal", "Trigger", "Destroyable", "Deco" , "ShowWindowCreature", "ArchmageOrb"
				});
				
                // ORing in bit 0 keeps layer 0 rendered even when GetMask contributes no bit for
                // it.
                mask = mask | 1;// DO NOT REMOVE
                UnityEngine.Camera.main.cullingMask = mask;
            }
            else
            {
                UnityEngine.Camera.main.cullingMask = 0;
            }
        }

		private bool m_bShowStat;
		public bool IsShowStatMode
		{
			get
			{
				return m_bShowStat;
			}
			set
			{
				m_bShowStat = value;
			}
		}

		public PlayerCombatUIManager PlayerCombatUIManager
		{ 
			get; 
			private set;
		}

		/// <summary>
		/// The setter stores only the raw flag. Reading it also requires SceneLogicType None, a tag
		/// combat type and a sub-class ID that is set and differs from PCClassID. For example, a
		/// sub-class equal to the current class reads false.
		/// </summary>
		public bool IsBattleTagType
		{
			get
			{
				bool isBattleTagType = m_isBattleTagType &&
					SceneLogicType == SceneLogicType.None &&
					CombatTypeHelper.IsTagType(CombatType) &&
					BattleTagSubClassId != ServerLibrary.Packets.NetID.Invalid.RawValue &&
					BattleTagSubClassId != Instance.PCClassID;

				return isBattleTagType;
			}
			set
			{
				m_isBattleTagType = value;
			}
		}
	}
}
