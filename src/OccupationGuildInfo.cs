/*
 * Fills one territory row of a guild territory view: the territory name from GuildTerritoryTable,
 * then either the occupying guild with its emblem, a no-occupier text, or a not-open text. Both
 * SetData overloads first call SetTerritoryInfo, which reads the row's m_isUIButton flag from the
 * table. The branch that follows depends on that flag, so the lookup has to come first.
 */
#region

using UnityEngine;

#endregion

public class OccupationGuildInfo : MonoBehaviour
{
    #region Serialize Fields

    [SerializeField]
    private UILabel m_territoryName;
    [SerializeField]
    private UILabel m_occupationGuildName;
    [SerializeField]
    private UILabel m_occupationNone;
    [SerializeField]
    private GameObject m_emblemObject;

    [SerializeField]
    private UISprite m_emblemBaseInnerSprite;
    [SerializeField]
    private UISprite m_emblemBaseOutterSprite;
    [SerializeField]
    private UISprite m_emblemMainMarkSprite;

    #endregion

    #region Field

    public Color m_territoryNonColor;
    public Color m_territoryNoOpenColor;
    public int m_territoryIndex;
    /// <summary>
    /// Starts true but is replaced by the table value on every SetData call, so its initial value
    /// only matters before the first call.
    /// </summary>
    private bool     m_isUIButton = true;

    #endregion

    #region Public Method

    public void SetData(int index)
    {
        SetTerritoryInfo(index);

        // The index-only call means no occupying guild: the none text is shown in
        // m_territoryNonColor and the guild name and emblem are hidden.
        if (m_isUIButton)
        {
            m_occupationNone.gameObject.SetActive(true);
            m_occupationNone.text = UIStringDatas.GetString(UIStringDatas.StringData.TerritoryNone);
            m_occupationNone.color = m_territoryNonColor;
            m_occupationGuildName.gameObject.SetActive(false);
            m_emblemObject.SetActive(false);
        }
        else
        {
            SetNoOpenTerritory();
        }
    }

    public void SetData(ServerLibrary.Packets.Guild.TerritoryOccupationGuildInfo guildInfo)
    {
        SetTerritoryInfo(guildInfo.TerritoryID);

        if (m_isUIButton)
        {
            SetGuildiInfo(guildInfo);
        }
        else
        {
            SetNoOpenTerritory();
        }
    }

    #endregion

    #region Private Method

    private void SetTerritoryInfo(int index)
    {
        m_territoryIndex = index;
        // The table row supplies both the displayed name and the flag that decides between the
        // occupied or none display and the not-open display.
        GuildTerritoryInfo territoryInfo = GuildTerritoryTable.Get(m_territoryIndex);
        m_territoryName.text = territoryInfo.m_name;
        m_isUIButton = territoryInfo.m_isUIButton;

    }

    private void SetGuildiInfo(ServerLibrary.Packets.Guild.TerritoryOccupationGuildInfo guildInfo)
    {
        m_occupationNone.gameObject.SetActive(false);
        m_occupationGuildName.gameObject.SetActive(true);
        m_emblemObject.SetActive(true);

        m_occupationGuildName.text = guildInfo.GuildName;
        m_emblemObject.SetActive(true);
        // The emblem is rebuilt from the packet's mini info: the main mark icon comes from
        // GuildFlagMainMarkTable by MainIndex, and the three colors are packed ints turned into
        // Color by Util.IntToColor.
        m_emblemMainMarkSprite.spriteName = GuildFlagMainMarkTable.GetGuildFlagMainMarkInfo(guildInfo.GuildEmblemMiniInfo.MainIndex).IconName;
        m_emblemMainMarkSprite.color = Util.IntToColor(guildInfo.GuildEmblemMiniInfo.MainColor);
        m_emblemBaseInnerSprite.color = Util.IntToColor(guildInfo.GuildEmblemMiniInfo.BaseInnerColor);
        m_emblemBaseOutterSprite.color = Util.IntToColor(guildInfo.GuildEmblemMiniInfo.BaseOutterColor);
    }

    private void SetNoOpenTerritory()
    {
        if (!m_isUIButton)
        {
            m_occupationNone.gameObject.SetActive(true);
            m_occupationNone.text = UIStringDatas.GetString(UIStringDatas.StringData.TerritoryNoOpen);
            m_occupationNone.color = m_territoryNoOpenColor;
            m_occupationGuildName.gameObject.SetActive(false);
            m_emblemObject.SetActive(false);
        }
    }

    #endregion
}
