/*
 * Drives a Unity dialog where a guild applies to fight for a territory.
 * OpenGuildWarFareApplyDialog records the territory and asks GuildManager for warfare info. The
 * reply callback copies occupation, applicant and phase data into fields when the reply's guild ID
 * matches the player's guild, then shows the dialog and fills each panel from the territory and
 * map tables. The phase in m_warfareRegistType decides which of the apply and disabled buttons
 * appears. An apply click checks the cost before sending a registration request, and that reply
 * updates the phase and redraws the button. While the dialog is enabled, a coroutine rewrites the
 * registration time labels once a second.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using ServerLibrary.Packets;
using ServerLibrary.Packets.Guild;
using Assets.Script.Engine;
using ServerLibrary.Packets.GuildWarfare;
using Assets.Script.Common;

using Assets.Script.Common;

/// <summary>
/// Fields marked SerializeField are wired in the Unity inspector; the null initialisers are only
/// defaults.
/// </summary>
public class GuildWarFareApplyDialog : DialogComponent
{
    #region Serialize
    [SerializeField]
    [Header("[Top Goood Bar]")]
    private TopGoodsBar m_topGoodsBarPrefab = null;

    [SerializeField]
    [Header("[WarFare Apply Left]")]
    private GameObject m_anchorLeft = null;
    [SerializeField]
    private UILabel m_warFareApplyTitleLabel = null;
    [SerializeField]
    private UILabel m_warFareApplyTimeLabel = null;
    [SerializeField]
    private UILabel m_warFareApplyGuildLabel = null;

    [SerializeField]
    [Header("[WarFare Apply Right]")]
    private GameObject m_anchorRight = null;
    [SerializeField]
    private UILabel m_occupationGuildNameLabel = null;

    [SerializeField]
    private UIButton m_helpButton = null;
    [SerializeField]
    private UIWrapContentEx m_TaxScrollViewWrap = null;  // 현재 참가 점유 길드 세율
    [SerializeField]
    private GuildTerritoryTaxRenderer m_territoryTaxRenderer = null;
    [SerializeField]
    private GameObject m_buffRenderer = null; //버프 랜더 핸들러
    [SerializeField]
    private UIScrollView m_buffScroll = null; //버프 
    [SerializeField]
    private UIGrid m_buffGrid = null;//버프 
    [SerializeField]
    private GameObject m_toolTipPosition = null; //tooltip 위치
    #endregion

    #region WarFare Apply button
    [SerializeField]
    [Header("[WarFare Apply button]")]
    private UIButton m_applyButton = null;
    [SerializeField]
    private UIButton m_disableButton = null;
    [SerializeField]
    private UILabel m_applyCost = null;
    [SerializeField]
    private GameObject m_applyObject = null;
    [SerializeField]
    private GameObject m_applyEndObject = null;
    #endregion

    #region member Field
    private TooltipRenderer m_toolTipRenderer;
    /// <summary>
    /// Its index order matches the numeric suffix given to each buff renderer's name, which
    /// OnBuffButtonPress uses to look up the tooltip text.
    /// </summary>
    private List<ShopItemInfo> m_itemInfo = new List<ShopItemInfo>();
    private TopGoodsBar m_topGoodsBar = null;

    private GuildTerritoryInfo m_territoryTableInfo = null;

    /// <summary>
    /// Written only from an info reply whose guild ID equals the player's guild; otherwise it keeps
    /// its earlier value.
    /// </summary>
    public TerritoryOccupationGuildInfo m_occupationInfo;
    public WarFareApplicationGuildInfo[] m_applicationInfos = null;

    /// <summary>
    /// Keeps the time loop running; OnDisable ends the loop with StopCoroutine instead of clearing
    /// this flag.
    /// </summary>
    private bool m_isTimeCoroutine = false;
    private int m_applyGuildCount = 0;
    /// <summary>
    /// Starts as TIME_OVER, so the disabled button is what SetApplyButton shows until a reply
    /// brings a real phase.
    /// </summary>
    private ProcessType m_warfareRegistType = ProcessType.TIME_OVER;
    private bool m_isWeekReward = false;
    private TerritoryType m_currentTerritoryIndex = TerritoryType.NONE;
    private int m_requireLevel = 0;
    /// <summary>
    /// Non-null while the time coroutine runs; OnEnable checks it so a second loop is never started
    /// on top of the first.
    /// </summary>
    private IEnumerator m_timeCoroutine = null;

    public Action<int> m_showShopDialog = null; //상점 보여주기
    public Action m_dialogDisposeEvent = null;

    /// <summary>
    /// Prefix for the buff renderer names, for example "BuffRenderer_3"; the part after '_' is
    /// parsed back into an index into m_itemInfo.
    /// </summary>
    public string m_tooltipRendererName = "BuffRenderer_";

    /// <summary>
    /// Called from Awake to reset per-dialog state before any info request is sent.
    /// </summary>
    private void InitializeDialog()
    {
        m_timeCoroutine = null;
        m_applyGuildCount = 0;
        m_currentTerritoryIndex = TerritoryType.NONE;
    }

    #endregion
    #region TopGoodsBar
    private void InitializeTopGoodsBar()
    {
        if (m_topGoodsBar == null)
        {
            // The Guild style of bar is used whenever the player belongs to a guild, meaning their
            // guild ID is not Invalid.
            TopGoodsBarType type =
                Engine.Instance.GuildManager.myGuildInfo.GuildID == GuildID.Invalid
                ? TopGoodsBarType.Normal
                : TopGoodsBarType.Guild;

            m_topGoodsBar = (TopGoodsBar)Instantiate(m_topGoodsBarPrefab);
            // Setting the parent keeps the world scale, so the local scale is reset to one
            // straight after.
            m_topGoodsBar.transform.parent = transform;
            m_topGoodsBar.transform.localScale = Vector3.one;

            // The bar's exit callback ends in Dispose through OnExitButtonClick, and its shop
            // callback goes to OnGoShop.
            m_topGoodsBar.SetData(
                    UIStringDatas.GetStringData(UIStringDatas.StringData.GuildDialogTitle),
                    OnExitButtonClick,
                    OnGoShop,
                    null,
                    type
                );
        }
    }
    #endregion
    #region Initialized
    /// <summary>
    /// Sets placeholder texts; the notice string is fetched here without the count and time
    /// arguments that SetGuildWarFareApplyTimeCheck later supplies.
    /// </summary>
    public void InitGuildWarFareApplyDialog()
    {
        m_warFareApplyTimeLabel.text = "-";
        m_warFareApplyGuildLabel.text = UIStringDatas.GetString(UIStringDatas.StringData.GuildWarFareEntryGuildNotice);
    }

    public void InitDialogData()
    {

    }

    public void InitDilaogObject()
    {

    }

    #endregion
    #region Open Dialog And Refresh Dialog
    /// <summary>
    /// Entry point. The integer index is cast to TerritoryType, and the dialog stays inactive, as
    /// Awake left it, until the reply arrives.
    /// </summary>
    public void OpenGuildWarFareApplyDialog(int territoryindex)
    {
        m_currentTerritoryIndex = (TerritoryType)territoryindex;

        Engine.Instance.GuildManager.SendGuildWarfareInfoRequestPacket(m_currentTerritoryIndex, RefreshGuildWarFareApplyDilaog);
    }

    /// <summary>
    /// Reply handler. On failure the dialog fades out with zero duration. Fields, and
    /// GuildManager's ranking count and max player count, are updated only when the reply's guild
    /// matches the player's guild.
    /// </summary>
    public void RefreshGuildWarFareApplyDilaog(bool succeeded, GuildWarfareInfoRequestPacket sent, GuildWarfareInfoConfirmPacket received)
    {
        if(!succeeded)
        {
            fadeOutEffect(0f);

            return;
        }

        if(Engine.Instance.GuildManager.myGuildInfo.GuildID == received.GuildInfo.GuildID)
        {
            m_occupationInfo = received.OccupationInfo;
            m_applicationInfos = received.ApplicationInfos;
            m_applyGuildCount = received.ApplicationGuildCount;
            m_warfareRegistType = received.WarfareProcessType;
            m_isWeekReward = received.IsWeekReward;
            Engine.Instance.GuildManager.TotalWarfareGuildRankingCount = m_applyGuildCount;
            Engine.Instance.GuildManager.MaxPlayUserCount = received.MaxPlayUserCount;
        }

        // Runs even when the guild IDs differ, so the panels are then drawn from whatever the
        // fields held before.
        OnReceiveGilldWarFareInfo((int)m_currentTerritoryIndex);
    }

    /// <summary>
    /// Activating the object triggers OnEnable, which starts the time loop before the panels are
    /// filled.
    /// </summary>
    public void OnReceiveGilldWarFareInfo(int territoryindex)
    {
        Engine.Instance.UIContainer.DisableDimmer();

        this.gameObject.SetActive(true);
        
        SetGuildWarFareApply(territoryindex);
    }
    #endregion
    #region UI SettingFunction
    /// <summary>
    /// Order matters: SetTerritoryInfo must run first, because it sets m_territoryTableInfo and
    /// m_requireLevel, which every later step, SetApplyButton included, reads.
    /// </summary>
    private void SetGuildWarFareApply(int territoryindex)
    {
        SetTerritoryInfo(territoryindex);
        SetGuildWarFareApplyInfo();
        SetOccupationGuildInfo();
        SetOccupationTaxInfo();
        SetBuffList();
        SetApplyButton();
    }

    private void SetTerritoryInfo(int index)
    {
        // The territory row gives the map ID, and the map row gives the minimum player level kept
        // in m_requireLevel.
        m_territoryTableInfo = GuildTerritoryTable.Get(index);

        MapTable.MapInfo info = MapTable.Get(m_territoryTableInfo.m_mapID);

        m_requireLevel = info.RequireLevel;
    }

    private void SetGuildWarFareApplyInfo()
    {
        m_warFareApplyTitleLabel.text = UIStringDatas.GetString(UIStringDatas.StringData.GuildWarFareEntryTerritory, m_territoryTableInfo.m_name);                     
    }

    private void SetOccupationGuildInfo()
    {
        // An Invalid guild ID means nobody occupies the territory, so a fixed "none" string is
        // shown instead of a name.
        if(m_occupationInfo.GuildID != GuildID.Invalid)
        {
            m_occupationGuildNameLabel.text = m_occupationInfo.GuildName;    
        }
        else
        {
            m_occupationGuildNameLabel.text = UIStringDatas.GetString(UIStringDatas.StringData.GuildWarFareOccupInfoNone);
        }
    }

    private void SetOccupationTaxInfo()
    {
        List<TaxData> taxData = new List<TaxData>();

        // m_rewardCount bounds the reads from the parallel m_rewardType and m_rewardValue arrays,
        // yielding one TaxData per reward slot.
        for(int i = 0; i < m_territoryTableInfo.m_rewardCount; i++)
        {
            TaxData data = new TaxData();

            data.m_type = m_territoryTableInfo.m_rewardType[i];
            data.m_value = m_territoryTableInfo.m_rewardValue[i];

            taxData.Add(data);
        }

        m_TaxScrollViewWrap.SetDatas(taxData, false);

    }

    private void SetBuffList()
    {
        // Each buff row of this territory is mapped to its shop item so the icon and description
        // come from the shop table.
        List<GuildAgitTable.GuildAgitTableInfo> buffTables = GuildAgitTable.GetShopInfos((int)m_currentTerritoryIndex);

        m_itemInfo.Clear();

        for(int i = 0; i < buffTables.Count; i++)
        {
            ShopItemInfo info = ShopTable.GetGuildAgitItemInfo(buffTables[i].m_shopTableID).Info;
            m_itemInfo.Add(info);
        }

        //버프 앨범 셋팅
        int buffCount = m_itemInfo.Count;

        for(int i = 0; i < buffCount; i++)
        {
            // Each clone is named with its loop index so a later press can be traced back to
            // m_itemInfo[i].
            GameObject buffRendererObject = (GameObject)Instantiate(m_buffRenderer);
            buffRendererObject.name = m_tooltipRendererName + i.ToString();
            buffRendererObject.transform.parent = m_buffGrid.transform;
            buffRendererObject.transform.localScale = new Vector3(1f, 1f, 1f);
            buffRendererObject.GetComponent<UITextureLoaderFromAssetBundle>().SetTextureName(m_itemInfo[i].IconURL);
        }

        m_buffRenderer.SetActive(false);

        // The grid is laid out before the scroll view resets, so the reset measures the final
        // layout.
        m_buffGrid.Reposition();
        m_buffScroll.ResetPosition();
    }

    /// <summary>
    /// Phase table: TIME_OVER shows the disabled button. REGIST_POSSIBLE shows the apply button
    /// only for a guild master whose guild level and own level both meet the minimums. Any other
    /// phase shows the apply button without letting it be clicked. Example: guild level 3 against a
    /// minimum of 5 gives the disabled button, and clicking it shows the guild-level notice.
    /// </summary>
    private void SetApplyButton()
    {
        GuildMemberInfo myMemberInfo = Engine.Instance.GuildManager.GetMyGuildMemberInfo();

        bool isButtonActive = false;
        bool isApplyObject = false;
        bool isButtonButtonEnable = true;

        if(m_warfareRegistType == ProcessType.TIME_OVER)
        {
            isButtonActive = false;
        }
        else if(m_warfareRegistType == ProcessType.REGIST_POSSIBLE)
        {
            if(myMemberInfo.GuildMemberGrade == GuildMemberGrade.Master &&
                m_territoryTableInfo.m_minGuildLevel <= Engine.Instance.GuildManager.myGuildInfo.GuildLevel.RawValue &&
                m_requireLevel <= Engine.Instance.PlayerInfo.Level.RawValue)
            {
                isButtonActive = true;
                isApplyObject = true;
            }
            else
            {
                isButtonActive = false;
            }


        }
        else
        {
            isButtonActive = true;
            isApplyObject = false;
            isButtonButtonEnable = false;
        }
        
        string costIcon = UIUnitConverter.ProductTypeToIcon(m_territoryTableInfo.m_conditionType, m_territoryTableInfo.m_value);

        // The label shows the raw cost number from the territory row, whatever currency
        // m_conditionType names.
        m_applyCost.text = m_territoryTableInfo.m_value.ToString();
        m_applyObject.SetActive(isApplyObject);
        m_applyEndObject.SetActive(!isApplyObject);


        m_applyButton.isEnabled = isButtonButtonEnable;
        m_applyButton.gameObject.SetActive(isButtonActive);
        m_disableButton.gameObject.SetActive(!isButtonActive);
    }
    #endregion
    #region Check Conditions
    /// <summary>
    /// Compares the territory's cost with the current balance of the currency in m_conditionType;
    /// an unlisted type always fails. Example: a GuildGold cost of 500 against 480 guild gold
    /// returns false.
    /// </summary>
    private bool IsCost()
    {
        bool result = false;

        switch(m_territoryTableInfo.m_conditionType)
        {
            case ProductType.GuildGold:
                result = (m_territoryTableInfo.m_value <= Engine.Instance.GuildManager.MyGuildGold);
                break;
            case ProductType.GuildPoint:
                result = (m_territoryTableInfo.m_value <= Engine.Instance.GuildManager.MyGuildPoint);
                break;
            case ProductType.GuildExp:
                result = (m_territoryTableInfo.m_value <= Engine.Instance.GuildManager.myGuildInfo.GuildExp.RawValue);
                break;
            case ProductType.Gold:
                result = (m_territoryTableInfo.m_value <= Engine.Instance.InventoryManager.CurrentGold.RawValue);
                break;
            case ProductType.Gem:
                result = (m_territoryTableInfo.m_value <= Engine.Instance.InventoryManager.CurrentGem.RawValue);
                break;
            default:
                result = false;
                break;
        }

        return result;
    }

    

    /// <summary>
    /// Writes the labels only while the registration time check passes; otherwise they keep their
    /// previous text.
    /// </summary>
    private void SetGuildWarFareApplyTimeCheck()
    {
        DateTime sinceTime = Util.GetGameTimeSince();

        bool checkResult = Engine.Instance.GuildManager.OnGuildContentTimeCheck(CombatType.GuildWarFare, GuildMethod.Regist);

        if(checkResult == true)
        {
            string timeString = Engine.Instance.GuildManager.GetGuildContentDayOfWeekString(CombatType.GuildWarFare, GuildMethod.Regist);
            m_warFareApplyTimeLabel.text = timeString + UIStringDatas.GetString(UIStringDatas.StringData.GuildWarFareOpenTime,
                Engine.Instance.GuildManager.GetGuildContentStartTimeString(CombatType.GuildWarFare, GuildMethod.Regist),
                Engine.Instance.GuildManager.GetGuildContentEndTimeString(CombatType.GuildWarFare, GuildMethod.Regist));



            DateTime endTime = Engine.Instance.GuildManager.GetGuildContentEndTime(CombatType.GuildWarFare, GuildMethod.Regist);
            TimeSpan time = endTime - sinceTime;
            // Adding 60 seconds makes the truncated minute count round up. Example: 1 h 59 m 30 s
            // left becomes 2 h 0 m 30 s and shows as 2 h 0 m, not 1 h 59 m.
            time = time + new TimeSpan(0, 0, 60);

            m_warFareApplyGuildLabel.text = UIStringDatas.GetString(UIStringDatas.StringData.GuildWarFareEntryGuildNotice, m_applyGuildCount, time.Days, time.Hours, time.Minutes);
           
        }
    }

    /// <summary>
    /// Refreshes the time labels once per second for as long as the coroutine is left running.
    /// </summary>
    private IEnumerator OnGuildWarFareApplyTimeCheck()
    {
        while(m_isTimeCoroutine)
        {
            SetGuildWarFareApplyTimeCheck();

            yield return new WaitForSeconds(1f);
        }
    }

    #endregion

    

    private void ReceiveGuildWarfareRegistConfirmPacke(bool succeeded, GuildWarfareRegistRequestPacket sent, GuildWarfareRegistConfirmPacket received)
    {
        // The transport result and the server's IsSuccess flag are checked here; a failed request
        // leaves the screen block from OnButtonClick to expire by its own two-second timeout.
        if(!succeeded || received == null || !received.IsSuccess)
        {
            return;
        }
        
        // Success path: the dimmer is cleared, the new phase and the registered territory are
        // stored, and the button is redrawn only if the reply concerns this guild and the
        // territory on screen.
        Engine.Instance.UIContainer.DisableDimmer();
        m_warfareRegistType = received.WarfareProcessType;
        Engine.Instance.GuildManager.SetRegistTerritoryId(received.TerritoryID);

        if (Engine.Instance.GuildManager.myGuildInfo.GuildID == received.GuildID && (int)m_currentTerritoryIndex == received.TerritoryID)
        {
            SetApplyButton();
        }
    }


    #region OnGuildTerritoryTaxRenderer
    /// <summary>
    /// Wrap-content callback; data is the TaxData item that SetOccupationTaxInfo passed in.
    /// </summary>
    public void OnGuildTerritoryTaxRenderer(GameObject go, int wrapIndex, int realIndex, object data)
    {
        GuildTerritoryTaxRenderer taxRenderer = go.GetComponent<GuildTerritoryTaxRenderer>();
        TaxData dataTax = (TaxData)data;
        taxRenderer.SetData(dataTax.m_type, dataTax.m_value);
    }
    #endregion
    #region OnButtonClick
    /// <summary>
    /// The apply button acts only in REGIST_POSSIBLE: the cost is checked before the screen is
    /// blocked for two seconds and the request is sent, otherwise a shortage notice appears.
    /// REGIST_COMPLETE does nothing. The disabled button explains why applying is not possible.
    /// </summary>
    public void OnButtonClick(GameObject target)
    {
        if(target == m_applyButton.gameObject)
        {
            if(m_warfareRegistType == ProcessType.REGIST_POSSIBLE)
            {
                if(IsCost())
                {
                    Engine.Instance.UIContainer.BlockScreen(false, 2f);
                    Engine.Instance.GuildManager.SendGuildWarfareRegistRequestPacket(m_currentTerritoryIndex, ReceiveGuildWarfareRegistConfirmPacke);
                }
                else
                {
                    Engine.Instance.UIContainer.CreateNoticeDialog(
                        NoticeType.Ok,
                        UIStringDatas.GetStringData(UIStringDatas.StringData.Notice),
                        UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                        UIStringDatas.GetStringData(UIStringDatas.StringData.GuildGoldLackBuyAgitBuff));
                }
            }
            else if(m_warfareRegistType == ProcessType.REGIST_COMPLETE)
            {
            }
        }
        else if(target == m_disableButton.gameObject)
        {
            GuildMemberInfo myGuildMemberInfo = Engine.Instance.GuildManager.GetMyGuildMemberInfo();

            if(m_warfareRegistType == ProcessType.TIME_OVER)
            {
                // A positive registered territory ID is checked before the member grade, so the
                // "entry finished" notice wins over the master-only notice.
                if (Engine.Instance.GuildManager.GetRegistTerritoryId() > 0)
                {
                    Engine.Instance.UIContainer.CreateNoticeDialog(
                        NoticeType.Ok,
                        UIStringDatas.GetStringData(UIStringDatas.StringData.Notice),
                        UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                        UIStringDatas.GetStringData(UIStringDatas.StringData.WarFareEntryFinished));
                }
                else if(myGuildMemberInfo.GuildMemberGrade != GuildMemberGrade.Master)
                {
                    Engine.Instance.UIContainer.CreateNoticeDialog(
                        NoticeType.Ok,
                        UIStringDatas.GetStringData(UIStringDatas.StringData.Notice),
                        UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                        UIStringDatas.GetStringData(UIStringDatas.StringData.WarFareEntryGuildMaster));
                }
            }
            else
            {
                // For every phase other than TIME_OVER, the player level is checked before the
                // guild level, so only the first unmet requirement is reported; if both pass, no
                // notice appears.
                if (m_requireLevel > Engine.Instance.PlayerInfo.Level.RawValue)
                {
                    Engine.Instance.UIContainer.CreateNoticeDialog(
                        NoticeType.Ok,
                        UIStringDatas.GetStringData(UIStringDatas.StringData.Notice),
                        UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                        UIStringDatas.GetStringData(UIStringDatas.StringData.NotEnoughLevel));
                }
                else if(m_territoryTableInfo.m_minGuildLevel > Engine.Instance.GuildManager.myGuildInfo.GuildLevel.RawValue)
                {
                    Engine.Instance.UIContainer.CreateNoticeDialog(
                        NoticeType.Ok,
                        UIStringDatas.GetStringData(UIStringDatas.StringData.Notice),
                        UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                        UIStringDatas.GetStringData(UIStringDatas.StringData.WarFareEntryGuildLevel));
                }
            }
        }
    }

    public void OnHelpButtonClick(GameObject target)
    {
        if(target == m_helpButton.gameObject)
        {
            Engine.Instance.UIContainer.CreateHelpDialog(HelpType.Help_GuildWarFare, SubHelpType.Help_GuildWarFare_1);
        }
    }

    /// <summary>
    /// A name without '_' gives index -1 and an empty tooltip; a suffix that is not a number makes
    /// int.Parse throw.
    /// </summary>
    public void OnBuffButtonPress(GameObject target)
    {
        string[] arrString = target.gameObject.name.Split('_');

        // 인덱스 가져 오기
        int renderIndex = arrString.Length > 1 ? int.Parse(arrString[1]) : -1;

        string toolTipString = renderIndex > -1 ? m_itemInfo[renderIndex].Desc : string.Empty;

        // Tooltip 출력.
        m_toolTipRenderer = Engine.Instance.UIContainer.CreateTooltipRenderer(toolTipString, (int)m_toolTipPosition.transform.localPosition.x, (int)m_toolTipPosition.transform.localPosition.y, true);
    }

    /// <summary>
    /// Closes the tooltip opened by the press through its own click handler, then drops the
    /// reference so a repeated release does nothing.
    /// </summary>
    public void OnBuffButtonRelease()
    {
        if (m_toolTipRenderer != null)
        {
            m_toolTipRenderer.OnButtonClick();
            m_toolTipRenderer = null;
        }
    }

    public void OnExitButtonClick()
    {
        Dispose();
    }

    /// <summary>
    /// Forwards the shop index from the top bar to the host's action, if one is set.
    /// </summary>
    public void OnGoShop(int index)
    {
        if (m_showShopDialog != null)
        {
            m_showShopDialog(index);
        }
    }
    #endregion
    #region UnityBehaviour fuction
    /// <summary>
    /// The dialog deactivates itself right away and blocks the screen for two seconds while the
    /// info request is outstanding.
    /// </summary>
    protected override void Awake()
    {
        InitializeTopGoodsBar();
        InitializeDialog();

        this.gameObject.SetActive(false);

        Engine.Instance.UIContainer.BlockScreen(false, 2f);

        base.Awake();
    }

    /// <summary>
    /// Starts the time loop only if none is running, and subscribes the tax renderer each time the
    /// dialog is enabled.
    /// </summary>
    protected override void OnEnable()
    {
        if(m_timeCoroutine == null)
        {
            m_isTimeCoroutine = true;
            m_timeCoroutine = OnGuildWarFareApplyTimeCheck();
            StartCoroutine(m_timeCoroutine);
        }

        m_TaxScrollViewWrap.onInitializeItem += OnGuildTerritoryTaxRenderer;

        base.OnEnable();
    }

    
    /// <summary>
    /// Clearing m_timeCoroutine lets the next OnEnable start a fresh loop, and the unsubscribe
    /// pairs with OnEnable so the handler is never attached twice.
    /// </summary>
    protected override void OnDisable()
    {
        if(m_timeCoroutine != null)
        {
            StopCoroutine(m_timeCoroutine);

            m_timeCoroutine = null;
        }

        m_TaxScrollViewWrap.onInitializeItem -= OnGuildTerritoryTaxRenderer;

        base.OnDisable();
    }

    /// <summary>
    /// The host's dispose action runs before base.Dispose.
    /// </summary>
    protected override void Dispose()
    {
        if(m_dialogDisposeEvent != null)
        {
            m_dialogDisposeEvent();
        }

        base.Dispose();
    }
    #endregion


    #region Class

    /// <summary>
    /// One reward slot of the territory: a currency type and its amount, drawn by
    /// GuildTerritoryTaxRenderer.
    /// </summary>
    public class TaxData
    {
        public ProductType m_type;
        public int m_value;
    }
    #endregion
}
