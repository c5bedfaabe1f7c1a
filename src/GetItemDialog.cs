/*
 * Shows an obtained-item popup. The item's name and sprite are colored by a type code. Awake makes
 * it invisible at once and setData fades it in. FadeOutEffect invokes the stored callback, then
 * fades out and destroys the object.
 */
using UnityEngine;
using System;

public class GetItemDialog : MonoBehaviour {
	public UILabel m_itemNameLabel;
	public UISprite m_itemImageSprite;
	
	Color m_newEffectColor;
	Color m_newFontColor;

	System.Action m_callBack;

	void Awake(){
		// A zero-duration tween sets alpha to 0 immediately, so nothing shows before setData runs.
		TweenAlpha alphaTween = TweenAlpha.Begin(this.gameObject, 0f, 0.0f);
	}

	/// <summary>
	/// _typoType 0, 1 and 2 pick the UIColorDatas index pairs (0,1), (2,3) and (4,5). Any other
	/// value leaves the colors as they were, which on a first call are default Color values.
	/// </summary>
	public void setData(int _typoType, string itemURL, string _data, Action callback){


		switch (_typoType){
			case 0:
				m_newEffectColor = UIColorDatas.GetColor(0);
				m_newFontColor = UIColorDatas.GetColor(1);
				break;

			case 1:
				m_newEffectColor = UIColorDatas.GetColor(2);
				m_newFontColor = UIColorDatas.GetColor(3);
				break;

			case 2:
				m_newEffectColor = UIColorDatas.GetColor(4);
				m_newFontColor = UIColorDatas.GetColor(5);
				break;
		}
		
		m_itemImageSprite.spriteName = itemURL;
		m_itemNameLabel.effectColor = m_newEffectColor;
		m_itemNameLabel.color = m_newFontColor;
		m_itemNameLabel.text = _data;

		// The fade-in names no finish callback, so finishing it does not by itself start
		// FadeOutEffect.
		TweenAlpha showAlphaTween = TweenAlpha.Begin(this.gameObject, 0.5f, 1.0f);
		showAlphaTween.method = UITweener.Method.EaseIn;
		showAlphaTween.eventReceiver = this.gameObject;

        m_callBack = callback;
	}

	/// <summary>
	/// Invokes m_callBack with no null check, so setData must have stored a callback first. The
	/// callback runs before the fade-out starts.
	/// </summary>
	void FadeOutEffect(){
        m_callBack();
        TweenAlpha fadeOutEffect = TweenAlpha.Begin(this.gameObject, 0.5f, 0f);
        fadeOutEffect.delay = 1.0f;
        fadeOutEffect.eventReceiver = this.gameObject;
        fadeOutEffect.method = UITweener.Method.EaseIn;
        fadeOutEffect.callWhenFinished = "Dispose";
		
	}

	public void Dispose(){
		Destroy(this.gameObject);
	}
}
