/*
 * Renders one friend row: SetData picks a class portrait, writes the name, level and connection
 * time, and keeps the user ID that a click passes to OnSelectedCreature.
 */
using System;
using Assets.Script;
using Assets.Script.Engine;
using ServerLibrary.Packets;
using UnityEngine;

public class FriendChoiceRenderer : MonoBehaviour
{
    public UISprite m_iconSprite;

    public UILabel m_nameLevelLabel;

    public UILabel m_timeLabel;

    public UILabel m_buttonLabel;

    public UIButton m_selectButton;

    public Action<long> OnSelectedCreature;

    private long m_selectedCreatureUserID;

    void Start()
    {
        m_buttonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.CoPlay);
    }

    public void SetData(WarppedFriendInfo data)
    {
        // Classes other than warrior, ranger and mage leave the sprite name empty.
        string spriteName = string.Empty;
        if (data.m_info.ClassID.RawValue == (int)ClassType.WARRIOR)
            spriteName = "jobImageKnight";
        else if ( data.m_info.ClassID.RawValue == (int)ClassType.RANGER)
            spriteName = "jobImageNinja";
        else if ( data.m_info.ClassID.RawValue == (int)ClassType.MAGE)
            spriteName = "jobImageWizard";

        m_iconSprite.spriteName = spriteName;
        
        // The format is creature name, two spaces, user name, one space, then level.
        m_nameLevelLabel.text = data.m_info.CreatureName + "  " + data.m_info.UserName + " " + data.m_info.Level;

        // ConnectTime is cast to int seconds before formatting.
        m_timeLabel.text = UIUnitConverter.SecondToDateConverter((int)data.m_info.ConnectTime);

        // Stored as the raw number, so the callback receives a plain long.
        m_selectedCreatureUserID = data.m_info.UserID.RawValue;
    }

    public void OnClickEvent()
    {
        if (OnSelectedCreature != null)
            OnSelectedCreature(m_selectedCreatureUserID);
    }
}
