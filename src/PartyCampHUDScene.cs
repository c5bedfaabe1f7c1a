/*
 * Runs the HUD of the party camp scene. Start calls Initialize, which caches the party manager and
 * the dungeon-selection action, builds or reuses the top goods bar, sets the chat channels,
 * refreshes the mail badge and enables the dungeon buttons by player level. Update runs every
 * frame to poll the inventory flag and the mail badge. Clicks reach OnButtonClick, which matches
 * the pressed GameObject against each serialized button; most dungeon buttons forward to the
 * cached SelectDungeonAction, so Initialize must run before any click is handled. SetVisibleUI is
 * handed to the inventory dialog as its callback, and a true value hides the anchors, the goods
 * bar and the party dialogs.
 */
using System;
using System.Linq;
using UnityEngine;
using Assets.Script;
using Assets.Script.Engine;
using ServerLibrary;
using ServerLibrary.Packets;
public class PartyCampHUDScene : HUDScene 
{
    [SerializeField]
    private VillageTypeTopGoodsBar m_topGoodBarPrefab;
    
    [SerializeField]
    [Header("Button Group")]
    private UIButton m_BtnMailBox;

    [SerializeField]
    private UIButton m_BtnShop;

    [SerializeField]
    private UIButton m_BtnGotoVillage;

    [SerializeField]
    private UIButton m_BtnInventory;

    [SerializeField]
    private UIButton m_BtnEliteRaid;

    [SerializeField]
    private UIButton m_BtnRaid;

    [SerializeField]
    private UIButton m_BtnAbyss;

    [SerializeField]
    private UIButton m_BtnExplorer;

    [SerializeField]
    [Header("Button Label Group")]
    private UILabel m_BtnAbyssLabel;

    [SerializeField]
    private UILabel m_BtnEliteRaidLabel;

    [SerializeField]
    private UILabel m_BtnExplorerLabel;

    [SerializeField]
    private UILabel m_BtnInventoryLabel;

    [SerializeField]
    private UILabel m_BtnShopLabel;

    [SerializeField]
    private UILabel m_BtnGotoVillageLabel;

    [Header("Anchor")]        
    [SerializeField]
    private GameObject m_topAnchor;

    [SerializeField]
    private GameObject m_bottomAnchor;

    [SerializeField]
    [Header("Mail Box")]
    private GameObject m_newMailBadge;

    [SerializeField]
    [Header("EliteDungeonEffect")]
    private EliteRaidButtonFx m_EliteRaidButtonFx;

	/// <summary>
	/// Clone of m_topGoodBarPrefab, created on the first InitTopGoodBar and reused on later
	/// Initialize calls.
	/// </summary>
	private VillageTypeTopGoodsBar m_topGoodBar;

    private PartyManager m_partyManager;
    private SelectDungeonAction m_selectDungeonAction;
    /// <summary>
    /// Mail count applied at the last badge refresh. The badge is only written when the current
    /// count differs from this value.
    /// </summary>
    private int m_nLastMailItemCount = 0;

    /// <summary>
    /// Button events are allowed in this scene without any condition.
    /// </summary>
    public override bool IsPossibleButtonEvent
    {
        get
        {
            return true;
        }
    }

	/// <summary>
	/// Optional hook run at the end of InitTopGoodBar, after the bar is wired. When it is null it
	/// is skipped.
	/// </summary>
	public Action OnApplyAllTimeOption { get; set; }
	public Action OnVillageEnter { get; set; }

    private void Start()
    {
        Initialize();
    }

    /// <summary>
    /// Every frame this polls the inventory flag and reads the mail count. The badge itself only
    /// changes when that count changes.
    /// </summary>
    void Update()
    {
        Engine.Instance.InventoryManager.UpdateFlag();        
        OnNewMailBadge();
    }

    public void Initialize()
    {
        m_partyManager = Engine.Instance.PartyManager;
        m_selectDungeonAction = Engine.Instance.ContentsLogicManager.Get<SelectDungeonAction>();

        InitTopGoodBar();
        InitChat();

        // Setting -1 makes the next OnNewMailBadge write the badge even when the count equals the
        // value left from an earlier run, since a count is not negative.
        m_nLastMailItemCount = -1;
        OnNewMailBadge();

        // Button enablement here uses the player level read at this moment, so it reflects the
        // level at initialization.
        OnValidateUI();

        Engine.Instance.BetterEquipedItemManager.CheckBetterEquip();
    }

	void InitTopGoodBar()
	{
		// An existing bar is reused when Initialize runs again, so this method parents only one
		// instance under the HUD.
		if (m_topGoodBar == null) {
			m_topGoodBar = Instantiate(m_topGoodBarPrefab);
			// The bar is parented first, then its scale and position are reset, so it sits at this
			// HUD's origin instead of wherever Instantiate placed it.
			m_topGoodBar.transform.parent = transform;
			m_topGoodBar.transform.localScale = Vector3.one;
			m_topGoodBar.transform.localPosition = Vector3.zero;
		}

        // This inherited field exposes the same bar through the base class.
        m_villageTypeTopGoodsBar = m_topGoodBar;
		// The bar gets OnCreateShopDialog as its shop callback, so the bar and the shop button
		// open the shop through the same method.
		m_topGoodBar.SetData (OnCreateShopDialog, villageUI);

        if (OnApplyAllTimeOption != null)
        {
            OnApplyAllTimeOption();
        }
	}

    private void InitInventory()
    {
		// SetVisibleUI is passed as the dialog's callback; the second argument is null.
		Engine.Instance.UIContainer.CreateInventoryDialog (SetVisibleUI, null);
    }	

    void InitChat()
    {
        // Only these four chat channels are offered in the party camp.
        ChatType[] partyChatType =
        {
            ChatType.All,
            ChatType.Party,
            ChatType.Whisper,
            ChatType.Guild,
        };
        Engine.Instance.UIContainer.InitChat(partyChatType);
    }

    void InitStaticLabel()
    {
        m_BtnAbyssLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.AbyssDungeon);
        m_BtnEliteRaidLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.EliteRaid);
        m_BtnExplorerLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ExplorationName);
        m_BtnInventoryLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Bag);
        m_BtnShopLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Shop);
        m_BtnGotoVillageLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Camp);
    }

    void InitGoToVillageButton()
    {
        // The button must have a direct child named Sprite that carries a UISprite.
        UISprite btnGotoVillageImage = m_BtnGotoVillage.transform.FindChild("Sprite").GetComponent<UISprite>();
        // In village state the button shows the village icon and the town label; otherwise it
        // shows the camp icon and the camp label.
        if (LocalDataContainer.IsVillageState == true)
        {
            btnGotoVillageImage.spriteName = "VillageIcon";
            m_BtnGotoVillageLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.TownBtnLabel);
            return;
        }

        btnGotoVillageImage.spriteName = "town_camp";
        m_BtnGotoVillageLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Camp);
    }

    void OnValidateUI()
    {
        // The member list dialog is created here, so SetVisibleUI can later find it as a loaded
        // dialog.
        Engine.Instance.UIContainer.CreatePartyMemberListDialog();

        int playerLevel = Engine.Instance.PlayerInfo.Level.RawValue;

        // A mode opens once the player reaches the lowest RequireLevel among its maps. For
        // example, maps requiring 10, 20 and 30 with player level 15 enable the button.
        m_BtnAbyss.isEnabled = OnRequireDungeonLevel(MapTable.Get(CombatType.Defence), playerLevel);
        m_BtnRaid.isEnabled = OnRequireDungeonLevel(MapTable.Get(CombatType.Coop), playerLevel);
        
        // 던전이 열리면 버튼 효과 연출(Disable -> Enable 되었을 때 연출)
        bool isLock = !OnRequireDungeonLevel(MapTable.Get(CombatType.EliteRaid), playerLevel);
        // Unlike the Abyss and Raid buttons, the elite raid button's isEnabled is not set here.
        // Only its effect is shown or hidden by the level check.
        m_EliteRaidButtonFx.Initialize();
        m_EliteRaidButtonFx.SetShow(!isLock);

        // Static labels are set before InitGoToVillageButton, so that method's village-state label
        // replaces the default camp label.
        InitStaticLabel();
        InitGoToVillageButton();

        // On the iOS review server type, the beta badge on the explorer button is hidden. A
        // missing badge child is skipped.
        if (Engine.ServerType == LoginConfirmPacket.ServerTypeEnum.IosReview)
        {
            var betaBadge = m_BtnExplorer.transform.FindChild("BetaBadge");
            if (betaBadge != null)
            {
                betaBadge.gameObject.SetActive(false);
            }
        }     
    }

    /// <summary>
    /// Returns whether nLevel reaches the smallest RequireLevel in mapInfos. For example, levels 5
    /// and 12 give nMin 5, so level 5 passes. An empty array leaves nMin at int.MaxValue, so the
    /// mode stays locked for every level.
    /// </summary>
    bool OnRequireDungeonLevel(MapTable.MapInfo[] mapInfos, int nLevel)
    {
        int nMin = int.MaxValue;

        for (int i = 0; i < mapInfos.Length; i++)
        {
            if (mapInfos[i].RequireLevel < nMin )
            {
                nMin = mapInfos[i].RequireLevel;
            }
        }

        return nMin <= nLevel;
    }

    public void Release()
    {       
    }

    public override void SetJoyStickEnabled(bool state)
    {
        base.SetJoyStickEnabled(state);
    }

	/// <summary>
	/// A true value hides the HUD: the menu bar and member list dialogs (when loaded), both anchors
	/// and the goods bar are each set to the inverse of val. m_topGoodBar must already exist, so
	/// Initialize has to run first.
	/// </summary>
	public override void SetVisibleUI(bool val)
    {
        var dialog = Engine.Instance.UIContainer.GetLoadedDialog<PartyMenuBarDialog>(UIBundleType.PartyMenuBarDialog);
        if (dialog != null)
        {
            dialog.gameObject.SetActive(!val);
        }

        var memberlist = Engine.Instance.UIContainer.GetLoadedDialog<PartyMemberListDialog>(UIBundleType.PartyMemberListDialog);
        if (memberlist != null)
        {
            memberlist.gameObject.SetActive(!val);
        }

        m_topAnchor.SetActive(!val);
        m_bottomAnchor.SetActive(!val);
		m_topGoodBar.gameObject.SetActive (!val);
    }

    /// <summary>
    /// Dispatches by the identity of the clicked GameObject. Only the first match runs, and an
    /// object matching no button is ignored.
    /// </summary>
    public void OnButtonClick(GameObject button)
    {
        if (m_BtnMailBox.gameObject == button)
        {
            ShowMailBox(0);
        }      
        else if (m_BtnShop.gameObject == button)
        {          
            OnCreateShopDialog(0);
        }
        else if (m_BtnGotoVillage.gameObject == button)
        {            
            OnLeaveParty();
        }
        else if (m_BtnInventory.gameObject == button)
        {
            InitInventory();
        }
        else if (m_BtnEliteRaid.gameObject == button)
        {
            OnSelectEliteDungeon();
        }
        else if (m_BtnRaid.gameObject == button)
        {
            OnSelectRaidDungeon();
        }
        else if (m_BtnAbyss.gameObject == button)
        {
            OnSelectAbyssDungeon();
        }
        else if (m_BtnExplorer.gameObject == button)
        {
            OnSelectExploration();
        }
    }

    public void OnCreateShopDialog(int index)
    {
        Engine.Instance.UIContainer.CreateShopDialog(index);
    }

    public void ShowMailBox(int nDepth)
    {
        var mailBox = Engine.Instance.ContentsLogicManager.Get<MailBoxAction>();
        mailBox.Show(nDepth);
    }

    public void OnLeaveParty()
    {                
    }

    /// <summary>
    /// The four dungeon handlers use m_selectDungeonAction, which is cached in Initialize.
    /// </summary>
    private void OnSelectRaidDungeon()
    {
        m_selectDungeonAction.OnRaid();
    }

    private void OnSelectAbyssDungeon()
    {
        m_selectDungeonAction.OnAbyss();
    }

    private void OnSelectEliteDungeon()
    {
        m_selectDungeonAction.OnEliteRaid();
    }

    private void OnSelectExploration()
    {
        m_selectDungeonAction.OnExplorationChoice();
    }

    /// <summary>
    /// Reads the total mail count on every call but writes the badge only when that count differs
    /// from the last applied one; a count of zero hides it. While the badge reference is unset, the
    /// last count is not updated.
    /// </summary>
    private void OnNewMailBadge()
    {
        int newMailItemCount = Engine.Instance.MailBoxManager.GetTotalMailCount();

        if (m_newMailBadge != null && m_nLastMailItemCount != newMailItemCount)
        {
            m_newMailBadge.SetActive(newMailItemCount != 0);
            m_nLastMailItemCount = newMailItemCount;
        }
    }
}
