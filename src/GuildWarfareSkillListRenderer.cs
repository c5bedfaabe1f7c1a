/*
 * Fills one row of the guild warfare skill list with the skill's icon, description and current
 * level from the skill table, and opens the level-up popup for that skill when its button is
 * pressed. SetData must run first, because the button handler uses the skill type it stores.
 */
using ServerLibrary.Packets.Guild;
using UnityEngine;

public class GuildWarfareSkillListRenderer : MonoBehaviour
{
    [SerializeField]
    private UITextureLoaderFromAssetBundle m_skillIconTexture;

    [SerializeField]
    private UILabel m_skillName;
    [SerializeField]
    private UILabel m_skillDesc;
    [SerializeField]
    private UIButton m_levelUpButton;

    /// <summary>
    /// Set by SetData and passed to the level-up dialog on click.
    /// </summary>
    public WarfareSkillType m_currentType;

    public void SetData( WarfareSkillInfo skillInfo )
    {
        m_currentType = skillInfo.WarfareSkillType;
        GuildWarFareSkillInfo info = GuildWarFareSkillTable.Get(m_currentType);

        m_skillIconTexture.SetTextureName(info.m_iconURL);
        // The label named for the skill name is filled with the formatted level text.
        m_skillName.text = string.Format("[{0}]", UIStringDatas.GetString(UIStringDatas.StringData.ReadableLevel, skillInfo.Level));
        m_skillDesc.text = info.m_desc;
    }

    public void OnButtonClick(GameObject target)
    {
        if( target == m_levelUpButton.gameObject )
        {
            Assets.Script.Engine.Engine.Instance.UIContainer.CreateGuildWarFareSkillLevelupDialog(m_currentType);
        }
    }
}
