/*
 * Shows a confirmation popup that lists inventory items in slots, beside a kingdom stone name.
 * SetData must be called first. It stores the confirm callback, fills the labels from
 * UIStringDatas and instantiates one slot per item. OnClickButton then runs the callback only for
 * the confirm button and fades the dialog out for any button.
 */
using UnityEngine;
using Assets.Script.Engine;
using ServerLibrary.Packets;

public class KingdomStoneCreatePopupDialog : DialogComponent
{
	public InventoryEquipSlot m_InventoryEquipSlotPrefeb;

	public UILabel m_titleLabel;
    public UILabel m_kingdomstoneNameLabel;
	public UILabel m_noticeLabel;
	public UILabel m_confirmButtonLabel;
	public UIButton m_confirmButton;
	public UIButton m_closeButton;

	public GameObject[] m_equipSlotPos;

	System.Action m_onClickConfirmButton;

	public void SetData (InventoryItem[] inventoryItems, string kingdomStoneName, System.Action onConfirmEvent)
	{
		m_onClickConfirmButton = onConfirmEvent;
		SetLabels(kingdomStoneName);
		CreateEquipSlots(inventoryItems);
	}
	
	void SetLabels(string kingdomstoneName)
	{
		m_titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Oblation);
		m_noticeLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.KingdomStoneWarnningDesc);
		m_confirmButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm);
        m_kingdomstoneNameLabel.text = kingdomstoneName;
	}
	
	void CreateEquipSlots (InventoryItem[] items)
	{
		for (int i =0; i < items.Length ; i++)
		{
			InventoryEquipSlot temp = Instantiate (m_InventoryEquipSlotPrefeb) as InventoryEquipSlot;
			
			// Item i is parented under m_equipSlotPos[i], so the array needs at least items.Length
			// entries. For example, four items need four positions, or index 4 throws. After
			// reparenting, scale and position are reset so each slot sits on its anchor at unit
			// scale.
			temp.transform.parent = m_equipSlotPos[i].transform;
			temp.transform.localScale = Vector3.one;
			temp.transform.localPosition = Vector3.zero;
			
			temp.SetData(items[i] ,null);
		}
	}

	public void OnClickButton(GameObject target)
	{
		if (target == m_confirmButton.gameObject)
		{
			OnConfirmEvent();
		}
		
		// Runs after the confirm branch, so the dialog fades out for every target, including the
		// close button.
		OnCloseEvent();
	}

	void OnConfirmEvent()
	{
		if(m_onClickConfirmButton != null)
		m_onClickConfirmButton();
	}

	void OnCloseEvent()
	{
		fadeOutEffect(0);
	}
}
