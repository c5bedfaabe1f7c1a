/*
 * Confirms a refresh of an item's option group using an OptionGroupMaterial. SetData works out the
 * price from the item's grade, fills the cost label and decides whether the confirm button may be
 * enabled, while Update cycles candidate names through the new-name label. Confirming sends
 * nothing itself; it calls the onConfirm callback given to SetData.
 */
using System;
using Assets.Script.Engine;
using ServerLibrary.Packets;
using UnityEngine;
using Assets.Script.Common;
using Random = UnityEngine.Random;
using Assets.Script.Common;

public class OptionRefreshDialog : DialogComponent
{
    public UILabel m_titleLabel;
	public UILabel m_subTitleLabel;
    public UILabel m_needMaterialTitleLabel;
    public UILabel m_needMaterialInfoLabel;
	public UILabel m_costLabel;
	public UILabel m_confirmButtonLabel;

	public UILabel m_oldItemName;
	public UILabel m_newItemName;
	public UILabel m_questionLabel;

    public UITextureLoaderFromAssetBundle m_needMaterialTexture;
	public UIButton m_confirmButton;

    public GameObject m_uiPanel;
    public GameObject m_equipRendererPosition;

	InventoryItem m_selectedItem;

	Action<ItemID, StackItemTableID, bool, byte[]> OnConfirm;
	int m_oneCellPrice;

	StackItemInfo m_materialInfo;

	/// <summary>
	/// Each name stays for 0.1 seconds of unscaled time, so the cycle keeps running even when the
	/// game's time scale is changed or set to zero.
	/// </summary>
	const float m_limitSeconds = 0.1f;
	float m_flowTimer;

	/// <summary>
	/// Index into m_options of the next name to show.
	/// </summary>
	int m_optionScope;

	/// <summary>
	/// False when the player lacks the gold or the material. While it is false, ButtonStateChanger
	/// cannot enable the button.
	/// </summary>
	bool m_buttonState;

    /// <summary>
    /// A field initializer, so these strings are fetched when the component is created rather than
    /// when the dialog is filled.
    /// </summary>
    string[] m_options = new string[]
                    {
                        UIStringDatas.GetStringData(UIStringDatas.StringData.Destroy),
				        UIStringDatas.GetStringData(UIStringDatas.StringData.Protection),
				        UIStringDatas.GetStringData(UIStringDatas.StringData.Vitality),
				        UIStringDatas.GetStringData(UIStringDatas.StringData.Rage),
				        UIStringDatas.GetStringData(UIStringDatas.StringData.Resistant)
			        };

    protected override void Start()
    {
        base.Start();

        m_titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.MagicRefresh);
        m_needMaterialTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.NeedMaterial);

        m_needMaterialInfoLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.MagicRefreshInfo);

        m_subTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.OptionReconsText1);

		m_confirmButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.OptionReconsText2);

		// The new name starts hidden behind the question label until LabelStateChanger shows it.
		m_newItemName.gameObject.SetActive(false);
		m_questionLabel.gameObject.SetActive(true);


        m_needMaterialTexture.SetTextureName("item_ticket_3");
    }

	public void SetData(InventoryItem item, Action<ItemID, StackItemTableID,bool, byte[]> onConfirm)
	{
	    m_selectedItem = item;
        m_oldItemName.text = item.Name;

        m_oneCellPrice = ItemGradeTable.GetGradeInfo(item.GetGradeKey()).Need_SelectOptionChangeGem;

		CreateStackItemInfoSlots();

		OnConfirm = onConfirm;
	}

    private void CreateStackItemInfoSlots()
    {
		m_materialInfo = StackItemTable.GetStackItemInfo(StackItemType.OptionGroupMaterial);

		m_buttonState = true;
		string priceColor = string.Empty;

		StackInventoryItem material = Engine.Instance.InventoryManager.GetStackInventoryItem(StackItemType.OptionGroupMaterial);

		// A price above the current gold colours the cost red with an NGUI colour tag and blocks
		// the button.
		if(m_oneCellPrice > Engine.Instance.InventoryManager.CurrentGold.RawValue)
		{
			priceColor = "[FF0000]";
			m_buttonState = false;
		}	

		if(material == null)
			m_buttonState = false;		

        // Formats with group separators, so 12500 becomes 12,500.
        m_costLabel.text = priceColor + m_oneCellPrice.ToString("##,###");

		m_confirmButton.isEnabled = m_buttonState;

		Destroy(m_equipRendererPosition);
    }

	public void ButtonStateChanger(bool state)
	{
		if(!m_buttonState)
			return;
		
		m_confirmButton.isEnabled = state;
	}

	public void LabelStateChanger(bool labelShow)
	{
		m_newItemName.gameObject.SetActive(labelShow);
		m_questionLabel.gameObject.SetActive(!labelShow);
	}

	private void Update()
	{
		if (m_flowTimer <= 0)
		{
			m_flowTimer = m_limitSeconds;
			m_newItemName.text = m_options[m_optionScope];

			// Wraps after the last name: with 5 names the index runs 0, 1, 2, 3, 4 and then
			// returns to 0.
			if (m_optionScope < m_options.Length - 1)
			{
				m_optionScope ++;
			}
			else
			{
				m_optionScope = 0;
			}
		}
		else
		{
			m_flowTimer -= Engine.Instance.UnscaledDeltaTime;
		}
	}

	public void OnButtonClick(GameObject target)
	{
		if (target == m_confirmButton.gameObject)
		{
            // Requests positions 0 to 3 together, and the boolean passed to OnConfirm is always
            // true here.
            byte[] positions = new byte[]{0,1, 2, 3}; 
			if (OnConfirm != null)
			{
			    OnConfirm(m_selectedItem.ID, m_materialInfo.ID, true, positions);
			}
		}
	}
}
