/*
 * Draws one stage flag on the world map. setData fills it for a single stage. SetEliteBossData can
 * run several times on the same renderer and gathers elite boss stages into one list.
 * MapTypeChecker picks a display-data array by map type and sizes the flag from the entry at the
 * map level. It also places elite and elemental icons. Awake hides the clear marks and stops the
 * highlight effects. setData turns the effects on for an enabled stage that is not yet cleared. A
 * click forwards the map ID, the gathered elite list, or both.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ServerLibrary.Packets;
using Assets.Script.Common;
using Assets.Script.Engine;

[Serializable]
public class MapRendererDisplayData{
    public string ImageURL;
    public int ImageWidth;
    public int ImageHeight;
}
public class WorldMapDungeonRenderer : MonoBehaviour {
    [SerializeField][Header("각 이미지별 크기 세팅")]
    MapRendererDisplayData[] WorldMapFlagData;
    [SerializeField]
    MapRendererDisplayData[] WorldMapFlagMissionData;
    [SerializeField]
	MapRendererDisplayData[] WorldMapFlagSemiBossData;
    [SerializeField]	
	MapRendererDisplayData[] WorldMapFlagBossData;
	[SerializeField][Header("특별히 세팅할 필요가 없어보임. - 기존세팅만 사용함.")][Space]
	MapRendererDisplayData[] WorldMapRaidData;
    [SerializeField]
	MapRendererDisplayData[] WorldMapEliteNormalData;

    public GameObject _eliteModeIconContainer;
    public UISprite[] _eliteModeIcons;
    public UILabel _WorldMapTitleLabel;
    public UISprite m_flagImage;
    public UISprite[] m_clearSpriteRenderers;
    public UISprite[] m_clearBackgroundSpriteRenderers;
    public Animation m_playPossibleAnimation;
    public GameObject m_twinkleObject;

	public TweenPosition positionTween;
    public TweenScale m_tweenScaleEffect;
    public UISprite m_backgroundImage;
    public TweenAlpha m_tweenAlphaEffect;
    public UIButtonIdentifier m_identifier;

    public GameObject _elementalModeIconContainer;
    public UISprite[] _elementalModeIcons;

    UIButton _dungeonRendererButton;

    Action<MapID> m_onWorldMapListButtonClick;
    Action<EliteBossMapData[]> m_eliteBossStageClick;
    MapID m_mapID;
    /// <summary>
    /// Gains one entry per SetEliteBossData call and is never cleared here, so every gathered stage
    /// is sent on click.
    /// </summary>
    List<EliteBossMapData> m_eliteBossMapIds = new List<EliteBossMapData>();
    
    /// <summary>
    /// Latches: once any SetEliteBossData call passes enabled as true, later calls cannot turn it
    /// off.
    /// </summary>
    bool m_rendererEnableState;
    int m_rendererNumber;
    
    /// <summary>
    /// Loops over the clear sprites' length, so the background array must be at least that long.
    /// </summary>
    void Awake(){
        for (int i=0; i<m_clearSpriteRenderers.Length; i++){
            m_clearSpriteRenderers[i].alpha = 0.0f;
            m_clearBackgroundSpriteRenderers[i].alpha = 0.0f;
        }

        m_twinkleObject.SetActive(false);
        m_tweenScaleEffect.enabled = false;
        m_tweenAlphaEffect.enabled = false;
        positionTween.enabled = false;
        m_playPossibleAnimation.Stop();
    }

    public void setData(int rendererNumber, MapTable.MapInfo _data, bool enabled, MapClearLevel level, Action<MapID> onWorldMapListButtonClick){
        m_rendererNumber = rendererNumber;
        _dungeonRendererButton = transform.GetComponent<UIButton>();
        m_onWorldMapListButtonClick = onWorldMapListButtonClick;

        m_identifier.m_identifier += rendererNumber;

        string mapName= MapTable.Get(_data.ID).DisplayName;
        _WorldMapTitleLabel.text = mapName;

        // Must be set before MapTypeChecker, which reads m_mapID through MapTable.Get and
        // EliteStageTable.Get.
        m_mapID = _data.ID;

        _dungeonRendererButton.isEnabled = enabled;

        // The map level becomes an array index there. A level outside the chosen array's length
        // throws.
        MapTypeChecker(_data.MapType, _data.Key.MapLevel);


        if (enabled){
            m_flagImage.color = new Color(1.0f, 1.0f, 1.0f);

            // Highlights only a stage that is enabled and not yet cleared, and that is neither a
            // raid nor a tutorial.
            if (level == MapClearLevel.Invalid && _data.MapType != MapType.Raid && _data.CombatType != CombatType.Tutorial){
                m_playPossibleAnimation.Play();
                m_twinkleObject.SetActive(true);

                // Boss and elite boss names get an NGUI [FF3800] color tag in front. Other types
                // keep the plain name.
                _WorldMapTitleLabel.text = _data.MapType != MapType.Boss && _data.MapType != MapType.EliteNormalBoss ? mapName : "[FF3800]" + mapName;

				positionTween.enabled = true;
                m_tweenScaleEffect.enabled = true;
                m_tweenAlphaEffect.enabled = true;
            }
        }else{
            m_flagImage.color = new Color(0.0f, 1.0f, 0.5f);
        }

        // An uncleared stage keeps every clear mark hidden, as Awake left them.
        if (level == MapClearLevel.Invalid) return;

        // Marks the slots up to the clear level and shows every background slot. For example,
        // RawValue 1 with three slots lights clear sprites 0 and 1, while all three backgrounds
        // show.
        int rendererLenght = m_clearBackgroundSpriteRenderers.Length;
        for (int i=0; i<rendererLenght; i++){
            if (i <= level.RawValue){
                m_clearSpriteRenderers[i].alpha = 1.0f;

                _WorldMapTitleLabel.text = _data.MapType != MapType.Boss && _data.MapType != MapType.EliteNormalBoss ? mapName : "[FF3800]" + mapName;
            }

            m_clearBackgroundSpriteRenderers[i].alpha = 1.0f;
        }
    }

    /// <summary>
    /// Sets neither m_mapID nor the flag sprite, and does not call MapTypeChecker. Only the title,
    /// the tint and the gathered list change. The click callback is taken from the first call that
    /// supplies one.
    /// </summary>
    public void SetEliteBossData(MapTable.MapInfo _data, bool enabled, Action<EliteBossMapData[]> eliteStageButtonClick){
        _dungeonRendererButton = transform.gameObject.transform.GetComponent<UIButton>();

        string mapName= MapTable.Get(_data.ID).DisplayName;
        _WorldMapTitleLabel.text = _data.MapType != MapType.EliteNormalBoss ? mapName : "[FF3800]" + mapName;

        if(!m_rendererEnableState)
            m_rendererEnableState = enabled;

        if (m_rendererEnableState){
            m_flagImage.color = new Color(1.0f, 1.0f, 1.0f);
        }else{
            m_flagImage.color = new Color(0.0f, 1.0f, 0.5f);
        }
        
        EliteBossMapData mapData = new EliteBossMapData( _data.ID, _data.AddSceneName, enabled);

        m_eliteBossMapIds.Add(mapData);

        if(m_eliteBossStageClick == null)
            m_eliteBossStageClick = eliteStageButtonClick;
    }

    /// <summary>
    /// Types with no case, and Challenge, keep WorldMapFlagData. For MidBoss, MakePixelPerfect runs
    /// before the width and height are overwritten from the data entry below.
    /// </summary>
    void MapTypeChecker(MapType type, int level){
        MapRendererDisplayData[] mapDataArray = WorldMapFlagData;

        switch(type){
            case MapType.Normal:
                mapDataArray = WorldMapFlagData;
                break;
            // An elite normal stage uses the normal flags but adds the reward icon at the lower
            // position.
            case MapType.EliteNormal:
                mapDataArray = WorldMapFlagData;
                SetEliteStageIcon(false);
                break;
            case MapType.Mission:
                mapDataArray = WorldMapFlagMissionData;
                break;
            case MapType.MidBoss:
                mapDataArray = WorldMapFlagSemiBossData;

                m_flagImage.MakePixelPerfect();
                m_flagImage.transform.localPosition = new Vector3(0.0f, 28.0f);
                _WorldMapTitleLabel.transform.localPosition = new Vector3 (0.0f, -20.0f);
                break;
            case MapType.Boss:
                mapDataArray = WorldMapFlagBossData;
                m_flagImage.transform.localPosition = new Vector3(0.0f, 40.0f);
                _WorldMapTitleLabel.transform.localPosition = new Vector3 (0.0f, -29f);
                m_backgroundImage.spriteName = "WorldMapFlagEff01";
                break;
            case MapType.Raid:
                mapDataArray = WorldMapRaidData;                
                break;
            case MapType.EliteNormalBoss:
                mapDataArray = WorldMapEliteNormalData;
                m_flagImage.transform.localPosition = new Vector3(0.0f, 40.0f);
                _WorldMapTitleLabel.transform.localPosition = new Vector3 (0.0f, -29f);
                m_backgroundImage.spriteName = "WorldMapFlagEff01";
                SetEliteStageIcon(true);
                break;
            case MapType.Challenge:
                break;
        }

        
        // Reads the table entry again by m_mapID. Only Hard maps get the elemental icon, raised
        // for Boss and MidBoss stages.
        MapTable.MapInfo mapData = MapTable.Get(m_mapID);
        if (mapData.MapLevel == MapLevel.Hard){
            SetelEmentalStageIcon(mapData.ID, mapData.MapType == MapType.Boss || mapData.MapType == MapType.MidBoss);
        }
        
        m_flagImage.spriteName = mapDataArray[level].ImageURL;
        m_flagImage.width = mapDataArray[level].ImageWidth;
        m_flagImage.height = mapDataArray[level].ImageHeight;
    }

    /// <summary>
    /// Shows and places the container first, then hides it when the stage has no extra reward.
    /// Icons 0, 1 and 2 stand for material, item and gold. Any other reward type leaves the
    /// container visible with no icon switched on.
    /// </summary>
    void SetEliteStageIcon(bool isBossStage){
        _eliteModeIconContainer.SetActive(true);
        if (isBossStage){
            _eliteModeIconContainer.transform.localPosition = new Vector3(0.0f, 33.0f, 0.0f);
        }else{
            _eliteModeIconContainer.transform.localPosition = Vector3.zero;
        }

        EliteStageTable.EliteStageInfo eliteInfo = EliteStageTable.Get(m_mapID);

        if (eliteInfo.AppendReward == EliteStageRewardType.None){
            _eliteModeIconContainer.SetActive(false);
            return;
        }
        
        switch (eliteInfo.AppendReward){
            case EliteStageRewardType.AppendMaterial:
                _eliteModeIcons[0].gameObject.SetActive(true);
                break;

            case EliteStageRewardType.AppendItem:
                _eliteModeIcons[1].gameObject.SetActive(true);
                break;

            case EliteStageRewardType.AppendGold:
                _eliteModeIcons[2].gameObject.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Hidden when the table has no element info for the stage ID. Icons 0 to 5 follow the order
    /// fire, water, wood, fire-water, fire-wood, water-wood.
    /// </summary>
    void SetelEmentalStageIcon(MapID id, bool isBossStage){
        _elementalModeIconContainer.SetActive(true);
        if (isBossStage){
            _elementalModeIconContainer.transform.localPosition = new Vector3(0.0f, 33.0f, 0.0f);
        }else{
            _elementalModeIconContainer.transform.localPosition = Vector3.zero;
        }

        StageElementInfo elementalInfo = StageElementTable.GetStageElementInfo(id.RawValue);
        if (elementalInfo == null){
            _elementalModeIconContainer.SetActive(false);
            return;
        }

        switch (elementalInfo.Element_Icon){
            case StageElementalType.Elemental_FIRE:
                _elementalModeIcons[0].gameObject.SetActive(true);
                break;

            case StageElementalType.Elemental_WATER:
                _elementalModeIcons[1].gameObject.SetActive(true);
                break;

            case StageElementalType.Elemental_WOOD:
                _elementalModeIcons[2].gameObject.SetActive(true);
                break;

            case StageElementalType.Elemental_FIRE_WATER:
                _elementalModeIcons[3].gameObject.SetActive(true);
                break;

            case StageElementalType.Elemental_FIRE_WOOD:
                _elementalModeIcons[4].gameObject.SetActive(true);
                break;

            case StageElementalType.Elemental_WATER_WOOD:
                _elementalModeIcons[5].gameObject.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Returns the level of the last entry whose MapID matches, or -1 when none does or the array
    /// is empty.
    /// </summary>
    int MapClearLevelCheker(MapClearInfo[] mapClearDatas){
        int level = -1;
        for (int i=0; i<mapClearDatas.Length; i++){
            if (m_mapID == mapClearDatas[i].MapID) level = mapClearDatas[i].Level.RawValue;
        }

        return level;
    }

    /// <summary>
    /// Both callbacks run when both are set, the single map first.
    /// </summary>
    public void OnButtonClick(){
    	if (m_onWorldMapListButtonClick != null)
    		m_onWorldMapListButtonClick(m_mapID);

        if(m_eliteBossStageClick != null)
            m_eliteBossStageClick(m_eliteBossMapIds.ToArray());
    }
    
    public void Dispose(){
        Destroy(gameObject);
    }
}
