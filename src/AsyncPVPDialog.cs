/*
 * Drives the weekly league PvP lobby screen. SetData fills the player's record, league badge and
 * cached league rankers from a RankingLeagueInfo, builds the top goods bar once, and hooks
 * ticket-count changes so the dialog re-decides whether entry costs a ticket or gems. Selecting a
 * tab swaps the scroll grid between the cached league rankers and a friends ranking that is
 * fetched from the server each time that tab is chosen. The confirm button goes either straight to
 * StartStage or through a gem purchase prompt, and StartStage hands the chosen CombatTicketType to
 * the OnStart callback. A one-second coroutine counts down to the league end and re-requests
 * league info once the end passes, which keeps the weekly reward button in step with the server.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

using ServerLibrary.Packets;
using ServerLibrary.Packets.InfinityTower;

using Assets.Script;
using Assets.Script.Engine;
using ServerLibrary;
using Assets.Script.Common;
using ElementalType = ServerLibrary.Packets.ElementalType;
using Assets.Script.Common;

public class AsyncPVPDialog : DialogComponent
{
    public TopGoodsBar m_topGoodsBarPrefeb = null;

    public UILabel m_confirmButtonLabel = null;
    public UILabel m_confirmButtonTicketLabel = null;

    public GameObject m_confirmButtonEffect = null;
    public UILabel m_confirmButtonEffectLabel = null;

    public UILabel m_rewardShowButtonLabel = null;
    public UILabel m_rewardRecieveButtonLabel = null;

    public UIParticleSystem m_confirmButtonShowEffect = null;

    public UITextureLoaderFromAssetBundle m_backGroundTexture = null;
    
    public UIPanel m_scrollViewPanel = null;
    public UIGrid m_scrollViewGrid = null;
    public UIGrid m_rankerListFriend = null;
    /// <summary>
    /// Renderers currently parented under m_scrollViewGrid; DestroyRenderer disposes and empties
    /// this list before every rebuild, so it only ever holds the rows of the tab on screen.
    /// </summary>
    private List<RankingRenderer> m_rendererList = new List<RankingRenderer>();

    public TabContainer tabContainer = null;

    public UIButton m_questionButton = null;

    public UILabel m_leagueRankingTitleLabel;

    public UILabel m_leagueRecoardTitleLabel;
    public UILabel m_myRecoardsTitleLabel;
    public UILabel m_myRecoardsDataLabel;

    public UILabel m_startButtonLabel;
    public UILabel m_startTicketCountLabel;

    public UITextureLoaderFromAssetBundle m_leagueClassIcon;
    public UILabel m_leagueClassNameLabel;

    public UIProgressBar m_leagueTimerProgressBar;
    public UILabel m_leagueTimeLabel;

    public UIButton m_confirmButton;
    public UIButton m_rewardShowButton;
    public UIButton m_rewardRecieveButton;

    public GameObject m_rewardRecieveButtonEffect;

    public RankingRenderer m_characterRankingRenderer;

    public Action<CombatTicketType> OnStart;
    public Action OnExit;

    public Action<int> OnShopCreate;

    public LeagueRewardInfoDialog rewardShowDialog = null;

    public UIButton friendRecommendButton = null;

    public UILabel rankingEmptyLabel = null;

    public UILabel friendNoticeLabel = null;
    public UILabel friendNoticeLabel2 = null;

    private TopGoodsBar m_topGoodsBar = null;

    private UIScrollView m_scrollViewTarget = null;

    /// <summary>
    /// League rankers converted once in SetData and reused each time tab 0 is selected, without a
    /// new server request.
    /// </summary>
    private CharacterData[] m_leagueRankerInfos = null;
    private CharacterData[] m_friendRankingInfos = null;

    private DateTime m_leagueBeginDate;
    private DateTime m_leagueEndDate;

    /// <summary>
    /// Pending reward notices from one weekly reward claim; ShowReward pops them one at a time so
    /// the notices appear in sequence rather than together.
    /// </summary>
    private Queue<RewardInfo> m_rewardElements = new Queue<RewardInfo>();

    private FriendsListManager m_friendsListManager = null;
    private UIParticleSystem m_particleEffect = null;
    /// <summary>
    /// Gem price of one entry, copied from the map table only when the player has no PvP tickets;
    /// it is read only on the gem path of the confirm button.
    /// </summary>
    private int m_enterUsingGem = 0;
    /// <summary>
    /// None means a ticket is available and the stage starts directly; Gem sends the confirm button
    /// through the purchase prompt first.
    /// </summary>
    private CombatTicketType m_ticketType = CombatTicketType.None;
    /// <summary>
    /// Held so the elemental selection dialog can report the chosen class back to
    /// OnChangeElemental.
    /// </summary>
    private Action<int> ElementalcallBack = null;
    public UIButton m_elementalButton;
    public UILabel m_elementalLabel;
    public UISprite m_elementalSprite;

    protected override void Awake()
    {
        base.Awake();
        // The effect copy is made once per dialog and parented to the confirm button, so it moves
        // with the button and is toggled by CheckCombatTicketType.
        if (m_particleEffect == null)
        {
            m_particleEffect = GameObject.Instantiate(m_confirmButtonShowEffect) as UIParticleSystem;
            m_particleEffect.transform.parent = m_confirmButton.transform;
            m_particleEffect.transform.localPosition = Vector3.zero;
            m_particleEffect.transform.localScale = Vector3.one;
            // Adding 100 to the depth of the button's first child sprite keeps the particles drawn
            // above the button art.
            m_particleEffect.depth = m_confirmButton.GetComponentInChildren<UISprite>().depth + 100;
            m_particleEffect.NotUseParticleEnable = false;
        }

        UIParticleSystem rewardParticle = m_rewardRecieveButtonEffect.GetComponentInChildren<UIParticleSystem>();
        if (rewardParticle != null)
        {
            rewardParticle.NotUseParticleEnable = false;
        }
    }

    protected override void Start()
    {
        base.Start();

        m_leagueRankingTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.LeagueTotalRanking);

        m_leagueRecoardTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.LeagueRecoard);
        m_backGroundTexture.SetTextureName("challenge_back_00");

        m_startButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Start);
        // The entry cost shown on the start button is one ticket, so this label reads "x1".
        m_startTicketCountLabel.text = "x" + 1;

        m_confirmButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.DuelStart);

        m_rewardShowButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.LeagueRewardShow);
        m_rewardRecieveButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.LeagueRequestReward);
        

        // The league window is taken as the span between two Mondays; the coroutine below measures
        // the countdown and the progress bar against these two dates.
        m_leagueBeginDate = Util.GetNextWeekDay(DateTime.Today, DayOfWeek.Monday, -1);
        m_leagueEndDate = Util.GetNextWeekDay(DateTime.Today, DayOfWeek.Monday, 0);

        m_friendsListManager = Engine.Instance.FriendsManager;

        StartCoroutine(InvalidateLeagueWeekRewardsRepeatedly());

        // Passing the current character's own class id means the id check inside OnChangeElemental
        // passes, so the element icon is set as soon as the dialog opens.
        OnChangeElemental( Engine.Instance.GetPlayerInfo(Engine.Instance.Player.ClassID).ClassID);
        ElementalcallBack = OnChangeElemental;
        m_elementalLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ElementalPowerSelectBtn);
        // A pending survey takes priority; the expiry warnings are checked only when no survey is
        // shown.
        if(Engine.Instance.SurveyManager.IsValidate)
            Engine.Instance.SurveyManager.Show(CombatType.PvPLeague);
        else
        {
            string title = UIStringDatas.GetStringData(UIStringDatas.StringData.System);
            string btnLeft = UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm);

            // At most one warning appears, chosen in this order: expired equipped items, then
            // expired sockets, then expired sealed book sockets.
            if(Engine.Instance.InventoryManager.IsExistExpiredEquipItems() == true)
            {
                string message = UIStringDatas.GetStringData(UIStringDatas.StringData.LimitedPopUPWarning);
                Engine.Instance.UIContainer.CreateNoticeDialog(-1, title, btnLeft, message, OnOpenInventoryDialog, -1f, "", true);
            }
            else if (Engine.Instance.InventoryManager.IsExistExpiredSocket() == true)
            {
                string message = UIStringDatas.GetStringData(UIStringDatas.StringData.LimitedPopUPWarning01);
                Engine.Instance.UIContainer.CreateNoticeDialog(-1, title, btnLeft, message, OnOpenInventoryDialog, -1f, "", true);
            }
            else if (Engine.Instance.InventoryManager.IsExistExpiredSealedBookSocket() == true)
            {
                string message = UIStringDatas.GetStringData(UIStringDatas.StringData.LimitedPopUPWarning02);
                // Unlike the two warnings above, this one opens the sealed book dialog instead of
                // the inventory.
                Engine.Instance.UIContainer.CreateNoticeDialog(-1, title, btnLeft, message, OnOpenSocketBookDialog, -1f, "", true);
            }
        }
    }

    private void OnOpenInventoryDialog()
    {
        // Expired items are unequipped before the inventory opens, so the player sees the
        // inventory without them equipped.
        Engine.Instance.InventoryManager.OnUnEquipExpriedItems();

        // The inventory is opened only from the village HUD; in any other scene the expired items
        // are still unequipped, but this dialog stays open.
        if (Engine.Instance.UIContainer.HudScene is VillageHUDScene)
        {
            VillageHUDScene villageHUDScene = Engine.Instance.UIContainer.HudScene as VillageHUDScene;

            if (villageHUDScene != null)
            {
                villageHUDScene.showInventoryDialog(null);
                fadeOutEffect();
            }
        }
    }

    private void OnOpenSocketBookDialog()
    {
        Engine.Instance.UIContainer.CreateSealedBookDialog();
        fadeOutEffect();
    }

    public void SetData(RankingLeagueInfo info, Action<CombatTicketType> onStart, VillageUI villageUI, Action<int> onShopCreate)
    {
        //top
        if (m_topGoodsBar == null)
        {
            m_topGoodsBar = GameObject.Instantiate(m_topGoodsBarPrefeb) as TopGoodsBar;
            m_topGoodsBar.transform.parent = transform;
            m_topGoodsBar.transform.localScale = Vector3.one;
            m_topGoodsBar.SetData(UIStringDatas.GetStringData(UIStringDatas.StringData.LeagueBattle), DialogDestroy, onShopCreate);
            m_topGoodsBar.ShowTicketCount(TicketType.PVP);
            m_topGoodsBar.TicketCountChange += OnChangeTicketCount;
        }

        //결과
        if (info.LeagueChangeNotice == false)
        {
            if (info.PrePlayCount != 0 && info.LeagueClass != info.PreLeagueClass)
            {
                // A lower class number counts as an upgrade; for example, PreLeagueClass 3 with
                // LeagueClass 2 gives upgrade = true and the upgrade message.
                bool upgrade = info.LeagueClass < info.PreLeagueClass;
                Engine.Instance.UIContainer.CreateLeagueGradeChangeWindow(upgrade, info.LeagueClass, info.Ranking, 3f);

                string leagueRank = UIDefines.GetPVPLeagueRankShort(info.LeagueClass, info.Ranking);
                string message = upgrade == true ? string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.LeagueUpgradeInfoFormat), leagueRank) : string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.LeagueDownGradeInfoFormat), leagueRank);

                AttachComponent.NarrativeContents content = new AttachComponent.NarrativeContents("npc0",
                                                                            UIStringDatas.GetStringData(UIStringDatas.StringData.OswardText),
                                                                            message,
                                                                            true,
                                                                            false,
                                                                            -1f,
                                                                            1f,
                                                                            null);

                Engine.Instance.UIContainer.createNarrativeDialog(new AttachComponent.NarrativeContents[] { content }, false, null, null);
            }
        }

        // The info is stored before the labels are built and before CheckCombatTicketType runs,
        // because the reward button below reads IsReward back from the same manager.
        Engine.Instance.ChallengeModeDataManager.SetRankingLeagueInfo(info);

        // The title lines here must stay in the same order as the value lines written to
        // m_myRecoardsDataLabel, since the two labels are shown side by side.
        m_myRecoardsTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Record) + "\n"
                                    + UIStringDatas.GetStringData(UIStringDatas.StringData.SuccessiveVictoryCount) + "\n"
                                    + UIStringDatas.GetStringData(UIStringDatas.StringData.LeagueMostSuccessiveWinTitle) + "\n"
                                    + UIStringDatas.GetStringData(UIStringDatas.StringData.LeagueRank) + "\n"
                                    + UIStringDatas.GetStringData(UIStringDatas.StringData.MyLeagueScore);

        // Zero or negative counts show "0" (best streak, rank and score show "-"). Other values
        // use the "##,##0" group format, so 12345 becomes "12,345" under a culture with comma
        // separators.
        string winCount = info.TotalWin <= 0 ? "0" : info.TotalWin.ToString("##,##0");
        string loseCount = info.TotalLose <= 0 ? "0" : info.TotalLose.ToString("##,##0");
        string continueWinCount = info.SuccessiveWin <= 0 ? "0" : info.SuccessiveWin.ToString("##,##0");
        string bestContinueWinCount = info.BestSuccessiveWin <= 0 ? "-" : info.BestSuccessiveWin.ToString("##,##0");
        // totalCount is a float, so the division below is done in floating point; for example, 3
        // wins and 1 loss give 3 / 4.0 = 0.75, which becomes 75%. With no games the rate is 0,
        // which avoids dividing by zero.
        float totalCount = info.TotalWin + info.TotalLose;
        int winRate = totalCount == 0 ? 0 : (int)((info.TotalWin / totalCount) * 100);
        string ranking = info.Ranking <= 0 ? "-" : info.Ranking.ToString("##,##0");
        string score = info.RankScore <= 0 ? "-" : info.RankScore.ToString("##,##0");

        m_myRecoardsDataLabel.text = winCount + UIStringDatas.GetStringData(UIStringDatas.StringData.Win) + " "
                                    + loseCount + UIStringDatas.GetStringData(UIStringDatas.StringData.Lose) + " ("
                                    + winRate + "%)\n"
                                    + continueWinCount + UIStringDatas.GetStringData(UIStringDatas.StringData.SuccessiveVictory) + "\n"
                                    + bestContinueWinCount + UIStringDatas.GetStringData(UIStringDatas.StringData.SuccessiveVictory) + "\n"
                                    + ranking + UIStringDatas.GetStringData(UIStringDatas.StringData.Ranking) + "\n"
                                    + score + UIStringDatas.GetStringData(UIStringDatas.StringData.Point);


        // The league ranker list is converted once here and kept; the friends list is converted
        // later, when the friend tab asks the server.
        m_leagueRankerInfos = AsyncRankerInfosToCharacterDatainfos(info.LeagueRankerInfos).ToArray();

        tabContainer.selectedTabbuttonIndex = 0;

        m_leagueClassIcon.SetTextureName(UIDefines.GetPVPLeagueIcon(info.LeagueClass, info.Ranking));
        m_leagueClassNameLabel.text = UIDefines.GetPVPLeagueRankShort(info.LeagueClass, info.Ranking);

        // This sets the ticket type and the gem price before the player can press the confirm
        // button.
        CheckCombatTicketType();

        // The reward claim button and its glow are enabled only while the stored league info says
        // a weekly reward can be claimed.
        bool recieveReward = Engine.Instance.ChallengeModeDataManager.AsyncPVPLeagueInfo.IsReward;
        m_rewardRecieveButton.isEnabled = recieveReward;
        m_rewardRecieveButtonEffect.SetActive(recieveReward);

        //load level이 됬다는건 컨텐츠가 시작한다는것임..
        Engine.Instance.OnLoadLevelSuccessd = StartTicketButtonAni;

        // OnStart is stored only here, so StartStage does nothing until SetData has run.
        OnStart = onStart;
        SetTabContainer();
    }

    private void SetTabContainer()
    {
        tabContainer.SetTabbuttonText(new string[]
        { UIStringDatas.GetStringData(UIStringDatas.StringData.LeagueRank),
                UIStringDatas.GetStringData(UIStringDatas.StringData.FriendsRanking)}, true);
        // OnTabSelected is subscribed on each call; SetData is the only caller shown.
        tabContainer.OnTabSelected += OnTabSelected;
        tabContainer.selectedTabbuttonIndex = 0;
    }

    private void CheckCombatTicketType()
    {
        // The first map registered for PvPLeague supplies both the gem price and the level needed
        // for entry.
        MapTable.MapInfo mapInfo = MapTable.GetCombatTypeToInfos(CombatType.PvPLeague)[0];
        int ticketCount = Engine.Instance.TicketManager.GetTicketCount(TicketType.PVP);
        // With zero tickets, entry switches to gems. With tickets, the type goes back to None, so
        // buying tickets later lets the player start directly again.
        if (ticketCount <= 0)
        {
            m_enterUsingGem = mapInfo.EnterUsingGem;
            m_ticketType = CombatTicketType.Gem;
        }
        else
        {
            m_ticketType = CombatTicketType.None;
        }

        // The confirm button and its particle effect are enabled only when the player's level
        // reaches the map's RequireLevel.
        m_confirmButton.isEnabled = Engine.Instance.PlayerInfo.Level.RawValue >= mapInfo.RequireLevel;
        m_particleEffect.gameObject.SetActive(m_confirmButton.isEnabled);
    }

    private void RequestLeagueRankingInfo()
    {
        RankingLeagueInfoRequestPacket requestPacket = new RankingLeagueInfoRequestPacket();

        PacketBoomerangForGameServer<RankingLeagueInfoRequestPacket, RankingLeagueInfoConfirmPacket> wrapPacket = new PacketBoomerangForGameServer<RankingLeagueInfoRequestPacket, RankingLeagueInfoConfirmPacket>(requestPacket);
        // The confirm handler runs on this component; the reward button is refreshed from stored
        // data even when the request failed.
        StartCoroutine(wrapPacket.Go(this, OnRankingLeagueInfoConfirmPacket, true));
    }

    private void OnRankingLeagueInfoConfirmPacket(RankingLeagueInfoConfirmPacket packet)
    {
        if (packet.IsSuccess == true)
        {
            Engine.Instance.ChallengeModeDataManager.SetRankingLeagueInfo(packet.RankingLeagueInfo);
        }

        bool recieveReward = Engine.Instance.ChallengeModeDataManager.AsyncPVPLeagueInfo.IsReward;
        m_rewardRecieveButton.isEnabled = recieveReward;
        m_rewardRecieveButtonEffect.SetActive(recieveReward);
    }

    private void RequestFriendsRanking()
    {
        RankingLeagueFriendScoreRequestPacket requestPacket = new RankingLeagueFriendScoreRequestPacket();

        PacketBoomerangForGameServer<RankingLeagueFriendScoreRequestPacket, RankingLeagueFriendScoreConfirmPacket> wrapPacket = new PacketBoomerangForGameServer<RankingLeagueFriendScoreRequestPacket, RankingLeagueFriendScoreConfirmPacket>(requestPacket);
        StartCoroutine(wrapPacket.Go(this, OnRecieveFriendsRankingDatas, true));
    }

    private void OnRecieveFriendsRankingDatas(RankingLeagueFriendScoreConfirmPacket packet)
    {
        // The packet is stored first; the list below is read back from the manager rather than
        // from the packet itself.
        Engine.Instance.ChallengeModeDataManager.SetRankingLeagueFriendScoreConfirmPacket(packet);

        List<CharacterData> rankingDatas = AsyncRankerInfosToCharacterDatainfos(Engine.Instance.ChallengeModeDataManager.AsyncPVPFriendsRanking.FriendRankerInfos);
          
        List<int> friendlist = new List<int>();
        // Friends are sorted by League in ascending order, then by RankingScore in descending
        // order. For example, two friends both in league 1 with scores 500 and 800 come out as 800
        // first, then 500.
        List<CharacterData> rankingList = new List<CharacterData>(rankingDatas.OrderBy(item => item.League).ThenByDescending(item => item.RankingScore));
        List<CharacterData> finalList = new List<CharacterData>();
        for (int i = 0; i < rankingList.Count; i++)
        {
            // The server ranking is saved at the same index before Rangking is rewritten to the
            // list position (1, 2, …). RendererDataSet then shows the saved server ranking while
            // the row data holds the position.
            friendlist.Add(rankingList[i].Rangking);
            rankingList[i].Rangking = i + 1;
            finalList.Add(rankingList[i]);
        }
        
        Assets.Script.WarppedFriendInfo[] list = m_friendsListManager.GetList(FriendListType.FriendList);
        m_friendRankingInfos = finalList.ToArray();
        RendererDataSet(m_friendRankingInfos, friendlist);

        // If the player has friends but none of them has a ranking, the empty notice is shown. If
        // the player has no friends, a different notice is shown, and the recommend button appears
        // only in the village HUD.
        if (list.Length > 0 )
        {
            friendNoticeLabel2.text = UIStringDatas.GetStringData(UIStringDatas.StringData.FriendNoticeEmpty);
            friendNoticeLabel2.gameObject.SetActive(rankingDatas.Count == 0);
        }
        else
        {
            friendNoticeLabel.gameObject.SetActive(rankingDatas.Count == 0);

            bool isVillage = Engine.Instance.UIContainer.HudScene is VillageHUDScene ? true : false;
            friendRecommendButton.gameObject.SetActive(isVillage && rankingDatas.Count == 0);
        }
    }

    /// <summary>
    /// When list is null, each row shows its own Rangking. When list is given, row i shows list[i],
    /// so list needs at least as many entries as arguments.
    /// </summary>
    public void RendererDataSet(CharacterData[] arguments, List<int> list = null)
    {
        //기존 값 Destroy
        DestroyRenderer();
        // DetachChildren removes the disposed rows from the grid at once, so the Reposition in
        // scrollViewpositionReset lays out only the new rows.
        m_scrollViewGrid.transform.DetachChildren();

        for (int i = 0; i < arguments.Length; i++)
        {
            RankingRenderer rankerRenderer = Instantiate(m_characterRankingRenderer) as RankingRenderer;
            rankerRenderer.name = "CharacterRankingRenderer" + i.ToString("000");
            rankerRenderer.transform.parent = m_scrollViewGrid.transform;
            rankerRenderer.transform.localScale = Vector3.one;
            if(list == null)
                rankerRenderer.SetData(arguments[i], RendererClickEvent, RankingRenderer.DisplayType.Ranking, false, true, arguments[i].Rangking);
            else
                rankerRenderer.SetData(arguments[i], RendererClickEvent, RankingRenderer.DisplayType.Ranking, false, true, list[i]);
            
            m_rendererList.Add(rankerRenderer);
        }

        // The grid is repositioned after all rows exist, and the view returns to the start of the
        // list.
        scrollViewpositionReset();
    }

    private void DestroyRenderer()
    {
        for (int i = 0; i < m_rendererList.Count; i++)
        {
            RankingRenderer renderer = m_rendererList[i];
            renderer.Dispose();
        }

        m_rendererList.Clear();
    }

    private void OnChangeTicketCount(int ticketCount)
    {
        // Ticket purchases or use while the dialog is open re-run the ticket/gem decision and the
        // level check.
        CheckCombatTicketType();
    }

    public void scrollViewpositionReset()
    {
        m_scrollViewTarget = m_scrollViewPanel.transform.transform.GetComponent<UIScrollView>();
        m_scrollViewPanel.Refresh();
        m_scrollViewGrid.Reposition();
        // A drag amount of (0, 0) moves the scroll view back to its starting edge after the
        // content changes.
        m_scrollViewTarget.SetDragAmount(0, 0, false);
    }
    
    /// <summary>
    /// Clicking a ranker row asks SelectDungeonAction for that user's character info by user and
    /// class id.
    /// </summary>
    private void RendererClickEvent(UserID id, ServerLibrary.Packets.ClassID classId)
    {
        SelectDungeonAction action = Engine.Instance.ContentsLogicManager.Get<SelectDungeonAction>();
        action.ReqCharacterInfo(id, classId);
    }

    public void OnButtonClick(GameObject target)
    {
        if (target == m_confirmButton.gameObject)
        {
            // With a ticket the stage starts at once. Otherwise the purchase prompt shows the gem
            // price, and CheckRequierGemStone runs on confirm.
            if (m_ticketType == CombatTicketType.None)
            {
                OnStartStage();
            }
            else
            {
                CheckEnoughGem();
            }
        }
        else if (target == m_rewardShowButton.gameObject)
        {
            // A new copy of the reward preview dialog is added under this dialog's parent on every
            // click.
            NGUITools.AddChild(transform.parent.gameObject, rewardShowDialog.gameObject);
        }
        else if (target == m_rewardRecieveButton.gameObject)
        {
            GetWeeklyReward();
        }
        else if (target == friendRecommendButton.gameObject)
        {
            OnCreateFriendsListDialog();
        }
        else if (target == m_elementalButton.gameObject)
        {
            Engine.Instance.UIContainer.CreateElementalDialog(Engine.Instance.GetPlayerInfo(Engine.Instance.Player.ClassID).ClassID, ElementalcallBack);
        }
    }

    private void OnCreateFriendsListDialog()
    {
        // GetComponent gives null outside the village HUD, so the friend list dialog opens only
        // from the village.
        VillageHUDScene villageHUDScene = Engine.Instance.UIContainer.HudScene.GetComponent<VillageHUDScene>();

        if (villageHUDScene != null)
        {
            villageHUDScene.OnCreateFriendListDialog(3);
        }
    }

    private void CheckEnoughGem()
    {
        Engine.Instance.UIContainer.CreatePurchaseDialog(0, UIStringDatas.GetStringData(UIStringDatas.StringData.Notice), UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                                        UIStringDatas.GetStringData(UIStringDatas.StringData.NotEnoughChallangeModeTicket) + "\n" + string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.EnterUsingGam), m_enterUsingGem), m_enterUsingGem, ProductType.Gem, CheckRequierGemStone);
    }

    private void CheckRequierGemStone()
    {
        // The price is compared with the current gem balance only after the player confirms the
        // prompt. Too few gems opens the not-enough-goods dialog instead of starting.
        if (m_enterUsingGem > Engine.Instance.InventoryManager.CurrentGem.RawValue)
        {
            Engine.Instance.UIContainer.CreateNotEnoughGoodsDialog(0, PurchaseType.Gem, m_enterUsingGem, null, null);
        }
        else
        {
            OnStartStage();
        }
    }

    private void OnStartStage()
    {
        // ESC is ignored from here on, so the dialog cannot be closed while the screen block leads
        // into StartStage.
        IgnoreESCEvent = true;
        Engine.Instance.UIContainer.BlockScreen(false, 0.8f, null, StartStage);
    }

    private void StartTicketButtonAni()
    {
        // This runs from the engine's level-load hook, which may fire after this dialog's effect
        // object is gone; the null check covers that case.
        if (m_confirmButtonEffect == null)
            return;

        m_confirmButtonEffect.SetActive(true);
        // The effect label copies the ticket label so the animation shows the same cost text.
        m_confirmButtonEffectLabel.text = m_confirmButtonTicketLabel.text;
    }

    private void StartStage()
    {
        if (OnStart != null)
            OnStart(m_ticketType);
    }

    public void QuestButtonClick()
    {
        Engine.Instance.UIContainer.CreateHelpDialog(HelpType.Help_challenge, SubHelpType.Help_challenge_1);
    }

    /// <summary>
    /// This is passed to the top goods bar as its close action. Clearing OnLoadLevelSuccessd stops
    /// the engine from calling StartTicketButtonAni after the dialog closes.
    /// </summary>
    private void DialogDestroy()
    {
        if (OnExit != null)
            OnExit();
        fadeOutEffect();
        Engine.Instance.OnLoadLevelSuccessd = null;
    }

    private IEnumerator InvalidateLeagueWeekRewardsRepeatedly()
    {
        // The loop runs once per second for as long as Unity keeps this component's coroutine
        // running; it never exits by itself.
        while (true)
        {
            DateTime now = DateTime.Now;

            // Once the stored end date passes, the window is recomputed from today and fresh
            // league info is requested, which refreshes the reward button when it arrives.
            if (m_leagueEndDate < now)
            {
                m_leagueBeginDate = Util.GetNextWeekDay(DateTime.Today, DayOfWeek.Monday, -1);
                m_leagueEndDate = Util.GetNextWeekDay(DateTime.Today, DayOfWeek.Monday, 0);

                RequestLeagueRankingInfo();
            }

            m_leagueTimeLabel.text = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.WeeklyRewardDesc), Util.MakeReadableDateTime(m_leagueEndDate - now));

            // The bar value is the fraction of the window that has passed. For example, a
            // seven-day window with 3.5 days gone gives 0.5.
            float percent = (float)(now.Ticks - m_leagueBeginDate.Ticks) / (m_leagueEndDate.Ticks - m_leagueBeginDate.Ticks);
            m_leagueTimerProgressBar.value = percent;
            yield return new WaitForSeconds(1f);
        }
    }

    private List<CharacterData> AsyncRankerInfosToCharacterDatainfos(AsyncRankerInfo[] datas)
    {
        List<CharacterData> charInfos = new List<CharacterData>();

        for (int i = 0; i < datas.Length; i++)
        {
            AsyncRankerInfo data = datas[i];
            string classname = string.Empty;
            // Class ids 0, 1 and 2 map to a display name; any other id leaves the class name
            // empty.
            if (data.ClassID.RawValue == 0)
            {
                classname = UIStringDatas.GetStringData(UIStringDatas.StringData.Warrior);
            }
            else if (data.ClassID.RawValue == 1)
            {
                classname = UIStringDatas.GetStringData(UIStringDatas.StringData.Mage);
            }
            else if (data.ClassID.RawValue == 2)
            {
                classname = UIStringDatas.GetStringData(UIStringDatas.StringData.SwordMaster);
            }

            
            //각 클래스 랭커들의 닉네임등을 확인
            bool isFriend = false;
            // The slots 0 to 2 are checked against the ranker's creature name, so isFriend marks a
            // ranker whose name matches one of the player's own characters. Empty slots are
            // skipped.
            for (int j = 0; j < 3; j++)
            {
                CreatureInfo playerInfo = Engine.Instance.GetPlayerInfo(j);
                if (playerInfo == null) //캐릭터를 만들지 않았다거나..
                    continue;

                if (playerInfo.CreatureName == data.CreatureName)
                {
                    isFriend = true;
                }
            }

            // Ranking is passed in two constructor positions and RankScore both as text and as a
            // number, so the renderer can read either form.
            CharacterData charInfo = new CharacterData(data.UserID, classname, data.ClassID, data.Ranking, 0, data.Level, data.CreatureName, data.RankScore.ToString(), string.Empty, data.LeagueClass, data.Ranking, data.RankScore, isFriend);

            charInfos.Add(charInfo);
        }

        return charInfos;
    }

    private void GetWeeklyReward()
    {
        WeekRewardRequestPacket requestPacket = new WeekRewardRequestPacket(RankType.LEAGUE_BATTLE);

        // The three strings are the messages shown for connection failure, no response, and a
        // failed result.
        PacketBoomerangForGameServer<WeekRewardRequestPacket, WeekRewardConfirmPacket> wrapPacket = new PacketBoomerangForGameServer<WeekRewardRequestPacket, WeekRewardConfirmPacket>(requestPacket, UIStringDatas.GetStringData(UIStringDatas.StringData.ServerConnectingFailed), UIStringDatas.GetStringData(UIStringDatas.StringData.ServerNotResponse), UIStringDatas.GetStringData(UIStringDatas.StringData.Failed));
        StartCoroutine(wrapPacket.Go(Engine.Instance.UIContainer, OnWeekRewardConfirmPacket, true));
    }

    private void OnWeekRewardConfirmPacket(WeekRewardConfirmPacket packet)
    {
        if (packet.IsSuccess)
        {
            // Leftover notices from an earlier claim are dropped, so only this claim's rewards are
            // shown.
            m_rewardElements.Clear();

            // The difference must be taken before CurrentGem is overwritten. For example, 100 gems
            // held and packet.Gem 150 give a reward notice of 50.
            ServerLibrary.Packets.Gem gem = packet.Gem - Engine.Instance.InventoryManager.CurrentGem;
            Engine.Instance.InventoryManager.CurrentGem = packet.Gem;

            // After a successful claim the button is turned off locally, without waiting for fresh
            // league info.
            m_rewardRecieveButton.isEnabled = false;
            m_rewardRecieveButtonEffect.SetActive(false);

            RewardInfo info = new RewardInfo(RewardType.Gem, gem.m_value);
            m_rewardElements.Enqueue(info);

            // A mail box notice is added only when mail came with the reward; its count is the
            // number of mail entries.
            if (packet.MailBoxInfos.Length > 0)
            {
                RewardInfo mailBoxInfo = new RewardInfo(RewardType.RewardMailBox, packet.MailBoxInfos.Length);

                Engine.Instance.MailBoxManager.Refresh(packet.MailBoxInfos);

                m_rewardElements.Enqueue(mailBoxInfo);
            }

            ShowReward();
        }
    }

    /// <summary>
    /// Each notice calls ShowReward again when it is destroyed, so the queue plays out one notice
    /// at a time and stops when empty.
    /// </summary>
    private void ShowReward()
    {
        if (m_rewardElements.Count == 0)
        {
            return;
        }

        RewardInfo info = m_rewardElements.Dequeue();

        UIContainer container = Engine.Instance.UIContainer;
        NoticeWindow window = container.CreateRewardNotice(info);
        window.DestroyComplete += ShowReward;
    }

    public void OnTabSelected(int tabIndex)
    {
        if (tabIndex == 0)
        {
            RendererDataSet(m_leagueRankerInfos);

            friendNoticeLabel.gameObject.SetActive(false);
            friendRecommendButton.gameObject.SetActive(false);
            friendNoticeLabel2.gameObject.SetActive(false);
            // The empty label shows the join prompt only when no league rankers were received.
            rankingEmptyLabel.gameObject.SetActive(m_leagueRankerInfos.Length <= 0);
            rankingEmptyLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.NowJoin);
        }
        else if (tabIndex == 1)
        {
            // The friend rows and friend notices are set in OnRecieveFriendsRankingDatas once the
            // server replies, not here.
            RequestFriendsRanking();
            rankingEmptyLabel.gameObject.SetActive(false);
        }
    }

    public void OnChangeElemental(int classId)
    {
        // The icon changes only when the reported class is the current character's class; a choice
        // for another class leaves the sprite as it is.
        if (Engine.Instance.GetPlayerInfo(Engine.Instance.Player.ClassID).ClassID == classId)
        {
            // A character with no element shows the icon for ElementalType.Max.
            if (Engine.Instance.GetPlayerInfo(Engine.Instance.Player.ClassID).ElementalType != ElementalType.None)
                m_elementalSprite.spriteName = UIUnitConverter.GetElementalIconName((int)Engine.Instance.GetPlayerInfo(classId).ElementalType);
            else
                m_elementalSprite.spriteName = UIUnitConverter.GetElementalIconName((int)ElementalType.Max);
        }
    }
}
