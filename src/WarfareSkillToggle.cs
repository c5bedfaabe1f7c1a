using ServerLibrary.Packets.Guild;
using UnityEngine;

/// <summary>
/// One toggle of the guild war skill choice: which skill it stands for (m_type), shown with its
/// icon and level.
/// </summary>
public class WarfareSkillToggle : MonoBehaviour
{
	public WarfareSkillType m_type;
	public UITextureLoaderFromAssetBundle m_iconTexture;
	public UILabel m_levelLabel;

	public void SetData(WarfareSkillType type, int level, string iconURL)
	{
		m_type = type;

		if (m_iconTexture != null)
			m_iconTexture.SetTextureName(iconURL);

		if (m_levelLabel != null)
			m_levelLabel.text = UIStringDatas.GetString(UIStringDatas.StringData.ReadableLevel, level);
	}
}
