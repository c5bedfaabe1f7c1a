/*
 * Renders one map entry in the exploration choice list. SetData sets the lock state from two
 * inputs. A map whose PreviousMap is -1 shows a lock title and disables the join button. A false
 * requireMapClearChecker keeps the button usable but shows the lock overlay with the previous
 * map's opening requirement. Clicking join passes the stored map to the callback.
 */
using System;
using ServerLibrary.Packets;
using UnityEngine;

public class ExplorationRenderer : MonoBehaviour
{   
    public UILabel m_titleLabel;
    public UILabel m_buttonLabel;
    public UILabel m_lockSpriteRequireLabel;
    public UITextureLoaderFromAssetBundle m_mapThumbnailTexture;
    public UIButton m_joinButton;
    public GameObject m_lockObject;

    [Header("Button Identifier")]
    public UIButtonIdentifier m_identifier;

    private Action<MapTable.MapInfo> OnClick;
    private MapTable.MapInfo m_mapInfo;

    public void SetData(MapTable.MapInfo mapInfo, ExplorationChoiceDialog dialog, bool requireMapClearChecker, Action<MapTable.MapInfo> onClick)
    {
        m_mapInfo = mapInfo;

        bool requirePreviousInLockState = (m_mapInfo.PreviousMap == -1);
        bool requireMapClearInLockState = requireMapClearChecker;

        // The thumbnail texture is named after the map's category.
        m_mapThumbnailTexture.SetTextureName(m_mapInfo.Category.ToString());
        m_titleLabel.text = requirePreviousInLockState ?  UIStringDatas.GetStringData(UIStringDatas.StringData.SetLockDungeonLabel) : m_mapInfo.DisplayName;
        m_buttonLabel.text = m_mapInfo.MapDescTitle;

        if(requirePreviousInLockState)
            m_lockSpriteRequireLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.SelectDayDungeonLock);

        else if(!requireMapClearInLockState)
            m_lockSpriteRequireLabel.text =  !requireMapClearInLockState ? GetRequireLevelString() : UIStringDatas.GetStringData(UIStringDatas.StringData.PlayImpossible);

        // The overlay shows in either lock case; only the PreviousMap case disables joining.
        m_lockObject.SetActive(requirePreviousInLockState || !requireMapClearInLockState);
        m_joinButton.isEnabled = !requirePreviousInLockState;
        OnClick = onClick;
    }

    string GetRequireLevelString()
    {
        var previous = MapTable.Get(new MapID(m_mapInfo.PreviousMap));
        // Joins the dungeon type name, map level and name of the previous map, then fills them
        // into the opening-condition format.
        string result = UIUnitConverter.GetDungeonNameString(previous.CombatType, previous.MapType) + " " +UIUnitConverter.GetMapLevelString(previous.Key.MapLevel) + previous.DisplayName;
        result = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.MapOpenCondition), result);

        return result;
    }

    public void SetData(int i)
    {
        // Sets only the title, e.g. 'L 3' for 3; nothing else on the row changes.
        m_titleLabel.text = "L " + i;
    }

    public void OnJoinButtonClick()
    {
        if(OnClick != null)
            OnClick(m_mapInfo);
    }
}
