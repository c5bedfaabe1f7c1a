/*
 * Drives the top bar of the village and guild hall scenes. It shows the player's name, creature
 * icon, level, experience gauge and element, and it manages a row of buff icons that share one
 * tooltip. SetData picks the layout mode, and the guild overload hides the character block and
 * shows a title, an exit button and guild currencies. Start reads that mode, and Update refreshes
 * level, experience and element every frame from engine data. Buff icons are instantiated into
 * m_buffContainer and kept in m_buffComponentList in display order. The row is re-laid out after
 * each add or remove, and each icon's press and release events drive the single lazily created
 * tooltip.
 */
using UnityEngine;
using ServerLibrary;
using Assets.Script;
using Assets.Script.Common;
using Assets.Script.Engine;
using ServerLibrary.Packets;
using Assets.Script.UIComponent;

public class VillageTypeTopGoodsBar : TopGoodsBar
{
    // 버프아이콘 너비
    private const int m_buffIconWidth = 40;

    public enum SceneType
    {
        Village,
        GuildAgit,
    }
    /// <summary>
    /// Root of the whole character block; the guild overload of SetData hides it.
    /// </summary>
    public GameObject m_characterAllObj;

    /// <summary>
    /// Exactly one of this and m_guardianCharacterObj is left active by SetCharacterIcon, depending
    /// on whether the player is at guardian level.
    /// </summary>
    public GameObject m_characterObj;
    public GameObject m_guardianCharacterObj;

    public UITextureLoaderFromAssetBundle m_creatureImage;
    public UITextureLoaderFromAssetBundle m_guardianCreatureImage;
    public UITextureLoaderFromAssetBundle m_guardianCreatureImageFrame;

    public UILabel m_knightageName;
    public UILabel m_creatureName;
    public UILabel m_creatureLevel;
    public UILabel m_expLabel;
    public UIProgressBar m_combatEXPGauge;
 
    public UILabel m_guildAgitTitleLabel;
    public UIButton m_guildAgitExitButton;

    public GameObject m_guildPoint;
    public GameObject m_guildGold;

    public UISprite m_elementalSprite;

    /// <summary>
    /// Listener called with false from OnClickSettingButton; it is skipped when null.
    /// </summary>
    public System.Action<bool> onShowDialog = null;

    private int m_creatureLevelData;

    /// <summary>
    /// Defaults to Village, so Start moves the buff row next to the name unless SetData has set
    /// GuildAgit before Start runs.
    /// </summary>
    private VillageTypeTopGoodsBar.SceneType m_sceneType = SceneType.Village; 

    /// <summary>
    /// The buff row is placed only after SetCharacterInfo has set the name text, because its x is
    /// taken from the name label's width.
    /// </summary>
    void Start()
    {
        SetCharacterInfo();
        SetCharacterIcon(Engine.Instance.Player.ClassID);

		if (m_sceneType != VillageTypeTopGoodsBar.SceneType.GuildAgit)
		{
			// Example: a name label at x = 100 with width 200 puts the buff row at x = 305.
			float xpos = m_knightageName.transform.localPosition.x + m_knightageName.width + 5.0f;
			SetBuffContainerPosition((int)xpos);
		}
    }

    /// <summary>
    /// Village overload: it stores the shop callback and forces Village mode. When a VillageUI is
    /// given, it applies that UI's time options to the player; guild widgets are left untouched.
    /// </summary>
    public void SetData(System.Action<int> goShop, Assets.Script.VillageUI villageUI = null)
    {
        GoShop = goShop;

        m_sceneType = VillageTypeTopGoodsBar.SceneType.Village;

        if (villageUI != null)
            villageUI.logicScript.TimeOptionManagerWrap.ApplyAll(Engine.Instance.Player);
    }

    /// <summary>
    /// Guild overload: type still defaults to Village, so the caller must pass GuildAgit for Start
    /// to keep the buff position set below. It hides the character block, shows the guild widgets,
    /// sets the title, places the widgets at fixed coordinates and then refreshes the guild point
    /// and gold display.
    /// </summary>
    public void SetData(string title, System.Action<int> goShop, Assets.Script.VillageUI guildAgitUI = null, VillageTypeTopGoodsBar.SceneType type = VillageTypeTopGoodsBar.SceneType.Village)
    {
        GoShop = goShop;

        m_sceneType = type;

        if (guildAgitUI != null)
            guildAgitUI.logicScript.TimeOptionManagerWrap.ApplyAll(Engine.Instance.Player);
        m_characterAllObj.gameObject.SetActive(false);

        // The four guild widgets are switched on together, so the title label's active state is
        // used as the flag for all of them.
        if (!m_guildAgitTitleLabel.gameObject.activeSelf)
        {
            m_guildAgitTitleLabel.gameObject.SetActive(true);
            m_guildAgitExitButton.gameObject.SetActive(true);
            m_guildPoint.SetActive(true);
            m_guildGold.SetActive(true);
        }

        m_guildAgitTitleLabel.text = title;

        m_guildPoint.transform.localPosition = new Vector3(-780, 330, 0);
        m_guildGold.transform.localPosition = new Vector3(-590, 330, 0);
        // If Start runs after this call with a mode other than GuildAgit, it replaces this x with
        // the name-based offset and keeps the y.
        m_buffContainer.transform.localPosition = new Vector3(-550, -162, 0);
                
        SetGuildPointAndGuildGold();
    }

    // 캐릭터 클래스에 대한 아이콘 이미지 세팅
    public void SetCharacterIcon(int classID)
    {
        string _iconImageName = string.Empty;

        if (!Engine.Instance.PlayerInfo.Level.IsGuardianLevel())
        {
            m_characterObj.SetActive(true);
            m_guardianCharacterObj.SetActive(false);

            // Class IDs 0 to 4 each have their own texture, and any other value, negative ones
            // included, falls to the 05 texture: classID 3 gives "lobby_ch_03", classID 7 gives
            // "lobby_ch_05".
            if (classID == 0)
                _iconImageName = "lobby_ch_00";
            else if (classID == 1)
                _iconImageName = "lobby_ch_01";
            else if (classID == 2)
                _iconImageName = "lobby_ch_02";
            else if (classID == 3)
                _iconImageName = "lobby_ch_03";
            else if (classID == 4)
                _iconImageName = "lobby_ch_04";
            else
                _iconImageName = "lobby_ch_05";

            m_creatureImage.SetTextureName(_iconImageName);

            m_creatureLevel.gradientBottom = Color.gray;
            m_creatureLevel.transform.FindChild("LvLabel").GetComponent<UILabel>().gradientBottom = Color.gray;
        }
        else
        {
            m_characterObj.SetActive(false);
            m_guardianCharacterObj.SetActive(true);

            if (classID == 0)
                _iconImageName = "lobby_Guardian_00";
            else if (classID == 1)
                _iconImageName = "lobby_Guardian_01";
            else if (classID == 2)
                _iconImageName = "lobby_Guardian_02";
            else if (classID == 3)
                _iconImageName = "lobby_Guardian_03";
            else if (classID == 4)
                _iconImageName = "lobby_Guardian_04";
            else
                _iconImageName = "lobby_Guardian_05";

            m_guardianCreatureImage.SetTextureName(_iconImageName);
            m_guardianCreatureImageFrame.SetTextureName("lobby_Guardian_Frame");

            m_creatureLevel.gradientBottom = Color.yellow;
            m_creatureLevel.transform.FindChild("LvLabel").GetComponent<UILabel>().gradientBottom = Color.yellow;
        }
    }

    // 캐릭터 정보 클래스에서 캐릭터 이름 가져와 세팅해줌
    public void SetCharacterInfo()
    {
        m_knightageName.text = Engine.Instance.PlayerInfo.UserName + " " + UIStringDatas.GetStringData(UIStringDatas.StringData.Knightage);
        m_combatEXPGauge.value = Engine.Instance.Player.Stat.Exp / Engine.Instance.Player.Stat.NextLevelExp;
        m_creatureName.text = Engine.Instance.PlayerInfo.CreatureName;
    }

    //나가기버튼
    public void OnExtiButton()
    {
        Engine.Instance.GuildAgitServerConnector.Disconnect();

        if (LocalDataContainer.IsVillageState == true)
        {
            Engine.Instance.LoadPeaceLevel("SceneVillage_R", true);
        }
         else
        {
            Engine.Instance.LoadPeaceLevel("Campfire_Map_R", true);
        }
    }

    /// <summary>
    /// Runs base.Update first, then refreshes the level text. The bar shows full with the max text
    /// when the raw level equals the class maximum or the guardian value has reached the guardian
    /// maximum. Otherwise it shows the experience ratio in "P" format, for example 0.4567 as 45.67
    /// %, with the exact layout set by the current culture.
    /// </summary>
    protected override void Update()
    {
        base.Update();
        
        m_creatureLevelData = Engine.Instance.PlayerInfo.Level.DisplayValue;
        m_creatureLevel.text = m_creatureLevelData.ToString();
        
        if (FormulaTable.Get(FormulaDataTitle.Max_Class_Level).Value == Engine.Instance.PlayerInfo.Level.RawValue
            || FormulaTable.Get(FormulaDataTitle.Max_Class_GuardianLevel).Value <= Engine.Instance.PlayerInfo.Level.GuardianValue)
        {
            m_combatEXPGauge.value = 1.0f;
            m_expLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.MaxText);
        }
        else
        {
            float now_exp = Engine.Instance.PlayerInfo.Exp / Engine.Instance.Player.Stat.NextLevelExp;
            m_combatEXPGauge.value = now_exp;
            m_expLabel.text = now_exp.ToString("P");
        }

        // The element comes from the info of the player's current class; None is passed to the
        // icon lookup as -1.
        if(Engine.Instance.GetPlayerInfo(Engine.Instance.Player.ClassID).ElementalType != ElementalType.None)
        {
            m_elementalSprite.spriteName = UIUnitConverter.GetElementalIconName((int)Engine.Instance.GetPlayerInfo(Engine.Instance.Player.ClassID).ElementalType);
        }
        else
        {
            m_elementalSprite.spriteName = UIUnitConverter.GetElementalIconName(-1);
        }
    }

    /// <summary>
    /// Notifies the listener before asking the HUD to show the system dialog, both with false.
    /// </summary>
    public void OnClickSettingButton()
    {
        if(this.onShowDialog != null)
        {
            this.onShowDialog(false);
        }
        Engine.Instance.UIContainer.HudScene.ShowSystemDialog(false);
    }


    /// <summary>
    /// Only x changes: the current y is kept and z is forced to 0.
    /// </summary>
    void SetBuffContainerPosition(int xpos)
    {
        m_buffContainer.transform.localPosition = new Vector3(xpos, m_buffContainer.transform.localPosition.y, 0.0f);
    }

	/// <summary>
	/// Tooltip prefab; m_buffTooltipInstance is cloned from it once and reused for every buff icon.
	/// </summary>
	public TooltipRenderer m_tooltipRanderer = null;
	private TooltipRenderer m_buffTooltipInstance = null;

	/// <summary>
	/// List order is display order; the indexes from the search helpers point into this list.
	/// </summary>
	private readonly System.Collections.Generic.List<BuffComponent> m_buffComponentList = new System.Collections.Generic.List<BuffComponent>();
	public UISprite m_buffContainer = null;
	public BuffComponent m_buffComponentRenderer = null;

	/// <summary>
	/// Last handle pressed; it is not cleared on release, and it is set even when no icon matches.
	/// </summary>
	private Handle m_clickedBuffHandle = null;
	/// <summary>
	/// The handle is stored before the lookup, so CheckCurrentBuffHandleClicked reports it even
	/// when no icon in the list owns it; the tooltip only appears for a listed icon.
	/// </summary>
	public void OnPressBuffIcon(Handle handle, string toolTip)
	{
		m_clickedBuffHandle = handle;

		int searchIndex = BuffSearchSameHandle(handle);
		if(searchIndex == -1)
		{
			return;
		}

		var cached = m_buffComponentList[searchIndex];
		CreateBuffToolTip(cached.gameObject, toolTip);
	}

	public Handle ClickedBuffHandle {  get { return m_clickedBuffHandle; } }
	/// <summary>
	/// Fades the shared tooltip out with 0 as the argument; the field is not cleared here, so the
	/// next press goes through CreateBuffToolTip with the same reference.
	/// </summary>
	public void OnReleaseBuffIcon(Handle handle)
	{
		if (m_buffTooltipInstance != null)
		{
			m_buffTooltipInstance.fadeOutEffect(0.0f);
		}
	}

	public bool CheckCurrentBuffHandleClicked(Handle handle)
	{
		return m_clickedBuffHandle == handle;
	}

	/// <summary>
	/// Updates the one shared tooltip whichever icon it belongs to, and does nothing until a
	/// tooltip has been created.
	/// </summary>
	public void ChangeBuffIconTime(string timeStr)
	{
		if (m_buffTooltipInstance == null)
		{
			return;
		}

		m_buffTooltipInstance.RefreshText(timeStr);
	}

	/// <summary>
	/// The tooltip is parented to the icon's parent, the buff container, so the icon's local
	/// position can be offset directly. An icon at (80, 0) puts the tooltip at (75, -70). Only the
	/// first call instantiates the tooltip; later calls just move it and replace its text.
	/// </summary>
	private void CreateBuffToolTip(GameObject target, string desc)
	{
		float xPos = target.transform.localPosition.x - 5.0f;
		float yPos = target.transform.localPosition.y - 70.0f;

		if (m_buffTooltipInstance == null)
		{
			m_buffTooltipInstance = Object.Instantiate<TooltipRenderer>(m_tooltipRanderer);
			m_buffTooltipInstance.transform.parent = target.transform.parent;
			m_buffTooltipInstance.transform.localScale = Vector3.one;
			m_buffTooltipInstance.transform.localPosition = Vector3.zero;
			m_buffTooltipInstance.m_uiLabel.pivot = UIWidget.Pivot.Left;
		}

		m_buffTooltipInstance.SetData(desc, (int)xPos, (int)yPos, false, false, 0.0f);
	}

	/// <summary>
	/// Returns null for an empty URL or when an icon of the same type already exists. Otherwise it
	/// clones the prefab into the container and wires press and release back to this bar. It then
	/// appends the icon, re-lays out the row and returns the icon's handle, which
	/// RemoveBuffIcon(Handle) needs later.
	/// </summary>
	public Handle AddBuffIcon(BuffTypeID id, string iconURL, string toolTip)
	{
		if(string.IsNullOrEmpty(iconURL) == true)
		{
			return null;
		}

		// 같은 타입이 있다면 리턴
		if (BuffSearchSameType(id) != -1)
		{
			return null;
		}

		var spriteInst = Object.Instantiate<BuffComponent>(m_buffComponentRenderer);
		spriteInst.SetSprite(id, iconURL, 0, toolTip);
		spriteInst.transform.parent = m_buffContainer.transform;
		spriteInst.transform.localPosition = Vector3.zero;
		spriteInst.transform.localScale = Vector3.one;
		spriteInst.OnPressdEvent = this.OnPressBuffIcon;
		spriteInst.OnReleasedEvent = this.OnReleaseBuffIcon;
		spriteInst.m_animator.enabled = false;
		spriteInst.m_iconSprite.depth = 30;

		m_buffComponentList.Add(spriteInst);

		BuffIconSort();

		return spriteInst.m_uniqueHandle;
	}

	/// <summary>
	/// Uses BuffTypeID.Invalid, which the type search never matches, so repeated calls each add a
	/// new icon, and only the returned handle can remove it.
	/// </summary>
	public Handle AddUniqueBuffIcon(string iconURL, string toolTip)
	{
		if(string.IsNullOrEmpty(iconURL) == true)
		{
			return null;
		}
		return AddBuffIcon(BuffTypeID.Invalid, iconURL, toolTip);
	}

	/// <summary>
	/// Removes the first icon of that type; an unknown type gives -1 and nothing happens.
	/// </summary>
	public void RemoveBuffIcon(BuffTypeID id)
	{
		int index = BuffSearchSameType(id);
		RemoveBuffIcon(index);
	}

	/// <summary>
	/// Destroys every icon and empties the list; the shared tooltip is left as it is, and no
	/// re-layout is needed on an empty list.
	/// </summary>
	public void RemoveAllBuffIcons()
	{
		for(int i = 0; i < m_buffComponentList.Count; ++i)
		{
			var destroyTarget = m_buffComponentList[i].gameObject;
			Object.Destroy(destroyTarget);
		}
		m_buffComponentList.Clear();
	}

	public void RemoveBuffIcon(Handle handle)
	{
		int index = BuffSearchSameHandle(handle);
		RemoveBuffIcon(index);
	}

	/// <summary>
	/// -1 means "not found" and is ignored. After removal the row is re-laid out: removing index 0
	/// of three icons moves the other two from x 40 and 80 to 0 and 40.
	/// </summary>
	private void RemoveBuffIcon(int index)
	{
		if(index == -1)
		{
			return;
		}

		var destroyTarget = m_buffComponentList[index].gameObject;
		Object.Destroy(destroyTarget);
		m_buffComponentList.RemoveAt(index);

		BuffIconSort();
	}

	// 같은 버프 타입이 있는 지 검색 후 그 인덱스 리턴 (없으면 -1 리턴)
	private int BuffSearchSameType(BuffTypeID id)
	{
		if(id == BuffTypeID.Invalid)
		{
			return -1;
		}

		for(int i = 0; i < m_buffComponentList.Count; ++i)
		{
			if(m_buffComponentList[i].m_buffTypeID == id)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// A null handle yields -1; otherwise handles are compared with ==.
	/// </summary>
	private int BuffSearchSameHandle(Handle handle)
	{
		if(handle == null)
		{
			return -1;
		}

		for(int i = 0; i < m_buffComponentList.Count; ++i)
		{
			if(m_buffComponentList[i].m_uniqueHandle == handle)
			{
				return i;
			}
		}

		return -1;
	}

	/// <summary>
	/// Rewrites every icon's position from its list index, with y set to 0, so gaps never remain.
	/// </summary>
	private void BuffIconSort()
	{
		for(int i = 0; i < m_buffComponentList.Count; ++i)
		{
			// 버프 아이콘 정렬
			m_buffComponentList[i].transform.localPosition = new Vector3(m_buffIconWidth * i, 0, 0);
		}
	}
}
