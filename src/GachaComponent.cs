/*
 * Draws one pickable gacha card with an icon, a text label, and grade-dependent colours and
 * backgrounds, plus front and back flip animations and a scale-up when chosen. SetData fills the
 * card and stores its index and click callback, and OnButtonClick reports that index back only
 * while the card is active.
 */
using System;
using UnityEngine;
using Assets.Script.Engine;
using Assets.Script.Common;

public class GachaComponent : MonoBehaviour {
	public UISprite activateSprite;
	public UISprite m_backGroundSprite;
	public UISprite m_highGradeSprite;
	public UISprite m_icon;
	public UILabel m_numberLabel;
	public UILabel m_gradeLabel;
	public Animator m_gachaAnimator;
	public Action<int> m_onClickEvent;

	private int rendererIndex = -1;
	private bool activateState = true;

	private Color[] m_colorList = new Color[] {
		new Color(0.69f, 0.65f, 0.58f),
		new Color(1f, 1f, 0.67f),
		new Color(0.65f, 0.92f, 1f),
		new Color(1f, 0.75f, 0.72f),
		new Color(0.92f, 0.85f, 1f),
		new Color(1f, 0.95f, 0.84f),
	};

	private Color[] m_nameColorList = new Color[] {
		new Color(0.8f, 0.79f, 0.74f),
		new Color(0.59f, 0.58f, 0.24f),
		new Color(0.17f, 0.54f, 0.71f),
		new Color(0.74f, 0.37f, 0.37f),
		new Color(0.57f, 0.49f, 0.75f),
		new Color(0.82f, 0.75f, 0.49f),
	};

	public void SetData(int index, GachaData data, Action<int> buttonClickEvent) {

		m_icon.spriteName = data.iconURL;

		DataRefresh(data.itemGrade);

		// Stack item name takes precedence over item name, which takes precedence over the number,
		// and a number of 0 leaves the label empty.
		m_numberLabel.text = data.number == 0 ? string.Empty : data.number.ToString();

		if (data.itemInfo != null) {
			m_numberLabel.text = data.itemInfo.Name;
		}
		if (data.stackItemInfo != null) {
			m_numberLabel.text = data.stackItemInfo.Name;
		}

		rendererIndex = index;
		m_onClickEvent = buttonClickEvent;
	}

	/// <summary>
	/// The grade's integer form indexes the six-entry colour tables, so it must lie between 0 and
	/// 5.
	/// </summary>
	private void DataRefresh(GradeType value) {

		if (value == GradeType.None) {
			m_gradeLabel.text = string.Empty;
		} else {
			m_gradeLabel.text = UIDefines.SystemGradeToDisplayGrade(value);
		}

		m_gradeLabel.color = m_colorList[UIDefines.SystemGradeToInt(value)];

		if (m_gradeLabel != null) {
			m_gradeLabel.color = m_nameColorList[UIDefines.SystemGradeToInt(value)];
		}
		m_backGroundSprite.spriteName = UIDefines.SlotBGSlotImageSelect(value, ItemCategory.Equip);
		m_highGradeSprite.spriteName = UIDefines.SlotHighGradeBGSelect(value);

	}

	public void SetAnimationState(bool state) {

		// goFront and goBack are state names played directly on m_gachaAnimator.
		string action = state == true ? "goFront" : "goBack";

		m_gachaAnimator.Play(action);
	}

	public void SetActivate(bool state) {
		// activateState is the flag OnButtonClick checks before reporting a click.
		activateState = state;

		activateSprite.alpha = 0.0f;
	}

	public void SetChoice() {

		// Grows the card to 1.5 times its size over half a second.
		TweenScale.Begin(gameObject, 0.5f, new Vector3(1.5f, 1.5f, 1.5f));
	}

	public void OnButtonClick() {

		if (activateState == false) {
			return;
		}

		// rendererIndex stays -1 until SetData runs, so a card that never received data ignores
		// clicks.
		if (rendererIndex == -1) {
			return;
		}

		if (m_onClickEvent != null) {
			m_onClickEvent(rendererIndex);
		}
	}
}
