/*
 * Renders one exploration mission row. SetData copies the mission's name, description, reward and
 * progress into labels and stores the mission and the receive callback. It then derives the tag
 * and the receive button from the stored mission. The tag shows a symbol and a color: weekly
 * missions get a star, step missions get their step number and color, and total-step missions take
 * their color from the mission's Condition text. Clicking receive passes the stored mission back
 * to the caller.
 */
using System;
using ServerLibrary.Packets;
using UnityEngine;

public class ExplorationMissionRenderer : MonoBehaviour
{
    public UITextureLoaderFromAssetBundle m_rewardIcon;
    public UILabel m_rewardCountLabel;
    public UILabel m_nameLabel;
    public UILabel m_contentLabel;
    public UIButton m_recieveButton;
    public UILabel m_recieveLabel;
    public UILabel m_countLabel;
    public UILabel m_taglabel;
    public UISprite m_tagSprite;

    public UISprite m_completeCover;
    
    // tag type
    static readonly Color32 Weekly_Color32 = new Color32(255, 163, 000, 255);
    static readonly Color32 Step_01_Color32 = new Color32(116, 102, 102, 255);
    static readonly Color32 Step_02_Color32 = new Color32(70, 108, 016, 255);
    static readonly Color32 Step_03_Color32 = new Color32(64,  93, 176, 255);
    static readonly Color32 Step_04_Color32 = new Color32(101, 58, 146, 255);
    static readonly Color32 Step_05_Color32 = new Color32(148, 41, 039, 255);            

    private MissionExplorationInfo m_missionInfo;
    private Action<MissionExplorationInfo> OnRecieve;    

    public void SetData(MissionExplorationInfo missioniInfo, Action<MissionExplorationInfo> onRecieveMission)
    {
        m_nameLabel.text = missioniInfo.MissionName;
        m_contentLabel.text = missioniInfo.MissionDesc;
        // Must be stored before SetRecieveButton and SetTag run, because they read m_missionInfo
        // rather than the parameter.
        m_missionInfo = missioniInfo;
        OnRecieve = onRecieveMission;

        m_rewardCountLabel.text = UIUnitConverter.GetRewardCountString(missioniInfo.Reward_Type, missioniInfo.Reward);
        m_rewardIcon.SetTextureName(UIUnitConverter.MissionRewardTypeToIcon(missioniInfo.Reward_Type, missioniInfo.Reward));        
        // Shows progress as 'now / total', e.g. '3 / 5'.
        m_countLabel.text = m_missionInfo.NowCount + " / " + m_missionInfo.Repeat_Count;

        SetRecieveButton();
        SetTag();        
    }

    void SetTag()
    {
        m_tagSprite.color = GetTagColor();
        m_taglabel.text = GetTagString();
    }

    string GetTagString()
    {
        // Weekly missions always get the star, whatever their category.
        if(m_missionInfo.ExplorationSubType == Exploration_SubType.Weekly)
            return "★";
        else
        {
            switch(m_missionInfo.ExplorationCategoryType)
            {
            case Exploration_CategoryType.Step_1:
                return "1";
            case Exploration_CategoryType.Step_2:
                return "2";
            case Exploration_CategoryType.Step_3:
                return "3";
            case Exploration_CategoryType.Step_4:
                return "4";
            case Exploration_CategoryType.Step_5:
                return "5";
            case Exploration_CategoryType.Total_Step:
                return "◈";
                
            // Unknown categories leave the tag text empty.
            default :
                return string.Empty;
            }
        }
    }

    Color32 GetTagColor()
    {
        if(m_missionInfo.ExplorationSubType == Exploration_SubType.Weekly)
        {
            return Weekly_Color32;
        }
        else
        {
            switch(m_missionInfo.ExplorationCategoryType)
            {
            case Exploration_CategoryType.Step_1:
                return Step_01_Color32;

            case Exploration_CategoryType.Step_2:
                return Step_02_Color32;

            case Exploration_CategoryType.Step_3:
                return Step_03_Color32;

            case Exploration_CategoryType.Step_4:
                return Step_04_Color32;

            case Exploration_CategoryType.Step_5:
                return Step_05_Color32;

            case Exploration_CategoryType.Total_Step:
                // Total-step missions reuse a step color, chosen from the Condition string in
                // GetTotalColor.
                return GetTotalColor();

            default :
                // new Color() is all zeros, so unknown categories give a fully transparent tag.
                return new Color();
            }
        }
    }

    Color32 GetTotalColor()
    {
        // Matches Condition against the exact strings 'Step_1' to 'Step_5'; any other text,
        // including a different case, gives a transparent color.
        switch(m_missionInfo.Condition)
        {
        case "Step_1":
            return Step_01_Color32;
        case "Step_2":
            return Step_02_Color32;
        case "Step_3":
            return Step_03_Color32;
        case "Step_4":
            return Step_04_Color32;
        case "Step_5":
            return Step_05_Color32;
        default :
            return new Color();
        }
    }

    void SetRecieveButton()
    {
        // The button is clickable only in state 1. State 2 shows the completed label and the
        // cover; any other state shows the receive label on a disabled button.
        m_recieveButton.isEnabled = m_missionInfo.QuestState == 1;

        if(m_missionInfo.QuestState == 2)
        {
            m_recieveLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.QuestRwardComplete);
            m_completeCover.gameObject.SetActive(true);
        }
        else
            m_recieveLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.QuestReceiveReward);
    }

    public void OnRecieveClick()
    {
        // Rows set up without a callback ignore clicks.
        if (OnRecieve == null)
            return;

        OnRecieve(m_missionInfo);
    }

    /// <summary>
    /// Destroys the whole row object, not just this component.
    /// </summary>
    public void Dispose()
    {
        Destroy(gameObject);
    }
}
