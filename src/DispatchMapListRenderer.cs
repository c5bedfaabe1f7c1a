/*
 * Fills one entry of a dispatch map list from a table row and reports the entry's map ID when its
 * toggle becomes selected. SetData must run after Awake, which caches the UIToggle and UIButton on
 * the same object. Locked maps get a placeholder time, a lock icon and a disabled button. Unlocked
 * maps show their time and a status line read from the dispatch manager: the entry condition when
 * the server has no dispatch for the map, otherwise in progress or finished.
 */
using UnityEngine;
using Assets.Script.Engine;

using ServerLibrary.Packets;

public class DispatchMapListRenderer : MonoBehaviour
{
    public UILabel m_requireMapLabel;
    public UISprite m_requirdMapBGSprite;
    public UILabel m_mapNameLabel;
    public UILabel m_timeLabel;
    public UISprite m_eventSprite;
    public UISprite m_lockSprite;

    private UIToggle m_toggle;
    public UITextureLoaderFromAssetBundle m_uiTextureLoader;
    private System.Action<MapID> OnChangeToggle;

    private MapID m_mapID;
    private UIButton m_button;

    public void Awake()
    {
        m_toggle = GetComponent<UIToggle>();
        m_button = GetComponent<UIButton>();
    }

    public void SetData(DispatchMapTableInfo  info, bool isEvent, System.Action<MapID> onChangeToggle)
    {   
        m_mapID = info.m_Map_ID;

        // Only unlocked maps store the callback, so a locked entry that never had one set reports
        // nothing when selected.
        bool isLock = info.m_Map_Type == DispatchMapTableInfo.DispatchMapType.Lock;
        if(!isLock)
            OnChangeToggle = onChangeToggle;

        m_mapNameLabel.text = info.m_Map_Name;
        m_uiTextureLoader.SetTextureName(info.m_Map_Image);

        if (isLock)
        {
            m_timeLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.DispatchTimeQuestion);
        }
        else 
        {
            m_timeLabel.text = UIUnitConverter.TimeToKorLanguage(info.m_Map_Time, true);
        }
        
        m_lockSprite.gameObject.SetActive(isLock);
        m_eventSprite.gameObject.SetActive(isEvent);

        if (isLock)
        {
            m_requireMapLabel.gameObject.SetActive(false);

            // NGUI toggles in one group deselect each other, and group 1000 separates this locked
            // entry from the group it was in.
            m_toggle.group = 1000;                                                    // 그룹을 수정해 

            m_toggle.activeSprite.gameObject.SetActive(false);

            // 비활성화 버튼 처리 
            TweenColor.Begin(m_button.tweenTarget, 0.2f, m_button.disabledColor);     // 내부적으로 버튼의 enable이 true라서 false처리 해준다 강제로 newDestColor를 바꿔도 될거 같은데  
            m_button.isEnabled = false;                                               // 리드오니 처리 그냥 껏다가 키면 newDestColor = enableColor조건문 때문에 깜빡인다 건들지 말자!                                                                        
        }
        else
        {
            // 서버에 파견 정보가 없을때 
            DispatchMapInfo data = Engine.Instance.DispatchManager.GetServerDispatchMapInfo(m_mapID);
            // With no server dispatch record, the label shows the entry condition, naming the map
            // given by m_MapRequireID as dungeon type, a space, level text and display name.
            if (data == null)
            {
                // 파견정보가 없을때 처리한다.
                MapTable.MapInfo mapInfo = MapTable.Get(info.m_MapRequireID);
                string mapName = UIUnitConverter.GetDungeonNameString(mapInfo.CombatType, mapInfo.MapType) + " "
                    + UIUnitConverter.GetMapLevelString(mapInfo.Key.MapLevel) + mapInfo.DisplayName;

                // 파견 조건 테스트 처리 
                m_requireMapLabel.text = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.DispatchEnterCondition), mapName);
                m_requirdMapBGSprite.gameObject.SetActive(false);
            }
            else
            {
                // 서버에 파견 정보가 있을때 처리 
                if (Engine.Instance.DispatchManager.GetRemainTime().TotalSeconds > 0)
                {
                    // The remaining time comes from the manager as a whole, not from this map's
                    // record, and anything above zero seconds reads as in progress.
                    m_requireMapLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.DispatchProgress);
                }
                else
                {
                    m_requireMapLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.DispatchFinish);
                }

                m_requirdMapBGSprite.gameObject.SetActive(true);
            }
        }
    }

    public void OnToggleMapList()
    {
        if (m_toggle == null)
            return;

        // Calls made while the toggle is off return here, so the callback only ever reports a
        // selected entry.
        if (!m_toggle.value)
            return;

        if(OnChangeToggle != null)
            OnChangeToggle(m_mapID);
    }

    public void SetToggle(bool value)
    {
        m_toggle.value = value;
    }
}
