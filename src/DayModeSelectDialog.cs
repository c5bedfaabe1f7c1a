/*
 * Drives a dialog that offers two daily dungeons, one for Everyday entries and one for the current
 * weekday, using server dungeon info. SetData stores the caller's level-choice callback, then
 * SetDungeonInfo rewrites the server entries into table weekday types, fills the ticket labels and
 * turns each button on or off by player level. Later button clicks, and openType 1 or 2 in
 * SetData, raise OnCreateLevelChoiceDialog with a weekday type and that dungeon's Count. Start
 * builds the top goods bar once, whose close action fades the dialog out.
 */
using UnityEngine;
using ServerLibrary.Packets;
using ServerLibrary;
using System.Collections.Generic;
using System;
using Assets.Script.Engine;
using Assets.Script.Common;

public class DayModeSelectDialog : DialogComponent
{
    #region SerializeField
    [SerializeField]
    private TopGoodsBar m_topGoodsBarPrefeb;

    [SerializeField]
    private UIButton m_goldDungeonButton;

    [SerializeField]
    private UIButton m_dayDungeonButton;

    [SerializeField]
    private UITextureLoaderFromAssetBundle m_dayDungeonButtonTexture;

    [SerializeField]
    private UITextureLoaderFromAssetBundle m_goldDungeonButtonTexture;

    [SerializeField]
    private UITextureLoaderFromAssetBundle m_backGroundTexture;
    #region Label
    /// <summary>
    /// Overlays shown over a button only while the player cannot enter that dungeon; their labels
    /// show the lowest entry level.
    /// </summary>
    [SerializeField]
    private GameObject m_goldDungeonButtonBlock;

    [SerializeField]
    private GameObject m_dayDungeonButtonBlock;

    [SerializeField]
    private UILabel m_goldDungeonButtonBlockLabel;

    [SerializeField]
    private UILabel m_dayDungeonButtonBlockLabel;

    [SerializeField]
    private UILabel m_goldDungeonButtonLabel;

    [SerializeField]
    private UILabel m_dayDungeonButtonLabel;

    [SerializeField]
    private UILabel m_goldDungeonTicketCountLabel;

    [SerializeField]
    private UILabel m_dayDungeonTicketCountLabel;
    #endregion Label
    #endregion SerializeField

    #region public
    /// <summary>
    /// Receives the weekday type to open and the Count of the matching entry; SetData overwrites
    /// it.
    /// </summary>
    public Action<ServerLibrary.Packets.WeekdayType, int> OnCreateLevelChoiceDialog = null;

    /// <summary>
    /// Handed to the top goods bar in Start, so assign it before Start runs; a later assignment is
    /// not seen by the bar.
    /// </summary>
    public Action<int> OnShopCreate = null;

    public List<int> m_everyDayDungeonMapIds = new List<int>();
    public List<int> m_mondayDungeonMapIds = new List<int>();
    public List<int> m_tuesdayDungeonMapIds = new List<int>();
    public List<int> m_wednesDungeonMapIds = new List<int>();
    public List<int> m_thursdayDungeonMapIds = new List<int>();
    public List<int> m_fridayDungeonMapIds = new List<int>();
    public List<List<int>> m_allWeekdayDungeonMapIds = new List<List<int>>();
    #endregion public

    #region private
    /// <summary>
    /// Converted entries from ConvertWeeddayDungeonInfos; every lookup below reads this, so it must
    /// be set before them.
    /// </summary>
    private WeekdayDungeonInfo[] m_weekdayDungeonInfos = null;

    private TopGoodsBar m_topGoodsBar;

    /// <summary>
    /// Stays false until SetDungeonInfo runs, so button clicks before SetData do nothing.
    /// </summary>
    private bool m_enabled = false;

    /// <summary>
    /// Last non-Everyday type in the raw server array, taken before conversion, so it can be Sunday
    /// or Saturday even though the converted list holds the expanded days.
    /// </summary>
    private WeekdayType m_dayDungeonDayType;
    #endregion private

    #region Cycle
    protected override void Start()
    {
        base.Start();

        m_goldDungeonButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.GoldDungeon);

        m_dayDungeonButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.DayDungeon);

        m_dayDungeonButtonTexture.SetTextureName("DailyDungeon_Select02");

        m_goldDungeonButtonTexture.SetTextureName("DailyDungeon_Select01");

        m_backGroundTexture.SetTextureName("challenge_back_00");


        // The null check keeps a second Start call from creating another bar.
        if (m_topGoodsBar == null)
        {
            m_topGoodsBar = GameObject.Instantiate(m_topGoodsBarPrefeb) as TopGoodsBar;

            m_topGoodsBar.transform.parent = this.transform;

            m_topGoodsBar.transform.localScale = Vector3.one;

            m_topGoodsBar.SetData(UIStringDatas.GetStringData(UIStringDatas.StringData.DailyDungeon), () => DestoryDialog(), OnShopCreate, null, TopGoodsBarType.NormalType);
        }
    }
    #endregion

    #region Public
    public void SetData(WeekdayDungeonInfo[] weekdayDungeonInfos , Action<ServerLibrary.Packets.WeekdayType , int> onCreateChoiceDialog ,int openType)
    {
        OnCreateLevelChoiceDialog = onCreateChoiceDialog;
        SetDungeonInfo(weekdayDungeonInfos);
        // 0 only shows the dialog; 1 and 2 open the level choice for the weekday or the Everyday
        // dungeon at once, as a click would.
        switch (openType)
        {
            case 0:
                break;
            //에너지의 신전
            case 1:
                {
                    OnCreateLevelChoiceDialog(m_dayDungeonDayType, (int)(GetDayDungeonInfo(false).Count));
                }
                break;
            //금의 신전
            case 2:
                {
                    OnCreateLevelChoiceDialog(WeekdayType.Everyday, (int)(GetDayDungeonInfo(true).Count));
                }
                break;
        }
        
    }

    private void SetDungeonInfo(WeekdayDungeonInfo[] weekdayDungeonInfos)
    {
        // Conversion must come first: every ticket count and level check below reads
        // m_weekdayDungeonInfos.
        m_weekdayDungeonInfos = ConvertWeeddayDungeonInfos(weekdayDungeonInfos);

        m_enabled = true;

        // Maximum = table value plus the first running event bonus, if any.
        int goldDungeonMaxTicket = GetMaxTicketCount(true);
        int dayDungeonMaxTicket = GetMaxTicketCount(false);

        int dayDungeonRemainMaxTicket = GetDayDungeonInfo(false).Count;

        int goldDungeonRemainMaxTicket = GetDayDungeonInfo(true).Count;

        // The names cross over: this difference is day max minus day Count and goes to the day
        // label, while dayDungeonRemainMaxTicket2 is gold max minus gold Count and goes to the
        // gold label. Example: gold max 3 and Everyday Count 1 give 2 on the gold label; a
        // negative result is shown as 0.
        int goldDungeonRemainMaxTicket2 = dayDungeonMaxTicket - dayDungeonRemainMaxTicket;

        int dayDungeonRemainMaxTicket2 = goldDungeonMaxTicket - goldDungeonRemainMaxTicket;

        m_goldDungeonTicketCountLabel.text = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.DayClearCount),
            goldDungeonMaxTicket, dayDungeonRemainMaxTicket2 < 0 ? 0 : dayDungeonRemainMaxTicket2, goldDungeonMaxTicket);
        m_dayDungeonTicketCountLabel.text = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.DayClearCount),
            dayDungeonMaxTicket, goldDungeonRemainMaxTicket2 < 0 ? 0 : goldDungeonRemainMaxTicket2, dayDungeonMaxTicket);

        // Stores the gold difference before the clamp to 0 that the labels apply.
        Engine.Instance.GoldRemainTicket = dayDungeonRemainMaxTicket2;

        bool canInvolve;
        int involableLevel;

        // Each call rewrites both out values, so the label text must be built before the next
        // call. If no table row has a positive minimum level, involableLevel stays int.MaxValue
        // and that is what the label formats.
        CanEnterDungeon(false, out involableLevel, out canInvolve);
        m_dayDungeonButton.isEnabled = canInvolve;
        m_dayDungeonButtonBlock.SetActive(!canInvolve);
        m_dayDungeonButtonBlockLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.LimitLevel)
                                            + " " + Util.MakeReadableLevel(new Level(involableLevel));
        
        CanEnterDungeon(true, out involableLevel, out canInvolve);
        m_goldDungeonButton.isEnabled = canInvolve;
        m_goldDungeonButtonBlock.SetActive(!canInvolve);
        m_goldDungeonButtonBlockLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.LimitLevel)
                                            + " " + Util.MakeReadableLevel(new Level(involableLevel));


    }

    private int GetMaxTicketCount(bool goldType)
    {
        int maxTicket;
        if (goldType)
        {
            maxTicket = FormulaTable.Get(FormulaDataTitle.Max_Everyday_Dungeon_PlayCount).Value;
            
            // Only element 0 adds to the maximum; further matching events are not summed.
            var elements = Engine.Instance.EventInfoManager.GetElementByServerEventType(ServerEventType.Gold_Dungeon);
            if (elements.Length > 0)
            {
                maxTicket += elements[0].m_eventInfo.Value;
            }
        }
        else
        {
            maxTicket = FormulaTable.Get(FormulaDataTitle.Max_Weekday_Dungeon_PlayCount).Value;
            var elements = Engine.Instance.EventInfoManager.GetElementByServerEventType(ServerEventType.Weekly_Dungeon);
            if (elements.Length > 0)
            {
                maxTicket += elements[0].m_eventInfo.Value;
            }
        }

        return maxTicket;
    }

    /// <summary>
    /// 서버에서나오는 WeekdayDungeonInfo는 DayOfWeekTable의 WeekdayTyoe에 맞춰져 있지 않다
    /// DayOfWeekTable의 WeekdayType에 맞춰 다시 정의한다.
    /// </summary>
    private WeekdayDungeonInfo[] ConvertWeeddayDungeonInfos(WeekdayDungeonInfo[] weekdayDungeonInfos)
    {
        // Throws if the array is null; an empty array gives an empty result.
        List<WeekdayDungeonInfo> weekdayDungeonInfoList = new List<WeekdayDungeonInfo>();
        for (int i = 0; i < weekdayDungeonInfos.Length; ++i)
        {
            WeekdayDungeonInfo weekdayDungeonInfo = weekdayDungeonInfos[i];
            if (weekdayDungeonInfo.WeekdayType != WeekdayType.Everyday)
            {
                m_dayDungeonDayType = weekdayDungeonInfo.WeekdayType;
            }

            switch (weekdayDungeonInfo.WeekdayType)
            {
                // One Sunday entry becomes Wednesday, Thursday and Friday entries sharing its
                // Count; Saturday likewise becomes Monday and Tuesday. Every other type, Everyday
                // included, is copied as is.
                case WeekdayType.Sunday:
                    weekdayDungeonInfoList.Add(new WeekdayDungeonInfo(WeekdayType.Wednesday, weekdayDungeonInfo.Count));
                    weekdayDungeonInfoList.Add(new WeekdayDungeonInfo(WeekdayType.Thursday, weekdayDungeonInfo.Count));
                    weekdayDungeonInfoList.Add(new WeekdayDungeonInfo(WeekdayType.Friday, weekdayDungeonInfo.Count));
                    break;

                case WeekdayType.Saturday:
                    weekdayDungeonInfoList.Add(new WeekdayDungeonInfo(WeekdayType.Monday, weekdayDungeonInfo.Count));
                    weekdayDungeonInfoList.Add(new WeekdayDungeonInfo(WeekdayType.Tuesday, weekdayDungeonInfo.Count));
                    break;

                default:
                    weekdayDungeonInfoList.Add(weekdayDungeonInfo);
                    break;
            }
        }

        return weekdayDungeonInfoList.ToArray();
    }

    /// <summary>
    /// Scans only the entries for the asked dungeon: Everyday for gold, all others for the weekday
    /// one.
    /// </summary>
    private void CanEnterDungeon(bool queryForGoldDungeon, out int minimumLevel, out bool canInvolve)
    {
        minimumLevel = int.MaxValue;
        canInvolve = false;

        foreach (WeekdayDungeonInfo weekdayDungeonInfo in m_weekdayDungeonInfos)
        {
            // && binds tighter than ||, so this reads as (gold and not Everyday) or (day and
            // Everyday).
            if (queryForGoldDungeon && weekdayDungeonInfo.WeekdayType != WeekdayType.Everyday
                || (!queryForGoldDungeon && weekdayDungeonInfo.WeekdayType == WeekdayType.Everyday))
            {
                continue;
            }

            // Types with no table rows are skipped and change neither output.
            DayOfWeekInfo[] info = DayOfWeekTable.GetInfo(weekdayDungeonInfo.WeekdayType);

            if (info == null)
            {
                continue;
            }

            foreach (DayOfWeekInfo dayOfWeekInfo in info)
            {
                // Values of 0 or less are not counted toward the minimum level.
                int localMinimum = dayOfWeekInfo.GetInvolvableMinimumLevel();
                if (localMinimum > 0)
                {
                    minimumLevel = Mathf.Min(minimumLevel, localMinimum);
                }

                // One matching row is enough to enable entry; the loop still runs on to finish the
                // minimum.
                if (dayOfWeekInfo.CanInvolve(Engine.Instance.PlayerInfo))
                {
                    canInvolve = true;
                }
            } //:~ for dayOfWeekInfo
        } //:~ for weekdayDungeonInfo
    }

    /// <summary>
    /// Returns the last Everyday entry for gold and otherwise the last non-Everyday one, or a
    /// default-constructed info if none matches. After a Sunday expansion the three entries share
    /// one Count, so taking the last one gives the same Count.
    /// </summary>
    public WeekdayDungeonInfo GetDayDungeonInfo(bool goldType)
    {
        WeekdayType weekdayType = WeekdayType.Everyday;

        WeekdayDungeonInfo weekdayDungeonInfo;

        weekdayDungeonInfo = new WeekdayDungeonInfo();

        WeekdayDungeonInfo weekdayDungeonInfo2;

        weekdayDungeonInfo2 = new WeekdayDungeonInfo();

        for (int i = 0; i < m_weekdayDungeonInfos.Length; ++i)
        {
            if(m_weekdayDungeonInfos[i].WeekdayType == weekdayType)
            {
                weekdayDungeonInfo = m_weekdayDungeonInfos[i];
            }
            else
            {
                weekdayDungeonInfo2 = m_weekdayDungeonInfos[i];
            }
        }

        if(goldType)
        {
            return weekdayDungeonInfo;
        }
        else
        {
            return weekdayDungeonInfo2;
        }
    }

    public void OnButtonClick(GameObject target)
    {
        if (target == m_goldDungeonButton.gameObject)
        {
            // Clicks before SetData are ignored, because m_weekdayDungeonInfos is still null then.
            if (m_enabled == true)
            {
                OnCreateLevelChoiceDialog(WeekdayType.Everyday, (int)(GetDayDungeonInfo(true).Count));
            }
        }
        else if (target == m_dayDungeonButton.gameObject)
        {
            if (m_enabled == true)
            {
                OnCreateLevelChoiceDialog(m_dayDungeonDayType, (int)(GetDayDungeonInfo(false).Count));
            }
        }
    }

    private void DestoryDialog()
    {
        // Also used as the top goods bar's close action set up in Start.
        this.fadeOutEffect(0f);
    }
    #endregion Public
}
