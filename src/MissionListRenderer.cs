/*
 * Fills one row of a Unity mission list with a title, a description, progress, reward icons and
 * counts, and the state of a receive button. A setData overload is called first. The diary
 * overload and the plain time-limited overload go through SetDisplayDatas. The overload that also
 * takes a tooltip callback first finds an optional IconImageBG2 child, then goes through
 * SetGuildDisplayDatas, which spreads package rewards over up to three icon slots. Every overload
 * ends with SetQuestComplete, which sets the button from the quest state. Button clicks send
 * rendererIndex to the stored receive callback, and OnButtonPress raises the tooltip callback only
 * for guild gold or guild point icons.
 */
using System;
using ServerLibrary.Packets;
using UnityEngine;
using Assets.Script.Common;

public class MissionListRenderer : MonoBehaviour
{
    public UISprite m_mainIconSprite;

    public UITextureLoaderFromAssetBundle m_iconSprite;
    public UISprite m_isCompleteSprite;
    public UILabel m_questTitleLabel;
    public UILabel m_questRewardInfoLabel;
    public UILabel m_limitTimeLabel;
    public UILabel m_receiveButtonLabel;
    public UILabel m_questInsfoLabel;
    public UILabel m_rewardRoyalRankExpLabel;
    public UIButton m_receiveButton;
    public GameObject m_receiveButtonEffect;
    public UIProgressBar m_progressBar;
    public UIButtonIdentifier m_Identifier;
    [HideInInspector]
    public bool MissionRewardComplete;

    public GameObject m_rewardItemContainer2;

    /// <summary>
    /// Holds the mission ID given to either display method, and is what RewardRecieveButtonClick
    /// passes back to the receive callback.
    /// </summary>
    public int rendererIndex { get; private set; }

    /// <summary>
    /// For PackageItem rewards, rewardCount is used as a package item key and the label shows that
    /// item's StackCount. For Gem, Cash or Ticket, 2500 becomes "x2,500". Other types lose the "x"
    /// and show only "2,500".
    /// </summary>
    private void SetDisplayDatas(int id, string mainIcon, RewardType rewardType, string missionName, string missionDesc, int nowCount, int repeatCount, int rewardCount, int rewardRoyalRankExp = 0)
    {
        string text = string.Empty;
        if (rewardType == RewardType.PackageItem)
        {
            text = "x" + PackageItemTable.Get(rewardCount).StackCount;
        }
        else if (rewardType == RewardType.Gem || rewardType == RewardType.Cash || rewardType == RewardType.Ticket)
        {
            text = "x" + rewardCount.ToString("##,###");
        }
        else
        {
            text = rewardCount.ToString("##,###");
        }

        m_mainIconSprite.spriteName = mainIcon;
        m_iconSprite.SetTextureName(UIUnitConverter.MissionRewardTypeToIcon(rewardType, rewardCount));
        this.m_questTitleLabel.text = missionName;
        this.m_questInsfoLabel.text = missionDesc;
        this.m_receiveButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ReceiveReward);
        this.m_limitTimeLabel.text = nowCount + " / " + repeatCount;
        this.rendererIndex = id;
        this.m_questRewardInfoLabel.text = text;
        // This is float division, so 3 of 5 gives 0.6, and a zero repeatCount yields Infinity or
        // NaN rather than an exception.
        this.m_progressBar.value = (float)nowCount / (float)repeatCount;

        // Any nonzero value shows the second slot, negatives included. Formatting 0 with "##,###"
        // gives an empty string, so the label is blank when the slot is hidden.
        bool showRewardContainer2 = !(rewardRoyalRankExp == 0);
        m_rewardItemContainer2.SetActive(showRewardContainer2);
        if (showRewardContainer2)
        {
            m_rewardItemContainer2.transform.FindChild("IconImage").GetComponent<UITextureLoaderFromAssetBundle>().SetTextureName("AchievementIcon");
        }
        this.m_rewardRoyalRankExpLabel.text = rewardRoyalRankExp.ToString("##,###");
    }

    private void SetGuildDisplayDatas(int id, string mainIcon, RewardType rewardType, string missionName, string missionDesc, string conditionType, string condition, int nowCount, int repeatCount, int rewardValue, int questState, int rewardRoyalRankExp = 0)
    {
        // The per-type "All" icons replace mainIcon only for Mission_Clear missions whose state is
        // 2 or higher, which SetQuestComplete shows as reward complete or closed.
        if (conditionType == "Mission_Clear")
        {
            if (condition == "GuildDiary" && questState >= 2)
                m_mainIconSprite.spriteName = "GuildMissionIconAll01";
            else if (condition == "GuildCoop" && questState >= 2)
                m_mainIconSprite.spriteName = "GuildMissionIconAll02";
            else if (condition == "GuildWeekly" && questState >= 2)
                m_mainIconSprite.spriteName = "GuildMissionIconAll03";
            else
                m_mainIconSprite.spriteName = mainIcon;
        }
        else
            m_mainIconSprite.spriteName = mainIcon;

        this.m_questTitleLabel.text = missionName;
        this.m_questInsfoLabel.text = missionDesc;
        m_receiveButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ReceiveReward);
        this.m_limitTimeLabel.text = nowCount + " / " + repeatCount;
        this.m_progressBar.value = (float)nowCount / (float)repeatCount;
        this.rendererIndex = id;

        // rewardValue is a key into the package table, and the package's Rewards are what get
        // shown, not rewardValue itself.
        PackageCommonInfo packageInfo = PackageCommonTable.GetInfo(rewardValue);

        bool isReward = true;
        bool isReward2 = true;
        bool isReward3 = true;

        // Slots two and three are hidden up front so that icons from a previous setData on this
        // reused row do not linger. Only slots that receive a reward below are shown again.
        m_rewardItemContainer2.SetActive(false);
        if (m_iconImageBG2 != null)
            m_iconImageBG2.SetActive(false);

        // Slots fill in reward order: first the main icon, then container 2, then IconImageBG2.
        // Rewards after the third shown one are dropped. If none reaches the first slot, that
        // slot's icon and label keep their earlier values.
        for (int i = 0; i < packageInfo.Rewards.Length; i++)
        {
            
            // Guild contribution and guild experience rewards take no slot, so the next reward
            // moves up into the free one.
            if (packageInfo.Rewards[i].RewardType == ProductType.GuildContribution || packageInfo.Rewards[i].RewardType == ProductType.GuildExp)
                continue;

            //default
            string icon = GetGuildRewardIconURL(packageInfo.Rewards[i].RewardType, packageInfo.IconURL);
            string count = packageInfo.Rewards[i].RewardValue.ToString("##,###");

            // A package item shows its own icon and stack count instead of the package's icon and
            // the raw reward value.
            if (packageInfo.Rewards[i].RewardType == ProductType.PackageItem)
            {
                PackageItemInfo packageItem = PackageItemTable.Get(packageInfo.Rewards[i].RewardValue);
                icon = packageItem.IconURL;
                count = packageItem.StackCount.ToString("##,###");
            }
            // gem, gold, ticket
            else if (packageInfo.Rewards[i].RewardType == ProductType.Gem || packageInfo.Rewards[i].RewardType == ProductType.Gold || packageInfo.Rewards[i].RewardType == ProductType.Ticket)
            {
                // These use an uppercase "X", unlike the lowercase "x" in SetDisplayDatas.
                count = "X" + count;
            }

            if (isReward)
            {
                this.m_iconSprite.SetTextureName(icon);
                this.m_questRewardInfoLabel.text = count;
                isReward = false;
            }
            else if (isReward2)
            {
                m_rewardItemContainer2.SetActive(true);
                m_rewardItemContainer2.transform.FindChild("IconImage").GetComponent<UITextureLoaderFromAssetBundle>().SetTextureName(icon);
                m_rewardRoyalRankExpLabel.text = count;
                isReward2 = false;
            }
            else if (isReward3)
            {
                // Without an IconImageBG2 child the third reward is not drawn, but the flag is
                // still cleared so later rewards are skipped as well.
                if (m_iconImageBG2 != null)
                {
                    m_iconImageBG2.SetActive(true);
                    m_iconImageBG2.transform.FindChild("IconImage").GetComponent<UITextureLoaderFromAssetBundle>().SetTextureName(icon);
                    m_iconImageBG2.transform.FindChild("IconImageLabel").GetComponent<UILabel>().text = count;
                }
                isReward3 = false;
            }
        }
    }

    /// <summary>
    /// GuildGold and GuildPoint get fixed asset names, and OnButtonPress uses those names to decide
    /// when to raise a tooltip. Every other type falls back to the package's icon.
    /// </summary>
    public string GetGuildRewardIconURL(ProductType useType, string icon)
    {
        string empty = string.Empty;

        if (useType == ProductType.GuildGold)
            empty = "Guild_Gold";
        else if (useType == ProductType.GuildPoint)
            empty = "Guild_Point";
        else
            empty = icon;

        return empty;
    }

    public void setData(MissionTimeLimitInfo data, Action<int> receiveAction, Action<Transform, string> toolTipEvent)
    {
        // The child is looked up here, before SetGuildDisplayDatas needs it for the third slot.
        // The other overloads never set it.
        Transform iconImageBG2 = transform.FindChild("IconImageBG2");
        m_iconImageBG2 = iconImageBG2 != null ? iconImageBG2.gameObject : null;

        this.SetGuildDisplayDatas(data.ID, data.IconURL, data.RewardType, data.MissionName, data.MissionDesc, data.ConditionType, data.Condition, data.NowCount, data.RepeatCount, data.RewardValue, data.QuestState);
        m_onToolTipEvent = toolTipEvent;
        this.m_onReceiveEvent = receiveAction;
        SetQuestComplete(data.QuestState);
    }

    public void setData(MissionDiaryInfo data, Action<int> receiveAction)
    {
        this.SetDisplayDatas(data.ID, data.IconURL, data.RewardType, data.MissionName, data.MissionDesc, data.NowCount, data.RepeatCount, data.RewardValue, data.RewardRoyalRankExp);
        this.m_onReceiveEvent = receiveAction;
        SetQuestComplete(data.QuestState);
    }

    public void setData(MissionTimeLimitInfo data, Action<int> receiveAction)
    {
        this.SetDisplayDatas(data.ID, data.IconURL, data.RewardType, data.MissionName, data.MissionDesc, data.NowCount, data.RepeatCount, data.RewardValue, 0);
        this.m_onReceiveEvent = receiveAction;
        SetQuestComplete(data.QuestState);
    }

    /// <summary>
    /// Maps quest state to the button: -1 no quest, 0 in progress, 1 claimable, 2 claimed, 3
    /// closed. Only state 1 enables the button, and only state 2 shows the complete sprite. Any
    /// other value leaves the label, sprite and button as they were.
    /// </summary>
    public void SetQuestComplete(int value)
    {
        if (value == -1)
        {
            this.m_receiveButtonLabel.text = "-";
            this.m_isCompleteSprite.gameObject.SetActive(false);
            this.m_receiveButton.isEnabled = false;
        }
        else if (value == 0)
        {
            this.m_receiveButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Doing);
            this.m_isCompleteSprite.gameObject.SetActive(false);
            this.m_receiveButton.isEnabled = false;
        }
        else if (value == 1)
        {
            this.m_receiveButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ReceiveReward);
            this.m_isCompleteSprite.gameObject.SetActive(false);
            this.m_receiveButton.isEnabled = true;
        }
        else if (value == 2)
        {
            this.m_receiveButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.RewardComplete);
            this.m_isCompleteSprite.gameObject.SetActive(true);
            this.m_receiveButton.isEnabled = false;
        }
        else if (value == 3)
        {
            this.m_receiveButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.MissionClosed);
            this.m_receiveButton.isEnabled = false;
            this.m_isCompleteSprite.gameObject.SetActive(false);
        }
        // The highlight effect follows the button's enabled flag, so it shows only while a reward
        // can be claimed, or while an unknown state leaves an earlier enabled button in place.
        m_receiveButtonEffect.SetActive(this.m_receiveButton.isEnabled);
    }

    public void Dispose()
    {
        // Destroys the whole row GameObject, not just this component.
        UnityEngine.Object.Destroy(this.gameObject);
    }

    public void RewardRecieveButtonClick()
    {
        // The callback is set only by setData, so a click before setData throws on a null
        // delegate.
        this.m_onReceiveEvent.Invoke(this.rendererIndex);
    }

    private Action<int> m_onReceiveEvent;

    private Action<Transform, string> m_onToolTipEvent;
    private GameObject m_iconImageBG2;

    /// <summary>
    /// Only the guild overload of setData stores a tooltip callback, so rows from the other
    /// overloads ignore presses.
    /// </summary>
    public void OnButtonPress(GameObject target)
    {
        if (m_onToolTipEvent == null)
            return;

        // The target must have an IconImage child with the texture loader. Its assetName is
        // compared with the fixed names from GetGuildRewardIconURL.
        string textureName = target.transform.FindChild("IconImage").GetComponent<UITextureLoaderFromAssetBundle>().assetName;
        if (textureName == "Guild_Gold" || textureName == "Guild_Point")
            m_onToolTipEvent(target.transform, textureName);
    }
}
