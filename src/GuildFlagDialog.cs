/*
 * Lets a guild edit its flag: the flag shape, a main mark, a sub mark and four colours, shown on a
 * 3D preview and sent to the server when confirmed. Two GuildFlagInformation snapshots are kept.
 * The old one is loaded from the guild's current emblem, and the new one is what the player edits.
 * Each shape, mark or colour pick writes into the new snapshot, updates the preview, then compares
 * the two snapshots to show either zero or the formula cost. Start must run InitGuildInfoData
 * first, because the dialog and preview setup read the arrays it allocates.
 */
using UnityEngine;
using ServerLibrary.Packets.Guild;
using System.Collections.Generic;
using Assets.Script.Engine;
using Assets.Script.Common;

using Assets.Script.Common;

public class GuildFlagDialog : DialogComponent
{
	/// <summary>
	/// The values double as tab indices, since OnTabSelected casts the tab index straight to this
	/// type, and as indices into m_ID. COUNT is 3 and sizes that array, and MARK is only another
	/// name for MAIN_MARK.
	/// </summary>
	public enum GUILD_FLAG_CHANGE_TYPE
	{
		FLAG				= 0,
		MAIN_MARK			= 1,
		SUB_MARK			= 2,
		COUNT,
		MARK = MAIN_MARK,
	}

	/// <summary>
	/// These are indices into m_color, and COUNT is 4 and sizes that array. The flag tab edits
	/// either FLAG_INSIDE or FLAG_OUTSIDE, as chosen in GetColorType; each mark tab edits its own
	/// entry.
	/// </summary>
	public enum GUILD_FLAG_COLOR_TYPE
	{
		FLAG_INSIDE 		= 0,
		FLAG_OUTSIDE		= 1,
		MAIN_MARK			= 2,
		SUB_MARK			= 3,
		COUNT
	}

	/// <summary>
	/// Holds one flag design. This is a struct holding arrays, so assigning one to another shares
	/// the same arrays; that is why the new snapshot is filled element by element from the old one.
	/// </summary>
	public struct GuildFlagInformation
	{
		public int[]	 	m_ID;
		public Color[]		m_color;
	}

	/// <summary>
	/// One row handed to a wrap content list as its item data. m_needGuildLevel comes from the flag
	/// table for shapes and is 0 for marks.
	/// </summary>
	private struct GuildFlagRedererInfo
	{
		public int		m_id;
		public int		m_type;
		public int		m_needGuildLevel;
		public string	m_iconName;
	}
	private const int m_emptyID	= -1;

    [SerializeField]
    private UILabel m_staticTitleLabel;
    [SerializeField]
    private UILabel m_staticCostLabel;
    [SerializeField]
    private UILabel m_costLabel;
    [SerializeField]
    private UILabel m_guildGoldLabel;
	[SerializeField]
	private TabContainer m_tabContainer;
	[SerializeField]
	private UIScrollView m_flagScroll;
	[SerializeField]
	private UIScrollView m_markScroll;
	[SerializeField]
	private UIWrapContentEx m_wrapContentFlag;
	[SerializeField]
	private UIWrapContentEx m_wrapContentMark;
	[SerializeField]
	private AssetNameToAssetBundleMapper m_assetBundleMapperMainMark = null;
	[SerializeField]
	private AssetNameToAssetBundleMapper m_assetBundleMapperSubMark = null;

	[SerializeField]
	private FlagColorSetting m_flagColorSetting;

	[SerializeField]
	private GameObject m_flagPrefab ;

	[SerializeField]
	private UIButton m_viewPlusButton;

	[SerializeField]
	private UITextureLoaderFromAssetBundle m_flagFramTexture;
	
	/// <summary>
	/// Picks which m_ID entry a selection overwrites, which scroll list is shown and, through
	/// GetColorType, which colour entry is edited.
	/// </summary>
	private GUILD_FLAG_CHANGE_TYPE	m_currentTabType;
	
	/// <summary>
	/// Set by SetCostIcon and passed to both purchase dialogs in OnButtonClick.
	/// </summary>
	private ProductType m_purchaseType;

	/// <summary>
	/// The preview flag instance. It is recreated by InitGuildFlagObject and destroyed in Dispose.
	/// </summary>
	private GuildFlagScirpt				m_showWindowFlag			= null;
	
	private GuildFlagInformation		m_oldGuildFlagInfo;
	
	private GuildFlagInformation		m_newGuildFlagInfo;
	
	
	/// <summary>
	/// Written as a side effect of IsLevelLock, so it holds the level of the last checked shape
	/// when the lock notice is built.
	/// </summary>
	private int									m_flagLevelLock;
	/// <summary>
	/// The emblem change cost, read from the guild formula table in InitData.
	/// </summary>
	private int									m_flagCost;

	/// <summary>
	/// True while the preview is zoomed in, and read by OnViewPlusButton to decide which way to
	/// toggle.
	/// </summary>
	private bool								m_isFlagPlus;

	/// <summary>
	/// Only sets up the tab labels and the tab handler here; data loading waits for Start.
	/// </summary>
	protected override void Awake()
	{
		InitTab();
	}

	// Use this for registeration
	protected override void OnEnable()
	{
		base.OnEnable();
		
		// These handlers are removed in reverse order in OnDisable, so enabling and disabling
		// repeatedly never stacks duplicate subscriptions.
		m_wrapContentFlag.onInitializeItem					+= OnGuildFlagSelectRnederer;
		m_wrapContentMark.onInitializeItem					+= OnGuildMarkSelectRnederer;
		m_flagColorSetting.m_selectFlagColorButton			+= OnSelectFlagColorButton;
		m_flagColorSetting.m_setResultColor					+= OnSetResultColor;
		
		
	}

	// Use this for deregeisteration
	protected override void OnDisable()
	{
		base.OnDisable();
		
		m_flagColorSetting.m_setResultColor					-= OnSetResultColor;		
		m_flagColorSetting.m_selectFlagColorButton			-= OnSelectFlagColorButton;
		m_wrapContentMark.onInitializeItem					-= OnGuildMarkSelectRnederer;
		m_wrapContentFlag.onInitializeItem					-= OnGuildFlagSelectRnederer;
	}

	protected override void Start() {
		// The snapshot arrays must exist before the dialog setup and the preview creation index
		// into them.
		InitGuildInfoData();
		InitGuildFlagDialog();
		InitGuildFlagObject(); 

		m_flagFramTexture.SetTextureName("flag_back");
	}
#region public interface functions
	/// <summary>
	/// Wrap content calls this when it fills or recycles a flag item. The data is a boxed
	/// GuildFlagRedererInfo, so the cast unboxes it. The currently selected ID is passed so the
	/// renderer can show its own selection mark, and OnSelectRenderer is passed as the click
	/// callback.
	/// </summary>
	private void OnGuildFlagSelectRnederer(GameObject go, int wrapIndex, int realIndex, object data)
	{
		GuildFlagSelectRenderer selectRenderer	= go.GetComponent< GuildFlagSelectRenderer >();
		GuildFlagRedererInfo	type			= (GuildFlagRedererInfo) data;
		
		selectRenderer.SetData(type.m_id, type.m_iconName, type.m_needGuildLevel , GetSelectID(),m_currentTabType,OnSelectRenderer);
	}

	/// <summary>
	/// Works the same way for both mark tabs, and also passes the asset bundle mapper for the
	/// current mark type so the renderer can load the icon.
	/// </summary>
	private void OnGuildMarkSelectRnederer(GameObject go, int wrapIndex, int realIndex, object data)
	{
		GuildFlagSelectRenderer selectRenderer	= go.GetComponent< GuildFlagSelectRenderer >();
		GuildFlagRedererInfo	type			= (GuildFlagRedererInfo) data;
		
		selectRenderer.SetData(type.m_id, type.m_iconName, type.m_needGuildLevel , GetSelectID(),m_currentTabType , OnSelectRenderer , GetAssetBundleMapper(m_currentTabType));
	}

	/// <summary>
	/// Allocates fresh arrays for both snapshots on each call. Calling it again, as RefreshDialog
	/// does, discards any unsaved edits.
	/// </summary>
	private void InitGuildInfoData()
	{


		GuildInfo myGuildInfo		= Engine.Instance.GuildManager.myGuildInfo;
	

		GuildEmblemInfo	myEmblemInfo 		= myGuildInfo.GuildEmblem;
		// Guild Flag Information Init
		m_oldGuildFlagInfo.m_ID				= new int[(int)GUILD_FLAG_CHANGE_TYPE.COUNT];
		m_oldGuildFlagInfo.m_color			= new Color[(int)GUILD_FLAG_COLOR_TYPE.COUNT];
		
		m_oldGuildFlagInfo.m_ID[0]			=	myEmblemInfo.BaseIndex;
		m_oldGuildFlagInfo.m_ID[1]			=	myEmblemInfo.MainIndex;
		m_oldGuildFlagInfo.m_ID[2]			=	myEmblemInfo.SubIndex;
		
		m_oldGuildFlagInfo.m_color[0]		=	Util.IntToColor(myEmblemInfo.BaseInnerColor);
		m_oldGuildFlagInfo.m_color[1]		=	Util.IntToColor(myEmblemInfo.BaseOutterColor);
		m_oldGuildFlagInfo.m_color[2]		=	Util.IntToColor(myEmblemInfo.MainColor);
		m_oldGuildFlagInfo.m_color[3]		=	Util.IntToColor(myEmblemInfo.SubColor);	
		

		
		// Guild Flag Information Init
		m_newGuildFlagInfo.m_ID				= new int[(int)GUILD_FLAG_CHANGE_TYPE.COUNT];
		m_newGuildFlagInfo.m_color			= new Color[(int)GUILD_FLAG_COLOR_TYPE.COUNT];
		
		// Copied element by element so the new snapshot owns separate arrays. Without this,
		// editing the new design would also change the old one, and the cost check would always
		// see no change.
		m_newGuildFlagInfo.m_ID[0]			= 	m_oldGuildFlagInfo.m_ID[0];
		m_newGuildFlagInfo.m_ID[1]			= 	m_oldGuildFlagInfo.m_ID[1];
		m_newGuildFlagInfo.m_ID[2]			= 	m_oldGuildFlagInfo.m_ID[2];
		
		m_newGuildFlagInfo.m_color[0]		= 	m_oldGuildFlagInfo.m_color[0];
		m_newGuildFlagInfo.m_color[1]		= 	m_oldGuildFlagInfo.m_color[1];
		m_newGuildFlagInfo.m_color[2]		= 	m_oldGuildFlagInfo.m_color[2];
		m_newGuildFlagInfo.m_color[3]		= 	m_oldGuildFlagInfo.m_color[3];		


		
	}
	
	/// <summary>
	/// Resets the tab to FLAG before anything reads m_currentTabType. The guild gold label and
	/// m_flagCost come from the guild data and the formula table.
	/// </summary>
	private void InitData()
	{
		SetTabType(GUILD_FLAG_CHANGE_TYPE.FLAG);

		SetGuildGold(Engine.Instance.GuildManager.myGuildInfo.GuildGold);

		m_flagCost						= GuildFormulaTable.GetGuildFormulaInfo(GuildFormulaName.UsingGuildEmblemChange).Value;

	}

	private void InitStaticLabel()
	{
		m_staticTitleLabel.text			=  UIStringDatas.GetStringData(UIStringDatas.StringData.GuildFlagChange);
		m_staticCostLabel.text			=  UIStringDatas.GetStringData(UIStringDatas.StringData.FlagChange);
	}

	/// <summary>
	/// The three labels are in the order FLAG, MAIN_MARK, SUB_MARK, matching the enum values that
	/// OnTabSelected casts each tab index to.
	/// </summary>
	private void InitTab()
	{
		m_tabContainer.SetTabbuttonText(new string[] {
				UIStringDatas.GetStringData(UIStringDatas.StringData.FlagShapes),
				UIStringDatas.GetStringData(UIStringDatas.StringData.FlagPattern),
				UIStringDatas.GetStringData(UIStringDatas.StringData.DecorativePattern)
			} , false);
		m_tabContainer.OnTabSelected		+= OnTabSelected;
		m_tabContainer.selectedTabbuttonIndex = 0;
	}

	

	// Refresh guild flag dialog
	public void RefreshDialog()
	{
		// After this reload both snapshots hold the same values, so the comparison below shows a
		// cost of 0.
		InitGuildInfoData();
		SetScroll(m_currentTabType);
		InitGuildFlagObject();
		
		// The flag tab shows the zoomed-out preview, and the mark tabs zoom in on the marks.
		if( m_currentTabType == GUILD_FLAG_CHANGE_TYPE.FLAG)
		{
			m_isFlagPlus = false;
			SetFlagZoomOut();
		}	
		else
		{
			m_isFlagPlus = true;
			SetFlagZoomIn();
		}



		if (IsSameInformation(m_newGuildFlagInfo, m_oldGuildFlagInfo) == true)
		{
			SetCostLabel(0);
		}
		else
		{
			SetCostLabel(m_flagCost);
		}
		
	}
	

	
	// Init guild flag dialog
	public void InitGuildFlagDialog()
	{
		// InitData must run before SetScroll, because it sets the tab type that SetScroll and the
		// list builder read.
		InitStaticLabel();
		InitData();
		
		SetScroll(m_currentTabType);
		
		// Also sets m_purchaseType, which is later passed to the purchase dialogs.
		SetCostIcon(ProductType.GuildGold);
	
		
		SetCostLabel(m_flagCost);
	}

	
	
	// Init guild flag Object
	private void InitGuildFlagObject()
	{	
		// Removes the previous preview so a refresh leaves only one flag object under the dialog.
		if( m_showWindowFlag != null )
		{
			// If there is flag object then delete
			UnityEngine.Object.Destroy(m_showWindowFlag.gameObject);
		}
		// Create
		m_showWindowFlag 		= CreateShowWindowFlag(m_newGuildFlagInfo, Vector3.one,Quaternion.Euler(0,180,0));
		// Set parent
		m_showWindowFlag.transform.parent 		= this.gameObject.transform.FindChild("GuildFlagObject");
		// This scale matches the zoomed-out scale in SetFlagZoomOut.
		m_showWindowFlag.gameObject.transform.localScale		= new Vector3(130f, 130f, 200);
		m_showWindowFlag.gameObject.transform.localPosition		= m_showWindowFlag.transform.parent.FindChild("Anchor").localPosition;

		
		// Set Clipping Sprite
		UIWidget clipSprite 		= this.gameObject.transform.FindChild("GuildFlagObject").FindChild("ClipSprite").GetComponent<UIWidget>();

		// Uses the ClipSprite widget and the UI camera so the 3D flag is clipped to that widget's
		// area.
		m_showWindowFlag.setClipCoordFromWidget( Engine.Instance.UICamera , clipSprite );
	}
	
	/// <summary>
	/// Instantiates the flag prefab, opens the loading dialog and subscribes OnFlagMaterialCallback
	/// so the dialog closes when the flag reports an update. It then applies the three keys and
	/// four colours from info. The caller passes Vector3.one as the position.
	/// </summary>
	private GuildFlagScirpt CreateShowWindowFlag(GuildFlagInformation info, Vector3 position, Quaternion rotation)
	{
		// Create
		GameObject flagObject	= (GameObject)Instantiate(m_flagPrefab, position, rotation);
		
		// Start Loading Wait Objects
		StartLoadingWaitDialog();
		
		GuildFlagScirpt returnInfo = flagObject.GetComponent<GuildFlagScirpt>();
		returnInfo.OnUpdateChange += OnFlagMaterialCallback;
		
		returnInfo.SetFlagKey( info.m_ID[(int)GUILD_FLAG_CHANGE_TYPE.FLAG]);
		returnInfo.SetFlagMainMarkKey( info.m_ID[(int)GUILD_FLAG_CHANGE_TYPE.MAIN_MARK]);
		returnInfo.SetFlagSubMarkKey( info.m_ID[(int)GUILD_FLAG_CHANGE_TYPE.SUB_MARK]);
		
		
		returnInfo.SetFlagBaseColor(info.m_color[(int)GUILD_FLAG_COLOR_TYPE.FLAG_INSIDE]);
		returnInfo.SetFlagLineColor(info.m_color[(int)GUILD_FLAG_COLOR_TYPE.FLAG_OUTSIDE]);
		returnInfo.SetFlagMainMarkColor(info.m_color[(int)GUILD_FLAG_COLOR_TYPE.MAIN_MARK]);
		returnInfo.SetFlagSubMarkColor(info.m_color[(int)GUILD_FLAG_COLOR_TYPE.SUB_MARK]);
		
		return returnInfo;
	}
	
	/// <summary>
	/// Shows the loading dialog at a fixed position with the loading text. It stays until
	/// OnFlagMaterialCallback hides it.
	/// </summary>
	public void StartLoadingWaitDialog()
	{
		// Staring Loading
		Engine.Instance.UIContainer.ShowObjectLoadingWaitingDialog(new Vector3(-416f, -37f, -300f), UIStringDatas.GetStringData(UIStringDatas.StringData.LoadingSceneTxt), true);
	}
	
	/// <summary>
	/// Passing false hides the loading dialog, so the position and text given here are not shown.
	/// </summary>
	public void OnFlagMaterialCallback()
	{
		// When Comes from right delegate, closing loading dialog
		Engine.Instance.UIContainer.ShowObjectLoadingWaitingDialog(Vector3.one, "...", false);
	}

	public void SetTabType(GUILD_FLAG_CHANGE_TYPE useType)
	{
		m_currentTabType				= useType;
	}

	/// <summary>
	/// Both mark tabs share one scroll list. The list content comes from GuildFlagRendererInfoList,
	/// which reads m_currentTabType and not useType, so callers set the tab type first, as
	/// OnTabSelected and InitData do.
	/// </summary>
	public void SetScroll(GUILD_FLAG_CHANGE_TYPE useType)
	{
		switch(useType)
		{
			case GUILD_FLAG_CHANGE_TYPE.FLAG:
				m_markScroll.gameObject.SetActive(false);
				m_flagScroll.gameObject.SetActive(true);
				
				m_wrapContentFlag.SetDatas(GuildFlagRendererInfoList() , false);
				break;
				
			default:
				m_flagScroll.gameObject.SetActive(false);
				m_markScroll.gameObject.SetActive(true);
				
				m_wrapContentMark.SetDatas(GuildFlagRendererInfoList() , false);
				break;
		}		
	}

	/// <summary>
	/// Writes the pick into the new snapshot's slot for the active tab; the old snapshot stays
	/// unchanged for comparison.
	/// </summary>
	public void SetSelectID(int selectID)
	{
		m_newGuildFlagInfo.m_ID[(int)m_currentTabType] = selectID;
	}

	public void SetGuildGold(int guildGold)
	{
		// The format "##,##0" groups thousands and keeps at least one digit. For example, 1234567
		// becomes "1,234,567" and 0 becomes "0".
		m_guildGoldLabel.text	= guildGold.ToString("##,##0");
	}
		
	public void SetCostLabel(int cost = 0)
	{
		m_costLabel.text		= cost.ToString("##,##0");
	}

	/// <summary>
	/// Maps the currency to a sprite name and applies it to the CostIcon sprite beside the cost
	/// label. Types not listed fall back to the guild gold sprite.
	/// </summary>
	public void SetCostIcon(ProductType type)
	{	
		string texName				= string.Empty;
		
		switch(type)
		{
			case ProductType.GuildGold:
			{
				texName				= "Guild_Gold";
			}break;
			
			case ProductType.GuildPoint:
			{
				texName				= "Guild_Point";
			}break;
			
			case ProductType.Gem:
			{
				texName				= "GemIcon";
			}break;
			
			case ProductType.Gold:
			{
				texName				= "GoldIcon";
			}break;
			
			case ProductType.HonorPoint:
			{
				texName				= "HonorIcon";
			}break;
			
			default:
			{
				texName				= "Guild_Gold";
			}break;
		}

		m_purchaseType				= type;
	
		(m_costLabel.transform.parent.FindChild("CostIcon").GetComponent<UISprite>()).spriteName	= texName;
	}

	public void SetFlagColorSetting(GUILD_FLAG_CHANGE_TYPE useType)
	{
		m_flagColorSetting.SetSubTitle(useType);
					
		// Loads the colour picker with the stored colour of the slot this tab edits.
		m_flagColorSetting.SetSettingColor(m_newGuildFlagInfo.m_color[(int)GetColorType(useType)], false);
		
	}
	

	public GUILD_FLAG_CHANGE_TYPE GetTabType()
	{
		return	m_currentTabType;
	}

	

	/// <summary>
	/// For the flag tab, FLAG_INSIDE is returned when GetIsEnabledInsideColor is false and
	/// FLAG_OUTSIDE when it is true. Both mark tabs map to their own entries, and any other value
	/// keeps FLAG_INSIDE.
	/// </summary>
	public GUILD_FLAG_COLOR_TYPE GetColorType(GUILD_FLAG_CHANGE_TYPE useType)
	{
		GUILD_FLAG_COLOR_TYPE resultColor	= GUILD_FLAG_COLOR_TYPE.FLAG_INSIDE;
		
		switch(useType)
		{
			case GUILD_FLAG_CHANGE_TYPE.FLAG:			
				resultColor		=  (m_flagColorSetting.GetIsEnabledInsideColor() == false) ? GUILD_FLAG_COLOR_TYPE.FLAG_INSIDE : GUILD_FLAG_COLOR_TYPE.FLAG_OUTSIDE;
				break;
				
			case GUILD_FLAG_CHANGE_TYPE.MAIN_MARK:
				resultColor		=  GUILD_FLAG_COLOR_TYPE.MAIN_MARK;
				break;
				
			case GUILD_FLAG_CHANGE_TYPE.SUB_MARK:
				resultColor		=  GUILD_FLAG_COLOR_TYPE.SUB_MARK;
				break;				

		}
		
		return resultColor;
	}
	
	public int GetSelectID()
	{
		int returnID		= m_newGuildFlagInfo.m_ID[(int)m_currentTabType];
		return returnID;
	}
#endregion private functions
	/// <summary>
	/// The order matters. The tab type is set before the scroll list is rebuilt and the colour
	/// picker is loaded, because both read it. The selection mark is then turned on for this tab's
	/// stored ID among the visible items.
	/// </summary>
	public void OnTabSelected(int tabIndex)
	{
		GUILD_FLAG_CHANGE_TYPE useType	= (GUILD_FLAG_CHANGE_TYPE)tabIndex;
		
		SetTabType(useType);
		SetScroll(useType);
		SetFlagColorSetting(useType);
		
		SetActiveSelectMark(m_newGuildFlagInfo.m_ID[(int)m_currentTabType] , true);
		
		
		if (IsSameInformation(m_newGuildFlagInfo, m_oldGuildFlagInfo) == true)
		{
			SetCostLabel(0);
		}
		else
		{
			SetCostLabel(m_flagCost);
		}			
		
		
		if( tabIndex == (int)GUILD_FLAG_CHANGE_TYPE.FLAG)
		{
			m_isFlagPlus = false;
			SetFlagZoomOut();
		}	
		else
		{
			m_isFlagPlus = true;
			SetFlagZoomIn();
		}
	}

	/// <summary>
	/// Reloads the picker when the colour button changes, since the flag tab's colour slot can
	/// switch between inside and outside.
	/// </summary>
	public void OnSelectFlagColorButton()
	{
		m_flagColorSetting.SetSettingColor(m_newGuildFlagInfo.m_color[(int)GetColorType(m_currentTabType)],false);							
	}

	/// <summary>
	/// The old mark must be cleared before SetSelectID overwrites the ID it searches for. The
	/// preview and the cost label are then updated, and the method returns true.
	/// </summary>
	public bool OnSelectRenderer(int selectID)
	{
		CloseOldSelectMark();
		
		SetSelectID(selectID);

		SetFlagObjectKey(selectID);

		if (IsSameInformation(m_newGuildFlagInfo, m_oldGuildFlagInfo) == true)
		{
			SetCostLabel(0);
		}
		else
		{
			SetCostLabel(m_flagCost);
		}		
		
		return true;
	}

	/// <summary>
	/// Only a shape change opens the loading dialog. It is closed by OnFlagMaterialCallback when
	/// the preview raises OnUpdateChange.
	/// </summary>
	public void SetFlagObjectKey(int key)
	{
		switch (m_currentTabType)
		{
			case GUILD_FLAG_CHANGE_TYPE.FLAG:
			{
				
				m_showWindowFlag.SetFlagKey(key);
				
				StartLoadingWaitDialog();
			}break;

			case GUILD_FLAG_CHANGE_TYPE.MAIN_MARK:
			{
				m_showWindowFlag.SetFlagMainMarkKey(key);
			}break;

			case GUILD_FLAG_CHANGE_TYPE.SUB_MARK:
			{
				m_showWindowFlag.SetFlagSubMarkKey(key);
			}break;
		}
	}

	
	/// <summary>
	/// Routes the colour to the preview slot that GetColorType picks for the current tab.
	/// </summary>
	public void SetFlagObjectColor(Color col)
	{
		switch(GetColorType(m_currentTabType))
		{
			case GUILD_FLAG_COLOR_TYPE.FLAG_INSIDE	:
				{
					m_showWindowFlag.SetFlagBaseColor(col);
				}break;
			case GUILD_FLAG_COLOR_TYPE.FLAG_OUTSIDE :
				{
					m_showWindowFlag.SetFlagLineColor(col);
				}break;
			case GUILD_FLAG_COLOR_TYPE.MAIN_MARK	:
				{
					m_showWindowFlag.SetFlagMainMarkColor(col);
				}break;
			case GUILD_FLAG_COLOR_TYPE.SUB_MARK		:
				{
					m_showWindowFlag.SetFlagSubMarkColor(col);
				}break;
		}
	}
	
	/// <summary>
	/// Stores the picked colour in the new snapshot and paints the preview, then recomputes the
	/// cost label.
	/// </summary>
	public void OnSetResultColor(Color resultColor)
	{	
		m_newGuildFlagInfo.m_color[(int)GetColorType(m_currentTabType)]	= resultColor;
		
		SetFlagObjectColor(resultColor);
		
		if (IsSameInformation(m_newGuildFlagInfo, m_oldGuildFlagInfo) == true)
		{
			SetCostLabel(0);
		}
		else
		{
			SetCostLabel(m_flagCost);
		}	
	}

	// Convert guild flag information to guild emblem information
	public GuildEmblemInfo GuildFlagToGuildEmblem(GuildFlagInformation setGuildFlag)
	{
		GuildEmblemInfo returnEmblem;
	
		returnEmblem					= new GuildEmblemInfo();
		
		returnEmblem.BaseIndex			= m_newGuildFlagInfo.m_ID[(int)GUILD_FLAG_CHANGE_TYPE.FLAG];
		returnEmblem.MainIndex			= m_newGuildFlagInfo.m_ID[(int)GUILD_FLAG_CHANGE_TYPE.MAIN_MARK];
		returnEmblem.SubIndex			= m_newGuildFlagInfo.m_ID[(int)GUILD_FLAG_CHANGE_TYPE.SUB_MARK];
				
		returnEmblem.BaseInnerColor  	= Util.ColorToInt( m_newGuildFlagInfo.m_color[(int)GUILD_FLAG_COLOR_TYPE.FLAG_INSIDE]);
		returnEmblem.BaseOutterColor	= Util.ColorToInt( m_newGuildFlagInfo.m_color[(int)GUILD_FLAG_COLOR_TYPE.FLAG_OUTSIDE]);
		returnEmblem.MainColor			= Util.ColorToInt( m_newGuildFlagInfo.m_color[(int)GUILD_FLAG_COLOR_TYPE.MAIN_MARK]);
		returnEmblem.SubColor			= Util.ColorToInt( m_newGuildFlagInfo.m_color[(int)GUILD_FLAG_COLOR_TYPE.SUB_MARK]);
		
		return returnEmblem;
	}
	
	/// <summary>
	/// Builds a new design with its own arrays from an emblem, using the same field-to-index
	/// mapping as InitGuildInfoData.
	/// </summary>
	public GuildFlagInformation GuildEmblemToGuildFlag(GuildEmblemInfo setGuildEmblem)
	{
		GuildFlagInformation returnFlagInfo;
	
		returnFlagInfo					= new GuildFlagInformation();
		returnFlagInfo.m_ID				= new int[(int)GUILD_FLAG_CHANGE_TYPE.COUNT];
		returnFlagInfo.m_color			= new Color[(int)GUILD_FLAG_COLOR_TYPE.COUNT];
		
		returnFlagInfo.m_ID[(int)GUILD_FLAG_CHANGE_TYPE.FLAG]			= setGuildEmblem.BaseIndex;
		returnFlagInfo.m_ID[(int)GUILD_FLAG_CHANGE_TYPE.MAIN_MARK]		= setGuildEmblem.MainIndex;
		returnFlagInfo.m_ID[(int)GUILD_FLAG_CHANGE_TYPE.SUB_MARK]		= setGuildEmblem.SubIndex;
	
		returnFlagInfo.m_color[(int)GUILD_FLAG_COLOR_TYPE.FLAG_INSIDE]	= Util.IntToColor( setGuildEmblem.BaseInnerColor);
		returnFlagInfo.m_color[(int)GUILD_FLAG_COLOR_TYPE.FLAG_OUTSIDE]	= Util.IntToColor( setGuildEmblem.BaseOutterColor);
		returnFlagInfo.m_color[(int)GUILD_FLAG_COLOR_TYPE.MAIN_MARK]	= Util.IntToColor( setGuildEmblem.MainColor);
		returnFlagInfo.m_color[(int)GUILD_FLAG_COLOR_TYPE.SUB_MARK]		= Util.IntToColor( setGuildEmblem.SubColor);				
		
		return returnFlagInfo;
	}

	/// <summary>
	/// The checks run in order. A level lock on the chosen shape comes first; only the shape is
	/// checked, since marks have no level requirement. Next, an unchanged design gets a zero-cost
	/// dialog whose confirm only shows a success notice. Then too little guild gold shows a notice.
	/// Otherwise a dialog for m_flagCost sends the change request on confirm.
	/// </summary>
	public void OnButtonClick(GameObject target)
	{
		// Need level is lock
		if( IsLevelLock(m_newGuildFlagInfo.m_ID[(int)GUILD_FLAG_CHANGE_TYPE.FLAG]))
		{			
			Engine.Instance.UIContainer.CreateNoticeDialog(		0 , UIStringDatas.GetStringData(UIStringDatas.StringData.Notice) ,
						UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm) ,   UIStringDatas.GetStringData(UIStringDatas.StringData.GuildFlagChoices , m_flagLevelLock), 	OnCloseDialogButton );	

		}
		// Old information is equal with new information
		else if (IsSameInformation(m_newGuildFlagInfo, m_oldGuildFlagInfo) == true)
		{
			SetCostLabel(0);
			Engine.Instance.UIContainer.CreatePurchaseDialog(	0 , UIStringDatas.GetStringData(UIStringDatas.StringData.GuildFlagChange) ,
									UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm) ,   UIStringDatas.GetStringData(UIStringDatas.StringData.GuildFlagChangeNotice) , 0 , m_purchaseType,
									OnDefaultFlagChangeDialog,	OnCloseDialogButton	);	
		}
		// Cost is not enough
		else if (IsCost(ProductType.GuildGold) == false)
		{
			Engine.Instance.UIContainer.CreateNoticeDialog(		0 , UIStringDatas.GetStringData(UIStringDatas.StringData.Notice) ,
						UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm) ,   UIStringDatas.GetStringData(UIStringDatas.StringData.ShortageCost), 	OnCloseDialogButton );				
		}		
		else
		{
			Engine.Instance.UIContainer.CreatePurchaseDialog(	0 , UIStringDatas.GetStringData(UIStringDatas.StringData.GuildFlagChange) ,
								UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm) ,   UIStringDatas.GetStringData(UIStringDatas.StringData.GuildFlagChangeNotice) , m_flagCost , m_purchaseType,
								()=>{
										// The request carries the current user's ID and the emblem
										// built from the edited snapshot. The reply goes to
										// OnGuildFlagChanged.
										Engine.Instance.GuildManager.SendGuildFlagChangeRequestPacket(Engine.Instance.UserID, GuildFlagToGuildEmblem(m_newGuildFlagInfo), OnGuildFlagChanged);	
									},
								OnCloseDialogButton,  string.Empty );						
								

		}
		
	}
	
	/// <summary>
	/// On success, the gold label is refreshed from the guild info, the main guild UI is updated,
	/// and a notice closes this dialog when confirmed. On failure nothing in this dialog changes.
	/// </summary>
	private void OnGuildFlagChanged(bool succeeded, ServerLibrary.Packets.Guild.GuildEmblemChangeRequestPacket sent, ServerLibrary.Packets.Guild.GuildEmblemChangeConfirmPacket received)
	{
		if (succeeded)
		{
			SetGuildGold(Engine.Instance.GuildManager.myGuildInfo.GuildGold);
			Engine.Instance.UIContainer.UpdateGuildMainGuildInfo();
			Engine.Instance.UIContainer.CreateNoticeDialog(		0 , UIStringDatas.GetStringData(UIStringDatas.StringData.Notice) ,
						UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm) ,   UIStringDatas.GetStringData(UIStringDatas.StringData.SuccessGuildFlagNotice), 	OnCloseButtonClick );			
		}
	}

	
	/// <summary>
	/// Confirm handler for the unchanged-design dialog. It sends no request and shows the success
	/// notice, which closes this dialog.
	/// </summary>
	public void OnDefaultFlagChangeDialog()
	{
		Engine.Instance.UIContainer.CreateNoticeDialog(		0 , UIStringDatas.GetStringData(UIStringDatas.StringData.GuildFlagChange)  ,
						UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm) ,   UIStringDatas.GetStringData(UIStringDatas.StringData.SuccessGuildFlagNotice), 	OnCloseButtonClick );
	}
	
	/// <summary>
	/// An empty handler used to dismiss notices and purchase dialogs without acting.
	/// </summary>
	public void OnCloseDialogButton()
	{
	
	}
	
	public void OnCloseButtonClick()
	{
		fadeOutEffect();
	}
	
	
	
#region private functions


	/// <summary>
	/// Any type other than MAIN_MARK gets the sub mark mapper. It is only called for mark tabs.
	/// </summary>
	private	AssetNameToAssetBundleMapper GetAssetBundleMapper( GUILD_FLAG_CHANGE_TYPE useType )
	{
		if(useType == GUILD_FLAG_CHANGE_TYPE.MAIN_MARK)
			return m_assetBundleMapperMainMark;
		
		return m_assetBundleMapperSubMark;
	}

	/// <summary>
	/// Builds the scroll list rows from the table that matches the current tab. Mark rows get a
	/// level requirement of 0.
	/// </summary>
	private List<GuildFlagRedererInfo> GuildFlagRendererInfoList()
	{
		List<GuildFlagRedererInfo>	returnValue	= new List<GuildFlagRedererInfo>();
		
		
		switch(m_currentTabType)
		{
			case GUILD_FLAG_CHANGE_TYPE.FLAG:
			{
				List<GuildFlagInfo> tempList	= GuildFlagTable.GetGuildFlagInfoList();
				
				for(int nI = 0 ; nI < tempList.Count; nI++)
				{
					GuildFlagRedererInfo tempInfo	= new GuildFlagRedererInfo();
							
					tempInfo.m_id				= tempList[nI].FlagID;
					tempInfo.m_type				= (int)m_currentTabType;
					tempInfo.m_needGuildLevel	= tempList[nI].LevelLock;
					tempInfo.m_iconName			= tempList[nI].IconName;
					returnValue.Add(tempInfo);
				}
				return returnValue;
			}

			case GUILD_FLAG_CHANGE_TYPE.MAIN_MARK:
			{
				List<GuildFlagMainMarkInfo> tempList	= GuildFlagMainMarkTable.GetGuildFlagMainMarkInfoList();
				
				for(int nI = 0 ; nI < tempList.Count; nI++)
				{
					GuildFlagRedererInfo tempInfo	= new GuildFlagRedererInfo();

					tempInfo.m_id				= tempList[nI].FlagMainID;
					tempInfo.m_type				= (int)m_currentTabType;
					tempInfo.m_needGuildLevel	= 0;
					tempInfo.m_iconName			= tempList[nI].IconName;
					returnValue.Add(tempInfo);
				}
				return returnValue;
			}			
			
			case GUILD_FLAG_CHANGE_TYPE.SUB_MARK:
			{
				List<GuildFlagSubMarkInfo> tempList	= GuildFlagSubMarkTable.GetGuildFlagSubMarkInfoList();
				
				for(int nI = 0 ; nI < tempList.Count; nI++)
				{
					GuildFlagRedererInfo tempInfo	= new GuildFlagRedererInfo();

					tempInfo.m_id				= tempList[nI].FlagSubID;
					tempInfo.m_type				= (int)m_currentTabType;
					tempInfo.m_needGuildLevel	= 0;
					tempInfo.m_iconName			= tempList[nI].IconName;
					returnValue.Add(tempInfo);
				}
				return returnValue;
			}			
		}
		
		return null;
	}

	private bool IsLevelLock(int selectID)
	{
		// The chained assignment also stores the level lock in m_flagLevelLock for the notice
		// text. For example, a lock of 5 at guild level 3 returns true, and equal levels return
		// false.
		int	useIndex				=  m_flagLevelLock = GuildFlagTable.GetGuildFlagInfo(selectID).LevelLock;
		
		GuildInfo myGuildInfo		= Engine.Instance.GuildManager.myGuildInfo;
		
		if( useIndex > myGuildInfo.GuildLevel.RawValue)
		{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Returns false only when the cost is greater than the balance. For example, a cost of 1000
	/// with 999 available fails, and 1000 available passes. Currencies not listed always pass.
	/// </summary>
	private bool IsCost(ProductType costType)
	{
		// Guild gold is enough
		switch(costType)
		{
			case ProductType.Gem					:
				{
					if(m_flagCost > Engine.Instance.InventoryManager.CurrentGem.RawValue)
					{
						return false;
					}
					
					break;
				}
			case ProductType.Gold					:
				{
					if(m_flagCost > Engine.Instance.InventoryManager.CurrentGold.RawValue)
					{
						return false;
					}
					break;
				}
			case ProductType.HonorPoint				:
				{
					if(m_flagCost > Engine.Instance.InventoryManager.CurrentHonor)
					{
						return false;
					}
					break;
				}
			case ProductType.GuildGold				:
				{
					if(m_flagCost > Engine.Instance.GuildManager.myGuildInfo.GuildGold)
					{
						return false;
					}
					break;
				}
		}
		return true;
	}

	/// <summary>
	/// Two designs are the same only if all three IDs and all four colours match, and the first
	/// difference returns false.
	/// </summary>
	private bool IsSameInformation(GuildFlagInformation baseInfo , GuildFlagInformation targetInfo)
	{
		for(int nI = 0; nI < (int)GUILD_FLAG_CHANGE_TYPE.COUNT ; nI++)
		{
			if(baseInfo.m_ID[nI] != targetInfo.m_ID[nI])
			{
				return false;
			}
		}
		
		for(int nI = 0; nI < (int)GUILD_FLAG_COLOR_TYPE.COUNT ; nI++)
		{
			if(baseInfo.m_color[nI] != targetInfo.m_color[nI])
			{
				return false;
			}
		}
		return true;
	}
	
	/// <summary>
	/// Compares only the ID slot of one change type between the new and old snapshots.
	/// </summary>
	private bool IsSameEachInformation(GUILD_FLAG_CHANGE_TYPE compareChangeType)
	{
		int	intType				= (int)compareChangeType;
		
		if(m_newGuildFlagInfo.m_ID[intType] == m_oldGuildFlagInfo.m_ID[intType])
		{
			return true;
		}
		else
		{
			return false;
		}
	}
	/// <summary>
	/// Compares only one colour slot between the new and old snapshots.
	/// </summary>
	private bool IsSameEachInformation(GUILD_FLAG_COLOR_TYPE compareColorType)
	{
		int	intType				= (int)compareColorType;
	
		if(m_newGuildFlagInfo.m_color[intType] == m_oldGuildFlagInfo.m_color[intType])
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// Reads the ID still stored for the current tab, so it must run before a new pick overwrites
	/// it.
	/// </summary>
	private void CloseOldSelectMark()
	{
		SetActiveSelectMark(m_newGuildFlagInfo.m_ID[(int)m_currentTabType] , false);
	}
	
	/// <summary>
	/// Searches only the items the wrap content has active right now, and stops at the first
	/// matching ID. If the match has scrolled out of view nothing is changed, and that item gets
	/// its state from GetSelectID when it is filled again.
	/// </summary>
	private void SetActiveSelectMark(int setIndex , bool isActive)
	{
		List<Transform> gobjList		= new List<Transform>();

		switch(m_currentTabType)
		{
			case GUILD_FLAG_CHANGE_TYPE.FLAG:
			{
				gobjList	= m_wrapContentFlag.GetActiveRenderers();
			}
			break;
			
			case GUILD_FLAG_CHANGE_TYPE.MAIN_MARK:
			{
				gobjList	= m_wrapContentMark.GetActiveRenderers();
			}
			break;
			
			case GUILD_FLAG_CHANGE_TYPE.SUB_MARK:
			{
				gobjList	= m_wrapContentMark.GetActiveRenderers();
			}
			break;
		}

		for(int nI = 0 ; nI < gobjList.Count ; nI ++)
		{
			GuildFlagSelectRenderer		gender	= gobjList[nI].gameObject.GetComponent<GuildFlagSelectRenderer>();
			
			if(gender.GetID() == setIndex)
			{
				gender.SetSelectMark(isActive);
				return;
			}
		}

	}
	#endregion private functions
	
	/// <summary>
	/// Destroys the preview flag object before base.Dispose runs.
	/// </summary>
	protected override void Dispose()
	{		
		UnityEngine.Object.Destroy(m_showWindowFlag.gameObject);

		base.Dispose();
	}


	/// <summary>
	/// Switches to the opposite zoom state recorded in m_isFlagPlus.
	/// </summary>
	public void OnViewPlusButton(GameObject target)
	{
		if( m_isFlagPlus == true)
		{
			SetFlagZoomOut();
		}
		else
		{
			SetFlagZoomIn();
		}
	}

	

	/// <summary>
	/// Doubles the preview scale to 260 and moves it 190 units below the Anchor's y position so the
	/// marks fill the view. It also hides the frame texture and swaps the button sprite.
	/// </summary>
	private void SetFlagZoomIn()
	{
		GameObject		tempFrame	= m_flagFramTexture.gameObject;
		
		m_isFlagPlus				= true;
		(m_viewPlusButton.transform.FindChild("Background").GetComponent<UISprite>()).spriteName 	= "RunePlusBtn";
		m_viewPlusButton.normalSprite			= "RunePlusBtn";
		
		m_showWindowFlag.gameObject.transform.localScale		= new Vector3(260f, 260f, 200);
		m_showWindowFlag.gameObject.transform.localPosition		= new Vector3(m_showWindowFlag.gameObject.transform.localPosition.x,
		                                                                      m_showWindowFlag.transform.parent.FindChild("Anchor").localPosition.y - 190f ,
		                                                                      m_showWindowFlag.gameObject.transform.localPosition.z );
		
		tempFrame.SetActive(false);
	}
	
	/// <summary>
	/// Restores the 130 scale and the Anchor position used when the preview was created, then shows
	/// the frame texture again.
	/// </summary>
	private void SetFlagZoomOut()
	{
		GameObject		tempFrame	= m_flagFramTexture.gameObject;
		
		m_isFlagPlus				= false;
		
		(m_viewPlusButton.transform.FindChild("Background").GetComponent<UISprite>()).spriteName 	= "RuneMinusBtn";
		m_viewPlusButton.normalSprite			= "RuneMinusBtn";
		m_showWindowFlag.gameObject.transform.localScale		= new Vector3(130f, 130f, 200);
		m_showWindowFlag.gameObject.transform.localPosition		= m_showWindowFlag.transform.parent.FindChild("Anchor").localPosition;
		
		tempFrame.SetActive(true);
	}
}
