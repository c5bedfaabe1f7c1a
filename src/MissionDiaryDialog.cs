/*
 * Shows a tabbed dialog with four pages: achievement diary entries, titles, royal ranks and
 * kingdom stones. The pages are built from MissionTable, KingdomStoneTable and player state held
 * on Engine.Instance. Awake builds the goods bar and tab labels. Start picks the selected title
 * and calls SetAllDatas, which rebuilds every page and runs again whenever MissionTable raises
 * OnMissionsUpdated while the dialog is enabled. Player actions are sent as request/confirm
 * packets in coroutines, and each confirm handler writes the result back to Engine.Instance before
 * redrawing. Update polls royal rank experience so the rank page follows changes made elsewhere.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Script;
using Assets.Script.Engine;
using Assets.Script.SocialPlatform;
using ServerLibrary.Packets;
using ServerLibrary.Packets.InfinityTower;
using ServerLibrary.Packets.KingdomStone;
using UnityEngine;
using Assets.Script.Common;

using Assets.Script.Common;

public class MissionDiaryDialog : DialogComponent
{
    /// <summary>
    /// Horizontal spacing between royal rank renderers. Both renderer placement in SetData and the
    /// container offset in SortRoyalRankInfo use it, so the two stay aligned; for example, renderer
    /// 3 sits at x = 1200.
    /// </summary>
    private const float m_royalRankingRendererWidth = 400f;
    public TabContainer tabContainer;
    public UIButton m_questionButton;
    /// <summary>
    /// Per-tab "new" markers indexed by tab position. Entries from 0 up are driven by diary clear
    /// counts, and index 2 is also driven by the rank-up button state.
    /// </summary>
    public GameObject[] m_newIconSprites;
    public TopGoodsBar m_topGoodsBarPrefeb;

    [Header("업적")]
    public MissionListRenderer MissionListRenderer;
    public UIPanel _scrollViewPanelAchievement;
    public UIGrid _scrollViewGridAchievement;
    /// <summary>
    /// Base for renderer identifiers: the i-th achievement renderer gets this value plus i.
    /// </summary>
    public int m_AchievementIdenNumber;

    [Header("칭호")]
    public TitleRenderer TitleRenderer;
    public UIGrid _scrollViewGridTitle;
    public TitleInfoAndEquipWindow m_titleTopRenderer;
    public int m_titleIdenNumber;

    [Header("작위")]
    public RoyalRankRenderer m_royalRankRenderer;
    public GameObject _royalRankContainer;
    public UIProgressBar m_royalRankExpGraph;
    public UISprite m_nowRoyalRankIcon;
    public UISprite m_nextRoyalRankIcon;
    public UILabel m_royalRankExpLabel;
    public UILabel m_nowRankTitleLabel;
    public UILabel m_nextRankTitleLabel;
    public UILabel m_royalRankLevelUpButtonLabel;
    public UILabel m_royalRankInfoLabel;
    public UIButton m_royalRankLevelUpButton;
    public UITextureLoaderFromAssetBundle m_royalRankTextureLabel;
    public GameObject m_royalRankLevelUpButtonEffect;
    public UIButton m_leftButton;
    public UIButton m_rightButton;

    [Header("킹덤스톤")]
    public UIPanel _scrollViewPanelTitleKingdomStone;
    public UIGrid _scrollViewGridTitleKingdomStone;
    public KingdomStoneRenderer m_kingdomStoneRendererPrefeb;

    /// <summary>
    /// Title shown in the equip slot. It is seeded from the equipped title in Start and replaced on
    /// each title click.
    /// </summary>
    private int m_selectedTitleTableId;

    public Action<bool> ShowSystemDialog;
    public Action<int> ShowShopDialog;
    public Action OnMissionUpdate;

    /// <summary>
    /// Quest and kingdom stone renderers are disposed and recreated on each refresh, while title
    /// and rank renderers are created once and then only refilled or added to.
    /// </summary>
    private List<MissionListRenderer> m_questRendererArray = new List<MissionListRenderer>();
    private List<TitleRenderer> m_designationRendererArray = new List<TitleRenderer>();
    private List<RoyalRankRenderer> m_royalRankRendererArray = new List<RoyalRankRenderer>();
    private List<KingdomStoneRenderer> m_kingdomStoneRendererArray = new List<KingdomStoneRenderer>();
    private UIScrollView m_kingdomStoneScrollView;
    /// <summary>
    /// Position of the royal rank list. PlayerRoyalRankSet resets it to rank minus one, and the
    /// arrow buttons step it by one.
    /// </summary>
    private int m_selectedIndex = -1;
    private MissionDiaryInfo[] m_totalInfos;
    private int[] m_clearCounts;
    private TopGoodsBar m_topGoodsBar;
    /// <summary>
    /// Experience value last drawn. Update compares it with the engine's value to decide when to
    /// redraw.
    /// </summary>
    private long m_royalRankExp;
    /// <summary>
    /// Stays false until the rank container has been placed once without animation; after that,
    /// moves are tweened.
    /// </summary>
    private bool m_isFirstTime;
    /// <summary>
    /// Holds a successful rank-up reply from its arrival until the scene's rank-up presentation
    /// calls RoyalRankUpConfirmProcess, which reads it and then clears it.
    /// </summary>
    private RoyalRankUpConfirmPacket RoyalRancUpConfirmPacket;

    protected override void Awake()
    {
        base.Awake();

        if (m_topGoodsBar == null)
        {
            m_topGoodsBar = Instantiate(m_topGoodsBarPrefeb);
            m_topGoodsBar.transform.parent = transform;
            m_topGoodsBar.transform.localScale = Vector3.one;
            // The bar's exit and shop callbacks let it close this dialog or forward a shop request
            // through ShowShopDialog.
            m_topGoodsBar.SetData(UIStringDatas.GetStringData(UIStringDatas.StringData.Kingdom), OnExitButtonClick, CreateShopDialog, null, TopGoodsBarType.NormalType);
        }

        tabContainer.SetTabbuttonText(new string[]
        {
            UIStringDatas.GetStringData(UIStringDatas.StringData.Achievement),
            UIStringDatas.GetStringData(UIStringDatas.StringData.Designation),
            UIStringDatas.GetStringData(UIStringDatas.StringData.RoyalRank),
            UIStringDatas.GetStringData(UIStringDatas.StringData.KingdomStone),
        }, false, true);
        // Tab changes run page-specific work in OnChangeTab.
        tabContainer.OnTabSelected += OnChangeTab;
        m_royalRankLevelUpButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Growth);
        m_royalRankTextureLabel.SetTextureName("AchievementIcon");
    }

    protected override void Start()
    {
        base.Start();

        // If the equipped title is not in the table, the first title in the list is selected, so
        // the title list must not be empty at this point.
        var selectedTitleInfo = MissionTable.GetTitle(Engine.Instance.PlayerInfo.EquippedTitle);
        if (selectedTitleInfo != null)
        {
            m_selectedTitleTableId = selectedTitleInfo.Index;
        }
        else
        {
            m_selectedTitleTableId = MissionTable.GetTitleList()[0].Index;
        }
        // SetAllDatas has to run first, because SetSelectedTitle searches the title renderers it
        // creates.
        SetAllDatas();
        SetSelectedTitle();
    }

    public void SetTabContainerIndex(int index)
    {
        tabContainer.selectedTabbuttonIndex = index;
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // The handler is only subscribed while the dialog is enabled, so a disabled dialog does
        // not rebuild; OnDisable removes the same handler.
        MissionTable.OnMissionsUpdated += SetAllDatas;
    }

    protected override void OnDisable()
    {
        MissionTable.OnMissionsUpdated -= SetAllDatas;
        base.OnDisable();
    }

    protected override void FadeInFinished()
    {
        base.FadeInFinished();
        Engine.CullingMask(false);
    }

    public override void fadeOutEffect(float delayTime = 0)
    {
        // Culling is restored before the fade starts, which undoes the call made in
        // FadeInFinished.
        Engine.CullingMask(true);
        base.fadeOutEffect(delayTime);
    }

    private void OnChangeTab(int index)
    {
        // Tab indices follow the label order set in Awake: 0 achievement, 1 title, 2 royal rank, 3
        // kingdom stone. Index 0 and 2 need no extra work here.
        if (index == 1)
        {
            OnRepositionTitleRenderers();
        }
        else if (index == 3)
        {
            // Kingdom stone data is cached on the engine. The server is asked only when no cached
            // array exists, and the reply handler fills the cache before drawing.
            var localSavedData = Engine.Instance.PlayerHaveKingdomStone;
            if (localSavedData == null)
            {
                SendGetKingdomStoneInfos();
            }
            else
            {
                SetKingdomstoneData();
            }
        }
    }

    private void SetAllDatas()
    {
        var titles = MissionTable.GetTitleList();
        m_totalInfos = MissionTable.GetMissionDiaryInfos();
        // Title renderers are filled before ClickTitleRenderer redraws the equip slot. The
        // achievement list receives only diary-category entries.
        SetData(titles);
        SetData(ListChange(m_totalInfos, MissionDiaryCategory.Diary));
        InvalidateRoyalRankRenderers();
        SetKingdomstoneData();
        ClickTitleRenderer(m_selectedTitleTableId);
	    PlayerRoyalRankSet();
    }
    /// <summary>
    /// Keeps entries of one category whose QuestState is zero or more, in their original order. For
    /// example, three diary entries where one has state -1 give a two-entry array.
    /// </summary>
    private MissionDiaryInfo[] ListChange(MissionDiaryInfo[] infos, MissionDiaryCategory category)
    {
        var list = new List<MissionDiaryInfo>();
        for (var i = 0; i < infos.Length; i++)
        {
            if (infos[i].Category == category && infos[i].QuestState >= 0)
            {
                list.Add(infos[i]);
            }
        }

        return list.ToArray();
    }
    /// <summary>
    /// Rebuilds the achievement list from scratch, with one renderer per entry and its click wired
    /// to OnRendererButtonClick. It then updates the markers from diary clear counts, where the
    /// j-th count drives the j-th marker, so m_newIconSprites needs at least as many entries as
    /// there are counts.
    /// </summary>
    public void SetData(MissionDiaryInfo[] _arguments)
    {
        RefreshDiaryRenderers();

        for (var i = 0; i < _arguments.Length; i++)
        {
            MissionListRenderer _tabRenderer = Instantiate(MissionListRenderer) as MissionListRenderer;
            _tabRenderer.transform.parent = _scrollViewGridAchievement.transform;
            _tabRenderer.transform.localScale = Vector3.one;
            _tabRenderer.transform.localPosition = Vector3.zero;
            _tabRenderer.setData(_arguments[i], OnRendererButtonClick);
            if (_tabRenderer.m_Identifier != null)
            {
                _tabRenderer.m_Identifier.m_identifier = m_AchievementIdenNumber + i;
            }
            m_questRendererArray.Add(_tabRenderer);
        }
        m_clearCounts = MissionTable.GetClearCountForTab(MissionType.MISSION_TYPE_DIARY);
        for (var j = 0; j < m_clearCounts.Length; j++)
        {
            // A marker is shown exactly when its clear count is non-zero.
            m_newIconSprites[j].SetActive((!(m_clearCounts[j] == 0)));
        }
        OnSortRenderer();
    }

    private void OnSortRenderer()
    {
        Renaming(0);
        ScrollViewpositionReset();
    }

    /// <summary>
    /// Names are zero-padded to three digits, so index 7 becomes "MissionListRenderer007" and names
    /// compare in list order up to index 999.
    /// </summary>
    private void Renaming(int startIndex)
    {
        for (var i = startIndex; i < m_questRendererArray.Count; i++)
        {
            m_questRendererArray[i].name = GetRendererName(i);
        }
    }

    /// <summary>
    /// Refreshes the panel, lays out the grid children, and then snaps the scroll view back to its
    /// starting position.
    /// </summary>
    private void ScrollViewpositionReset()
    {
        _scrollViewPanelAchievement.Refresh();
        _scrollViewGridAchievement.Reposition();
        var uiScrollView = _scrollViewPanelAchievement.transform.GetComponent<UIScrollView>();
        uiScrollView.ResetPosition();
        uiScrollView.SetDragAmount(0f, 0f, false);
    }

    private static string GetRendererName(int i)
    {
        return string.Format("MissionListRenderer{0:000}", i);
    }

    private void RefreshDiaryRenderers()
    {
        DestroyQuestRenderers();
        // Detaching leaves the grid with no children, so the next Reposition lays out only the
        // renderers created afterwards.
        _scrollViewGridAchievement.transform.DetachChildren();
    }

    private void DestroyQuestRenderers()
    {
        for (var i = 0; i < m_questRendererArray.Count; i++)
        {
            var missionListRenderer = m_questRendererArray[i];
            missionListRenderer.Dispose();
        }
        m_questRendererArray.Clear();
    }

    /// <summary>
    /// Switches on the toggle of the first renderer whose title matches the selection and has a
    /// UIToggle. Nothing changes when no renderers exist or none match.
    /// </summary>
    private void SetSelectedTitle()
    {
        if (m_designationRendererArray.Count <= 0)
        {
            return;
        }

        for (var i = 0; i < m_designationRendererArray.Count; i++)
        {
            if (m_designationRendererArray[i].m_selectedTitleInfo.Index != m_selectedTitleTableId)
            {
                continue;
            }

            var toggleComponent = m_designationRendererArray[i].GetComponent<UIToggle>();
            if (toggleComponent == null)
            {
                continue;
            }
            toggleComponent.value = true;
            break;
        }
    }

    /// <summary>
    /// Runs when the title tab opens; each renderer rearranges its own title entries.
    /// </summary>
    private void OnRepositionTitleRenderers()
    {
        for (var i = 0; i < m_designationRendererArray.Count; i++)
        {
            var titleRenderer = m_designationRendererArray[i];
            titleRenderer.RepositionTitles();
        }
    }

    /// <summary>
    /// Renderers are created only on the first call, one per title, with identifier base plus i and
    /// names such as "TitleListRenderer005". Later calls reuse them and only push new data, with
    /// clicks routed to ClickTitleRenderer.
    /// </summary>
    public void SetData(TitleInfo[] arguments)
    {
        if (m_designationRendererArray.Count == 0)
        {
            for (var i = 0; i < arguments.Length; i++)
            {
                var renderer = Instantiate(TitleRenderer) as TitleRenderer;
                renderer.transform.parent = _scrollViewGridTitle.transform;
                if (renderer.m_Identifier != null)
                {
                    renderer.m_Identifier.m_identifier = m_titleIdenNumber + i;
                }
                renderer.name = string.Format("TitleListRenderer{0:000}", i);
                renderer.transform.localScale = Vector3.one;
                renderer.transform.localPosition = Vector3.zero;
                m_designationRendererArray.Add(renderer);
            }
        }

        for (var i = 0; i < m_designationRendererArray.Count; i++)
        {
            m_designationRendererArray[i].SetData(arguments[i], ClickTitleRenderer);
        }
    }

    /// <summary>
    /// Chooses the equip slot's action. A completed title claims its reward, a NOT_ACEEPTABLE title
    /// toggles equip, and any other state passes a null action. A null info logs a warning and
    /// leaves the slot unchanged.
    /// </summary>
    private void SetEquipSlotData(TitleInfo info)
    {
        if (info == null)
        {
            Debug.LogWarning("info is null.");
            return;
        }

        Action<int> onClick = null;
        if (info.TitleState == (int)QuestStateType.QUEST_COMPLETE)
        {
            onClick = OnClickRequestTitleRewards;
        }
        else if (info.TitleState == (int)QuestStateType.NOT_ACEEPTABLE)
        {
            onClick = OnClickTitleEquipToggle;
        }
        m_titleTopRenderer.SetDate(info, onClick);
    }

    private TitleInfo GetSelectedTitleInfo()
    {
        // Ids of zero or below give null, which SetEquipSlotData then reports with a warning.
        if (m_selectedTitleTableId <= 0)
        {
            Debug.LogWarning("Invalid m_selectedTitleTableId");
            return null;
        }
        return MissionTable.GetTitle(m_selectedTitleTableId);
    }

    private void ClickTitleRenderer(int titleTableId)
    {
        m_selectedTitleTableId = titleTableId;
        SetEquipSlotData(GetSelectedTitleInfo());
    }

    /// <summary>
    /// Title rewards go through the same diary reward request as achievements, keyed by the title's
    /// DiaryTableID.
    /// </summary>
    private void OnClickRequestTitleRewards(int titleTableId)
    {
        m_selectedTitleTableId = titleTableId;

        var info = MissionTable.GetTitle(m_selectedTitleTableId);
        if (info != null)
        {
            OnRendererButtonClick(info.DiaryTableID);
        }
    }

    /// <summary>
    /// Sends an equip request for the title; if the id is not in the table, -1 is sent.
    /// OnRecieveTitleEquip applies the server's answer.
    /// </summary>
    private void OnClickTitleEquipToggle(int titleTableId)
    {
        var titleEquipRequestPacket = new TitleEquipRequestPacket();
        var equippingTitleInfo = MissionTable.GetTitle(titleTableId);
        if (equippingTitleInfo != null)
        {
            titleEquipRequestPacket.TitleTableID = equippingTitleInfo.Index;
        }
        else
        {
            titleEquipRequestPacket.TitleTableID = -1;
        }
        var titleEquipPacket = new PacketBoomerangForGameServer<TitleEquipRequestPacket, TitleEquipConfirmPacket>(titleEquipRequestPacket);
        StartCoroutine(titleEquipPacket.Go(this, OnRecieveTitleEquip, true));
    }

    /// <summary>
    /// Writes the server's current title into player info, the title option manager and the player
    /// object, then redraws the equip slot and every page.
    /// </summary>
    private void OnRecieveTitleEquip(TitleEquipConfirmPacket packet)
    {
        Engine.Instance.PlayerInfo.EquippedTitle = packet.CurrentTitleTableID;
        Engine.Instance.Player.TitleOptionManager.Refresh(packet.CurrentTitleTableID);
        Engine.Instance.Player.SetEquippedTitle(packet.CurrentTitleTableID);
        SetEquipSlotData(GetSelectedTitleInfo());
	    SetAllDatas();
    }

    private void InvalidateRoyalRankRenderers()
    {
		SetData(MissionTable.GetRankInfo());
    }

    /// <summary>
    /// Rank renderers are only ever added: new ones are created for indexes past the current count,
    /// placed 400 units apart and wired to skill change. Each renderer receives the previous rank's
    /// NextLevelExp as its lower bound, or 0 for the first; for example, renderer 2 gets
    /// arguments[1].NextLevelExp.
    /// </summary>
    public void SetData(RoyalRankInfo[] arguments)
    {
	    var playerRoyalRank = Engine.Instance.PlayerInfo.RoyalRank;

		for (var i = m_royalRankRendererArray.Count; i < arguments.Length; i++)
		{
			var renderer = Instantiate(m_royalRankRenderer);
			renderer.transform.parent = _royalRankContainer.transform;
			renderer.transform.localScale = Vector3.one;
			renderer.transform.localPosition = new Vector3(m_royalRankingRendererWidth * i, 0, 0);
			renderer.SkillButtonClick += SendRoyalRankUpSkillChange;
			m_royalRankRendererArray.Add(renderer);
		}

		for (var i = 0; i < m_royalRankRendererArray.Count; i++)
		{

			var lastNextLevelExp = i > 0 ? arguments[i - 1].NextLevelExp : 0;

			m_royalRankRendererArray[i].SetData(arguments[i], playerRoyalRank, lastNextLevelExp);
		}

	    PlayerRoyalRankSet();
    }

	/// <summary>
	/// Records the current experience so Update stops redrawing, scrolls the list to the player's
	/// rank, and fills the current and next rank icons, labels, bar and button.
	/// </summary>
	private void PlayerRoyalRankSet()
	{
		var playerRoyalRank = Engine.Instance.PlayerInfo.RoyalRank;

		m_royalRankExp = Engine.Instance.RoyalRankExp;
	    m_selectedIndex = playerRoyalRank - 1;
		SortRoyalRankInfo(m_selectedIndex);

		var playerNowRank = Engine.Instance.PlayerInfo.RoyalRank;
	    var playerRankInfo = MissionTable.GetRoyalRankInfo(playerNowRank);
		// Zero is handled separately because the "##,###" format gives an empty string for 0; for
		// example, 1234567 formats as "1,234,567".
		var royalRankExp = m_royalRankExp != 0 ? m_royalRankExp.ToString("##,###") : "0";
	    var playerRoyalRankName = playerRankInfo.Name;
		var nextRankInfo = MissionTable.GetRoyalRankInfo(Engine.Instance.PlayerInfo.RoyalRank + 1);
		m_nowRoyalRankIcon.spriteName = playerRankInfo.IconURL;
		m_nowRankTitleLabel.text = playerRoyalRankName;

		if (nextRankInfo != null)
		{
			m_nextRoyalRankIcon.spriteName = nextRankInfo.IconURL;
			m_nextRankTitleLabel.text = nextRankInfo.Name;

			// If the current rank's NextLevelExp is at or above 5,000,000, the label shows the
			// PrepareNotice string, the bar is full and the button stays disabled.
			if (playerRankInfo.NextLevelExp < 5000000)
			{
				m_royalRankExpLabel.text = royalRankExp + " / " + playerRankInfo.NextLevelExp.ToString("##,###");
				// The bar shows held experience over the requirement; for example, 1500 of 3000
				// gives 0.5.
				m_royalRankExpGraph.value = (float)Engine.Instance.RoyalRankExp / (float)playerRankInfo.NextLevelExp;
			}
			else
			{
				m_royalRankExpLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.PrepareNotice);
				m_royalRankExpGraph.value = 1f;
			}

			m_royalRankInfoLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.RoyalRankInfoStr);
			// The button is enabled once held experience reaches the requirement, for example 3200
			// held against 3000 needed. The glow effect and the rank tab marker follow the same
			// state.
			m_royalRankLevelUpButton.isEnabled = playerRankInfo.NextLevelExp < 5000000 && playerRankInfo.NextLevelExp <= Engine.Instance.RoyalRankExp;
			m_royalRankLevelUpButtonEffect.SetActive(m_royalRankLevelUpButton.isEnabled);
            m_newIconSprites[2].SetActive(m_royalRankLevelUpButton.isEnabled);
        }
		else
		{
			// There is no next rank: both sides show the current rank's icon, the labels show the
			// max text, and the button is hidden entirely.
			m_nextRankTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.MaxText);
			m_nextRoyalRankIcon.spriteName = playerRankInfo.IconURL;
			m_royalRankExpLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.MaxText);
			m_royalRankInfoLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.BestRoyalRank);
			m_royalRankExpGraph.value = 1f;
			m_royalRankLevelUpButton.gameObject.SetActive(false);
			m_royalRankLevelUpButtonEffect.SetActive(false);
		}
	}

	private void Update()
	{
		// Runs every frame but redraws only when the engine's experience differs from the last
		// drawn value.
		if (m_royalRankExp == Engine.Instance.RoyalRankExp)
		{
			return;
		}

		PlayerRoyalRankSet();
	}

	private void SortRoyalRankInfo(int index)
	{
		// The left arrow is enabled above index 0, and the right arrow while the index is below
		// count minus 3; with 10 renderers, the right arrow turns off at index 7.
		m_leftButton.isEnabled = m_selectedIndex > 0;
		m_rightButton.isEnabled = m_selectedIndex < m_royalRankRendererArray.Count - 3;
		if (m_isFirstTime)
		{
			if (index >= 0)
			{
				// Later moves tween over 0.2 seconds and only when the index is non-negative. The
				// offset is -400 × (index + 1), so index 2 gives x = -1200.
				TweenPosition.Begin(_royalRankContainer, 0.2f, new Vector3(-m_royalRankingRendererWidth * (m_selectedIndex + 1), 0.0f, 0.0f));
			}
		}
		else
		{
			// The first placement snaps directly to the same offset with no animation.
			_royalRankContainer.transform.localPosition = new Vector3(-m_royalRankingRendererWidth * (m_selectedIndex + 1), 0.0f, 0.0f);
			m_isFirstTime = true;
		}
	}

	public void MoveRoyalRankList(GameObject target)
	{
		// Any target other than the two arrows leaves the index unchanged but still reapplies the
		// layout.
		if (target == m_leftButton.gameObject)
		{
				m_selectedIndex--;
		}
		else if (target == m_rightButton.gameObject)
		{
				m_selectedIndex++;
		}
		SortRoyalRankInfo(m_selectedIndex);
	}

	public void OnRankUpButtonClick()
	{
		// The request carries no fields. Only a successful reply starts the rank-up presentation.
		var royalRankUpRequestPacket = new RoyalRankUpRequestPacket();
		var packet = new PacketBoomerangForGameServer<RoyalRankUpRequestPacket, RoyalRankUpConfirmPacket>(royalRankUpRequestPacket);
		StartCoroutine(packet.Go(this, RoyalRankUpConfirmRecieved, true));
	}

	private void SendRoyalRankUpSkillChange(int state)
	{
		// No request is sent when the chosen skill is already active. The index is narrowed to a
		// signed byte for the packet.
		if (state == Engine.Instance.RoyalRankSkillIndex)
		{
			return;
		}

		var royalRankSkillChangeRequest = new RoyalRankSkillChangeRequestPacket();
		royalRankSkillChangeRequest.RoyalRankSkillIndex = (SByte)state;

		var packet = new PacketBoomerangForGameServer<RoyalRankSkillChangeRequestPacket, RoyalRankSkillChangeConfirmPacket>(royalRankSkillChangeRequest);
		StartCoroutine(packet.Go(this, RecieveRoyalRankSkillChange, true));
	}

	private void RecieveRoyalRankSkillChange(RoyalRankSkillChangeConfirmPacket packet)
	{
		// Only a successful reply updates the engine's skill and the player icon, but the
		// renderers are refreshed whatever the result.
		if (packet.Result == (int) RoyalRankSkillChangeConfirmPacket.eResultCode.ResultCode_Success)
		{
			Engine.Instance.RoyalRankSkillIndex = packet.RoyalRankSkillIndex;
			Engine.Instance.Player.SetRoyalRankIcon(packet.RoyalRankSkillIndex);
		}

		InvalidateRoyalRankRenderers();
	}

	private void RoyalRankUpConfirmProcess()
	{
		// Runs as the presentation's completion callback and needs the stored reply to still be
		// set. It applies the new rank, options and experience, redraws, opens the growth dialog
		// (whose follow-up opens skill selection), reports the rank to the social platform, and
		// then drops the stored reply.
		Engine.Instance.PlayerInfo.RoyalRank = RoyalRancUpConfirmPacket.RoyalRank;
		Engine.Instance.Player.RoyalRankOptionManager.Refresh(RoyalRancUpConfirmPacket.RoyalRank);
		Engine.Instance.RoyalRankExp = RoyalRancUpConfirmPacket.RoyalRankExp;
		PlayerRoyalRankSet();
        var royalRankInfo = MissionTable.GetRoyalRankInfo(RoyalRancUpConfirmPacket.RoyalRank);
		Engine.Instance.UIContainer.CreateGrownSuccessDialog(royalRankInfo, RoyalRankSkillChangeDialog);
		SocialPlatform.Instance.OnRankAchieved(RoyalRancUpConfirmPacket.RoyalRank);
		RoyalRancUpConfirmPacket = null;

		Engine.Instance.ActivateSupportGiveBirth();
	}

	private void RoyalRankUpConfirmRecieved(RoyalRankUpConfirmPacket packet)
    {
        if (packet.Result == (int) RoyalRankUpConfirmPacket.eResultCode.ResultCode_Success)
        {
	        RoyalRancUpConfirmPacket = packet;
			PlayRoyalRankUpShow();
        }
    }

	[ContextMenu("작위 연출")]
	private void PlayRoyalRankUpShow()
	{
		// Passes the confirm step to whichever scene logic exists. If neither exists, this method
		// never calls RoyalRankUpConfirmProcess and the stored reply is kept. The context menu
		// lets this be run from the inspector.
		var villageLogicSscript = FindObjectOfType<VillageLogicScript>();
		if (villageLogicSscript != null)
		{
			villageLogicSscript.OnRoyalRankUpSuccess(RoyalRankUpConfirmProcess);
		}

		var campFireLogicScript = FindObjectOfType<CampFireLogicScript>();
		if (campFireLogicScript != null)
		{
			campFireLogicScript.OnRoyalRankUpSuccess(RoyalRankUpConfirmProcess);
		}
	}

	private void RoyalRankSkillChangeDialog()
	{
		// Opens skill selection for the new rank, then clears rank state and raises the mission
		// update, which reruns SetAllDatas through the subscription while the dialog is enabled.
		var rankinfo = MissionTable.GetRoyalRankInfo(Engine.Instance.PlayerInfo.RoyalRank);
		Engine.Instance.UIContainer.RoyalRankSkillSelectDialog(rankinfo, SendRoyalRankUpSkillChange);
		MissionTable.ClearRoyalRankState();
		MissionTable.MissionsUpdated();
	}

    #region KingdomStone)
    private void SendGetKingdomStoneInfos()
    {
        var reqPacket = new KingdomStoneInfoRequestPacket();
        var packet = new PacketBoomerangForGameServer<KingdomStoneInfoRequestPacket, KingdomStoneInfoConfirmPacket>(reqPacket);
        StartCoroutine(packet.Go(this, RecieveKingdomStoneInfos, true));
    }

    private void RecieveKingdomStoneInfos(KingdomStoneInfoConfirmPacket packet)
    {
        if (packet.IsSuccess)
        {
            // Builds one entry per table row, in table order. If the server sent a matching id,
            // its entry is used (when there are several, the last match wins); otherwise a
            // placeholder with the id and level -1 is used. The result is cached on the engine and
            // then drawn.
            var tableInfos = KingdomStoneTable.GetAllData();
            var kingdomStoneInfoList = new List<KingdomStoneInfo>();
            for (var i = 0; i < tableInfos.Length; i++)
            {
                var kingdomStoneInfo = new KingdomStoneInfo();
                var findItem = false;
                for (var j = 0; j < packet.KingdomStoneInfos.Length; j++)
                {
                    if (tableInfos[i].KingdomStoneID == packet.KingdomStoneInfos[j].KingdomStoneID)
                    {
                        kingdomStoneInfo = packet.KingdomStoneInfos[j];
                        findItem = true;
                    }
                }
                if (!findItem)
                {
                    kingdomStoneInfo.KingdomStoneID = tableInfos[i].KingdomStoneID;
                    kingdomStoneInfo.ItemLevel = new ItemLevel(-1);
                }
                kingdomStoneInfoList.Add(kingdomStoneInfo);
            }
            Engine.Instance.PlayerHaveKingdomStone = kingdomStoneInfoList.ToArray();
            SetKingdomstoneData();
        }
    }

    /// <summary>
    /// Recreates one renderer per table row on every call. A click opens the stone dialog, which
    /// receives this method as a callback so it can redraw the page.
    /// </summary>
    public void SetKingdomstoneData()
    {
        RefreshKingdomStoneRenderers();

        var infos = KingdomStoneTable.GetAllData();
        for (var i = 0; i < infos.Length; i++)
        {
            var kindkomStoneRenderer = Instantiate(m_kingdomStoneRendererPrefeb) as KingdomStoneRenderer;
            kindkomStoneRenderer.transform.parent = _scrollViewGridTitleKingdomStone.transform;
            kindkomStoneRenderer.name = string.Format("KingdomStoneRenderer{0:000}", i);
            kindkomStoneRenderer.transform.localScale = Vector3.one;
            kindkomStoneRenderer.transform.localPosition = Vector3.zero;
            kindkomStoneRenderer.SetData(infos[i], CreateKingdomStoneDialog);
            m_kingdomStoneRendererArray.Add(kindkomStoneRenderer);
        }

        KingdomStoneRendererSorting();
    }

    private void CreateKingdomStoneDialog(KingdomStoneTableInfo tableInfo)
    {
        // Clicks on stones whose required level is above the player's level are ignored.
        if (tableInfo.RequireLevel > Engine.Instance.PlayerInfo.Level.RawValue)
        {
            return;
        }

        Engine.Instance.UIContainer.CreateKingdomStoneDialog(tableInfo, SetKingdomstoneData, OnMissionUpdate);
    }

    private void KingdomStoneRendererSorting()
    {
        // The scroll view is looked up once and cached. The grid is laid out now and flagged for
        // another pass, and the view is then scrolled back to its start.
        if (m_kingdomStoneScrollView == null)
        {
            m_kingdomStoneScrollView = _scrollViewPanelTitleKingdomStone.GetComponent<UIScrollView>();
        }
        _scrollViewGridTitleKingdomStone.Reposition();
        _scrollViewGridTitleKingdomStone.repositionNow = true;
        m_kingdomStoneScrollView.SetDragAmount(0f, 0f, false);
    }

    private void RefreshKingdomStoneRenderers()
    {
        DestroyKingdomStoneRenderers();
        _scrollViewGridTitleKingdomStone.transform.DetachChildren();
    }

    private void DestroyKingdomStoneRenderers()
    {
        for (var i = 0; i < m_kingdomStoneRendererArray.Count; i++)
        {
            var kingdomStone = m_kingdomStoneRendererArray[i];
            kingdomStone.Dispose();
        }
        m_kingdomStoneRendererArray.Clear();
    }
    #endregion

    private void OnRendererButtonClick(int index)
	{
		// Diary rewards are claimed through the shared MissionRewardAction, using the diary table
		// index.
		var action = Engine.Instance.ContentsLogicManager.Get<MissionRewardAction>();
		action.OnRequestToServer(MissionType.MISSION_TYPE_DIARY, index);
	}

	public void CreateShopDialog(int value)
    {
        // Only forwards the value; the dialog's owner has to assign ShowShopDialog.
        ShowShopDialog(value);
    }

    public void OnExitButtonClick()
    {
        fadeOutEffect();
    }

    protected override void DisposeImplement()
    {
        // Culling is also turned back on here, so disposing without a fade-out still restores it.
        Engine.CullingMask(true);
        base.DisposeImplement();
    }

	public void OnButtonClick(GameObject target)
	{
		if (target == m_questionButton.gameObject)
		{
			SubHelpType subHelpType;
			// Selects the help page for the current tab, and any index above 2 maps to the fourth
			// page.
			if (tabContainer.selectedTabbuttonIndex == 0)
			{
				subHelpType = SubHelpType.Help_Kingdom_1;
			}
			else if (tabContainer.selectedTabbuttonIndex == 1)
			{
				subHelpType = SubHelpType.Help_Kingdom_2;
			}
			else if (tabContainer.selectedTabbuttonIndex == 2)
			{
				subHelpType = SubHelpType.Help_Kingdom_3;
			}
			else
			{
				subHelpType = SubHelpType.Help_Kingdom_4;
			}

			Engine.Instance.UIContainer.CreateHelpDialog(HelpType.Help_Kingdom, subHelpType);
		}
	}
}
