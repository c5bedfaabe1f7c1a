/*
 * Fills one world-map choice entry: title, star count, an active marker with its position tween,
 * and a background texture picked from m_spriteName by level. DisplayDisable swaps the texture,
 * star and label colors between the normal and locked looks, and toggles the optional new badge.
 */
using UnityEngine;

public class WorldmapChoiceRenderer : MonoBehaviour {
	public string[] m_spriteName;

	public UILabel TitleLabel;
	public UILabel StarCountLabel;
	
	public TweenPosition ActiveTween;
	public UISprite ActiveSprite;
	public UISprite StarSprite;

	public UITextureLoaderFromAssetBundle BackGroundSprite;
    public GameObject NewBadge;

	/// <summary>
	/// level indexes m_spriteName, so it must lie inside that array. It defaults to the first
	/// entry.
	/// </summary>
	public void SetData(bool isActive, string title, string starCount, int level = 0){
		TitleLabel.text = title;
		StarCountLabel.text = starCount;
		ActiveSprite.gameObject.SetActive(isActive);

		// The tween runs only while the entry is active, in step with the marker's visibility.
		ActiveTween.enabled = isActive;
		BackGroundSprite.SetTextureName(m_spriteName[level]);
	}

	/// <summary>
	/// 월드맵 입장 1단계를 완료하지 못했을 때 state값에 false를 대입.
	/// </summary>
	/// <param name="state"></param>
	public void DisplayDisable(bool state, bool newMarkState){
		BackGroundSprite.GetTexture().color = state ? new Color(1.0f, 1.0f, 1.0f) : new Color(0.0f, 1.0f, 1.0f);
		StarCountLabel.color = state ? NGUIMath.HexToColor(0xC4A984FF) : NGUIMath.HexToColor(0x6C6C6CFF);	
		StarSprite.color = state ? new Color(1f, 1f, 1f) : new Color(0f, 1f, 1f);
		TitleLabel.gradientBottom = state ? NGUIMath.HexToColor(0xEEB357FF) : NGUIMath.HexToColor(0x6C6C6CFF);

		// NewBadge is optional, so entries without a badge skip this step.
		if( NewBadge != null )
		{
			NewBadge.SetActive(newMarkState);
		}
	}
}
