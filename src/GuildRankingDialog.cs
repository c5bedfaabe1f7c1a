/*
 * Shows the guild contribution ranking dialog. It holds a tabbed, scrolling list of the player's
 * guild members ordered by total or weekly contribution, the player's own scores and rank, a
 * countdown to the weekly reset, and a button that claims the weekly contribution reward.
 * OpenDialog builds the tabs on first use, then SetMyGuildInfo fills the player's own panel and
 * starts a once-per-second countdown coroutine. Selecting a tab re-sorts
 * GuildManager.myGuildMemberInfos into SortList, which the wrap content reads back through
 * OnGuildRankingRnederer to fill each recycled row. Reward claims and character lookups go to the
 * server and finish in callbacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Script.Engine;
using ServerLibrary;
using ServerLibrary.Packets;
using ServerLibrary.Packets.Guild;
using UnityEngine;
using Assets.Script.Common;

public class GuildRankingDialog : DialogComponent
{
    /// <summary>
    /// Values map one-to-one onto TabContainer button indexes, so the order InitTab adds buttons in
    /// must match them.
    /// </summary>
    public enum TapSelectIndex
    {
        CUMULATIVE_TAP = 0,
        WEEKLY_TAP = 1
    };

    public UILabel[] TitleLabel;
    public UILabel[] RankingTitleLabel;
    public UILabel[] RankingValueLabel;
    public UILabel[] RewardLabel;
    public UILabel TimeDayLabel;

    public UILabel GuildNotLabel;

    public UIButton RewardInfoButton;
    public UIButton RewardButton;
    public UIButton QuestionButton;

    public UIScrollView ScrollViewPanel;

    public UIWrapContentEx scrollViewWrap;
    
    [SerializeField]
    private UIParticleSystem m_confirmButtonEffect;

    [SerializeField]
    private TopGoodsBar m_topGoodsBarPrefab;

    private List<GuildRankingRenderer> GuildRankingRendererList = new List<GuildRankingRenderer>();
    /// <summary>
    /// Local player's member entry as found by SetMyGuildInfo, or a blank GuildMemberInfo when the
    /// player is not in the list; handed to the reward info dialog.
    /// </summary>
    private GuildMemberInfo MyGuildMemberInfo;
    /// <summary>
    /// Reward from the last successful claim; OnConfirm later changes its type for the mailbox
    /// notice.
    /// </summary>
    private RewardInfo RewardInfo;

    public TabContainer tabContainer;
    public TapSelectIndex m_TapSelectIndex;
    /// <summary>
    /// Current tab's sorted member list. Row indexes from the wrap content index straight into it,
    /// so it must be replaced before SetDatas is called.
    /// </summary>
    private IList<GuildMemberInfo> SortList;

    /// <summary>
    /// Bounds of the current weekly window; the end date is what the countdown label counts down
    /// to.
    /// </summary>
    private DateTime m_GuildRankingBeginDate;
    private DateTime m_GuildRankingEndDate;
    private TopGoodsBar m_topGoodsBar;
    
    /// <summary>
    /// Raised with the shop index chosen on the top goods bar.
    /// </summary>
    public Action<int> m_showShopDialog;
    /// <summary>
    /// Raised from Dispose before the base class tears the dialog down.
    /// </summary>
    public Action m_dialogDisposeEvent;

    protected override void Awake()
    {
        SetStringLabel();
        InitializeTopGoodsbar();
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        // Added on enable and removed on disable, so a dialog shown repeatedly never holds two
        // copies of the row handler.
        scrollViewWrap.onInitializeItem += OnGuildRankingRnederer;
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        scrollViewWrap.onInitializeItem -= OnGuildRankingRnederer;
    }

    protected override void Dispose()
    {
        if (m_dialogDisposeEvent != null)
        {
            // Listeners run before base.Dispose, while the dialog still exists.
            m_dialogDisposeEvent();
        }

        base.Dispose();
    }  

    public void CloseGuildRankingDialog()
    {
        Dispose();
    }

    public void OpenDialog()
    {
        InIt();
    }
   
    void InitializeTopGoodsbar()
    {
        if (m_topGoodsBar == null)
        {
            // A player with no guild gets the reduced bar type.
            var topGoodsBarType = Engine.Instance.GuildManager.myGuildInfo.GuildID == GuildID.Invalid 
                ? TopGoodsBarType.Less 
                : TopGoodsBarType.Base;

            // Parented to the dialog with unit scale so it is shown and destroyed together with
            // it.
            m_topGoodsBar = Instantiate(m_topGoodsBarPrefab);
            m_topGoodsBar.transform.parent = transform;
            m_topGoodsBar.transform.localScale = Vector3.one;
            m_topGoodsBar.SetData(
                UIStringDatas.GetStringData(UIStringDatas.StringData.GuildDialogTitle),
                OnExitButtonClick,
                OnCleateShopDialog,
                null,
                topGoodsBarType);
        }
    }
    
    private void InIt()
    {
        // No tab buttons means this is the first open: build the tabs and compute the weekly
        // window. On later opens the tabs already exist, so the selection is reset to the initial
        // tab and the list redrawn explicitly.
        if (tabContainer.tabbuttons.Count == 0)
        {
            InitTab();

            // The window is taken from the Monday offsets -1 and 0 relative to today; the
            // countdown coroutine recomputes both once the end has passed.
            m_GuildRankingBeginDate = Util.GetNextWeekDay(DateTime.Today, DayOfWeek.Monday, -1);
            m_GuildRankingEndDate = Util.GetNextWeekDay(DateTime.Today, DayOfWeek.Monday, 0);
        }
        else
        {
            tabContainer.selectedTabbuttonIndex = tabContainer.initSelectIndex;
            OnTabSelected(tabContainer.selectedTabbuttonIndex);
        }

        m_confirmButtonEffect.NotUseParticleEnable = false;

        SetMyGuildInfo();
    }

    private void InitTab()
    {
        tabContainer.AddTabbutton(
            UIStringDatas.GetStringData(UIStringDatas.StringData.CumulativeContribution));
        tabContainer.AddTabbutton(
            UIStringDatas.GetStringData(UIStringDatas.StringData.WeeklyContribution));
        // Reached only while the container has no buttons, so the handler is attached once per
        // dialog.
        tabContainer.OnTabSelected += OnTabSelected;
        tabContainer.InvalidateTabbuttons();
    }

    public void OnTabSelected(int tabIndex)
    {
        // The index is cast directly, so any index other than 0 or 1 matches no case and leaves
        // the list as it was.
        m_TapSelectIndex = (TapSelectIndex)tabIndex;
        switch (m_TapSelectIndex)
        {
            case TapSelectIndex.CUMULATIVE_TAP:
                ShowCumulativeList();
                // Scroll returns to the top after each new data set.
                ScrollViewPanel.ResetPosition();
                break;
            case TapSelectIndex.WEEKLY_TAP:
                ShowWeeklyList();
                ScrollViewPanel.ResetPosition();
                break;
        }
    }

    private IList<GuildMemberInfo> OnSortList(IList<GuildMemberInfo> list, TapSelectIndex type)
    {
        switch (type)
        {
            case TapSelectIndex.CUMULATIVE_TAP:
                // Sorts GuildManager.myGuildMemberInfos highest first. OrderByDescending is
                // stable, so tied members keep their original order: scores 50, 80a, 80b become
                // 80a, 80b, 50.
                list = Engine.Instance.GuildManager.myGuildMemberInfos.OrderByDescending(item => item.TotalContributiveness).ToList();
                break;

            case TapSelectIndex.WEEKLY_TAP:
                 list = Engine.Instance.GuildManager.myGuildMemberInfos.OrderByDescending(item => item.WeekContributiveness).ToList();
                break;
        }

        return list;
    }

    private void ShowCumulativeList()
    {
        SortList = OnSortList(Engine.Instance.GuildManager.myGuildMemberInfos, m_TapSelectIndex);
        // Only the cumulative order feeds the player's rank label, so the weekly tab leaves that
        // label showing the cumulative rank.
        SetMyGuildRanking(SortList);
        scrollViewWrap.SetDatas(SortList, false);
    }

    private void ShowWeeklyList()
    {
        SortList = OnSortList(Engine.Instance.GuildManager.myGuildMemberInfos, m_TapSelectIndex);
        scrollViewWrap.SetDatas(SortList, false);
    }
   
    public void OnGuildRankingRnederer(GameObject go, int wrapIndex, int realIndex, object data)
    {
      
        // realIndex is the position in SortList, so the displayed rank is realIndex + 1 and tied
        // scores still get consecutive ranks. The score passed is the one the current tab sorted
        // by.
        var renderer = go.GetComponent<GuildRankingRenderer>();
        if (m_TapSelectIndex == TapSelectIndex.CUMULATIVE_TAP)
        {
            renderer.SetData(SortList[realIndex], realIndex + 1, SortList[realIndex].TotalContributiveness, m_TapSelectIndex);
            renderer.ShowInfo = OnShowInfo;
        }
        else
        {
            renderer.SetData(SortList[realIndex], realIndex + 1, SortList[realIndex].WeekContributiveness, m_TapSelectIndex);
            renderer.ShowInfo = OnShowInfo;
        }
    }

    public void OnButtonClick(GameObject target)
    {
        // All three buttons share this handler; the clicked object is matched against each
        // button's GameObject.
        if (target == RewardInfoButton.gameObject)
        {
            OpenGuildRewardInfoDialog();
        }
        else if (target == RewardButton.gameObject)
        {
            RequestGuildRankingReward();
        }
        else if (target == QuestionButton.gameObject)
        {
            QuestionInfoDialog();
        }
    }


    private void QuestionInfoDialog()
    {
        Engine.Instance.UIContainer.CreateHelpDialog(HelpType.Help_Guild, SubHelpType.Help_Guild_4);
    }

    private void OpenGuildRewardInfoDialog()
    {
        Engine.Instance.UIContainer.CreateGuildContributeRewardsInfoDialog(MyGuildMemberInfo);
    }


    private void RequestGuildRankingReward()
    {
        Engine.Instance.GuildManager.SendContributionRewardRequestPacket(OnGuildRankingRewards);
    }

    private void OnGuildRankingRewards(bool succeeded, GuildContributionRewardRequestPacket sent, GuildContributionRewardConfirmPacket received)
    {
        // A failed claim leaves the button and running coroutines untouched.
        if (!succeeded)
        {
            return;
        }

        RewardInfo = new RewardInfo(RewardType.RewardGuildContributionBox, received.RewardID);
        Engine.Instance.UIContainer.CreateItemRewardTextureCompleteDialog(GetItemCause.Reward, RewardInfo, null, OnConfirm);
        // Stops every coroutine on this dialog, including the countdown started by SetMyGuildInfo
        // and any pending character-info request, so the time label freezes until the dialog is
        // opened again.
        StopAllCoroutines();

        // Disabled with its highlight removed so the reward cannot be claimed twice from this
        // view.
        RewardButton.isEnabled = false;
        RewardButton.transform.FindChild("Sprite_Effect").gameObject.SetActive(false);
        m_confirmButtonEffect.NotUseParticleEnable = false;
    }

    public void OnConfirm()
    {
        // The same RewardInfo object is reused, with its type switched, for the mail notice.
        RewardInfo.RewardType = RewardType.RewardMailBox;
        Engine.Instance.UIContainer.CreateRewardNotice(RewardInfo, null);
    }

    public void OnShowInfo(UserID id, ClassID classID)
    {
        RequestCharacterInfo(id, classID, true);
    }

    public void RequestCharacterInfo(UserID id, ClassID classsid, bool isShowInfo)
    {
        var packet = new UserCreatureInfoRequestPacket(id);
        packet.ClassID = classsid;
        // Runs as a coroutine on this dialog and ends in OnConfirmShowCreatureInfo.
        var req = new PacketBoomerangForGameServer<UserCreatureInfoRequestPacket, UserCreatureInfoConfirmPacket>(packet);
        StartCoroutine(req.Go(this, OnConfirmShowCreatureInfo, true));

    }

    private void OnConfirmShowCreatureInfo(UserCreatureInfoConfirmPacket packet)
    {
        // An unsuccessful reply shows nothing.
        if (!packet.Success)
        {
            return;
        }

        Engine.Instance.UIContainer.CreateCharacterInfoDialog(packet.CreatureInfo, packet.CreatureRankingInfo, packet.CreatureInfo.GuildName);
    }

    private void SetMyGuildInfo()
    {
        // A new countdown coroutine starts on each open.
        StartCoroutine(InvalidateGuildRankingRewardsRepeatedly());

        // Default entry used when the local player is not in the member list; the labels then show
        // its default scores.
        var item = new GuildMemberInfo();

        var list = Engine.Instance.GuildManager.myGuildMemberInfos;
        for (var i = 0; i < list.Count; i++)
        {
            if (list[i].UserID == Engine.Instance.UserID)
            {
                item = list[i];
                break;
            }
        }

        // Groups thousands, e.g. 1234567 becomes 1,234,567 and 0 stays 0.
        RankingValueLabel[0].text = UIStringDatas.GetStringData(UIStringDatas.StringData.GuildScoreTxt, item.TotalContributiveness.ToString("##,##0"));
        RankingValueLabel[1].text = UIStringDatas.GetStringData(UIStringDatas.StringData.GuildScoreTxt, item.WeekContributiveness.ToString("##,##0"));

        // Enabled only when this week's reward is unclaimed and last week's contribution reaches
        // the Min of reward table entry 0. With a Min of 100, a contribution of 99 disables the
        // button and 100 enables it.
        if (item.IsContributionReward)
        {
            RewardButton.isEnabled = false;
            RewardButton.transform.FindChild("Sprite_Effect").gameObject.SetActive(false);
            m_confirmButtonEffect.NotUseParticleEnable = false;
        }
        else
        {
            if (item.LastWeekContribution >= GuildContributionRewardTable.GetGuildContributionRewardInfo(0).Min)
            {
                RewardButton.isEnabled = true;
                RewardButton.transform.FindChild("Sprite_Effect").gameObject.SetActive(true);
            }
            else
            {
                RewardButton.isEnabled = false;
                RewardButton.transform.FindChild("Sprite_Effect").gameObject.SetActive(false);
                m_confirmButtonEffect.NotUseParticleEnable = false;
            }
        }

        MyGuildMemberInfo = item;
    }
    
    private void SetMyGuildRanking(IList<GuildMemberInfo> rankingList)
    {
        // Rank only counts members that are not the player, so it ends as 1 plus the number of
        // members listed before the player: a player at index 2 gets rank 3.
        var ranking = 1;
        var myRanking = 0;
        for (var i = 0; i < rankingList.Count; i++)
        {
            if (rankingList[i].UserID == Engine.Instance.UserID)
            {
                myRanking = ranking;
            }
            else
            {
                ranking++;
            }
        }

        // Zero means the player was not found, and the rank label keeps its previous text.
        if (myRanking == 0)
        {
            return;
        }

        RankingValueLabel[2].text = UIStringDatas.GetStringData(UIStringDatas.StringData.GuildRankListTxt, myRanking);
    }

    private void SetStringLabel()
    {
        TitleLabel[0].text = UIStringDatas.GetStringData(UIStringDatas.StringData.GuildContributionRankList);
        TitleLabel[1].text = UIStringDatas.GetStringData(UIStringDatas.StringData.MyContributionRecord);
        TitleLabel[2].text = UIStringDatas.GetStringData(UIStringDatas.StringData.WeeklyContributionReward);

        RankingTitleLabel[0].text = UIStringDatas.GetStringData(UIStringDatas.StringData.CumulativeContribution);
        RankingTitleLabel[1].text = UIStringDatas.GetStringData(UIStringDatas.StringData.ThisweekContribution);
        RankingTitleLabel[2].text = UIStringDatas.GetStringData(UIStringDatas.StringData.MyContributionRank);

        RewardLabel[0].text = UIStringDatas.GetStringData(UIStringDatas.StringData.ShowContributionReward);
        RewardLabel[1].text = UIStringDatas.GetStringData(UIStringDatas.StringData.GetContributionReward);

        GuildNotLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.GuildHasNotJoinedAlert);
    }

    IEnumerator InvalidateGuildRankingRewardsRepeatedly()
    {
        while (true)
        {
            var now = DateTime.Now;
            // Once the end has passed, the window is recomputed from today so the countdown moves
            // on to the next week.
            if (m_GuildRankingEndDate < now)
            {
                m_GuildRankingBeginDate = Util.GetNextWeekDay(DateTime.Today, DayOfWeek.Monday, -1);
                m_GuildRankingEndDate = Util.GetNextWeekDay(DateTime.Today, DayOfWeek.Monday, 0);
            }

            // Remaining time is the end minus now, made readable and inserted into the localized
            // description.
            TimeDayLabel.text = String.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.WeeklyRewardDesc), Util.MakeReadableDateTime(m_GuildRankingEndDate - now));

            // Loops at one-second steps until coroutines are stopped or the object is deactivated.
            yield return new WaitForSeconds(1.0f);
        }
    }
    
    public void OnExitButtonClick()
    {
        // Exit from the top goods bar goes through fadeOutEffect rather than calling Dispose
        // directly.
        fadeOutEffect(0);
    }

    public void OnCleateShopDialog(int index)
    {
        // Forwarded only when a listener is set.
        if (m_showShopDialog != null)
        {
            m_showShopDialog(index);
        }
    }
}
