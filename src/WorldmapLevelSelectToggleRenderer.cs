 /*
  * Draws one difficulty button. Setting isEnabled tints the icon and the button's hover and
  * pressed colors, and shows a lock sprite when disabled. value passes straight through to the
  * UIToggle.
  */
 using UnityEngine;
using Assets.Script.Engine;

public class WorldmapLevelSelectToggleRenderer : MonoBehaviour {
	[SerializeField]
	private UIToggle m_toggle;

	[SerializeField]
	private UIButton m_button;

	[SerializeField]
	private UISprite m_lockSprite;

	[SerializeField]
	private UITextureLoaderFromAssetBundle m_mainIconTexture;

	[SerializeField]
	private UILabel m_nameLabel;

	private Color m_normalColor = new Color(1f, 1f, 1f);
	private Color m_disableColor = new Color(0f, 1f, 1f);
	/// <summary>
	/// Starts true, but none of the visuals change until the setter first runs.
	/// </summary>
	private bool EnabledState = true;

	public bool isEnabled {
		get { return EnabledState; }
		// Disabled applies m_disableColor and an opaque lock sprite. The button stays clickable,
		// so WorldmapLevelSelectToggle checks isEnabled itself before accepting a click.
		set { EnabledState = value;
			m_mainIconTexture.GetTexture().color = EnabledState ? m_normalColor : m_disableColor;
			m_button.hover = EnabledState ? m_normalColor : m_disableColor;
			m_button.pressed = EnabledState ? m_normalColor : m_disableColor;
			m_lockSprite.alpha = value ? 0 : 1;
		}
	}

	public bool value {
		get{ return m_toggle.value; }
		set{ m_toggle.value = value; }
	}

	public void SetTexture(string imageUrl){
		m_mainIconTexture.SetTextureName(imageUrl);
	}

	public void SetLabel(string name){
		m_nameLabel.text = name;
	}
}
