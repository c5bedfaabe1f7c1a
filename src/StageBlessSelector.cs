/*
 * Shows four priced stage-bless options as toggles and keeps them in line with the player's gold,
 * honor and gem. Setup fills each button from the table entry for a key. Invalidate then walks the
 * buttons with a running balance, taking off the price of each selected option and disabling any
 * option the remainder cannot cover. A click re-runs Invalidate and updates the description label.
 * The current selection can be copied into a bool array the caller supplies.
 */
using UnityEngine;
using ServerLibrary.Packets;
using Assets.Script.Engine.Option;
using StageBlessButton = StageBlessSelector.StageBlessSelectButton;

public class StageBlessSelector : MonoBehaviour {

[System.Serializable]
public struct StageBlessSelectButton {
	public UIToggle	toggle;
	public UISprite	icon;
	public UILabel	nameLabel;
	public UISprite	priceIcon;
	public UILabel 	priceLabel;
	public StageBlessInfo.Element element;
	public UIButton		button { get { return toggle.GetComponent<UIButton>(); } }
}

	Assets.Script.Engine.Option.StageBlessKey	stageBlessKey;

	public bool forceDisableAll = false;

	public StageBlessButton[] buttons;
	public UILabel stageBlessDescLabel;

	public MapID m_selectedMapId;
	bool		 m_isInfinityTower;
	int		 	 m_infinityTowerLevel;
	int lastSelectedButtonIndex = -1;

	bool[] m_stageBlessArray = null;

	/// <summary>
	/// A null key disables every button. Set m_selectedMapId before calling with isInfinityTower,
	/// because the tower level is looked up from it. buttons is matched against a four-entry
	/// element array, so it can hold at most four slots.
	/// </summary>
	public void Setup(Assets.Script.Engine.Option.StageBlessKey stageBlessKey_, bool[] startState_ = null, bool isInfinityTower = false)
	{
		this.stageBlessKey	 = stageBlessKey_;
		m_stageBlessArray	 = startState_;

		if (stageBlessKey == null) {
			DisableAll();
			return;
		}
		
		StageBlessInfo info = StageBlessTable.GetInfo(stageBlessKey);
		StageBlessInfo.Element[] elements = new StageBlessInfo.Element[] { info.Element1, info.Element2, info.Element3, info.Element4 };

		m_isInfinityTower	= isInfinityTower;
		if (m_isInfinityTower)
		{
			m_infinityTowerLevel = MapTable.GetInfinityTowerLevelByMapID(m_selectedMapId);
		}

		for (int i = 0; i < buttons.Length; i++) {
			// The element is written into the array itself, since setting it on the local copy
			// below would not store it back into buttons.
			buttons[i].element = elements[i];

			#region MyRegion
			StageBlessSelectButton button	= buttons[i];
			button.element 					= elements[i];
			button.button.normalSprite 		= button.element.Icon;
			button.icon.spriteName 			= button.element.Icon;
			button.priceIcon.spriteName 	= UIUnitConverter.PurchaseTypeToIconImageString(button.element.PurchaseType);
			button.priceLabel.text 			= Util.GetCurrencyFormat(button.element.Price);
			SetSkillName(button);
			// startState_ may be shorter than buttons; a slot with no entry keeps its current
			// toggle state.
			if (startState_ != null && i < startState_.Length) {
				button.toggle.value			= startState_[i];
			}
			#endregion
		}
		this.Invalidate();
	}

	void SetSkillName(StageBlessSelectButton button) {
		//2012/12/09 skill이름이 너무길면 정보창의 너비를 넘어가기 때문에 x축을 0으로 해줌.
		Vector3 temp					= button.nameLabel.transform.localPosition;
		button.nameLabel.text			= button.element.Name;
		button.nameLabel.transform.localPosition = new Vector3(0, temp.y, temp.z);
	}

	/// <summary>
	/// Runs after Setup and on every click.
	/// </summary>
	public void Invalidate() {

		if (forceDisableAll)
		{
			DisableAll();
		}
		else
		{
			long curGold		= Assets.Script.Engine.Engine.Instance.InventoryManager.CurrentGold.RawValue;
			int curHonor		= Assets.Script.Engine.Engine.Instance.InventoryManager.CurrentHonor;
			long curGem			= Assets.Script.Engine.Engine.Instance.InventoryManager.CurrentGem.RawValue;
			
			// Pass one checks the buttons in order against whatever is left after the earlier
			// selected ones, and turns off any selected button it cannot afford.
			for(int i = 0; i < buttons.Length; ++i) {
				StageBlessButton info = buttons[i];
				info.button.isEnabled = TryToConsume(info, ref curGold, ref curHonor, ref curGem);
				if (!info.button.isEnabled) {
					info.toggle.value 	  = false;
				}
			}

			// Pass two rechecks the unselected buttons against the final balance. Example: 100
			// gold, button 0 unselected at 50, button 1 selected at 60. Pass one enables both and
			// leaves 40; pass two disables button 0, since 40 < 50.
			for (int i = 0; i < buttons.Length; i++) {
				if (!buttons[i].toggle.value) {
					buttons[i].button.isEnabled = TryToConsume(buttons[i], ref curGold, ref curHonor, ref curGem);
				}
			}
		}

		if (stageBlessDescLabel != null) {
			// Shows the description of the button last switched on, or a prompt string when there
			// is none.
			stageBlessDescLabel.text = (lastSelectedButtonIndex < 0) ? UIStringDatas.GetStringData(UIStringDatas.StringData.SelectBlessBuffItems): buttons[lastSelectedButtonIndex].element.Desc;
		}
		
		setBackUpStageBlessArray();

		// In the tower, the fourth slot is forced off and disabled unless the entry for this level
		// allows an advanced start.
		if (m_isInfinityTower && !GetAdvancedStartAvailableOnInfinityTower())
		{
			buttons[3].toggle.value 	= buttons[3].button.isEnabled = false;
		}
	}

	/// <summary>
	/// Copies the toggle states of slots 0 to 3 into the caller's array, so that array needs at
	/// least four entries.
	/// </summary>
	void setBackUpStageBlessArray() {
		if (m_stageBlessArray == null)
			return;

		for (int i = 0; i < 4; ++i) {
			m_stageBlessArray[i] = IsSelected(i);
		}
	}

	/// <summary>
	/// The first entry whose level matches decides the answer; with no matching entry, advanced
	/// start counts as unavailable.
	/// </summary>
	bool GetAdvancedStartAvailableOnInfinityTower()
	{
		InfinityTowerAdvancedStartAvailableInfo[] advancedStartAvailableInfos = Assets.Script.Engine.Engine.Instance.InfinityTowerInfos;
		for (int i = 0; i < advancedStartAvailableInfos.Length; ++i)
		{
			if (advancedStartAvailableInfos[i].InfinityTowerLevel == m_infinityTowerLevel)
			{
				return advancedStartAvailableInfos[i].AdvancedStartAvailable;
			}
		}

		return false;
	}

	public void OnClickButton(UIButton button) {

		// Reset first, so clicking a button that ends up off leaves no description selected.
		lastSelectedButtonIndex = -1;
		for (int i = 0; i < buttons.Length; ++i) {
			if (buttons[i].button == button && buttons[i].toggle.value) {
				lastSelectedButtonIndex = i;
				break;
			}
		}
		Invalidate();
	}

	public bool IsSelected(int buttonIndex) {
		return buttons[buttonIndex].toggle.value;
	}

	/// <summary>
	/// Returns whether the balance in the option's currency covers its price, and lowers that
	/// balance only when the option is selected. Purchase types not listed count as unaffordable.
	/// Honor is kept as an int, so its price is cast.
	/// </summary>
	bool TryToConsume(StageBlessButton info, ref long gold, ref int honor, ref long gem) {
		switch(info.element.PurchaseType) {
		case PurchaseType.Gold:
			if (gold >= info.element.Price) {
				if (info.toggle.value)
					gold -= info.element.Price;
				return true;
			}
			break;
		case PurchaseType.HonorPoint:
			if (honor >= info.element.Price) {
				if (info.toggle.value)
					honor -= (int)info.element.Price;
				return true;
			}
			break;
		case PurchaseType.Gem:
			if (gem >= info.element.Price) {
				if (info.toggle.value)
					gem -= info.element.Price;
				return true;
			}
			break;
		}
		return false;
	}

	private void DisableAll() {
		for	(int i = 0; i < buttons.Length; ++i)
		{
			buttons[i].toggle.value 	= false;
			buttons[i].button.isEnabled = false;
		}
	}

}
