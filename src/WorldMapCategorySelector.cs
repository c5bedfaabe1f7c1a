using System.Collections.Generic;

using UnityEngine;

using Assets.Script.Engine;
using ServerLibrary.Packets;
using Assets.Script.Common;

public class WorldMapCategorySelector
{
	//호출되는 월드맵 정보 관련 변수
	private static WorldMapData m_nowShowingType;
	private static Dictionary<WorldMapDisplayType, WorldMapData> m_mapDatas = new Dictionary<WorldMapDisplayType, WorldMapData>();

	private static bool m_isInitialized = false;

	/// <summary>
	/// Clears and rebuilds all display data; it must run after the formula tables load. The three
	/// array slots are the Easy, Normal and Hard map levels.
	/// </summary>
	public static void Initialize()
	{
		m_mapDatas.Clear();
		m_isInitialized = true;

		//맵 정보 테이블 들을 가져온 이후에 초기화가 진행되야 한다.
		//일반 스테이지의 경우 초기 값과 제한 레벨은 테이블 상수에서 가져와서 초기화를 시작해야 한다.

		//일반 스테이지1 제한 레벨까지 나누는 번호 초기화
		int[] GeneralIndexLimitStart_Left1 = new int[3];
		GeneralIndexLimitStart_Left1[0] = LocalFormulaTable.Get(LocalFormulaDataTitle.NormalStageCategoryStartIndex1Easy).Value; //초기 시작 번호
		GeneralIndexLimitStart_Left1[1] = LocalFormulaTable.Get(LocalFormulaDataTitle.NormalStageCategoryStartIndex1Normal).Value; //초기 시작 번호
		GeneralIndexLimitStart_Left1[2] = LocalFormulaTable.Get(LocalFormulaDataTitle.NormalStageCategoryStartIndex1Hard).Value; //초기 시작 번호

		// The clear arrays start equal to the start indices but are separate arrays, so raising a
		// clear index leaves StartIndex unchanged.
		int[] ClearIndexLimitStart_Left1 = new int[3];
		ClearIndexLimitStart_Left1[0] = LocalFormulaTable.Get(LocalFormulaDataTitle.NormalStageCategoryStartIndex1Easy).Value; //초기 시작 번호 - 클리어 여부에 따른 레벨별 최대 맵 카테고리를 저장한다.
		ClearIndexLimitStart_Left1[1] = LocalFormulaTable.Get(LocalFormulaDataTitle.NormalStageCategoryStartIndex1Normal).Value; //초기 시작 번호
		ClearIndexLimitStart_Left1[2] = LocalFormulaTable.Get(LocalFormulaDataTitle.NormalStageCategoryStartIndex1Hard).Value; //초기 시작 번호

		int[] GeneralIndexLimitEnd_Left1 = new int[3];
		GeneralIndexLimitEnd_Left1[0] = LocalFormulaTable.Get(LocalFormulaDataTitle.NormalStageCategoryEndIndex1Easy).Value; //제한 번호
		GeneralIndexLimitEnd_Left1[1] = LocalFormulaTable.Get(LocalFormulaDataTitle.NormalStageCategoryEndIndex1Normal).Value; //제한 번호
		GeneralIndexLimitEnd_Left1[2] = LocalFormulaTable.Get(LocalFormulaDataTitle.NormalStageCategoryEndIndex1Hard).Value; //제한 번호

		int generalLevelLimit_Left1 = LocalFormulaTable.Get(LocalFormulaDataTitle.NormalStageLevelLimit1).Value; //레벨 제한

		//일반 스테이지2 제한 레벨까지 나누는 번호 초기화
		int[] GeneralIndexLimitStart_Left2 = new int[3];
		GeneralIndexLimitStart_Left2[0] = LocalFormulaTable.Get(LocalFormulaDataTitle.NormalStageCategoryStartIndex2Easy).Value; //초기 시작 번호
		GeneralIndexLimitStart_Left2[1] = LocalFormulaTable.Get(LocalFormulaDataTitle.NormalStageCategoryStartIndex2Normal).Value; //초기 시작 번호
		GeneralIndexLimitStart_Left2[2] = LocalFormulaTable.Get(LocalFormulaDataTitle.NormalStageCategoryStartIndex2Hard).Value; //초기 시작 번호

		int[] ClearIndexLimitStart_Left2 = new int[3];
		ClearIndexLimitStart_Left2[0] = LocalFormulaTable.Get(LocalFormulaDataTitle.NormalStageCategoryStartIndex2Easy).Value; //초기 시작 번호 - 클리어 여부에 따른 레벨별 최대 맵 카테고리를 저장한다.
		ClearIndexLimitStart_Left2[1] = LocalFormulaTable.Get(LocalFormulaDataTitle.NormalStageCategoryStartIndex2Normal).Value; //초기 시작 번호
		ClearIndexLimitStart_Left2[2] = LocalFormulaTable.Get(LocalFormulaDataTitle.NormalStageCategoryStartIndex2Hard).Value; //초기 시작 번호

		int[] GeneralIndexLimitEnd_Left2 = new int[3];
		GeneralIndexLimitEnd_Left2[0] = LocalFormulaTable.Get(LocalFormulaDataTitle.NormalStageCategoryEndIndex2Easy).Value; //제한 번호
		GeneralIndexLimitEnd_Left2[1] = LocalFormulaTable.Get(LocalFormulaDataTitle.NormalStageCategoryEndIndex2Normal).Value; //제한 번호
		GeneralIndexLimitEnd_Left2[2] = LocalFormulaTable.Get(LocalFormulaDataTitle.NormalStageCategoryEndIndex2Hard).Value; //제한 번호

		int generalLevelLimit_Left2 = LocalFormulaTable.Get(LocalFormulaDataTitle.NormalStageLevelLimit2).Value; //레벨 제한

		//엘리트 스테이지1 제한 레벨까지 나누는 번호 초기화
		int[] EliteIndexLimitStart_Left1 = new int[3];
		EliteIndexLimitStart_Left1[0] = LocalFormulaTable.Get(LocalFormulaDataTitle.EliteStageCategoryStartIndex1Easy).Value; //초기 시작 번호
		EliteIndexLimitStart_Left1[1] = LocalFormulaTable.Get(LocalFormulaDataTitle.EliteStageCategoryStartIndex1Normal).Value; //초기 시작 번호
		EliteIndexLimitStart_Left1[2] = LocalFormulaTable.Get(LocalFormulaDataTitle.EliteStageCategoryStartIndex1Hard).Value; //초기 시작 번호

		int[] ClearIndexLimitStart_Left3 = new int[3];
		ClearIndexLimitStart_Left3[0] = LocalFormulaTable.Get(LocalFormulaDataTitle.EliteStageCategoryStartIndex1Easy).Value; //초기 시작 번호 -  클리어 여부에 따른 레벨별 최대 맵 카테고리를 저장한다.
		ClearIndexLimitStart_Left3[1] = LocalFormulaTable.Get(LocalFormulaDataTitle.EliteStageCategoryStartIndex1Normal).Value; //초기 시작 번호
		ClearIndexLimitStart_Left3[2] = LocalFormulaTable.Get(LocalFormulaDataTitle.EliteStageCategoryStartIndex1Hard).Value; //초기 시작 번호

		int[] EliteIndexLimitEnd_Left1 = new int[3];
		EliteIndexLimitEnd_Left1[0] = LocalFormulaTable.Get(LocalFormulaDataTitle.EliteStageCategoryEndIndex1Easy).Value; //제한 번호
		EliteIndexLimitEnd_Left1[1] = LocalFormulaTable.Get(LocalFormulaDataTitle.EliteStageCategoryEndIndex1Normal).Value; //제한 번호
		EliteIndexLimitEnd_Left1[2] = LocalFormulaTable.Get(LocalFormulaDataTitle.EliteStageCategoryEndIndex1Hard).Value; //제한 번호

		int eliteLevelLimit_Left1 = LocalFormulaTable.Get(LocalFormulaDataTitle.EliteStageLevelLimit1).Value; //레벨 제한

		//일반 스테이지1의 번호와 레벨에 따른 정보
		WorldMapData GeneralWorldMap_Left1 = new WorldMapData(WorldMapDisplayType.NormalStage1, GeneralIndexLimitStart_Left1, GeneralIndexLimitEnd_Left1, generalLevelLimit_Left1, GeneralIndexLimitStart_Left1[0]);
		GeneralWorldMap_Left1.ClearIndex = ClearIndexLimitStart_Left1;

		//일반 스테이지2의 번호와 레벨에 따른 정보
		WorldMapData GeneralWorldMap_Left2 = new WorldMapData(WorldMapDisplayType.NormalStage2, GeneralIndexLimitStart_Left2, GeneralIndexLimitEnd_Left2, generalLevelLimit_Left2, GeneralIndexLimitStart_Left2[0]);
		GeneralWorldMap_Left2.ClearIndex = ClearIndexLimitStart_Left2;

		//엘리트 스테이지1의 번호와 레벨에 따른 정보
		WorldMapData EliteWorldMap_Left1 = new WorldMapData(WorldMapDisplayType.EliteStage1, EliteIndexLimitStart_Left1, EliteIndexLimitEnd_Left1, eliteLevelLimit_Left1, EliteIndexLimitStart_Left1[0]);
		EliteWorldMap_Left1.ClearIndex = ClearIndexLimitStart_Left3;

		// The None entry has no index arrays, so indexing its Start, End or Clear arrays throws.
		WorldMapData EtcWorldMap = new WorldMapData(WorldMapDisplayType.None, null, null, 0, 1);

		//지금까지 정보 셋팅한것 맵에 추가.
		m_mapDatas.Add(WorldMapDisplayType.NormalStage1, GeneralWorldMap_Left1);
		m_mapDatas.Add(WorldMapDisplayType.NormalStage2, GeneralWorldMap_Left2);
		m_mapDatas.Add(WorldMapDisplayType.EliteStage1, EliteWorldMap_Left1);
		// Dictionary.Add throws on a duplicate key; the Clear at the top makes repeated calls
		// possible.
		m_mapDatas.Add(WorldMapDisplayType.None, EtcWorldMap);

		m_nowShowingType = GetMapDisplayData(WorldMapDisplayType.NormalStage1);
	}

	#region Properties

	//현재 호출되는 월드맵 정보
	public static WorldMapData NowShowType
	{
		get
		{
			return m_nowShowingType;
		}
		set
		{
			m_nowShowingType = value;
		}
	}

	//타입을 받고 해당 타입 카테고리 번호, 레벨을 받아온후 그 정보로 층수 설정 및 층수에 맞는 I, II, ...를 설정한다.
	public static WorldMapData GetMapDisplayData(int nowIndex)
	{
		return GetMapDisplayData(CheckWorldMapType(nowIndex));
	}

	//타입을 받고 해당 타입 카테고리 번호, 레벨을 받아온후 그 정보로 층수 설정 및 층수에 맞는 I, II, ...를 설정한다.
	public static WorldMapData SetMapDisplayData(WorldMapDisplayType type, int currentMapCategory, int currentLevel, bool isClearType = false)
	{
		m_nowShowingType = GetMapDisplayData(type);

		if (m_nowShowingType.CategoryLevelLimit >= currentLevel)
		{
			if (currentMapCategory < m_nowShowingType.StartIndex[currentLevel])
			{
				currentMapCategory = m_nowShowingType.StartIndex[currentLevel];
			}

			if (currentMapCategory > m_nowShowingType.EndIndex[currentLevel])
			{
				currentMapCategory = m_nowShowingType.EndIndex[currentLevel];
			}

			// On a level change, the category comes from the highest cleared map at that level,
			// and the clamped value is ignored.
			if (m_nowShowingType.MapInfoKey.MapLevel != currentLevel)
			{
				LevelChangeCategorySet(currentLevel);
			}
			else
			{
				m_nowShowingType.MapInfoKey.Category = currentMapCategory;
			}
			m_nowShowingType.MapInfoKey.MapLevel = currentLevel;

			// The clear index only ever rises, and only when isClearType is true.
			if (m_nowShowingType.ClearIndex[currentLevel] < currentMapCategory && isClearType)
				m_nowShowingType.ClearIndex[currentLevel] = currentMapCategory;
		}

		//최종 갱신된 정보를 반환
		return m_nowShowingType;
	}

	//현재 맵 카테고리와 레벨을 받아 레벨을 변경했을때 BestCategory을 찾고 설정한다.
	//로직 변경 : 현재 레벨의 맵을 플레이 했을 경우 다른 레벨 들어가도 기존 위치가 slot에 유지되어야 한다.
	public static void LevelChangeCategorySet(int currentLevel)
	{
		// If there is no clear info, the category falls back to the level's start index.
		var mapClearInfos = Engine.Instance.MapClearInfos;

		//만약 맵클리어 정보가 없을 경우 시작 값으로 초기화해서 리턴하는 루틴을 추가. 
		if (mapClearInfos == null)
		{
			m_nowShowingType.MapInfoKey.Category = m_nowShowingType.StartIndex[currentLevel];
			return;
		}

		int highIndex = 0;

		for (int i = 0; i < mapClearInfos.Length; i++)
		{
			var info = MapTable.Get(mapClearInfos[i].MapID);

			//현재 맵 타입과 입력 된 레벨과 맵카테고리 정보를 비교하여 알맞은 맵의 카테고리 번호를 반환한다.
			if (m_nowShowingType.MapDisplayType == info.GetMapDisplayType
				&& info.Key.MapLevel == currentLevel
				&& highIndex < info.Key.Category)
			{
				highIndex = info.Key.Category;
			}
		}

		// A result of 0 means no clear at this level matched, so the start index is used.
		if (highIndex == 0)
		{
			m_nowShowingType.MapInfoKey.Category = m_nowShowingType.StartIndex[currentLevel];
		}
		else
		{
			m_nowShowingType.MapInfoKey.Category = highIndex;
		}
	}
	#endregion

	public static WorldMapData GetMapDisplayData(WorldMapDisplayType type)
	{
		return m_mapDatas[type];
	}

	/// <summary>
	/// 받은 카테고리 넘버를 확인하여 맵타입을 반환한다.
	/// </summary>
	/// <param name="index">List index number</param>
	/// <returns></returns>
	public static WorldMapDisplayType CheckWorldMapType(int index)
	{
		//맵 데이터 정보를 가지고 있는 변수 를 선언 및 각 타입별 대입
		if (!m_isInitialized)
		{
			//초기화가 안됐을때의 디폴드 값을 설정
			return WorldMapDisplayType.NormalStage1;
		}

		var generalWorldMapData_Left1 = m_mapDatas[WorldMapDisplayType.NormalStage1];
		var generalWorldMapData_Left2 = m_mapDatas[WorldMapDisplayType.NormalStage2];
		var eliteWorldMapData_Left1 = m_mapDatas[WorldMapDisplayType.EliteStage1];

		//받은 인덱스 번호가 어느 타입인지 찾아 반환한다.
		if (index >= generalWorldMapData_Left1.StartIndex[0] && index <= generalWorldMapData_Left1.EndIndex[0])
		{
			return WorldMapDisplayType.NormalStage1;
		}
		else if (index >= generalWorldMapData_Left1.StartIndex[1] && index <= generalWorldMapData_Left1.EndIndex[1])
		{
			return WorldMapDisplayType.NormalStage1;
		}
		else if (index >= generalWorldMapData_Left1.StartIndex[2] && index <= generalWorldMapData_Left1.EndIndex[2])
		{
			return WorldMapDisplayType.NormalStage1;
		}
		else if (index >= generalWorldMapData_Left2.StartIndex[0] && index <= generalWorldMapData_Left2.EndIndex[0])
		{
			return WorldMapDisplayType.NormalStage2;
		}
		else if (index >= generalWorldMapData_Left2.StartIndex[1] && index <= generalWorldMapData_Left2.EndIndex[1])
		{
			return WorldMapDisplayType.NormalStage2;
		}
		else if (index >= generalWorldMapData_Left2.StartIndex[2] && index <= generalWorldMapData_Left2.EndIndex[2])
		{
			return WorldMapDisplayType.NormalStage2;
		}
		else if (index >= eliteWorldMapData_Left1.StartIndex[0] && index <= eliteWorldMapData_Left1.EndIndex[0])
		{
			return WorldMapDisplayType.EliteStage1;
		}
		else if (index >= eliteWorldMapData_Left1.StartIndex[1] && index <= eliteWorldMapData_Left1.EndIndex[1])
		{
			return WorldMapDisplayType.EliteStage1;
		}
		else if (index >= eliteWorldMapData_Left1.StartIndex[2] && index <= eliteWorldMapData_Left1.EndIndex[2])
		{
			return WorldMapDisplayType.EliteStage1;
		}
		else if ((index > 2000 && index < 3000))
		{
			return WorldMapDisplayType.None;
		}
		else
		{
			// An unknown index is logged and treated as NormalStage1.
			Debug.LogError("Do Not Have Current MapType : " + index);
			return WorldMapDisplayType.NormalStage1;
		}
	}

	//클라 / 서버간 저장하는 카테고리 번호가 다르기 위해 엔진과 통신하기 전에 카테고리 번호를 치환하기 위해 저장한다.
	public static int CategoryToDisplayInt(int category)
	{
		var type = CheckWorldMapType(category);

		int returnValue;
		if (type == WorldMapDisplayType.NormalStage1 || type == WorldMapDisplayType.NormalStage2)
		{
			if (3000 < category && category < 4000)
			{
				returnValue = 3000;
			}
			else if (category > 4000)
			{
				returnValue = 4000;
			}
			else
			{
				returnValue = 0;
			}
		}
		else if (type == WorldMapDisplayType.EliteStage1)
		{
			returnValue = 1000;
		}
		else
		{
			returnValue = 0;
		}

		return category - returnValue;
	}

	//월드맵의 최대 층과 클리어 한 최대 층을 설정한다.
	public static void SetWorldMapCategory(WorldMapDisplayType type)
	{
		// Each slot is the highest reachable category per level, with -1 when nothing was cleared
		// there. It uses the category of the next unlocked map, capped at the level's end index.
		int[] maxClearStory = { -1, -1, -1 };

		var worldMapData = GetMapDisplayData(type);

		for (int i = 0; i < Engine.Instance.MapClearInfos.Length; i++)
		{
			var mapInfo = MapTable.Get(Engine.Instance.MapClearInfos[i].MapID);

			if (mapInfo == null)
				continue;

			if (mapInfo.GetMapDisplayType == WorldMapDisplayType.None)
				continue;

			if (mapInfo.GetMapDisplayType == type)
			{
				MapTable.MapInfo NextUnLockMap;

				int tempCategory = mapInfo.Category;
				int tempLevel = mapInfo.Key.MapLevel;

				if (mapInfo.NextUnLockMapIds[0] != MapID.Invalid)
				{
					NextUnLockMap = MapTable.Get(mapInfo.NextUnLockMapIds[0]);

					if(NextUnLockMap == null)
					{
						Debug.LogError(string.Format("MapID : {0}, NextUnLockMapIds : {1}", mapInfo.ID, mapInfo.NextUnLockMapIds[0]));
					}
					else
					{
						tempCategory = NextUnLockMap.Category;
					}
				}

				if (tempCategory > maxClearStory[tempLevel])
				{
					int tempValue = (tempCategory > worldMapData.EndIndex[tempLevel]) ? worldMapData.EndIndex[tempLevel] : tempCategory;
					maxClearStory[tempLevel] = tempValue;
				}
			}
		}

		int currentLevel = worldMapData.MapInfoKey.MapLevel;

		//기존엔 셋팅값이 강제로 적용되도록 인자값을 false로 보냈으나 원래 정보가 셋팅되도록 true로 변경 요청.
		WorldMapData tempWorldMapData = SetMapDisplayData(type, maxClearStory[currentLevel], currentLevel, true);

		//클리어 체크를 UI로 표시하기 위해서 WorldMapData에는 클리어 관련된 변수를 함께 가지고 있어야 하기 때문에 UI에서 가져가서 사용할 수 있도록 데이터를 넣어준다.
		tempWorldMapData.ClearIndex = maxClearStory;
	}

	/// <summary>
	/// 플레이 가능한 최고 맵카테고리를 셋팅한다.
	/// </summary>
	public static void SetCanPlayHighestCategory()
	{
		// Picks the cleared map with the highest level, and breaks ties by the highest category.
		MapInfoKey info = new MapInfoKey(-1, -1);
		bool isGuardianLevel = Engine.Instance.PlayerInfo.Level.IsGuardianLevel();

		WorldMapDisplayType displayType = WorldMapDisplayType.NormalStage1;

		if(Engine.Instance.MapClearInfos.Length > 0)
		{
			for(int i = 0; i< Engine.Instance.MapClearInfos.Length; i++)
			{
				var infoKey = MapTable.Get(Engine.Instance.MapClearInfos[i].MapID);

				if(info.MapLevel < infoKey.Key.MapLevel)
				{
					info = infoKey.Key;
				}
				else if(info.MapLevel == infoKey.Key.MapLevel && info.Category < infoKey.Category)
				{
					info = infoKey.Key;
				}
			}
			
			displayType = WorldMapCategorySelector.CheckWorldMapType(info.Category);
		}

		// A guardian-level player with no clear above level 0 is sent to Normal1 level 1 at
		// category 3001.
		if(isGuardianLevel && info.MapLevel < 1)
		{
			WorldMapCategorySelector.SetMapDisplayData(WorldMapDisplayType.NormalStage1, 3001, 1, true);
		}
		else
		{
			// With no clear info, the selection falls back to Normal1 category 1 at level 0.
			if(info.Category == -1 || info.MapLevel == -1)
			{
				displayType = WorldMapDisplayType.NormalStage1;
				info.Category = 1;
				info.MapLevel = 0;
			}

            // A None type is never set as the display.
            if (displayType != WorldMapDisplayType.None)
            {
                SetMapDisplayData(displayType, info.Category, info.MapLevel, true);
            }
		}
	}

	//월드맵 종류를 저장하기 위한 내부 클래스
	public class WorldMapData
	{
		public WorldMapDisplayType MapDisplayType;  //맵 타입을 설정하기 위해 설정 변수
		public int[] StartIndex = { -1, -1, -1 };       //자료 초기 설정값
		public int[] EndIndex = { -1, -1, -1 };         //층수 표시 개수 제한
		public int[] ClearIndex = { -1, -1, -1 };		//클리어 여부에 따른 레벨별 최대 맵 카테고리를 저장한다.
		public int CategoryLevelLimit;				//카테고리 레벨 제한
		public MapInfoKey MapInfoKey;				//월드맵의 값을 설정하기 위한 카테고리와 레벨을 포함하는 구조체

		public WorldMapData(WorldMapDisplayType mapDisplayType, int[] startIndex, int[] endIndex, int categoryLevelLimit, int nowShowingCategory, int nowShowingLevel = 0)
		{
			MapDisplayType = mapDisplayType;
			StartIndex = startIndex;
			EndIndex = endIndex;
			CategoryLevelLimit = categoryLevelLimit;
			MapInfoKey = new MapInfoKey(nowShowingCategory, nowShowingLevel);
		}
	}
}
