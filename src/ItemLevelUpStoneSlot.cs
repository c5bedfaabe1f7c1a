/*
 * Displays one level-up stone choice with icon, count and name, and tracks whether its toggle is
 * selected.
 */
using UnityEngine;

public class ItemLevelUpStoneSlot : MonoBehaviour
{
	public UILabel m_countLabel;
	public UILabel m_nameLabel;
	public UIToggle m_toggle;
	public UIButton m_button;
	public UISprite m_icon;
	public UISprite m_lockSprite;
	bool m_selected;

	public void SetData(string iconUrl, string countStr, string nameStr)
	{
		m_icon.spriteName = iconUrl;

		m_countLabel.text = countStr;
		m_nameLabel.text = nameStr;
	}

	public void ButtonState(bool state)
	{
		// Enabling fades the lock overlay to 0.001 alpha; disabling shows it fully.
		m_lockSprite.alpha = (state) ? 0.001f : 1f;
		m_button.isEnabled = state;
	}

	public bool IsEnabled
	{
		get
		{
			// Copies the toggle's value into m_selected whenever they differ, so clicks on the
			// toggle are picked up on read.
			if (m_selected != m_toggle.value)
				return m_selected = m_toggle.value;

			return m_selected;
		}

		set
		{
			m_toggle.value = value;
			m_selected = value;
		}
	}
}
