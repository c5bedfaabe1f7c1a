/*
 * Wraps the NGUI widgets of one tab button behind properties that accept missing parts: size
 * through a reference widget, text, a sprite or texture icon, and badges. When labelColorChanger
 * is on, Update tints the label every frame according to the toggle state.
 */
using UnityEngine;

public class TabButton : MonoBehaviour
{
	public UIWidget referenceWidget;
	public UIToggle toggle;
	public UIButton button;
	public UILabel label;
	public UISprite sprite;
	public GameObject newBadgeIcon;
	public GameObject betaBadgeIcon;
	public UITextureLoaderFromAssetBundle portraitIconTextureLoader;
	public ObjectInstantiator newBadgeIconInst;
	
	public bool labelColorChanger = false;
	[When("labelColorChanger", true)] public Color selectedLabelColor;
	[When("labelColorChanger", true)] public Color notSelectedLabelColor;
	private bool m_selecteState;
	
	public int width {
		get {
			// Falls back to the UIWidget on this object and caches it; with no widget, the size
			// reads as 0 and writes are dropped.
			if (referenceWidget == null) {
				referenceWidget = GetComponent<UIWidget>();
			}
			return referenceWidget != null ? referenceWidget.width : 0;
		}
		set {
			if (referenceWidget == null) {
				referenceWidget = GetComponent<UIWidget>();
			}
			if (referenceWidget != null) {
				referenceWidget.width = value;
			}
		}
	}

	public int height {
		get {
			if (referenceWidget == null) {
				referenceWidget = GetComponent<UIWidget>();
			}
			return referenceWidget != null ? referenceWidget.height : 0;
		}
		set {
			if (referenceWidget == null) {
				referenceWidget = GetComponent<UIWidget>();
			}
			if (referenceWidget != null) {
				referenceWidget.height = value;
			}
		}
	}

	public string text {
		get {
			return label != null ? label.text : null;
		}
		set {
			if (label != null) {
				label.text = value;
			}
		}
	}

	public string spriteName {
		get {
			return sprite != null ? sprite.spriteName : null;
		}
		set {
			// Needs both the sprite and the texture loader. It shows the sprite and hides the
			// loader so only one icon is visible; TextureName does the reverse.
			if (sprite != null && portraitIconTextureLoader != null) {
				sprite.gameObject.SetActive(true);
				portraitIconTextureLoader.gameObject.SetActive(false);
				sprite.spriteName = value;
			}
		}
	}
	
	public string TextureName
	{
		set
		{
			if (sprite != null && portraitIconTextureLoader != null) {
				sprite.gameObject.SetActive(false);
				portraitIconTextureLoader.gameObject.SetActive(true);
				portraitIconTextureLoader.SetTextureName(value);
			}
		}
	}

	public bool newIconVisible {
		get {
			return newBadgeIcon != null && newBadgeIcon.activeSelf;
		}
		set {
			if (newBadgeIcon != null) {
				newBadgeIcon.SetActive(value);
			} else if (value) {
				newBadgeIcon = newBadgeIconInst.InstantiateNow();
			}
		}
	}

	public bool betaIconVisible {
		get {
			return betaBadgeIcon != null && betaBadgeIcon.activeSelf;
		}
		set {
			if (betaBadgeIcon != null) {
				betaBadgeIcon.SetActive(value);
			}
		}
	}

	public void SetEnable(bool bEnable) {
		if (button != null) {
			button.isEnabled = bEnable;
		}
	}
	
	void Update()
	{
		// label must be set when labelColorChanger is on and a toggle is assigned.
		if(labelColorChanger == false)
			return;
		
		if(toggle == null)
			return;
		
		m_selecteState = toggle.value;				
		label.color = m_selecteState ? selectedLabelColor : notSelectedLabelColor;
	}
}
