/*
 * Builds the world map choice dialog, with three entries, a top goods bar and a level toggle.
 * Awake creates the toggle and wires it to LevelChangeFunction, which reruns SetData with the
 * remembered map type. So every level change rebuilds the titles, star counts, visibility and lock
 * state of all three entries. A button click stores the chosen category and level with
 * WorldMapCategorySelector and asks CreateWorldMap to open a map, and a locked entry shows a
 * notice instead.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using Assets.Script.Common;
public class WorldMapChoiceDialog : DialogComponent {

	public TopGoodsBar m_topGoodsBarPrefab = null ;
	TopGoodsBar m_topgoodsBar = null ;
	public UITextureLoaderFromAssetBundle m_backGroundTexture = null ;
	public UIButton[] m_buttons ;
	public WorldmapChoiceRenderer[] m_renderers ;

	/// <summary>
	/// Refilled from the string table on every SetData; index i labels m_renderers[i].
	/// </summary>
	string[]	WorldMapChoiceTitles = {string.Empty ,string.Empty, string.Empty };
	
	[SerializeField] private WorldmapLevelSelectToggle m_worldmapLevelChoiceTogglePrefab = null;			// 세리아, 엘리트 월드 선택 토글 프리팹
	private WorldmapLevelSelectToggle m_worldMapLevelChoice = null;

	[SerializeField] private Vector3 m_levelChoicePrefabPosition;

	public System.Action OnClose = null   ;
	public System.Action<int> ShowShop = null;
	public System.Action<int> CreateWorldMap =null ;
    /// <summary>
    /// The toggle's depth is set 5 above this dialog's panel so it draws over it; the initial
    /// selection is the level of the currently shown map key.
    /// </summary>
    private void Awake()
    {
        base.Awake();

		m_worldMapLevelChoice = Instantiate(m_worldmapLevelChoiceTogglePrefab);
		m_worldMapLevelChoice.transform.parent = transform;
		m_worldMapLevelChoice.transform.localScale = Vector3.one;
		m_worldMapLevelChoice.transform.localPosition = m_levelChoicePrefabPosition;
        m_worldMapLevelChoice.SetData( this.GetComponent<UIPanel>().depth + 5  , 2 , LevelChangeFunction );

		m_worldMapLevelChoice.SelectedToggleIndex = WorldMapCategorySelector.NowShowType.MapInfoKey.MapLevel;
    }
	/// <summary>
	/// Kept so LevelChangeFunction can rebuild with the same active entry.
	/// </summary>
	int m_selectedMapType =0;
	/// <summary>
	/// The goods bar is created on the first call only and reused afterwards. Each loop index i is
	/// cast to WorldMapDisplayType for its display data and star count, and indices 1 and 2 also
	/// get lock and badge state. A negative area-2 lock value then hides entry 2 whatever the loop
	/// decided.
	/// </summary>
	public void SetData(int activeType /* 액티브시킬타입*/ , int level )
	{
		WorldMapChoiceTitles [0] = UIStringDatas.GetStringData( UIStringDatas.StringData.WorldmapNormalStageInfo1) ;
		WorldMapChoiceTitles [1] = UIStringDatas.GetStringData( UIStringDatas.StringData.WorldmapEliteStageInfo1) ;
		WorldMapChoiceTitles [2] = UIStringDatas.GetStringData( UIStringDatas.StringData.WorldmapNormalStageInfo2) ;
		if (null == m_topgoodsBar)
		{
			m_topgoodsBar = Instantiate( m_topGoodsBarPrefab ) as TopGoodsBar;
			m_topgoodsBar.transform.parent = this.transform ;
			m_topgoodsBar.transform.localScale = Vector3.one;
			m_topgoodsBar.transform.localPosition = Vector3.zero ;
			m_topgoodsBar.SetData(UIStringDatas.GetStringData(UIStringDatas.StringData.WorldChoiceTitle),OnCloseDialog,ShowShop);
		}
		m_selectedMapType = activeType;

		List<string> rewardStrings = new List<string>();

		// 레벨 토글 셋팅
		m_worldMapLevelChoice.SelectedToggleIndex = level;

		for (int i  = 0 ; i < 3 ; ++ i )
		{
			WorldMapCategorySelector.WorldMapData data = WorldMapCategorySelector.GetMapDisplayData( (WorldMapDisplayType)i);
			rewardStrings.Add(MakeStarRewardData( data.MapDisplayType , level));
			
			// An entry is hidden when the level exceeds its category limit: level 2 with a limit
			// of 1 hides it.
			m_renderers[i].gameObject.SetActive(level <= data.CategoryLevelLimit);

			//  데이터 및 타이틀 셋팅
			m_renderers[i].SetData( activeType == i, WorldMapChoiceTitles[i] ,rewardStrings[i] , level);

			// 해금 처리
			if (i == 1)
			{
				// The badge checks elite unlock at level 0, while the disabled state checks it at
				// the selected level.
				bool newBadge = MapTable.CheckGameModeUnLock(WorldMapDisplayType.EliteStage1, 0) && !MapTable.CheckGameModeBadgeEnable(WorldMapDisplayType.EliteStage1);
				m_renderers[i].DisplayDisable(MapTable.CheckGameModeUnLock( WorldMapDisplayType.EliteStage1, level), newBadge);
			}
			if (i == 2)
			{
				bool newBadge = MapTable.CheckGameModeUnLock(WorldMapDisplayType.NormalStage2, level) && !MapTable.CheckGameModeBadgeEnable(WorldMapDisplayType.NormalStage2);
				
				m_renderers[i].DisplayDisable(MapTable.CheckGameModeUnLock( WorldMapDisplayType.NormalStage2, level),newBadge);
			}
		}
		if (LocalFormulaTable.Get(LocalFormulaDataTitle.NormalStageArea2Lock).Value < 0)
		{
			// 컨텐츠가 작동되지않도록 세리아2@!
			m_renderers[2].gameObject.SetActive(false) ;
		}
		
		m_backGroundTexture.SetTextureName("Worldmap_choiceBG" );

	}

	/// <summary>
	/// Formats collected over total stars for the type and level, e.g. 12 of 30 gives "12/30".
	/// </summary>
	string MakeStarRewardData( WorldMapDisplayType type , int level )
	{
		int starCount; int maxStarCount;
		MapTable.GetNormalStageTotalStarCount(type, level, out starCount,out maxStarCount );
		string totalString = string.Format("{0}/{1}", starCount,maxStarCount);

		return totalString ;
	}

	/// <summary>
	/// Buttons are matched by GameObject. Entry 0 always opens, entry 1 needs elite stage 1
	/// unlocked at level 0, and entry 2 needs normal stage 2 unlocked at the toggle index plus one.
	/// Both normal entries pass 3 to CreateWorldMap and elite passes 4; any other target fades the
	/// dialog out.
	/// </summary>
	public void OnButtonClick(GameObject target)
	{
		if (target == m_buttons[0].gameObject )
		{
			// The stored level is the toggle index plus one, so index 0 becomes level 1.
			WorldMapCategorySelector.SetMapDisplayData( WorldMapDisplayType.NormalStage1,  WorldMapCategorySelector.GetMapDisplayData (WorldMapDisplayType.NormalStage1).MapInfoKey.Category
			                                           ,m_worldMapLevelChoice.SelectedToggleIndex+1);
			if (null != CreateWorldMap)
				CreateWorldMap(3);
		}
		else if ( target == m_buttons[1].gameObject )
		{
			bool isEngineUnlockWorld = MapTable.CheckGameModeUnLock(WorldMapDisplayType.EliteStage1, 0);
			Assets.Script.Common.IEngine engine = Assets.Script.Engine.Engine.Instance;
			if (isEngineUnlockWorld == true)
			{
				WorldMapCategorySelector.SetMapDisplayData( WorldMapDisplayType.EliteStage1,  WorldMapCategorySelector.GetMapDisplayData (WorldMapDisplayType.EliteStage1).MapInfoKey.Category
				                                           ,m_worldMapLevelChoice.SelectedToggleIndex+1);
				if (null != CreateWorldMap)
				{
					CreateWorldMap(4);
				}

			}
			else
			{
				engine.UIContainer.CreateNoticeDialog(0, UIStringDatas.GetStringData( UIStringDatas.StringData.Notice) ,UIStringDatas.GetStringData( UIStringDatas.StringData.Confirm) ,UIStringDatas.GetStringData( UIStringDatas.StringData.EliteStageAdmissionGuide1) ,null,-1.0f , string.Empty) ;
			}

		}
		else if ( target == m_buttons[2].gameObject )
		{
			int level = m_worldMapLevelChoice.SelectedToggleIndex+1 ;
			bool isEngineUnlockWorld = MapTable.CheckGameModeUnLock(WorldMapDisplayType.NormalStage2, level);
			Assets.Script.Common.IEngine engine = Assets.Script.Engine.Engine.Instance;
			if (isEngineUnlockWorld == true)
			{
				WorldMapCategorySelector.SetMapDisplayData( WorldMapDisplayType.NormalStage2,  WorldMapCategorySelector.GetMapDisplayData (WorldMapDisplayType.NormalStage2).MapInfoKey.Category
				                                           ,m_worldMapLevelChoice.SelectedToggleIndex+1);
				if (null != CreateWorldMap)
					CreateWorldMap(3);
			}
			else
			{
				engine.UIContainer.CreateNoticeDialog(0, UIStringDatas.GetStringData( UIStringDatas.StringData.Notice) ,UIStringDatas.GetStringData( UIStringDatas.StringData.Confirm) ,UIStringDatas.GetStringData( UIStringDatas.StringData.NotEnougClearStage) ,null,-1.0f , string.Empty) ;
			}
		}
		else
		{
			fadeOutEffect( 0.0f);
		}
	}
	
	// 세리아/엘리트 월드맵 구분하는 레벨 토글 변경 시 호출
	private void LevelChangeFunction(int currentLevel)
	{
		this.SetData( m_selectedMapType, currentLevel);
	}

	/// <summary>
	/// Handed to the goods bar in SetData as its close callback.
	/// </summary>
	void OnCloseDialog(  )
	{
		fadeOutEffect(0.0f );
	}
}
