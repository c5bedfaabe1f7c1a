/*
 * Drives one rune slot toggle on an item. SetData first clears the slot, then, if a rune ID is
 * given, fills in its icon, time-limit marker and optional new-rune effect. A click is reported to
 * the owner, with the slot index, only while the slot holds no rune. ButtonEnable switches the
 * slot's button and its tween animations, and shows the equip-possible marker only on empty slots.
 */
using System;
using ServerLibrary.Packets;
using UnityEngine;
using Assets.Script.Common;

using Assets.Script.Common;

public class RuneSocketToggle : MonoBehaviour
{
	public UITextureLoaderFromAssetBundle m_runeIcon;

	public UITextureLoaderFromAssetBundle m_equippedRuneIcon;

	public UISprite m_outLineSprite;

	public UISprite m_slotBG;

	public UISprite m_isEmptyDiaplaySprite;

	public UISprite m_isPossibleToEquip;

	public UIToggle m_toggle;

	public UIButton m_uiButton;

	public TweenScale m_roofTweenScale;

	public TweenAlpha m_roofTweenAlpha;

	public GameObject m_effect;

	public GameObject m_timeLimitIcon;

	private Action<byte> OnClick;

	private byte m_slotIndex;

	public StackItemTableID m_equipedRune = StackItemTableID.Invalid;

	private bool m_isEmptySlot = true;

	public bool IsEmptySlot
	{
		get
		{
			return m_isEmptySlot;
		}
	}

	public StackItemTableID GetStackItemTableID
	{
		get
		{
			return m_equipedRune;
		}
	}

	public void SetData(int slotIndex, InventoryItem targetItem, StackItemTableID item, bool isNew, Action<byte> clickToggle)
	{
		// Slot 3 on a weapon gets a different outline and background; targetItem must be non-null
		// whenever slotIndex is 3.
		if (slotIndex == 3 && targetItem.Info.Type == ItemType.Weapon)
		{
			IsSpecialRune();
		}
		// Resetting to empty first keeps a reused toggle from holding on to the previous rune's
		// state.
		SetEmptySlot();
		m_slotIndex = (byte)slotIndex;
		m_equipedRune = item;
		OnClick = clickToggle;
		if (item != StackItemTableID.Invalid)
		{
			StackItemInfo info = StackItemTable.GetInfo(item);
			m_isEmptySlot = false;
			m_equippedRuneIcon.SetTextureName(info.IconID);
			// A LimitID of -1 means the rune has no time limit, so the icon is hidden.
			m_timeLimitIcon.SetActive(info.LimitID != -1);
			if (isNew)
			{
				m_effect.SetActive(true);
			}
		}
	}

	public void IsSpecialRune()
	{
		m_outLineSprite.spriteName = "small_item_06";
		m_slotBG.spriteName = "rune_back1";
	}

	public void SetToggleState(bool state)
	{
		m_toggle.value = state;
	}

	private void SetEmptySlot()
	{
		m_uiButton.isEnabled = false;
		m_isEmptySlot = true;
		m_isPossibleToEquip.alpha = 0f;
		m_runeIcon.SetTextureName(string.Empty);
		m_effect.SetActive(false);
	}

	public void OnButtonClick()
	{
		// Only empty slots report clicks, so tapping an equipped rune does nothing here.
		if (m_equipedRune == StackItemTableID.Invalid && OnClick != null)
		{
			OnClick(m_slotIndex);
		}
	}

	public void Dispose()
	{
		UnityEngine.Object.Destroy(base.gameObject);
	}

	public void SetColor(Color InColor)
	{
		m_runeIcon.GetTexture().color = InColor;
	}

	public void ButtonEnable(bool state)
	{
		m_uiButton.isEnabled = state;
		// The equip-possible marker is shown only on empty slots; occupied slots keep their
		// current alpha.
		if (IsEmptySlot)
		{
			m_isPossibleToEquip.alpha = (state ? 1 : 0);
		}
		m_roofTweenScale.enabled = state;
		m_roofTweenAlpha.enabled = state;
	}
}
