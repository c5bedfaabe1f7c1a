/*
 * Writes a level to a label as "Lv.N~"; for example, 5 becomes "Lv.5~".
 */
using UnityEngine;

public class SkillLevelTitleBarComponent : MonoBehaviour {
	public UILabel m_levelTitle;

	public void SetLevel(int value)
	{
		m_levelTitle.text = string.Format("Lv.{0}~", value);
	}
}
