/*
 * Shows the red and blue guild slots of a guild war on the combat HUD, each with a name label,
 * emblem, gate gauge and tank gauge. SetData fills both slots from the first entry of each team
 * array and records which TeamType each slot answers to. It then resets the gauges to full and
 * colors them. SetGateGauge and SetTankGauge route incoming values to the slot whose stored
 * TeamType matches and ignore any other team.
 */
using UnityEngine;
using System;

using ServerLibrary.Packets;
using ServerLibrary.Packets.Guild;

public class CombatHUDLeftBlockGuildWarFare : CombatHUDLeftBlockMultiBattle
{
    /// <summary>
    /// Widgets of one side; GuildID and TeamType are set by SetData rather than in the inspector.
    /// </summary>
    [Serializable]
    public struct TeamInfo
    {
        public UILabel          NameLabel;
        public UITextureLoaderFromAssetBundle Mark;
        public UITexture MarkBG;
        public UITexture Line;

        public UIProgressBar GateGauge;
        public GameObject GateGaugeThumb;
        public UIProgressBar TankGauge;

        [HideInInspector]
        public GuildID GuildID;
        [HideInInspector]
        public TeamType TeamType;
    }

    [SerializeField]
    TeamInfo m_redTeamInfo;
    [SerializeField]
    TeamInfo m_blueTeamInfo;

    [SerializeField]
    Color m_GuildColorBlue;
    [SerializeField]
    Color m_GuildColorRed;

    [SerializeField]
    Color m_GuildLabelTopColorBlue;
    [SerializeField]
    Color m_GuildLabelBottomColorBlue;

    [SerializeField]
    Color m_GuildLabelTopColorRed;
    [SerializeField]
    Color m_GuildLabelBottomColorRed;

    protected override void Start()
    {
        base.Start();

        InitTeamGuage();
    }

    public void SetData(TeamType myTeamType, CreatureInfo[] targetTeam, CreatureInfo[] myTeam)
    {
        // The red slot gets the target team's first creature when the own team is Blue, and the
        // own team's first creature otherwise.
        CreatureInfo redTeamInfo = myTeamType == TeamType.Blue ? targetTeam[0] : myTeam[0];
        CreatureInfo blueTeamInfo = myTeamType == TeamType.Blue ? myTeam[0] : targetTeam[0];

        m_redTeamInfo.GuildID = redTeamInfo.GuildID;
        m_blueTeamInfo.GuildID = blueTeamInfo.GuildID;

        // The blue slot's TeamType equals myTeamType and the red slot's is the other team; the
        // gauge setters match against these values.
        m_redTeamInfo.TeamType = myTeamType == TeamType.Blue ? TeamType.Red : TeamType.Blue;
        m_blueTeamInfo.TeamType = myTeamType == TeamType.Blue ? TeamType.Blue : TeamType.Red;

        m_redTeamInfo.NameLabel.text = redTeamInfo.GuildName;
        m_blueTeamInfo.NameLabel.text = blueTeamInfo.GuildName;

        SetGuildMark(m_redTeamInfo, redTeamInfo.GuildEmblemMiniInfo);
        SetGuildMark(m_blueTeamInfo, blueTeamInfo.GuildEmblemMiniInfo);

        InitTeamGuage();
        InitTeamColor(myTeamType);
    }

    /// <summary>
    /// TeamInfo is a struct and arrives as a copy, but its members are component references, so the
    /// texture and color changes reach the scene widgets. When the table has no entry for
    /// MainIndex, the slot keeps its current mark and colors.
    /// </summary>
    void SetGuildMark(TeamInfo teamInfo, ServerLibrary.Packets.Guild.GuildEmblemMiniInfo emblemInfo)
    {
        GuildFlagMainMarkInfo guildMarkInfo = GuildFlagMainMarkTable.GetGuildFlagMainMarkInfo(emblemInfo.MainIndex);

        if (guildMarkInfo != null)
        {
            teamInfo.Mark.SetTextureName(guildMarkInfo.IconName);

            UITexture markTexture = teamInfo.Mark.GetComponent<UITexture>();
            if (markTexture != null)
                markTexture.color = Util.IntToColor(emblemInfo.MainColor);

            teamInfo.Line.color = Util.IntToColor(emblemInfo.BaseOutterColor);
            teamInfo.MarkBG.color = Util.IntToColor(emblemInfo.BaseInnerColor);
        }
    }

    /// <summary>
    /// A value of 1 is a full gauge; Start and every SetData call reset all four gauges to it.
    /// </summary>
    void InitTeamGuage()
    {
        m_redTeamInfo.GateGauge.value = 1;
        m_redTeamInfo.TankGauge.value = 1;

        m_blueTeamInfo.GateGauge.value = 1;
        m_blueTeamInfo.TankGauge.value = 1;
    }

    void InitTeamColor(TeamType myTeamType)
    {
        // 내쪽 게이지
        Color myGaugeColor = myTeamType == TeamType.Blue ? m_GuildColorBlue : m_GuildColorRed;
        Color targetGaugeColor = myTeamType == TeamType.Blue ? m_GuildColorRed : m_GuildColorBlue;

        m_blueTeamInfo.GateGauge.foregroundWidget.color = myGaugeColor;
        m_blueTeamInfo.TankGauge.foregroundWidget.color = myGaugeColor;
        m_redTeamInfo.GateGauge.foregroundWidget.color = targetGaugeColor;
        m_redTeamInfo.TankGauge.foregroundWidget.color = targetGaugeColor;


        Color myTopColor = myTeamType == TeamType.Blue ? m_GuildLabelTopColorBlue : m_GuildLabelTopColorRed;
        Color myBottomColor = myTeamType == TeamType.Blue ? m_GuildLabelBottomColorBlue : m_GuildLabelBottomColorRed;
        Color targetTopColor = myTeamType == TeamType.Blue ? m_GuildLabelTopColorRed : m_GuildLabelTopColorBlue;
        Color targetBottomColor = myTeamType == TeamType.Blue ? m_GuildLabelBottomColorRed : m_GuildLabelBottomColorBlue;

        m_blueTeamInfo.NameLabel.gradientTop = myTopColor;
        m_blueTeamInfo.NameLabel.gradientBottom = myBottomColor;
        m_redTeamInfo.NameLabel.gradientTop = targetTopColor;
        m_redTeamInfo.NameLabel.gradientBottom = targetBottomColor;
    }

    public void SetGateGauge(TeamType teamType, float value)
    {
        // The thumb shows only at or below 0.945; a full gauge of 1 hides it, and 0.9 shows it.
        bool bActive = value <= 0.945f; // 346/366

        if (teamType == m_redTeamInfo.TeamType)
        {
            m_redTeamInfo.GateGauge.value = value;
            m_redTeamInfo.GateGaugeThumb.SetActive(bActive);
        }
        else if (teamType == m_blueTeamInfo.TeamType)
        {
            m_blueTeamInfo.GateGauge.value = value;
            m_blueTeamInfo.GateGaugeThumb.SetActive(bActive);
        }
    }

    /// <summary>
    /// Values go to the progress bar as given, with no clamping here.
    /// </summary>
    public void SetTankGauge(TeamType teamType, float value)
    {
        if(teamType == m_redTeamInfo.TeamType)
        {
            m_redTeamInfo.TankGauge.value = value;
        }
        else if(teamType == m_blueTeamInfo.TeamType)
        {
            m_blueTeamInfo.TankGauge.value = value;
        }
    }
}
