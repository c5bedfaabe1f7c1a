using System;
using UnityEngine;
using Engine = Assets.Script.Engine.Engine;
using ServerLibrary.Packets;
using Assets.Script.Common;

/// <summary>
/// One quest row in QuestDialog. SetData shows the reward, description and progress, and sets the
/// button by mission state. It also stores the quest id and state, which QuestDialog reads back
/// through questID and questState to spot a freshly received reward. m_justRewarded decides whether
/// the clear stamp shows at once or waits for PlayClearSpriteAni. The reward button reports the
/// quest id, and a row click reports the row index.
/// </summary>
public class QuestRenderer : MonoBehaviour
{
    public UILabel m_titleLabel;
    public UILabel m_buttonLabel;
    public UILabel m_descLabel;
    public UILabel m_progressLabel;
    public UILabel m_rewardCountLabel;

    public UITextureLoaderFromAssetBundle m_iconTexture;

    public GameObject m_dimmed;
    public UISprite m_clearSprite;
    public Animation m_clearSpriteAni;
    public UIProgressBar m_clearProgress;

    public UIButton m_rewardButton;
    public GameObject m_rewardButtonEffect;

    private int m_selectedIndex;
    private int m_questID;
    /// <summary>
    /// -1 until the first SetData, so it never matches a real state in QuestDialog's comparison.
    /// </summary>
    private int m_questState = -1;
    private bool m_justRewarded = true;
    private Action< int > returnEvent; 
    private Action<int> rewardEvent;

    public int questID
    {
        get { return m_questID; }
    }

    public int questState
    {
        get { return m_questState; }
    }

    public void SetData(MissionQuestBookInfo info, int index, bool justRewarded, Action<int> rewardAction, Action<int> onClick)
    {
        // Package items show no count. Otherwise the value is grouped, for example 12500 becomes "
        // x12,500", while 0 formats as just " x" with this pattern.
        var count = info.RewardType == RewardType.PackageItem ? string.Empty : ( " x" + info.RewardValue.ToString("##,###"));

        m_iconTexture.SetTextureName(MissionRewardTypeToIcon(info.RewardType, info.RewardValue));

        m_rewardCountLabel.text = MissionRewardTypeToRewardName(info.RewardType, info.RewardValue) + count;

        // Must be set before SetButtonState, because the MISSION_END branch reads it.
        m_justRewarded = justRewarded;

        SetButtonState(info);

        m_descLabel.text = info.MissionDesc;
        m_titleLabel.text = info.MissionName;

        m_questID = info.ID;
        m_questState = info.QuestState;
        rewardEvent = rewardAction;
        returnEvent = onClick;
        m_selectedIndex = index;
        
        m_progressLabel.text = info.NowCount + " / " + info.RepeatCount;
        // Example: 2 of 4 done gives 0.5.
        m_clearProgress.value = (float)info.NowCount / (float)info.RepeatCount;
    }

    /// <summary>
    /// Sets the button's enabled state, its label and the clear stamp for each mission state. The
    /// dim overlay and the button glow are then derived from that result.
    /// </summary>
    private void SetButtonState(MissionQuestBookInfo info)
    {
        if (info.QuestState == (int)MissionState.MISSION_IMPOSSIBLE)
        {
            m_rewardButton.isEnabled = false;
            m_buttonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.PlayImpossible);
            m_clearSprite.gameObject.SetActive(false);
        }
        else if (info.QuestState == (int)MissionState.MISSION_ON_PROGRESS)
        {
            m_clearSprite.gameObject.SetActive(false);
            // A dungeon link is offered only when UIMove is not -1 and the map before the target
            // is already cleared.
            MapID prev = MapTable.FindPrevMapInfo( new MapID(info.UIMove), CombatType.Normal);
            var isClear = Engine.Instance.IsClearedMap(prev);

            //스토리는 못들어간다.
            if (info.UIMove != -1 && isClear)
            {
                m_rewardButton.isEnabled = true;
                m_buttonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.LinkDungeonOnQuestBook);
            }
            else
            {
                m_rewardButton.isEnabled = false;
                m_buttonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Doing);
            }
        }
        else if (info.QuestState == (int)MissionState.MISSION_CLEAR)
        {
            m_rewardButton.isEnabled = true;
            m_buttonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ReceiveReward);
            m_clearSprite.gameObject.SetActive(false);
        }
        else if (info.QuestState == (int)MissionState.MISSION_END)//보상을 받은 상태
        {
            m_rewardButton.isEnabled = false;
            m_buttonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.RewardComplete);
            // A row that just received its reward hides the stamp here, so PlayClearSpriteAni can
            // reveal it with its animation.
            m_clearSprite.gameObject.SetActive(!m_justRewarded);
        }
        else if (info.QuestState == (int)MissionState.MISSION_CLOSE)//완전히 소멸된 상태
        {
            m_rewardButton.isEnabled = false;
            m_buttonLabel.text = UIStringDatas.GetStringData( UIStringDatas.StringData.MissionClosed);
            m_clearSprite.gameObject.SetActive(false);
        }

        // The row is dimmed exactly when the clear stamp shows.
        m_dimmed.SetActive(m_clearSprite.gameObject.activeSelf);
        // The glow marks a claimable reward; an enabled dungeon link gets none.
        m_rewardButtonEffect.SetActive(m_rewardButton.isEnabled && info.QuestState != (int)MissionState.MISSION_ON_PROGRESS);
    }

    /// <summary>
    /// Acts only on rows that SetData marked as just rewarded and that are now in MISSION_END. It
    /// shows the stamp and dim overlay, plays the sound and starts the animation.
    /// </summary>
    public void PlayClearSpriteAni()
    {
        if (m_questState == (int)MissionState.MISSION_END && m_justRewarded)
        {
            m_clearSprite.gameObject.SetActive(true);
            m_dimmed.SetActive(true);
            AudioController.Play("UI_stagecleargrade");
            m_clearSpriteAni.Play();
        }
    }
    
    /// <summary>
    /// Reward types not listed return an empty texture name. A package item takes its icon from the
    /// package table, or an empty name when the package is missing.
    /// </summary>
    private string MissionRewardTypeToIcon(RewardType type, int value = 0)
    {
        string textureValue = string.Empty;

        switch (type)
        {
            case RewardType.Gold:
                textureValue = "shop_gold_1";
                break;
            case RewardType.Gem:
                textureValue = "shop_gem_1";
                break;
            case RewardType.HonorPoint:
                textureValue = "HonorIcon";
                break;
            case RewardType.Ticket:
                textureValue = "shop_storyticket_1";
                break;
            case RewardType.Exp:
                textureValue = "XpIcon";
                break;
            case RewardType.PackageItem:
                if (PackageItemTable.Get(value) != null)
                    textureValue = PackageItemTable.Get(value).IconURL;
                else
                    textureValue = string.Empty;
                break;
        }

        return textureValue;
    }

    private string MissionRewardTypeToRewardName(RewardType type, int rewardValue)
    {
        string stringValue = string.Empty;

        switch(type)
        {
            case RewardType.Gold:
                stringValue = UIStringDatas.GetStringData(UIStringDatas.StringData.Gold);
                break;
            case RewardType.Gem:
                stringValue = UIStringDatas.GetStringData(UIStringDatas.StringData.Gem);
                break;
            case RewardType.HonorPoint:
                stringValue = UIStringDatas.GetStringData(UIStringDatas.StringData.HonorPoint);
                break;
            case RewardType.Ticket:
                stringValue = UIStringDatas.GetStringData(UIStringDatas.StringData.Ticket);
                break;
            case RewardType.PackageItem:
                 // A package item shows its formatted name, and the generic package label when the
                 // converter returns null.
                 string converteredValue = UIUnitConverter.ProductTypeToString(ProductType.PackageItem, rewardValue).MakeString(UIUnitConverter.PackageItemNameDiplayType.GradeNameCountLevel);
                    if ( converteredValue != null)
                        stringValue = converteredValue;
                    else
                        stringValue = UIStringDatas.GetStringData(UIStringDatas.StringData.PackageItem); 
                break;
			case RewardType.Exp:
                stringValue = UIStringDatas.GetStringData(UIStringDatas.StringData.Exp);
                break;
        }

        return stringValue;
    }

    public void RewardButtonClick()
    {
        if (rewardEvent != null)
        {
            rewardEvent(m_questID);
        }
    }

    public void OnClickEvent()
    {
        if (returnEvent != null)
        {
            returnEvent(m_selectedIndex);
        }
    }

    /// <summary>
    /// Destroys the whole row GameObject, not only this component.
    /// </summary>
    public void Dispose()
    {
        Destroy(gameObject);
    }
}
