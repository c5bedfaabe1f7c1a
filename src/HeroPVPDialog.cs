/*
 * Shows the hero battle PvP screen: a ticket count and refill timer redrawn every frame, the
 * player's own league record, and a scrollable list of ranked players. SetData fills the record
 * labels from a RankingLeagueInfo, converts its ranker entries into CharacterData, rebuilds the
 * list renderers and stores the start callback. Clicking a ranked entry calls ShowInfo with that
 * user's id and closes the dialog. Confirm and exit call OnStart or OnExit before closing, while
 * the reward buttons only log and are disabled in Start.
 */
using Assets.Script;
using Assets.Script.Engine;
using ServerLibrary.Packets;
using System;
using System.Collections.Generic;
using UnityEngine;

///<Summary>
/// 용자대전용 다이얼로그 이다.
///</Summary>
public class HeroPVPDialog : DialogComponent
{
    /////////////////////
    //Labels
    public UILabel m_ticketLabel;
    public UILabel m_ticketTimeLabel;
    public UILabel m_titleLabel;
    public UILabel m_confirmButtonLabel;
    public UILabel m_classRewardShowButtonLabel;
    public UILabel m_rankingRewardShowButtonLabel;
    

    //redererList
    public UIPanel m_scrollViewPanel;
    public UIGrid m_scrollViewGrid;
    public UIButton m_tabButton0;
    public UIButton m_tabButton1;
    public UILabel m_tabButtonLabel0;
    public UILabel m_tabButtonLabel1;

    public UILabel m_classTitleLabel;
    public UILabel m_successWinTitleLabel;
    public UILabel m_recoardTitleLabel;

    //MyInfo Labels
    public UILabel m_myClassLabel;
    public UILabel m_classRankingLabel;

    public UILabel m_successveWinTitleLabel;
    public UILabel m_successveWinDataLabel;
    public UILabel m_successveWinBonusTitleLabel;
    public UILabel m_successveWinBonusDataLabel;
    public UILabel m_totalRankingLabel;
    public UILabel m_totalRankingPointLabel;
    public UILabel m_myRecord;
    public UILabel m_myWinpercent;
    //UI
    public UIButton m_confirmButton;
    public UIButton m_exitButton;
    public UIButton m_classRewardShowButton;
    public UIButton m_rankingRewardShowButton;

    // Renderer Prefebs
    public CharacterRankingRenderer m_characterRankingRenderer;

    /// <summary>
    /// Renderers created by RendererDataSet; each rebuild disposes them and clears the list.
    /// </summary>
    List<CharacterRankingRenderer> m_rendererList = new List<CharacterRankingRenderer>();

    /// <summary>
    /// Called with the clicked ranker's id before the dialog fades out; it is skipped when null.
    /// </summary>
    public Action<UserID> ShowInfo;
    /// <summary>
    /// Set from SetData's onStart and called by the confirm button.
    /// </summary>
    public Action OnStart;
    /// <summary>
    /// Called by the exit button when assigned; it is skipped when null.
    /// </summary>
    public Action OnExit;

    private UIScrollView m_scrollViewTarget;
    /// <summary>
    /// Tab captions looked up when the dialog instance is created; index 0 is the total ranking and
    /// 1 the friends ranking.
    /// </summary>
    private String[] m_tabData = new String[] { UIStringDatas.GetStringData(UIStringDatas.StringData.TotalRanking), UIStringDatas.GetStringData(UIStringDatas.StringData.FriendsRanking) };

    /// <summary>
    /// Last ticket count read in Update; DrawTicketTimer formats this stored value.
    /// </summary>
    private int m_pvpTicketCount = 0;

    private VillageUI m_villageUI;

    /// <summary>
    /// Calls the base Start before filling the fixed captions; the second tab and both reward
    /// buttons start disabled.
    /// </summary>
    private void Start()
    {
        base.Start();
        m_tabButton1.isEnabled = false;
        m_classRewardShowButton.isEnabled = false;
        m_rankingRewardShowButton.isEnabled = false;
        m_classTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ClassTitleAndInfo);
        m_successWinTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.SuccessiveVictoryTitleAndInfo);
        m_recoardTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.RecoardTitleAndInfo);
        m_tabButtonLabel0.text = m_tabData[0];
        m_tabButtonLabel1.text = m_tabData[1];
        m_titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.HeroBattle);
        m_confirmButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm);
        m_classRewardShowButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ClassRewardShow);
        m_rankingRewardShowButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.RankingRewardShow);
    }

    /// <summary>
    /// Runs each frame: the stored count ends equal to the ticket manager's current value, and the
    /// ticket labels are redrawn.
    /// </summary>
    void Update()
    {
        int ticketCount = Engine.Instance.TicketManager.GetTicketCount(TicketType.PVP);

        if (m_pvpTicketCount != ticketCount || m_pvpTicketCount == 0)
        {
            m_pvpTicketCount = ticketCount;
        }
        DrawTicketTimer();
    }

    void DrawTicketTimer()
    {
        // Shows the current count over the type's maximum, e.g. 3 / 5.
        m_ticketLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.PossibleJoinCount) + "  [D1D3D3]" + m_pvpTicketCount + " / " + TicketManager.TicketTypeMaxCount(TicketType.PVP) + "[-]";

        // At or above the maximum no refill is pending, so MAX replaces the timer.
        if (m_pvpTicketCount >= TicketManager.TicketTypeMaxCount(TicketType.PVP))
        {
            m_ticketTimeLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.TicketRemainTime) + "  [D1D3D3]MAX[-]";
        }
        else
        {
            // Remaining seconds are split into zero-padded minutes and seconds, so 125 becomes 02
            // : 05.
            int remainTime = Engine.Instance.TicketManager.GetRemainSec(TicketType.PVP);
            String min = String.Format("{0:00}", remainTime / 60);
            String sec = String.Format("{0:00}", remainTime % 60);

            m_ticketTimeLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.TicketRemainTime) + "  [D1D3D3]" + min + " : " + sec + "[-]";
        }
    }

    public void SetData(RankingLeagueInfo info, Action onStart, VillageUI villageUI)
    {
        // Win percentage is wins / (wins + losses) × 100, so 2 wins and 1 loss give 66.67. With no
        // games played, 0/0 gives NaN, which is replaced by 0 below.
        float winPercent = ((float)info.TotalWin / ((float)info.TotalWin + (float)info.TotalLose)) * 100;
        int myRanking = info.Ranking;

        if (float.IsNaN(winPercent))
        {
            winPercent = 0;
        }

        // A negative ranking is shown as 0.
        if (myRanking < 0)
        {
            myRanking = 0;
        }

        m_villageUI = villageUI;
        // Class and class ranking show a dash placeholder.
        m_myClassLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.MyClass) + "  -";
        m_classRankingLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.MyClassRanking) + "  -";
        m_successveWinTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.SuccessiveVictoryCount);
        m_successveWinDataLabel.text = info.SuccessiveWin + UIStringDatas.GetStringData(UIStringDatas.StringData.SuccessiveVictory);
        m_successveWinBonusTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.SuccessiveWinBonus);
        // The successive-win bonus text is a fixed +10 points, not a value read from info.
        m_successveWinBonusDataLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.AppendHonorPoint) + "+10" + UIStringDatas.GetStringData(UIStringDatas.StringData.Point);
        m_totalRankingLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.TotalRanking) + "  " + myRanking.ToString("#,#") + UIStringDatas.GetStringData(UIStringDatas.StringData.Ranking);
        m_totalRankingPointLabel.text =UIStringDatas.GetStringData(UIStringDatas.StringData.MyRankingPoint) + "  " + info.RankScore.ToString("#,#");
        m_myRecord.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Record) + " " + info.TotalWin + UIStringDatas.GetStringData(UIStringDatas.StringData.Win) + info.TotalLose + " " + UIStringDatas.GetStringData(UIStringDatas.StringData.Lose);
        // Formatted to at most three decimals, so 66.666… shows as 66.667%.
        m_myWinpercent.text = UIStringDatas.GetStringData(UIStringDatas.StringData.WinPercent) + "  " + winPercent.ToString("##.###") + "%";

        // Rebuilds the ranking list from the league ranker entries before OnStart is stored.
        RendererDataSet(AsyncRankerInfosToCharacterDatainfos(info.LeagueRankerInfos));

        OnStart = onStart;
    }

    /// <summary>
    /// Replaces the list contents. Old renderers are disposed and the grid's children detached,
    /// then one renderer per CharacterData is created under the grid with its click wired to
    /// RendererClickEvent, and the scroll view is reset to its start.
    /// </summary>
    public void RendererDataSet(CharacterData[] arguments)
    {
        DestroyRenderer();
        m_scrollViewGrid.transform.DetachChildren();

        for (int i = 0; i < arguments.Length; i++)
        {
            CharacterRankingRenderer renderer = (CharacterRankingRenderer)GameObject.Instantiate(m_characterRankingRenderer);
            // The index is zero-padded to three digits, e.g. 7 → CharacterRankingRenderer007, so
            // names sort in list order up to 999.
            renderer.name = "CharacterRankingRenderer" + i.ToString("000");
            renderer.transform.parent = m_scrollViewGrid.transform;
            renderer.transform.localScale = Vector3.one;
            renderer.setData(arguments[i], RendererClickEvent);
            m_rendererList.Add(renderer);
        }
        scrollViewpositionReset();
    }

    void OnTabButtonChange(int value)
    {
        Util.DevLog("value : " + value);
    }

    void DestroyRenderer()
    {
        for (int i = 0; i < m_rendererList.Count; i++)
        {
            CharacterRankingRenderer renderer = m_rendererList[i];
            renderer.Dispose();
        }
        m_rendererList.Clear();
    }

    /// <summary>
    /// Refreshes the panel and repositions the grid before setting the drag amount to 0,0, so the
    /// scroll position is set against the newly laid-out content. It also fetches the panel's
    /// UIScrollView again on each call.
    /// </summary>
    public void scrollViewpositionReset()
    {
        m_scrollViewTarget = m_scrollViewPanel.transform.GetComponent<UIScrollView>();
        m_scrollViewPanel.Refresh();
        m_scrollViewGrid.Reposition();
        m_scrollViewTarget.SetDragAmount(0, 0, false);
    }

    /// <summary>
    /// ShowInfo runs only if set; the dialog closes either way.
    /// </summary>
    void RendererClickEvent(UserID id)
    {
        if (ShowInfo != null)
        {
            ShowInfo(id);
        }
        fadeOutEffect(0.0f);
    }

    /// <summary>
    /// Confirm and exit each call their callback if set and then fade out; the reward buttons only
    /// log and leave the dialog open.
    /// </summary>
    public void OnButtonClick(GameObject target)
    {
        if (target == m_confirmButton.gameObject)
        {
            if (OnStart != null)
            {
                OnStart();
            }
            fadeOutEffect(0.0f);
        }
        else if (target == m_exitButton.gameObject)
        {
            if (OnExit != null)
            {
                OnExit();
            }
            fadeOutEffect(0.0f);
        }
        else if(target==m_classRewardShowButton.gameObject)
        {
            Util.DevLog("리그보상 보기");
        }
        else if(target ==m_rankingRewardShowButton.gameObject)
        {
            Util.DevLog("랭킹보상 보기");
        }
    }

    /// <summary>
    /// Converts each ranker into CharacterData in order. ClassID 0, 1 and 2 choose the warrior,
    /// mage and sword master job text, and any other value leaves the job empty; the rank score is
    /// passed both as text and as a number.
    /// </summary>
    CharacterData[] AsyncRankerInfosToCharacterDatainfos(AsyncRankerInfo[] datas)
    {
        List<CharacterData> ans = new List<CharacterData>();
        for (int i = 0; i < datas.Length; i++)
        {
            var d = datas[i];
            String job = String.Empty;
            if (d.ClassID.RawValue == 0)
            {
                job = UIStringDatas.GetStringData(UIStringDatas.StringData.Warrior);
            }
            else if (d.ClassID.RawValue == 1)
            {
                job = UIStringDatas.GetStringData(UIStringDatas.StringData.Mage);
            }
            else if (d.ClassID.RawValue == 2)
            {
                job = UIStringDatas.GetStringData(UIStringDatas.StringData.SwordMaster);
            }

            bool isFriend = false;
            // Marks the ranker as a friend when their name matches the creature name of any player
            // info at indices 0–2.
            for(int j=0; j<3; j++)
            {
                ServerLibrary.Packets.CreatureInfo info = Engine.Instance.GetPlayerInfo(j);
                if(info.CreatureName == d.Name)
                {
                    isFriend = true;
                }
            }

            CharacterData oneCharater = new CharacterData(d.UserID, job, d.ClassID, 0, 0, d.Level, d.Name, d.RankScore.ToString(), String.Empty, -1, d.Ranking, d.RankScore, isFriend);
            ans.Add(oneCharater);
        }

        return ans.ToArray();
    }

    /// <summary>
    /// On success the current gem count takes the packet's value; a failure only logs.
    /// </summary>
    void WeeklyRewardRecieve(WeekRewardConfirmPacket packet)
    {
        if(packet.IsSuccess)
        {
            Engine.Instance.InventoryManager.CurrentGem = packet.Gem;
        }
        else
        {
            Util.DevLog("WeekRewardRecieve Failed");
        }
    }
}
