/*
 * Runs a tower-climbing stage selection screen. SetData turns a selected and a last-cleared map ID
 * into floor indices, builds one floor renderer per floor and refreshes the selected floor's
 * ticket cost, floor count, blessing selector and start buttons. Floors and map IDs convert
 * through a start map ID from the formula table, so floor i is map start + i. Clicking a renderer
 * calls back into OnSelectedFloor, and picking a sub character redoes the buff text and start
 * checks. A fight starts from a button or from the five-second auto-play countdown: the screen is
 * blocked, then OnStartActionEvent is raised with the chosen blessings and map.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;

using Assets.Script.Engine;
using Assets.Script.Engine.Option;
using Assets.Script.Common;

using Assets.Script.Common;

public class ProofTowerDialog : DialogComponent
{
	private const float MAX_COUNTDOWN_TIME = 5.0f;

	#region Common
	[Header("Common")]
	
	[SerializeField]
	UILabel m_titleLabel = null;
	
	[SerializeField]
	TopGoodsBar m_topGoodsBarPrefab = null;
	
	[SerializeField]
	UITextureLoaderFromAssetBundle m_backGroundTexture = null;

	[SerializeField]
	CountDownComponent m_countDownPrefab = null;
	#endregion
	
	#region My Character Information
	[Header("My Character Information")]
	
	[SerializeField]
	UILabel m_buffTitleLabel = null;
	
	[SerializeField]
	UILabel m_buffLabel = null;
	
	[SerializeField]
	UILabel m_buffValueLabel = null;
	
	[SerializeField]
	UIButton m_changeMemberButton = null;
	
	[SerializeField]
	UILabel m_changeMemberButtonLabel = null;
	
	[SerializeField]
	UIButton m_selectMemberButton = null;
	
	[SerializeField]
	UILabel m_selectMemberButtonLabel = null;
	
	[SerializeField]
	ProofTowerCharacterInfo[] m_characterInfos = null;
	
	[SerializeField]
	GameObject[] m_subClassStates = null;
	
	[SerializeField]
	StageBlessSelector m_stageBlessSelector = null;
	
	#endregion
	
	#region Buttons
	[Header("Buttons")]
	[SerializeField]
	UIButton m_helpButton = null;
	
	[SerializeField]
	UIButton m_sequentialCombatButton = null;
	
	[SerializeField]
	UILabel m_sequentialCombatButtonLabel = null;
	
	[SerializeField]
	UIButton m_combatButton = null;
	
	[SerializeField]
	UILabel m_combatButtonLabel = null;
	
	[SerializeField]
	UILabel m_spendTicketCountLabel = null;
	#endregion
	
	#region Effects
	[Header("Effects")]
	[SerializeField]
	UILabel m_spendTicketEffectLabel = null;
	
	[SerializeField]
	GameObject m_spendTicketEffect = null;
	#endregion
	
	#region Achievements
	[Header("Achievement Information")]
	
	[SerializeField]
	UILabel m_achievementLabel = null;
	
	[SerializeField]
	UILabel m_resetTimeInformationLabel = null;
	#endregion
	
	#region Floor Information
	[Header("Floor Information")]
	
	[SerializeField]
	float m_rendererHeight = 0.0f;
	
	[SerializeField]
	ProofTowerRenderer m_rendererPrefab = null;
	
	[SerializeField]
	UIScrollView m_scrollView = null;

	[SerializeField]
	UIProgressBar m_scrollController = null;
	#endregion

	#region Methods
	
	TopGoodsBar m_topGoodsBar;
	
	int m_nlastClearStage;
	int m_nSelectedStage;
	
	CombatTicketType m_ticketType;
	
	List<ProofTowerRenderer> m_rendererList = new List<ProofTowerRenderer>();
	
	AutoPlayProgressDialog m_autoPlayProgressDialog;

    /// <summary>
    /// Receives the start request built in OnStartGame; while it is null, starting a fight does
    /// nothing.
    /// </summary>
    public CreateRoomDialog.StartAction OnStartActionEvent
    {
        get;
        set;
    }
 
	protected override void Awake()
	{
		m_titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ProofTowerInfo);
		m_buffTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ProofTowerTitle);
		m_changeMemberButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.CharacterChangeBtn);
		m_selectMemberButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.SubCharacterSelect);
		m_sequentialCombatButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ProofTowerAutoPlay);
		m_combatButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Join);
		m_resetTimeInformationLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ProofTowerResetDate);
		
		m_backGroundTexture.SetTextureName("ProofTowerBack");
	}
	
	/// <summary>
	/// Builds the top bar, then shows at most one expiry warning, checked in this order: equipment,
	/// sockets, sealed book sockets. The first two lead to the inventory and the last to the sealed
	/// book dialog.
	/// </summary>
	void Start()
	{
		InitTopGoodsBar();
		InitRenderers();
		
		string title = UIStringDatas.GetStringData(UIStringDatas.StringData.System);
		string button = UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm);
		
		if(Engine.Instance.InventoryManager.IsExistExpiredEquipItems() == true)
		{
			string message = UIStringDatas.GetStringData(UIStringDatas.StringData.LimitedPopUPWarning);
			Engine.Instance.UIContainer.CreateNoticeDialog(-1, title, button, message, OnOpenInventoryDialog);
		}
		else if(Engine.Instance.InventoryManager.IsExistExpiredSocket() == true)
		{
			string message = UIStringDatas.GetStringData(UIStringDatas.StringData.LimitedPopUPWarning01);
			Engine.Instance.UIContainer.CreateNoticeDialog(-1, title, button, message, OnOpenInventoryDialog);
		}
		else if(Engine.Instance.InventoryManager.IsExistExpiredSealedBookSocket() == true)
		{
			string message = UIStringDatas.GetStringData(UIStringDatas.StringData.LimitedPopUPWarning02);
			Engine.Instance.UIContainer.CreateNoticeDialog(-1, title, button, message, OnOpenSocketBookDialog);
		}
	}
	
	/// <summary>
	/// Unequips expired items first. The inventory opens and this dialog fades out only when the
	/// HUD is a village HUD; otherwise the dialog stays open.
	/// </summary>
	private void OnOpenInventoryDialog()
	{
		Engine.Instance.InventoryManager.OnUnEquipExpriedItems();
	
		VillageHUDScene villageHUD = Engine.Instance.UIContainer.HudScene as VillageHUDScene;
		
		if(villageHUD != null)
		{
			villageHUD.showInventoryDialog(null);
			fadeOutEffect(0.0f);
		}
	}
	
	private void OnOpenSocketBookDialog()
	{
		Engine.Instance.UIContainer.CreateSealedBookDialog();
		
		fadeOutEffect(0.0f);
	}
	
	/// <summary>
	/// Creates the bar once, parents it under this dialog with unit scale and zero local position,
	/// and reapplies its data on every call, wiring exit to a fade-out and shop entries to
	/// OnOpenShopDialog.
	/// </summary>
	private void InitTopGoodsBar()
	{
		if(this.m_topGoodsBar == null)
		{
			this.m_topGoodsBar = GameObject.Instantiate(this.m_topGoodsBarPrefab) as TopGoodsBar;
			
			this.m_topGoodsBar.transform.parent = this.transform;
			
			this.m_topGoodsBar.transform.localScale = Vector3.one;
			this.m_topGoodsBar.transform.localPosition = Vector3.zero;
		}
		
		m_topGoodsBar.SetData(UIStringDatas.GetStringData(UIStringDatas.StringData.ProofTower), OnExit, OnOpenShopDialog);
	}
	
	private void InitRenderers()
	{
	}
	
	/// <summary>
	/// Finds the clicked button by comparing GameObjects. Both fight buttons first require a usable
	/// sub character.
	/// </summary>
	public void OnButtonClick(GameObject button)
	{
		if(this.m_sequentialCombatButton.gameObject == button)
		{
			if(CheckSelectedSubClass() == true)
			{
				string title = UIStringDatas.GetStringData(UIStringDatas.StringData.System);
				string button0 = UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm);
				string message = UIStringDatas.GetStringData(UIStringDatas.StringData.LinkedAutoPlayPossibleCount);
				
				Engine.Instance.UIContainer.CreateDialog(0, title, button0, message, () =>
				{
					// Resets and saves the battle counter before auto mode is set, so
					// OnStartGame's increments count the repeated runs from 1.
					LocalDataContainer.BattleCount = 0;
					LocalDataContainer.SaveData();

					IgnoreESCEvent = true;
					
					Engine.Instance.AutoGameMode = AutoGameMode.RepeatCurrentLevel;
					// OnStartGame runs as the block's callback, once the screen is blocked.
					Engine.Instance.UIContainer.BlockScreen(false, 0.8f, null, OnStartGame);

					m_spendTicketEffect.SetActive(true);
				}
				, null);
			}
		}
		else if(this.m_combatButton.gameObject == button)
		{
			if(CheckSelectedSubClass() == true)
			{
				IgnoreESCEvent = true;
				Engine.Instance.UIContainer.BlockScreen(false, 0.8f, null, OnStartGame);
				m_spendTicketEffect.SetActive(true);
			}
		}
		else if(this.m_helpButton.gameObject == button)
		{
			Engine.Instance.UIContainer.CreateHelpDialog(HelpType.Help_challenge, SubHelpType.Help_challenge_6, null);
		}
		else if(this.m_changeMemberButton.gameObject == button || this.m_selectMemberButton.gameObject == button)
		{
			// The stored sub class is offered as the current choice only if a player info exists
			// for it; otherwise -1 is passed.
			int selectedClassID = Engine.Instance.BattleTagSubClassId;

			if(Engine.Instance.GetPlayerInfo(selectedClassID) == null)
			{
				selectedClassID = -1;
			}

			Engine.Instance.UIContainer.CreateProofTowerSubClassSelectDialog(selectedClassID, OnSelectSubClass, CurrentType.ProofTowr);
		}
	}
	
	/// <summary>
	/// A sub class counts only when its ID is not the Invalid raw value and a player info exists
	/// for it. Otherwise a notice is shown and false stops both fight buttons.
	/// </summary>
	private bool CheckSelectedSubClass()
	{
		if(Engine.Instance.BattleTagSubClassId == ServerLibrary.Packets.ClassID.Invalid.RawValue || Engine.Instance.GetPlayerInfo(Engine.Instance.BattleTagSubClassId) == null)
		{
			string title = UIStringDatas.GetStringData(UIStringDatas.StringData.System);
			string button = UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm);
			string message = UIStringDatas.GetStringData(UIStringDatas.StringData.SubCharacterAutoPlayNotice);
			Engine.Instance.UIContainer.CreateDialog(0, title, button, message, null, null);
			return false;
		}
		
		return true;
	}

	/// <summary>
	/// Without a listener it returns before counting anything. The map ID is the start map ID plus
	/// the selected floor: start 5000 and floor 3 give 5003. Blessing slots 0 to 3 become the four
	/// flags, and the ticket type passed is NormalTicket.
	/// </summary>
	void OnStartGame()
	{
        if (OnStartActionEvent == null)
        {
            return;
        }

		LocalDataContainer.BattleCount++;
		LocalDataContainer.SaveData();

		int nMapID = LocalFormulaTable.Get(LocalFormulaDataTitle.ProofTowerStartMapID).Value + m_nSelectedStage;

        OnStartActionEvent(m_stageBlessSelector.IsSelected(0), m_stageBlessSelector.IsSelected(1), m_stageBlessSelector.IsSelected(2), m_stageBlessSelector.IsSelected(3),
                           new ServerLibrary.Packets.MapID(nMapID), CombatTicketType.NormalTicket);
	}
	
	/// <summary>
	/// When lastClearStage is -1 (nothing cleared), selectStage is ignored and floor 0 is selected.
	/// Otherwise the floor is clamped to 0..maxFloor-1: start 100, selectStage 130 and 20 floors
	/// give index 30, clamped to 19. Slot 0 shows the main character and slot 1 the sub character.
	/// Auto-play is checked last and may start the countdown.
	/// </summary>
	public void SetData(int selectStage, int lastClearStage)
	{
		m_nlastClearStage = lastClearStage;

		int nFloorIndex = 0;
		m_nSelectedStage = 0;
		
		if(m_nlastClearStage != -1)
		{
			nFloorIndex = GetFloorIndex(selectStage);
			
			int maxFloor = LocalFormulaTable.Get(LocalFormulaDataTitle.ProofTowerMaxFloorCount).Value;
			m_nSelectedStage = Mathf.Clamp(nFloorIndex, 0, maxFloor - 1);
		}

		
		InvalidateMapData(m_nSelectedStage);
		InitFloorView();
		
		m_characterInfos[0].SetClassID(Engine.Instance.PlayerInfo.ClassID);
		UpdateSubCharInfo();
		
		Engine.Instance.IsBattleTagType = true;
		
		InvalidateAutoPlay();
	}
	
	/// <summary>
	/// Does nothing unless an auto game mode is active. Otherwise it calls StateCheck(false) on the
	/// progress dialog, if there is one, and starts the countdown.
	/// </summary>
	private void InvalidateAutoPlay()
	{
		if(AutoGameMode.None == Engine.Instance.AutoGameMode)
		{
			return;
		}
		
		m_autoPlayProgressDialog = Engine.Instance.UIContainer.GetAutoPlayProgressDialog();
		
		if(m_autoPlayProgressDialog != null)
		{
			m_autoPlayProgressDialog.StateCheck(false);
		}
		
		StartCoroutine(OnCountDown());
	}
	
	/// <summary>
	/// Adds frame time until it reaches 5 seconds. If auto mode turns None meanwhile, the progress
	/// dialog is disposed and the coroutine ends without starting a fight.
	/// </summary>
	private IEnumerator OnCountDown()
	{
		float fTime = 0;
		int nCountDown = -1;
		
		while(fTime < MAX_COUNTDOWN_TIME)
		{	
			if(AutoGameMode.None == Engine.Instance.AutoGameMode)
			{
				if(m_autoPlayProgressDialog != null)
				{
					m_autoPlayProgressDialog.OnDispose();
				}
				yield break;
			}
			
			// nCountDown starts at -1, so the first frame spawns a counter. Each new whole second
			// spawns one showing 5 minus the seconds passed: 5, 4, 3, 2, 1 at 0 to 4 seconds.
			if((int)fTime != nCountDown)
			{
				nCountDown = (int)fTime;

				CountDownComponent countDown = GameObject.Instantiate(m_countDownPrefab) as CountDownComponent;
				countDown.transform.parent = this.transform;
				countDown.transform.localScale = Vector3.one;
				countDown.transform.localPosition = Vector3.zero;
				
				countDown.setData(5 - nCountDown);
			}

			fTime += Time.deltaTime;			
			yield return null;
		}
		
		// Reached only when the loop runs out; the early exit leaves through yield break.
		if(fTime >= MAX_COUNTDOWN_TIME)
		{
			Engine.Instance.UIContainer.BlockScreen(false, 0.8f, null, OnStartGame);
			m_spendTicketEffect.SetActive(true);
		}
	}
	
	/// <summary>
	/// Stacks one renderer per floor upward at i times the renderer height. Every floor's map ID is
	/// expected to have a MapTable entry, since its MapDesc is read directly.
	/// </summary>
	public void InitFloorView() 
	{
		int maxFloor = LocalFormulaTable.Get(LocalFormulaDataTitle.ProofTowerMaxFloorCount).Value;
		
		for(int i = 0; i < maxFloor; ++i)
		{
			ProofTowerRenderer renderer = GameObject.Instantiate(m_rendererPrefab) as ProofTowerRenderer;
			renderer.transform.parent = m_scrollView.transform;
			
			renderer.transform.localScale = Vector3.one;
			renderer.transform.localPosition = new Vector3(0, i * m_rendererHeight, 0);
			
			renderer.SetData(i, OnSelectedFloor);
			
			// -1 means no floor is cleared.
			int lastClear = (m_nlastClearStage == -1) ? -1 : GetFloorIndex(m_nlastClearStage);
			
			renderer.UpdateSelection(m_nSelectedStage, lastClear);
			// Floors up to and including the last cleared one show the reward check mark.
			renderer.SetFirstRewardCheck(i <= lastClear);


            ServerLibrary.Packets.MapID requestMapID = new ServerLibrary.Packets.MapID(GetStageMapID(i));

			MapTable.MapInfo mapInfo = MapTable.Get(requestMapID);
			EliteStageTable.EliteStageInfo eliteStageInfo = EliteStageTable.Get(requestMapID);

			renderer.SetRewardData(mapInfo.MapDesc, eliteStageInfo);
			
			m_rendererList.Add(renderer);
		}
		
		// Gives 1 for floor 0 and 0 for the top floor: with 10 floors and floor 3 selected, 1 -
		// 3/9 is about 0.667.
		m_scrollController.value = 1 - (m_nSelectedStage / (maxFloor - 1.0f));
	}
	
	/// <summary>
	/// Only floors up to one above the last cleared are selectable: with floor 4 cleared, floors 0
	/// to 5 respond, and with nothing cleared only floor 0.
	/// </summary>
	void OnSelectedFloor(int index)
	{
		int lastClear = (m_nlastClearStage == -1) ? -1 : GetFloorIndex(m_nlastClearStage);
		
		if(index > lastClear + 1)
		{
			return;
		}
		
		// The old renderer is refreshed with the new index so it drops its highlight. It must be
		// reached before m_nSelectedStage is overwritten.
		m_rendererList[m_nSelectedStage].UpdateSelection(index, lastClear);
		
		m_rendererList[index].UpdateSelection(index, lastClear);
		
		m_nSelectedStage = index;
		
		InvalidateMapData(index);
	}
	
	/// <summary>
	/// Stores the sub class for the session and per main class in local data. It then refreshes the
	/// buff text and start conditions for the current floor, since both depend on the sub class.
	/// </summary>
	private void OnSelectSubClass(int classID)
	{
		Engine.Instance.BattleTagSubClassId = classID;
		
		LocalDataContainer.SetSubClassID(Engine.Instance.PlayerInfo.ClassID, classID);
		LocalDataContainer.SaveData();

		UpdateSubCharInfo();
		
		InvalidateMapData(m_nSelectedStage);
	}
	
	private void UpdateSubCharInfo()
	{
		m_characterInfos[1].SetClassID(Engine.Instance.BattleTagSubClassId);
		
		bool isSelected = Engine.Instance.BattleTagSubClassId != ServerLibrary.Packets.ClassID.Invalid.RawValue && (Engine.Instance.GetPlayerInfo(Engine.Instance.BattleTagSubClassId) != null);
		
		// The two state objects are a pair: 0 shows when no sub class is usable and 1 when one is.
		m_subClassStates[0].SetActive(!isSelected);
		m_subClassStates[1].SetActive(isSelected);
		
		if(isSelected == true)
		{
			UpdateBuffData(Engine.Instance.PlayerInfo.ClassID, Engine.Instance.BattleTagSubClassId);
		}
		else
		{
			m_buffLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ProofTowerNoneTitle);
			m_buffValueLabel.text = string.Empty;
		}
	}

	/// <summary>
	/// Looks up the tag buff for the main and sub pair, then its buff data; if either is missing,
	/// the none title is shown. Options are joined with ", " except after the last, e.g. "A 1, B 2,
	/// C 3".
	/// </summary>
	void UpdateBuffData(int mainClassID, int subClassID)
	{
		TagBuffTable.TagBuffData tagInfo = Engine.Instance.DataManager.m_tagBuffTable.GetBuffData(mainClassID, subClassID);
		
		if(tagInfo == null)
		{
			m_buffLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ProofTowerNoneTitle);
			m_buffValueLabel.text = string.Empty;
			return;
		}
		
		BuffData buffData = Engine.Instance.DataManager.m_buffTable.GetBuffData(new BuffTypeID(tagInfo.buffTypeId));
		
		if(buffData == null)
		{
			m_buffLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ProofTowerNoneTitle);
			m_buffValueLabel.text = string.Empty;
			return;
		}
		
		m_buffLabel.text = NameTable.GetFullName(buffData.NameTableID);
		
		OptionValue[] options = UICreatureHelper.GetBuffOption(buffData, 0);
		
		StringBuilder sb = new StringBuilder();
		
		for(int i=0; i<options.Length; ++i)
		{
			OptionValue o = options[i];
			
			string format = (options.Length == 1 || i == options.Length - 1) ? "{0} {1}" : "{0} {1}, ";
			
			sb.AppendFormat(format, o.GetDesc(), o.GetValue());
		}
		
		m_buffValueLabel.text = sb.ToString();
	}
	
	/// <summary>
	/// Refreshes every floor-dependent label and button. Without map info it shows 0 of 0 and
	/// returns, leaving the ticket label, blessings and buttons as the last floor set them. The
	/// floor count is shown one-based.
	/// </summary>
	private void InvalidateMapData(int floorIndex)
	{
		ServerLibrary.Packets.MapID requestMapID = new ServerLibrary.Packets.MapID(GetStageMapID(floorIndex));
		MapTable.MapInfo mapInfo = MapTable.Get(requestMapID);
		
		if(mapInfo == null)
		{
			m_achievementLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ProofTowerCurrentFloor, 0, 0);
			return;
		}
		
		m_spendTicketCountLabel.text = string.Format("x{0}", mapInfo.SpendTicket);
		
		int maxFloorCount = LocalFormulaTable.Get(LocalFormulaDataTitle.ProofTowerMaxFloorCount).Value;
		m_achievementLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ProofTowerCurrentFloor, floorIndex + 1, maxFloorCount);
		
		StageBlessKey key = new StageBlessKey(CombatType.ProofTower, mapInfo.BlessCondition);
		
		// Tutorial maps have every blessing disabled.
		m_stageBlessSelector.forceDisableAll = mapInfo.CombatType == CombatType.Tutorial;
		m_stageBlessSelector.Setup(key, Engine.Instance.ProofTowerBackupedStageBlessEnableArray);
		
		int currentTicketCount = Engine.Instance.TicketManager.GetUserTicketCount(ServerLibrary.Packets.UserTicketType.PVE);
		// With 2 PVE tickets and a cost of 3, both fight buttons are disabled.
		bool isEnoughTicket = currentTicketCount >= mapInfo.SpendTicket;
		
		bool isSatisfiedChallengeStartCondition = IsSatisfiedChallengeStartCondition(mapInfo);
		
		m_combatButton.isEnabled = isSatisfiedChallengeStartCondition && isEnoughTicket;
		m_sequentialCombatButton.isEnabled = isSatisfiedChallengeStartCondition && isEnoughTicket;
		
		m_spendTicketEffectLabel.text = "-" + mapInfo.SpendTicket;
	}

	/// <summary>
	/// A map can be started only if it names a previous map, that previous map is opened, and the
	/// current sub class has a player info. A map whose previous map is Invalid always fails here.
	/// </summary>
	private bool IsSatisfiedChallengeStartCondition(MapTable.MapInfo mapInfo)
	{
		if(mapInfo == null)
		{
			return false;
		}

        if (mapInfo.PreviousMap == ServerLibrary.Packets.MapID.Invalid.RawValue)
        {
            return false;
        }

        if (Engine.Instance.GetPlayerInfo(Engine.Instance.BattleTagSubClassId) == null)
        {
            return false;
        }

        if (Engine.Instance.IsOpenedMap(new ServerLibrary.Packets.MapID(mapInfo.PreviousMap)) == false)
        {
            return false;
        }

		return true;
	}
	
	void OnExit()
	{
		fadeOutEffect(0.0f);
	}
	
	void OnOpenShopDialog(int nIndex)
	{
		// 상점 창 띄우기
		Engine.Instance.UIContainer.CreateShopDialog(nIndex);
	}
	
	/// <summary>
	/// Inverse of GetFloorIndex: floor 0 is the start map ID itself.
	/// </summary>
	int GetStageMapID(int floorIndex)
	{
		int startStage = LocalFormulaTable.Get(LocalFormulaDataTitle.ProofTowerStartMapID).Value;
		return startStage + floorIndex;
	}
	
	int GetFloorIndex(int mapID)
	{
		int startStage = LocalFormulaTable.Get(LocalFormulaDataTitle.ProofTowerStartMapID).Value;
		return mapID - startStage;	
	}
	
	#endregion
	
}
