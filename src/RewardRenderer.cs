/*
 * Shows one reward slot: an icon, a label with either the amount or the item name, grade text, and
 * grade-based colours and background sprites. SetData fills everything and restores full opacity,
 * RendererAlphaSetting can dim the slot, and SetDeactivate hides it entirely.
 */
using UnityEngine;
using Assets.Script.Engine;
using Assets.Script.Common;

public class RewardRenderer : MonoBehaviour {

	public UISprite BackGroundImage;
	public UISprite HightGradeImage;
	public UISprite m_iconSprite;
	public UILabel m_itemGradeLabel;
	public UILabel m_numberLabel;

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

	public void SetData(string iconURL, GradeType grade, string name, int number) {

		m_iconSprite.spriteName = iconURL;

		// Ungraded rewards show their amount, while graded ones show the name instead.
		if (grade == GradeType.None) {
			m_numberLabel.text = number.ToString();
		} else {
			m_numberLabel.text = name;
		}
		DataRefresh(grade);
		RendererAlphaSetting(true);
	}

	/// <summary>
	/// The grade's integer form indexes the six-entry colour tables, so it must lie between 0 and
	/// 5.
	/// </summary>
	private void DataRefresh(GradeType value) {

		if (value == GradeType.None) {
			m_itemGradeLabel.text = string.Empty;
		} else {
			m_itemGradeLabel.text = UIDefines.SystemGradeToDisplayGrade(value);
		}

		m_numberLabel.color = m_colorList[UIDefines.SystemGradeToInt(value)];
		m_itemGradeLabel.color = m_colorList[UIDefines.SystemGradeToInt(value)];

		if (m_numberLabel != null) {
			m_numberLabel.color = m_nameColorList[UIDefines.SystemGradeToInt(value)];
		}

		BackGroundImage.spriteName = UIDefines.SlotBGSlotImageSelect(value, ItemCategory.Equip);
		HightGradeImage.spriteName = UIDefines.SlotHighGradeBGSelect(value);
	}

	public void RendererAlphaSetting(bool state) {
		// Only the background, high-grade frame and icon change between full opacity and 0.3, and
		// the labels keep their alpha.
		if (state) {
			BackGroundImage.alpha = 1.0f;
			HightGradeImage.alpha = 1.0f;
			m_iconSprite.alpha = 1.0f;
		} else {
			BackGroundImage.alpha = 0.3f;
			HightGradeImage.alpha = 0.3f;
			m_iconSprite.alpha = 0.3f;
		}
	}

	public void SetDeactivate() {
		gameObject.SetActive(false);
	}
}
