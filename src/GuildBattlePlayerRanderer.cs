using UnityEngine;
using ServerLibrary.Packets;

/// <summary>
/// One member row of a guild battle team board: portrait, level and name, element, and the
/// scores, which only the result screen shows.
/// </summary>
public class GuildBattlePlayerRanderer : MonoBehaviour
{
    public enum EShow
    {
        Entrance,
        Result,
    }

    [SerializeField]
    protected UISprite m_portraitSprite;
    [SerializeField]
    protected UILabel m_nameLabel;
    [SerializeField]
    protected UISprite m_elementalSprite;

    /// <summary>
    /// Score labels under one root. A guild battle board has no relic or tank label.
    /// </summary>
    [SerializeField]
    protected GameObject m_scoreRoot;
    [SerializeField]
    protected UILabel m_killLabel;
    [SerializeField]
    protected UILabel m_relicLabel;
    [SerializeField]
    protected UILabel m_tankLabel;

    public void SetPortrait(int classID)
    {
        m_portraitSprite.spriteName = UIDefines.ClassIDToSpriteName(classID);
    }

    public void SetName(Level level, string name)
    {
        m_nameLabel.text = "Lv." + level.RawValue + " " + name;
    }

    public void SetScore(int killCount, int relicCount, int tankCount)
    {
        m_killLabel.text = killCount.ToString();
        if (m_relicLabel != null)
        {
            m_relicLabel.text = relicCount.ToString();
        }
        if (m_tankLabel != null)
        {
            m_tankLabel.text = tankCount.ToString();
        }
    }

    public void SetElementalType(ElementalType elementalType)
    {
        m_elementalSprite.spriteName = UIUnitConverter.GetElementalIconName((int)elementalType);
    }

    public void SetShowType(EShow type)
    {
        m_scoreRoot.SetActive(type == EShow.Result);
    }
}
