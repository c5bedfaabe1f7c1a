/*
 * Drives the guild main screen: it requests the player's guild info, then the guild warfare base
 * info, and shows itself only after both replies arrive, filling the name, emblem, experience
 * gauge, rankings, territory map and menu badges. OpenGuildMainDialog starts the chain, and each
 * confirm handler either passes control to the next step or fades the dialog out on failure. While
 * enabled, a coroutine checks once a second whether warfare registration, warfare battle or guild
 * battle time is open, shows and places the two notice panels, and stores the current warfare
 * phase. That phase decides whether territory clicks and queued callbacks open the apply dialog or
 * the warfare dialog.
 */
using Protocol = ServerLibrary.Packets;
using GuildProtocol = ServerLibrary.Packets.Guild;
using GuildWarFareProtocol = ServerLibrary.Packets.GuildWarfare;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Assets.Script.Engine;
using Assets.Script.Engine.Option;
using Assets.Script.Common;

public class GuildMainDialog : DialogComponent
{
    /// <summary>
    /// A queued request in GuildManager.m_uiCallBack that CheckUICallBack turns into opening a
    /// sub-dialog; m_value is used only by the warfare types, where it carries the territory index.
    /// </summary>
    public struct UICallBack
    {
        public UIBundleType m_type;
        public int m_value;
    }

    /// <summary>
    /// INFO through AGIT (0 to 6) index both m_guildMenuButton and m_newbadge, so both arrays need
    /// at least seven entries in this order; NONE is never used as an index.
    /// </summary>
    private enum MenuButtonType
    {
        NONE = -1,
        INFO,
        BOARD,
        MISSION,
        RANKING,
        SHOP,
        BATTLE,
        AGIT
    }

    /// <summary>
    /// GuildWarFare (0) and GuildBattle (1) index m_guildMainNoticeDialog, m_guildMainNoticeLabel
    /// and m_noticePosition, which keeps each panel paired with its own slot position.
    /// </summary>
    private enum GuildNoticeType
    {
        GuildWarFare,
        GuildBattle,
    }

    [Header("[Top Goood Bar]")]
    [SerializeField]
    private TopGoodsBar m_topGoodsBarPrefab;

    // Guild Info
    [Header("[Guild Info]")]
    [SerializeField]
    private UIProgressBar m_guildExpGauge;
    [SerializeField]
    private UILabel m_guildExpLabel;
    [SerializeField]
    private UILabel m_guildNameLabel;
    [SerializeField]
    private UITexture m_guildbaseInnerTexture;
    [SerializeField]
    private UITexture m_guildbaseOutterTexture;
    [SerializeField]
    private UITextureLoaderFromAssetBundle m_guildMarkTexture;

    // Guild Territory
    [Header("[Guild Territory]")]
    [SerializeField]
    private UITextureLoaderFromAssetBundle m_mainTexture;
    [SerializeField]
    private UIButton m_guildTerritoryGradeButton;

    [SerializeField]
    private UIButton[] m_guildTerritoryButton;

    [SerializeField]
    private UILabel m_guildBattleMainInfoLabel;

    [SerializeField]
    private UILabel m_guildWarFareMainInfoLabel;

    [SerializeField]
    private UILabel m_guildWarFareMainInfoAreaLabel;

    // Guild Notice
    [Header("[Guild Notice]")]
    [SerializeField]
    private GameObject[] m_guildMainNoticeDialog;
    [SerializeField]
    private UILabel[] m_guildMainNoticeTitleLabel;
    [SerializeField]
    private UILabel[] m_guildMainNoticeLabel;
    [SerializeField]
    private Transform[] m_noticePosition;
    [SerializeField]
    private UILabel m_noBattleTimeLabel;

    // Guild Menu Button
    [Header("[Guild Menu Button]")]
    [SerializeField]
    private UIButton[] m_guildMenuButton;

    [SerializeField]
    private GameObject[] m_newbadge;

    [Header("[Data]")]
    [SerializeField]
    private string m_mainTextureName = "GuildMap_BG";
    /// <summary>
    /// Holds an invalid guild placeholder until ReceiveGuildInfoConfirmPacket replaces it;
    /// SetMyGuildInfo reads this field, not GuildManager.myGuildInfo.
    /// </summary>
    private Protocol.Guild.GuildInfo m_targetGuildInfo = GuildManager.MakeInvalidGuildInfo();
    private List<Protocol.Guild.GuildMemberInfo> m_targetGuildMemberInfos;
    /// <summary>
    /// Filled from the warfare base-info reply and sorted by TerritoryID there, so position i lines
    /// up with territory button i in SetGuildWarFareAreaInfo and SetGuildMainGuildInfo.
    /// </summary>
    private Protocol.Guild.TerritoryOccupationGuildInfo[] m_territoryOccupationGuildInfos;

    private TopGoodsBar m_topGoodsBar;

    private IEnumerator m_timeCoroutine;
    /// <summary>
    /// Loop condition of OnGuildMainTimeCheck; the loop is ended by StopCoroutine in OnDisable
    /// rather than by clearing this flag.
    /// </summary>
    private bool m_isTimeCoroutine;

    private bool m_hasAgit = false;
    private int m_activeAgitBuff = -1;

    /// <summary>
    /// Rankings stay at -1 until the base-info reply arrives; the label setters treat any value of
    /// 0 or below as "no ranking".
    /// </summary>
    private int m_guildBattleRanking = -1;
    private int m_guildWarFareRanking = -1;
    /// <summary>
    /// Ranks from 1 up to this value are shown as numbers, and larger ranks get the rank-none text;
    /// for example, with 100, rank 57 is printed and rank 150 is not.
    /// </summary>
    public int m_limitRanking = 100;

    /// <summary>
    /// Written every second by OnGuildWarFareTimeCheck: Regist while the registration window is
    /// open, otherwise Battle. It selects the warfare label text, the notice text and which
    /// territory dialog opens.
    /// </summary>
    private GuildMethod m_currentWarFareType;

    private TerritoryType m_guildWarFareTerriotory = TerritoryType.NONE;
    /// <summary>
    /// True when the last base-info reply listed at least one territory with an owning guild; it
    /// gates the weekly result popup.
    /// </summary>
    private bool m_isLastWeekOccupationResult = false;

    private DontShowEventHistory m_eventHistory;

    public Action<int> m_showShopDialog;

    /// <summary>
    /// Builds the goods bar and resets the state, then hides the object, so the dialog stays
    /// invisible until OnReceiveGilldWarFareBaseInfo activates it after both server replies.
    /// </summary>
    protected override void Awake()
    {
        InitializeTopGoodsBar();
        InitializeDialog();
        InitializeTexture();

        gameObject.SetActive(false);

        Engine.Instance.UIContainer.BlockScreen(false, 2.0f);
        base.Awake();
    }

    protected override void OnEnable()
    {
        // The null check prevents a second time-check loop from starting; OnDisable stops the loop
        // and clears the reference, so each enable gets exactly one running coroutine.
        if (m_timeCoroutine == null)
        {
            m_isTimeCoroutine = true;
            m_timeCoroutine = OnGuildMainTimeCheck();
            StartCoroutine(m_timeCoroutine);
        }

        base.OnEnable();
    }

    protected override void OnDisable()
    {
        if (m_timeCoroutine != null)
        {
            StopCoroutine(m_timeCoroutine);
            m_timeCoroutine = null;
        }

        base.OnDisable();
    }

    private void InitializeTopGoodsBar()
    {
        // The bar is created only once per dialog instance and is parented under this transform so
        // it is shown and hidden with the dialog.
        if (m_topGoodsBar == null)
        {
            // Bar type 0 is chosen when the player has no guild (GuildID is Invalid) and 1
            // otherwise.
            TopGoodsBarType topGoodsType =
                (TopGoodsBarType)(Engine.Instance.GuildManager.myGuildInfo.GuildID == Protocol.GuildID.Invalid ? 0 : 1);

            m_topGoodsBar = Instantiate(m_topGoodsBarPrefab) as TopGoodsBar;
            m_topGoodsBar.transform.parent = transform;
            m_topGoodsBar.transform.localScale = Vector3.one;
            // The exit button routes to OnExitButtonClick (fade out) and the shop button routes to
            // OnGoShop, which forwards to m_showShopDialog.
            m_topGoodsBar.SetData(UIStringDatas.GetStringData(UIStringDatas.StringData.GuildDialogTitle), OnExitButtonClick, OnGoShop, null, topGoodsType);
        }
    }

    /// <summary>
    /// Puts the time-check, ranking, territory and last-week flags back to their "nothing received"
    /// defaults before any packet arrives.
    /// </summary>
    private void InitializeDialog()
    {
        m_timeCoroutine = null;
        m_isTimeCoroutine = false;
        m_activeAgitBuff = -1;
        m_guildBattleRanking = -1;
        m_guildWarFareRanking = -1;
        m_guildWarFareTerriotory = TerritoryType.NONE;
        m_isLastWeekOccupationResult = false;
    }

    private void InitializeTexture()
    {
        m_mainTexture.SetTextureName(m_mainTextureName);
    }

    private void InitDialogData()
    {
    }

    /// <summary>
    /// Hides every notice panel, so the coroutine's change-only toggling in SetNoticeTimeObejct
    /// starts from a known inactive state.
    /// </summary>
    private void InitDilaogObject()
    {
        // Off Menu Dialog
        for (int i = 0; i < m_guildMainNoticeDialog.Length; ++i)
        {
            m_guildMainNoticeDialog[i].SetActive(false);
        }
    }

    public void InitGuildMainDialog()
    {
        InitDialogData();
        InitDilaogObject();
    }

    /// <summary>
    /// Starts the two-step load only for a player who has joined a guild; otherwise nothing is
    /// requested and the dialog stays hidden.
    /// </summary>
    public void OpenGuildMainDialog()
    {
        if (Engine.Instance.GuildManager.HasJoinedGuild() == true)
        {
            Protocol.GuildID targetGuildID = Engine.Instance.GuildManager.myGuildInfo.GuildID;

            Engine.Instance.GuildManager.SendGuildInfoRequestPacket(targetGuildID, true, ReceiveGuildInfoConfirmPacket);
        }
    }

    public void RefreshGuildMainDialog()
    {
        InitGuildMainDialog();
    }


    /// <summary>
    /// Second step of the load: it asks for warfare base info for the player's own guild, and the
    /// reply is handled by ReceiveGuildWarfareBaseInfoConfirmPacket.
    /// </summary>
    public void OnReceiveGuildMainInfo()
    {
        Engine.Instance.GuildManager.SendGuildWarfareBaseInfoRequestPacket(Engine.Instance.GuildManager.myGuildInfo.GuildID, ReceiveGuildWarfareBaseInfoConfirmPacket);
    }

    /// <summary>
    /// Final step of the load. Activating the object triggers OnEnable, and the coroutine's first
    /// pass runs at once, so m_currentWarFareType is already set when the warfare label is built
    /// below.
    /// </summary>
    public void OnReceiveGilldWarFareBaseInfo()
    {
        Engine.Instance.UIContainer.DisableDimmer();
        this.gameObject.SetActive(true);

        SetMyGuildInfo();
        SetGuildBattleMainInfo(m_guildBattleRanking);
        SetGuildWarFareMainInfo(m_guildWarFareRanking, m_guildWarFareTerriotory);
        SetGuildWarFareAreaInfo();

        InvalidateGuildButton();

        // Runs last, after the map and badges are filled, so the weekly result popup opens over a
        // fully populated screen.
        CheckWeeklyGuildWarFareResult();
    }

    /// <summary>
    /// Recomputes every menu badge from GuildManager state. It is passed as the callback to each
    /// sub-dialog created here, so badges are refreshed and one queued UI callback is consumed
    /// whenever that callback runs.
    /// </summary>
    private void InvalidateGuildButton()
    {
        // The info badge lights while there is at least one pending guild join request.
        bool isTarget = Engine.Instance.GuildManager.myGuildAcceptInfos.Count > 0;
        m_newbadge[(int)MenuButtonType.INFO].SetActive(isTarget);

        isTarget = false;
        m_newbadge[(int)MenuButtonType.BOARD].SetActive(isTarget);

        // When the UseGuildMissionWeeklyTab formula value is 0, the weekly-aware mission check is
        // replaced by the non-weekly one.
        isTarget = Engine.Instance.GuildManager.IsGuildMissionClear();
        if (GuildFormulaTable.GetGuildFormulaInfo(GuildFormulaName.UseGuildMissionWeeklyTab).Value == 0)
            isTarget = Engine.Instance.GuildManager.IsGuildMissionClearNotWeekly();
        m_newbadge[(int)MenuButtonType.MISSION].SetActive(isTarget);

        isTarget = false;
        m_newbadge[(int)MenuButtonType.RANKING].SetActive(isTarget);

        isTarget = false;
        m_newbadge[(int)MenuButtonType.SHOP].SetActive(isTarget);

        isTarget = false;
        m_newbadge[(int)MenuButtonType.BATTLE].SetActive(isTarget);
        
        // Set Agit Button
        InitGuildAgitButton();

        // UI Call Back Check
        CheckUICallBack();
    }

    /// <summary>
    /// Consumes at most one queued request per call. Further entries wait for the next
    /// InvalidateGuildButton run, which the opened dialog's callback triggers.
    /// </summary>
    private void CheckUICallBack()
    {
        // UI CallBack Queue가 비어있으면 return
        if (Engine.Instance.GuildManager.m_uiCallBack.Count < 1)
            return;

        UICallBack tmpiCallBack = Engine.Instance.GuildManager.m_uiCallBack.Dequeue();

        switch (tmpiCallBack.m_type)
        {
            case UIBundleType.GuildInfoDialog:
                OpenGuildInfoDialog();
                break;
            case UIBundleType.GuildBoardDialog:
                OpenGuildBoardDialog();
                break;
            case UIBundleType.GuildMissionDialog:
                OpenGuildMissionDialog();
                break;
            case UIBundleType.GuildRankingDialog:
                OpenGuildRankingDialog();
                break;
            case UIBundleType.GuildVersusDialog:
                OpenGuildBattleDialog();
                break;
            case UIBundleType.ShopDialog:
                OpenGuildShopDialog();
                break;
            case UIBundleType.GuildWarFareApplyDialog:
            case UIBundleType.GuildWarfareDialog:
                // For the warfare types, m_value carries the territory index, and the current
                // phase picks the dialog exactly as OnTerritoryButtonClick does.
                int territoryInedx = tmpiCallBack.m_value;

                if (m_currentWarFareType == GuildMethod.Regist)
                {
                    Engine.Instance.UIContainer.CreateGuildWarFareApplyDialog(territoryInedx,
                        InvalidateGuildButton);
                }
                else
                {
                    Engine.Instance.UIContainer.CreateGuildWarFareDialog(territoryInedx,
                        InvalidateGuildButton);
                }
                
                break;
        }
    }

    /// <summary>
    /// Sets the agit badge and whether the agit button is visible at all; the button shows only
    /// when the last base-info reply reported HasAGIT.
    /// </summary>
    public void InitGuildAgitButton()
    {
        bool isMark = false;

		// The badge starts lit only when an agit buff shop item is recorded (ID above -1) and its
		// active time has seconds left.
		if (Engine.Instance.GuildManager.GetGuildBuffAShopTableID() > -1) {
			if (Engine.Instance.GuildManager.GetShopActiveEndTimeSec().TotalSeconds > 0)
            {
                isMark = true;
                List<TimeOptionManager.TimeOption> timeOptions = Engine.Instance.TimeOptionManager.GetTimeOptions;
                // Only the first time option stamped GuildBuff is examined. It clears the mark,
                // and then relights it when its option type differs from the first option type of
                // the agit item's package, so a buff that does not match the purchased item still
                // shows the badge.
                foreach (TimeOptionManager.TimeOption timeOption in timeOptions) {
                    if (timeOption.m_timeOptionInfo.TimeOptionStamp == Protocol.TimeOptionStamp.GuildBuff) {
                        isMark = false;

                        OptionValue ov = new OptionValue(timeOption.m_timeOptionInfo.OptionType, timeOption.m_timeOptionInfo.OptionValue);
                        OptionTableInfo option = OptionTable.GetInfo(new OptionTableID(OptionTableID.OptionCat.Stage, ShopTable.GetGuildAgitItemInfo(Engine.Instance.GuildManager.GetGuildBuffAShopTableID()).Info.PackageItemID));

                        if (timeOption.m_timeOptionInfo.OptionType != OptionTable.GetInfo(option.ID).OptionValue(0).Type)
                        {
                            isMark = true;
                        }
                        break;
                    }
                }
            }
        }

        // Either an unclaimed tax reward or the buff mismatch lights the agit badge.
        bool isNewbadge = Engine.Instance.GuildManager.GetTaxRewardState() || isMark;
        m_newbadge[(int)MenuButtonType.AGIT].SetActive(isNewbadge);
        m_guildMenuButton[(int)MenuButtonType.AGIT].gameObject.SetActive(m_hasAgit);
    }

    /// <summary>
    /// Every Open* helper below repeats the guild check, because they are also reached from queued
    /// callbacks and not only from button clicks.
    /// </summary>
    private void OpenGuildInfoDialog()
    {
        if (GuildInfoExtensions.IsValidGuildInfo(Engine.Instance.GuildManager.myGuildInfo) == true)
        {
            Engine.Instance.UIContainer.CreateGuildInfoDialog(Engine.Instance.GuildManager.myGuildInfo.GuildID, 0, false, InvalidateGuildButton);
        }
    }

    private void OpenGuildBoardDialog()
    {
        if (Engine.Instance.GuildManager.HasJoinedGuild() == true)
        {
            Engine.Instance.UIContainer.CreateGuildBoardDialog(InvalidateGuildButton);
        }
    }

    private void OpenGuildMissionDialog()
    {
        if (Engine.Instance.GuildManager.HasJoinedGuild() == true)
        {
            Engine.Instance.UIContainer.CreateGuildMissionDialog(InvalidateGuildButton);
        }
    }

    private void OpenGuildRankingDialog()
    {
        if (Engine.Instance.GuildManager.HasJoinedGuild() == true)
        {
            Engine.Instance.UIContainer.CreateGuildRankingDialog(InvalidateGuildButton);
        }
    }

    private void OpenGuildShopDialog()
    {
        if (Engine.Instance.GuildManager.HasJoinedGuild() == true)
        {
            Engine.Instance.UIContainer.CreateShopDialog(ShopType.Guild, 0, InvalidateGuildButton);
        }
    }

    private void OpenGuildAgitDialog()
    {
        if (Engine.Instance.GuildManager.HasJoinedGuild() == true)
        {
            // Unlike the other menu dialogs, the agit channel dialog gets no callback, so closing
            // it does not re-evaluate the badges.
            Engine.Instance.UIContainer.CreateGuildAgitSelectChannelDialog(null);
        }
    }

    private void OpenGuildBattleDialog()
    {
        if (Engine.Instance.GuildManager.HasJoinedGuild() == true)
        {
            Engine.Instance.UIContainer.CreateGuildVersusDialog(InvalidateGuildButton);
        }
    }

    /// <summary>
    /// Shows last week's territory results at most once per calendar week, using a timestamp that
    /// ShowWeeklyGuildWarFareResult stores in local data.
    /// </summary>
    private void CheckWeeklyGuildWarFareResult()
    {
        // 처음 점령전 입장하는 경우
        if (LocalDataContainer.WarFareWeeklyResult == string.Empty)
        {
            // When no timestamp has been saved yet, the popup appears as soon as any territory has
            // an owner.
            if (m_isLastWeekOccupationResult)
            {
                ShowWeeklyGuildWarFareResult();
            }
        }
        else
        {
            // The stored value was written with DateTime.ToString and is read back with
            // DateTime.Parse, both under the current culture.
            DateTime resultDateTime = DateTime.Parse(LocalDataContainer.WarFareWeeklyResult);

            // 현재 저장된 시간으로 한주가 지났는지 확인
            System.Globalization.DateTimeFormatInfo ci = System.Globalization.DateTimeFormatInfo.CurrentInfo;
            System.Globalization.Calendar cal = ci.Calendar;
            // Week numbers follow the current culture's calendar, week rule and first day of week;
            // for example, a saved week of 12 and a current week of 13 trigger the popup again.
            int savedWeek = cal.GetWeekOfYear(resultDateTime, ci.CalendarWeekRule, ci.FirstDayOfWeek);
            int currentWeek = cal.GetWeekOfYear(Util.GetGameTimeSince(), ci.CalendarWeekRule, ci.FirstDayOfWeek);

            if (m_isLastWeekOccupationResult && savedWeek != currentWeek)
            {
                ShowWeeklyGuildWarFareResult();
            }
        }
    }

    /// <summary>
    /// Records the time shown, using game time, and saves it at once, so reopening the screen in
    /// the same week does not show the popup again.
    /// </summary>
    private void ShowWeeklyGuildWarFareResult()
    {
        Engine.Instance.UIContainer.CreateGuildWarFareGradeInfoDialog(m_territoryOccupationGuildInfos);
        LocalDataContainer.WarFareWeeklyResult = Util.GetGameTimeSince().ToString();
        LocalDataContainer.SaveData();
    }

    // 지역타입에 대한 배열접근을 위해, 지역의 uselType에서 1을 뺀다.
    private int GetTerritoryTypeArrayIndex(TerritoryType useType)
    {
        // For example, TerritoryType 3 maps to array slot 2; callers pass only types 1 to 10.
        return (int)useType - 1;
    }

    /// <summary>
    /// At or above the MaxGuildLevel formula value, the gauge is pinned full with the maximum text;
    /// otherwise the fill is current experience divided by the level's required experience.
    /// </summary>
    private void SetMyGuildInfo()
    {
        SetGuildName(m_targetGuildInfo.GuildLevel.RawValue, m_targetGuildInfo.GuildName);
        SetGuildEmblem(m_targetGuildInfo.GuildEmblem);

        if (m_targetGuildInfo.GuildLevel.RawValue >= GuildFormulaTable.GetGuildFormulaInfo(GuildFormulaName.MaxGuildLevel).Value)
        {
            m_guildExpGauge.value = 1.0f;
            m_guildExpLabel.text = UIStringDatas.GetString(UIStringDatas.StringData.ReadableLevelMaximumExp);
        }
        else
        {
            // For example, 250 experience out of a 1000 requirement gives 0.25, which fills the
            // gauge to a quarter, and the "P" format shows it as a percent string such as 25.00 %.
            float guildCurrentExp = (float)m_targetGuildInfo.GuildExp.RawValue / GuildLevelTable.GetGuildLevelInfo(m_targetGuildInfo.GuildLevel).Level_NeedExp;
            m_guildExpGauge.value = guildCurrentExp;
            m_guildExpLabel.text = guildCurrentExp.ToString("P");
        }
    }

    public void SetGuildName(int level, string guildName)
    {
        m_guildNameLabel.text = UIStringDatas.GetString(UIStringDatas.StringData.ReadableLevel, level) + " " + guildName;
    }

    /// <summary>
    /// The main mark texture name comes from the flag table by MainIndex, and each of the three
    /// colors is converted from its packed int form by Util.IntToColor.
    /// </summary>
    public void SetGuildEmblem(Protocol.Guild.GuildEmblemInfo guildEmblem)
    {
        m_guildMarkTexture.SetTextureName(GuildFlagMainMarkTable.GetGuildFlagMainMarkInfo(guildEmblem.MainIndex).IconName);
        m_guildMarkTexture.GetComponent<UITexture>().color = Util.IntToColor(guildEmblem.MainColor);
        m_guildbaseInnerTexture.color = Util.IntToColor(guildEmblem.BaseInnerColor);
        m_guildbaseOutterTexture.color = Util.IntToColor(guildEmblem.BaseOutterColor);
    }

    /// <summary>
    /// Walks territory types 1 to 10, so both m_guildTerritoryButton and
    /// m_territoryOccupationGuildInfos need at least ten entries, sorted so that slot i-1 holds
    /// territory i.
    /// </summary>
    private void SetGuildWarFareAreaInfo()
    {
        for (int i = 1; i < 11; i++)
        {
            int targetIndex = GetTerritoryTypeArrayIndex((TerritoryType)i);
            OccupationGuildInfo occupationGuildInfo = m_guildTerritoryButton[targetIndex].GetComponent<OccupationGuildInfo>();
            
            // Occupied territories show the owning guild's data. Unowned ones get only the
            // territory number i, so the button can still display its default state.
            if (m_territoryOccupationGuildInfos[targetIndex].GuildID != Protocol.GuildID.Invalid)
            {
                occupationGuildInfo.SetData(m_territoryOccupationGuildInfos[targetIndex]);
            }
            else
            {
                occupationGuildInfo.SetData(i);
            }
        }
    }

    /// <summary>
    /// For example, with a limit of 100: rank 0 gives the no-ranking text, rank 42 gives the rank
    /// text with 42, and rank 101 gives the rank-none text.
    /// </summary>
    private void SetGuildBattleMainInfo(int rank)
    {
        if (rank <= 0)
        {
            m_guildBattleMainInfoLabel.text = UIStringDatas.GetString(UIStringDatas.StringData.CharacterDetailNoRanking);
        }
        else if (rank <= m_limitRanking)
        {
            m_guildBattleMainInfoLabel.text = UIStringDatas.GetString(UIStringDatas.StringData.GuildBattleRank, rank);
        }
        else
        {
            m_guildBattleMainInfoLabel.text = UIStringDatas.GetString(UIStringDatas.StringData.GuildWarFareRankNone);
        }
    }

    /// <summary>
    /// During registration both ranking and area are replaced by the entry text. In the battle
    /// phase the same three rank bands as guild battle apply, and the area label shows the
    /// territory's table name.
    /// </summary>
    private void SetGuildWarFareMainInfo(int rank, TerritoryType territoryIndex)
    {
        if (m_currentWarFareType == GuildMethod.Regist)
        {
            m_guildWarFareMainInfoLabel.text = UIStringDatas.GetString(UIStringDatas.StringData.GuildWarFareEntryText);
            m_guildWarFareMainInfoAreaLabel.text = string.Empty;
        }
        else
        {
            if (rank <= 0)
            {
                m_guildWarFareMainInfoLabel.text = UIStringDatas.GetString(UIStringDatas.StringData.CharacterDetailNoRanking);
            }
            else if (rank <= m_limitRanking)
            {
                m_guildWarFareMainInfoLabel.text = UIStringDatas.GetString(UIStringDatas.StringData.GuildBattleRank, rank);
            }
            else
            {
                m_guildWarFareMainInfoLabel.text = UIStringDatas.GetString(UIStringDatas.StringData.GuildWarFareRankNone);
            }

            switch (territoryIndex)
            {
                case TerritoryType.NONE:
                    m_guildWarFareMainInfoAreaLabel.text = UIStringDatas.GetString(UIStringDatas.StringData.NoneTerritoryOccupData);
                    break;
                default:
                    m_guildWarFareMainInfoAreaLabel.text = GuildTerritoryTable.Get((int)territoryIndex).m_name;
                    break;
            }
        }
    }

    /// <summary>
    /// Maps each of the two notice types to the other one, so the positioning code can look at the
    /// panel on the other side.
    /// </summary>
    private GuildNoticeType ReverseGuildNoticeType(GuildNoticeType currentType)
    {
        if(currentType == GuildNoticeType.GuildBattle)
        {
            return GuildNoticeType.GuildWarFare;
        }

        return GuildNoticeType.GuildBattle;
    }

    /// <summary>
    /// Resets the changed panel to the center first. Only when both panels end up active are they
    /// moved to their own side slots, and deactivating one moves the remaining panel back to the
    /// center.
    /// </summary>
    private void SetNoticeTimeObejctPosition(bool isActive, GuildNoticeType currentType)
    {
        GuildNoticeType reverseType = ReverseGuildNoticeType(currentType);

        m_guildMainNoticeDialog[(int)currentType].transform.localPosition = m_noticePosition[(int)NoticeTimeObjectPositionNum.CENTER].localPosition;

        if(isActive)
        {
            // 양쪽다 있는 경우에만 수정
            if (m_guildMainNoticeDialog[(int)reverseType].activeSelf)
            {
                m_guildMainNoticeDialog[(int)currentType].transform.localPosition = m_noticePosition[(int)currentType].localPosition;
                m_guildMainNoticeDialog[(int)reverseType].transform.localPosition = m_noticePosition[(int)reverseType].localPosition;
            }
        }
        else
        {
            m_guildMainNoticeDialog[(int)reverseType].transform.localPosition = m_noticePosition[(int)NoticeTimeObjectPositionNum.CENTER].localPosition;
        }
    }

    /// <summary>
    /// Acts only when the active state really changes, so the once-a-second coroutine does not
    /// rewrite position and text on every pass.
    /// </summary>
    private void SetNoticeTimeObejct(bool isActive, GuildNoticeType currentType)
    {
        if (m_guildMainNoticeDialog[(int)currentType].activeSelf != isActive)
        {
            m_guildMainNoticeDialog[(int)currentType].SetActive(isActive);
            SetNoticeTimeObejctPosition(isActive, currentType);
            SetNoticeTimeLabel(currentType);
        }
    }

    /// <summary>
    /// Writes the panel title onto the panel's own UILabel and the time range into the paired
    /// label. The warfare times are taken for the current phase, so registration and battle show
    /// different windows.
    /// </summary>
    private void SetNoticeTimeLabel(GuildNoticeType currentType)
    {
        string noticeWindowData = string.Empty;
        string noticeTimeData = string.Empty;

        if (currentType == GuildNoticeType.GuildBattle)
        {
            noticeWindowData = UIStringDatas.GetString(UIStringDatas.StringData.GuildBattleOpenText);

            noticeTimeData = UIStringDatas.GetString(UIStringDatas.StringData.GuildBattleOpenTime,
                Engine.Instance.GuildManager.GetGuildContentStartTimeString(CombatType.GuildBattle, GuildMethod.Battle),
                Engine.Instance.GuildManager.GetGuildContentEndTimeString(CombatType.GuildBattle, GuildMethod.Battle));
        }
        else
        {
            string startTime = Engine.Instance.GuildManager.GetGuildContentStartTimeString(CombatType.GuildWarFare, m_currentWarFareType);
            string endTime = Engine.Instance.GuildManager.GetGuildContentEndTimeString(CombatType.GuildWarFare, m_currentWarFareType);

            if (m_currentWarFareType == GuildMethod.Regist)
            {
                noticeWindowData = UIStringDatas.GetString(UIStringDatas.StringData.GuildWarFareEntryTime);
            }
            else
            {
                noticeWindowData = UIStringDatas.GetString(UIStringDatas.StringData.GuildWarFareOpenText);
            }

            noticeTimeData = UIStringDatas.GetString(UIStringDatas.StringData.GuildWarFareOpenTime, startTime, endTime);
        }

        m_guildMainNoticeDialog[(int)currentType].GetComponent<UILabel>().text = noticeWindowData;
        m_guildMainNoticeLabel[(int)currentType].text = noticeTimeData;
    }

    /// <summary>
    /// Checks the registration window first and falls back to the battle window. The phase
    /// therefore ends up Regist only while registration is open, and Battle otherwise, even when
    /// neither window is open.
    /// </summary>
    private bool OnGuildWarFareTimeCheck()
    {
        DateTime nextBattleDateTime;
        bool isResult = Engine.Instance.GuildManager.IsAvailableBattleTime(out nextBattleDateTime, CombatType.GuildWarFare, GuildMethod.Regist);
        m_currentWarFareType = GuildMethod.Regist;

        if (isResult == false)
        {
            m_currentWarFareType = GuildMethod.Battle;
            isResult = Engine.Instance.GuildManager.IsAvailableBattleTime(out nextBattleDateTime, CombatType.GuildWarFare, GuildMethod.Battle);
        }

        return isResult;
    }

    private IEnumerator OnGuildMainTimeCheck()
    {
        // Each pass updates both notice panels and then shows the no-battle label only when
        // neither warfare nor guild battle time is open, toggling it only on change.
        while (m_isTimeCoroutine)
        {
            // Check - GuildWarFare
            bool isGuildWarFareTime = OnGuildWarFareTimeCheck();
            SetNoticeTimeObejct(isGuildWarFareTime, GuildNoticeType.GuildWarFare);

            // Check - GuildBattle
            bool isGuildBattleTime = false;
            // The guild battle check is skipped when there is no GuildManager, in which case
            // isGuildBattleTime stays false.
            if (Engine.Instance.GuildManager != null)
            {
                isGuildBattleTime = Engine.Instance.GuildManager.OnGuildContentTimeCheck(CombatType.GuildBattle, GuildMethod.Battle);
                SetNoticeTimeObejct(isGuildBattleTime, GuildNoticeType.GuildBattle);
            }

            // Check - No Time
            bool isNoBattleTime = !isGuildWarFareTime && !isGuildBattleTime;

            if(m_noBattleTimeLabel.gameObject.activeSelf != isNoBattleTime)
            {
                m_noBattleTimeLabel.gameObject.SetActive(isNoBattleTime);
            }
                
            yield return new WaitForSeconds(1.0f);
        }
    }

    /// <summary>
    /// Orders territory entries by ascending TerritoryID, for Array.Sort in the base-info handler;
    /// for example, IDs 7, 2, 5 become 2, 5, 7.
    /// </summary>
    public int CompareTerritoryOccupation(Protocol.Guild.TerritoryOccupationGuildInfo x, Protocol.Guild.TerritoryOccupationGuildInfo y)
    {
        if (x.TerritoryID > y.TerritoryID)
            return 1;
        if (x.TerritoryID < y.TerritoryID)
            return -1;
        return 0;
    }

    /// <summary>
    /// On success it keeps the guild and member lists, passes the active agit buff item and its
    /// remaining seconds to GuildManager, then requests warfare base info; on failure the dialog
    /// fades out.
    /// </summary>
    public void ReceiveGuildInfoConfirmPacket(bool succeeded, GuildProtocol.GuildInfoRequestPacket sent, GuildProtocol.GuildInfoConfirmPacket received)
    {
        if (succeeded == true)
        {
            m_targetGuildInfo = received.GuildInfo;
            m_targetGuildMemberInfos = new List<GuildProtocol.GuildMemberInfo>(received.GuildMemberInfos);
            Engine.Instance.GuildManager.SetGuildBuffAShopTableID(received.GuildInfo.ActiveShopTableID);
            Engine.Instance.GuildManager.SetShopActiveEndTime(received.GuildInfo.ShopActiveRemainSec);
            m_activeAgitBuff = received.GuildInfo.ActiveShopTableID;
            OnReceiveGuildMainInfo();
        }
        else
        {
            fadeOutEffect();
        }
    }

    public void ReceiveGuildWarfareBaseInfoConfirmPacket(bool succeeded, GuildWarFareProtocol.GuildWarfareBaseInfosRequestPacket sent, GuildWarFareProtocol.GuildWarfareBaseInfosConfirmPacket received)
    {
        if (succeeded == true)
        {
            // The reply is applied only when it belongs to the player's own guild; otherwise every
            // warfare field keeps its earlier value and the screen is still built from it.
            if (Engine.Instance.GuildManager.myGuildInfo.GuildID == received.GuildID)
            {
                m_territoryOccupationGuildInfos = received.Infos;
                m_hasAgit = received.HasAGIT;
                // Territory IDs of 0 or below mean the guild has no registered or occupied
                // territory; for example, 0 becomes NONE and 4 becomes (TerritoryType)4.
                m_guildWarFareTerriotory = received.TerritoryID > 0 ? (TerritoryType)received.TerritoryID : TerritoryType.NONE;
                m_guildBattleRanking = received.GuildBattleRanking;
                m_guildWarFareRanking = received.WarfareRanking;
                m_isLastWeekOccupationResult = false;

                Engine.Instance.GuildManager.SetTaxRewardState(received.IsAgitReward);

                int tempLastWeekOccupationResultCount = 0;

                // In one pass it records which territory the player's guild owns and counts the
                // territories that have any owner; that count sets the last-week result flag.
                for (int i = 0; i < m_territoryOccupationGuildInfos.Length; ++i)
                {
                    if (m_territoryOccupationGuildInfos[i].GuildID == Engine.Instance.GuildManager.myGuildInfo.GuildID)
                    {
                        Engine.Instance.GuildManager.SetMyTerritoryId(m_territoryOccupationGuildInfos[i].TerritoryID);
                    }

                    if (m_territoryOccupationGuildInfos[i].GuildID != Protocol.GuildID.Invalid)
                    {
                        tempLastWeekOccupationResultCount += 1;
                    }
                }

                m_isLastWeekOccupationResult = tempLastWeekOccupationResultCount > 0;

                Engine.Instance.GuildManager.SetRegistTerritoryId((int)m_guildWarFareTerriotory);

                // The sort must follow the loop above and come before the map is drawn, because
                // later code matches array positions to button positions.
                Array.Sort(m_territoryOccupationGuildInfos, CompareTerritoryOccupation);
            }

            OnReceiveGilldWarFareBaseInfo();
        }
        else
        {
            fadeOutEffect();
        }
    }

    /// <summary>
    /// Compares the clicked object with each menu button in enum order; a click on any other object
    /// is only logged.
    /// </summary>
    public void OnButtonClick(GameObject target)
    {
        if (target == this.m_guildMenuButton[(int)MenuButtonType.INFO].gameObject)
        {
            OpenGuildInfoDialog();
        }
        else if (target == this.m_guildMenuButton[(int)MenuButtonType.BOARD].gameObject)
        {
            OpenGuildBoardDialog();
        }
        else if (target == this.m_guildMenuButton[(int)MenuButtonType.MISSION].gameObject)
        {
            OpenGuildMissionDialog();
        }
        else if (target == this.m_guildMenuButton[(int)MenuButtonType.RANKING].gameObject)
        {
            OpenGuildRankingDialog();
        }
        else if (target == this.m_guildMenuButton[(int)MenuButtonType.SHOP].gameObject)
        {
            OpenGuildShopDialog();
        }
        else if (target == this.m_guildMenuButton[(int)MenuButtonType.BATTLE].gameObject)
        {
            OpenGuildBattleDialog();
        }
        else if (target == this.m_guildMenuButton[(int)MenuButtonType.AGIT].gameObject)
        {
            OpenGuildAgitDialog();
        }
        else
        {
            Debug.Log("Button Error");
        }
    }

    public void OnTerritoryGradeButttonClick(GameObject target)
    {
        if (target == m_guildTerritoryGradeButton.gameObject)
        {
            // Passing null opens the grade info dialog without result data, whereas the weekly
            // popup passes the occupation list.
            Engine.Instance.UIContainer.CreateGuildWarFareGradeInfoDialog(null);
        }
    }

    public void OnTerritoryButtonClick(GameObject target)
    {
        // The territory number comes from the OccupationGuildInfo on the clicked button.
        // Territories whose table row has m_isUIButton unset show a "not open" notice instead of a
        // dialog.
        int territoryIndex = target.GetComponent<OccupationGuildInfo>().m_territoryIndex;

        if (GuildTerritoryTable.Get(territoryIndex).m_isUIButton)
        {
            if (m_currentWarFareType == GuildMethod.Regist)
            {
                Engine.Instance.UIContainer.CreateGuildWarFareApplyDialog(territoryIndex,
                    InvalidateGuildButton);
            }
            else
            {
                Engine.Instance.UIContainer.CreateGuildWarFareDialog(territoryIndex,
                    InvalidateGuildButton);
            }
        }
        else
        {
            string noticeString = UIStringDatas.GetStringData(UIStringDatas.StringData.TerritoryNoOpenNotice);
            Engine.Instance.UIContainer.CreateNotice(true, noticeString);
        }
    }

    public void OnExitButtonClick()
    {
        fadeOutEffect();
    }

    /// <summary>
    /// Does nothing when no shop handler has been assigned to m_showShopDialog.
    /// </summary>
    public void OnGoShop(int index)
    {
        if (m_showShopDialog != null)
            m_showShopDialog(index);
    }

    /// <summary>
    /// Refreshes the header from GuildManager.myGuildInfo, then copies the current emblem colors
    /// and mark into the first territory entry owned by the player's guild and redraws that button.
    /// Only one territory is updated, because of the early return.
    /// </summary>
    public void SetGuildMainGuildInfo()
    {
        SetGuildName(Engine.Instance.GuildManager.myGuildInfo.GuildLevel.RawValue, Engine.Instance.GuildManager.myGuildInfo.GuildName);
        SetGuildEmblem(Engine.Instance.GuildManager.myGuildInfo.GuildEmblem);

        for (int i = 0; i < m_territoryOccupationGuildInfos.Length; ++i)
        {
            if (m_territoryOccupationGuildInfos[i].GuildID == Engine.Instance.GuildManager.myGuildInfo.GuildID)
            {
                OccupationGuildInfo occupationGuildInfo = m_guildTerritoryButton[i].GetComponent<OccupationGuildInfo>();
                m_territoryOccupationGuildInfos[i].GuildEmblemMiniInfo.BaseInnerColor = Engine.Instance.GuildManager.myGuildInfo.GuildEmblem.BaseInnerColor;
                m_territoryOccupationGuildInfos[i].GuildEmblemMiniInfo.BaseOutterColor = Engine.Instance.GuildManager.myGuildInfo.GuildEmblem.BaseOutterColor;
                m_territoryOccupationGuildInfos[i].GuildEmblemMiniInfo.MainIndex = Engine.Instance.GuildManager.myGuildInfo.GuildEmblem.MainIndex;
                m_territoryOccupationGuildInfos[i].GuildEmblemMiniInfo.MainColor = Engine.Instance.GuildManager.myGuildInfo.GuildEmblem.MainColor;

                occupationGuildInfo.SetData(m_territoryOccupationGuildInfos[i]);
                return;
            }
        }

    }
}
