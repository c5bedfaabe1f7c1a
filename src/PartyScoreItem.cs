/*
 * Draws one score row: rank, shortened name, kill and score text, element icon, guild emblem in
 * guild battles, and a dark overlay for a dead member. The local player's row gets a different
 * background sprite and gold label gradients.
 */
using UnityEngine;
using ServerLibrary.Packets;

public class PartyScoreItem : MonoBehaviour
{
    public UILabel  m_rankLabel;
    public UILabel  m_nameLabel;
    public UILabel  m_killLabel;
    public UILabel  m_countLabel;
    public UISprite m_progressBar;
    public GameObject m_blackSprite;
    public UISprite m_guildFlagBg;
    public UISprite m_guildFlagMark;
    public UISprite m_guildFlagLine;

    public UISprite m_elementalSprite;

    #region gradient

    Color m_gradientTopMyself = new Color(1.0f, 0.9568f, 0.3764f);
    Color m_gradientBottomMyself = new Color(1.0f, 0.596f, 0.0f);
    Color m_gradientTopOther = new Color(1.0f, 1.0f, 1.0f);
    Color m_gradientBottomOther = new Color(0.7019f, 0.7019f, 0.7019f);

    #endregion

    public void onSetData(string rank, int kill, long score, CreatureInfo creatureInfo)
    {
        m_rankLabel.text    = rank;
        // Names longer than six characters are cut to the first six plus '...', so a ten-character
        // name shows six letters and the dots.
        m_nameLabel.text    = creatureInfo.CreatureName.Length > 6 ? creatureInfo.CreatureName.Substring(0, 6) + "..." : creatureInfo.CreatureName;
        m_killLabel.text    = kill + UIStringDatas.GetStringData(UIStringDatas.StringData.KillNotice);
        m_countLabel.text   = score + UIStringDatas.GetStringData(UIStringDatas.StringData.ScoreNotice);

        bool isMySelf = Assets.Script.Engine.Engine.Instance.Player.NetID == creatureInfo.NetID ? true : false;

        m_progressBar.spriteName = isMySelf ? "Raid_Ranking_bg02" : "Raid_Ranking_bg";

		// Emblem sprites are only set in guild battles; in other combat types they keep whatever
		// they showed before.
		if (Assets.Script.Engine.Engine.Instance.CombatType == CombatType.GuildBattle)
		{
            m_guildFlagMark.spriteName = GuildFlagMainMarkTable.GetGuildFlagMainMarkInfo(creatureInfo.GuildEmblemMiniInfo.MainIndex).IconName;
            m_guildFlagMark.color = Util.IntToColor(creatureInfo.GuildEmblemMiniInfo.MainColor);
            m_guildFlagBg.color = Util.IntToColor(creatureInfo.GuildEmblemMiniInfo.BaseInnerColor);
            m_guildFlagLine.color = Util.IntToColor(creatureInfo.GuildEmblemMiniInfo.BaseOutterColor);
		}

        // The rank, name and score labels share the same gradient pair: yellow to orange for the
        // local player, white to grey for others.
        m_rankLabel.gradientTop = isMySelf ? m_gradientTopMyself : m_gradientTopOther;
        m_rankLabel.gradientBottom = isMySelf ? m_gradientBottomMyself : m_gradientBottomOther;

        m_nameLabel.gradientTop = isMySelf ? m_gradientTopMyself : m_gradientTopOther;
        m_nameLabel.gradientBottom = isMySelf ? m_gradientBottomMyself : m_gradientBottomOther;

        m_countLabel.gradientTop = isMySelf ? m_gradientTopMyself : m_gradientTopOther;
        m_countLabel.gradientBottom = isMySelf ? m_gradientBottomMyself : m_gradientBottomOther;

        if (creatureInfo.ElementalType != ElementalType.None)
        {
            m_elementalSprite.spriteName = UIUnitConverter.GetElementalIconName((int)creatureInfo.ElementalType);
        }
        else
        {
            // ElementalType.None maps to the -1 icon name.
            m_elementalSprite.spriteName = UIUnitConverter.GetElementalIconName(-1);
        }
    }

    public void onSetDeed(bool deedChk)
    {
        // Shows the dark overlay while deedChk is true.
        m_blackSprite.SetActive(deedChk);
    }
}
