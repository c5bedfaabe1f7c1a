/*
 * Fills one row of a ranking list, either a guild member or a whole guild, and routes its button
 * clicks back to the owner. Each of the three SetData overloads first sets the rank flag and rank
 * text, then its own subset of labels, portrait, grade marks and button. The guild overload sets
 * m_isGuild and the member-with-callback overload clears it, while the overload used by
 * GuildRankingDialog leaves it alone. OnGuildButtonClick reads m_isGuild and the stored IDs to
 * call either guildInfo or ShowInfo, so the SetData that ran last decides what a click does.
 */
using UnityEngine;

using Assets.Script.Engine;
using ServerLibrary;
using ServerLibrary.Packets;
using ServerLibrary.Packets.Guild;
using System;

public class GuildRankingRenderer : MonoBehaviour
{
    /// <summary>
    /// IDs kept from the last SetData for the click handlers.
    /// </summary>
    private UserID userId;
    private ClassID classId;
    private GuildID guildID;

    public UILabel rankingLabel;
    public UILabel userNameLabel;
    public UILabel creatureNameLabel;
    public UILabel rankingTitleLabel;
    public UILabel rankingValueLabel;
    public UISprite classPortrait;
    public UITextureLoaderFromAssetBundle markPortrait;

    public UIButton showButton;
    public UISprite flagSprite;

    public GameObject[] gradeMarks;

    public LevelBackground m_levelObject;

    public UILabel m_guildNameOnlyGuildVersusLabel;

    /// <summary>
    /// Assigned by the owner after SetData, as GuildRankingDialog does, or by the third overload.
    /// </summary>
    public Action<UserID, ClassID> ShowInfo;
    public Action<GuildID> guildInfo;

    /// <summary>
    /// True only after the guild overload; picks which callback OnGuildButtonClick uses.
    /// </summary>
    private bool m_isGuild;

    public void SetData( GuildMemberInfo info, int ranking, int guildPoint, GuildRankingDialog.TapSelectIndex rankingType)
    {
        // Rank 1 gets flag_01, any other rank below 4 (2, 3, and also 0 or negative) gets flag_00,
        // and 4 upward gets no sprite.
        var ranking_icon = string.Empty;

        if (ranking == 1)
        {
            ranking_icon = "flag_01";
        }
        else if (ranking < 4)
            ranking_icon = "flag_00";
        else
            ranking_icon = string.Empty;

        if (flagSprite != null)
        {
            flagSprite.spriteName = ranking_icon;
        }

        if (rankingLabel != null)
        {
            rankingLabel.text = ranking.ToString();
        }

        // Does not touch m_isGuild, portrait visibility, the level object's active state, the show
        // button or the background, so a recycled row keeps whatever a previous overload set for
        // those.
        userId = info.UserID;
        classId = info.ClassID;
        userNameLabel.text = string.Format("{0} {1}", info.UserName, UIStringDatas.GetStringData(UIStringDatas.StringData.Knightage));
        creatureNameLabel.text = info.CreatureName;
        rankingTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.EliteRaidReward);
        m_levelObject.SetData(info.Level);
        // Both tabs format the score the same way; the tab only affects which score the caller
        // passed in.
        if (rankingType == GuildRankingDialog.TapSelectIndex.WEEKLY_TAP)
        {
            rankingValueLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.GuildScoreTxt, guildPoint.ToString("##,##0"));
        }
        else
        {
            rankingValueLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.GuildScoreTxt, guildPoint.ToString("##,##0"));
        }

        classPortrait.spriteName = UIUnitConverter.ClassIDToClassIcon(classId);

        // Only the mark whose index equals the grade value is shown; a grade beyond the array
        // length shows none.
        var gradeValue = (int)info.GuildMemberGrade;
        for (int i = 0; i < gradeMarks.Length; i++)
        {
            gradeMarks[i].SetActive(i == gradeValue);
        }
    }

    public void SetData(GuildRankingInfo data, int ranking, Action<GuildID> onGuildInfo)
    {
        var ranking_icon = string.Empty;
        if (ranking == 1)
        {
            ranking_icon = "flag_01";
        }
        else if (ranking < 4)
            ranking_icon = "flag_00";
        else
            ranking_icon = string.Empty;

        if (flagSprite != null)
        {
            flagSprite.spriteName = ranking_icon;
        }

        if (rankingLabel != null)
        {
            rankingLabel.text = ranking.ToString();
        }

        guildInfo = onGuildInfo;
        guildID = data.GuildID;
        // Switches the row to guild mode: class portrait hidden, emblem shown and tinted from the
        // emblem's packed colour integers.
        m_isGuild = true;
        classPortrait.transform.parent.gameObject.SetActive(false);
        markPortrait.gameObject.SetActive(true);
        markPortrait.SetTextureName(GuildFlagMainMarkTable.GetGuildFlagMainMarkInfo(data.GuildEmblemMiniInfo.MainIndex).IconName);
        markPortrait.GetComponent<UITexture>().color = Util.IntToColor(data.GuildEmblemMiniInfo.MainColor);
        markPortrait.transform.FindChild("IconImage2").GetComponent<UISprite>().color = Util.IntToColor(data.GuildEmblemMiniInfo.BaseInnerColor);
        markPortrait.transform.FindChild("IconImage").GetComponent<UISprite>().color = Util.IntToColor(data.GuildEmblemMiniInfo.BaseOutterColor);
        // Overwrites the rank text with the server's Ranking, so the flag follows the ranking
        // argument while the number follows data.Ranking.
        rankingLabel.text = data.Ranking.ToString();
        userNameLabel.text = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.ReadableLevel), data.GuildLevel.RawValue);
        m_levelObject.gameObject.SetActive(false);
        // With a dedicated guild-name label, the creature label is hidden; otherwise the guild
        // name goes into the creature label.
        if (m_guildNameOnlyGuildVersusLabel != null)
        {
            creatureNameLabel.gameObject.SetActive(false);
            m_guildNameOnlyGuildVersusLabel.gameObject.SetActive(true);
            m_guildNameOnlyGuildVersusLabel.text = data.GuildName.ToString();
        }
        else
            creatureNameLabel.text = data.GuildName.ToString();

        rankingTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.GuildBattleScoreRanking);
        rankingValueLabel.text = data.RankScore.ToString();

        // Guild rows show no grade mark.
        for (int i = 0; i < gradeMarks.Length; i++)
        {
            gradeMarks[i].SetActive(false);
        }

        // The player's own guild gets the highlighted background and no show button.
        if (Engine.Instance.GuildManager.myGuildInfo.GuildID == data.GuildID)
        {
            showButton.gameObject.SetActive(false);
            transform.FindChild("Background").GetComponent<UISprite>().spriteName = "RankingBar02";
        }
        else
        {
            showButton.gameObject.SetActive(true);
            transform.FindChild("Background").GetComponent<UISprite>().spriteName = "kindom_back0";
        }
    }

    public void SetData(GuildMemberInfo info, int ranking, int guildPoint, Action<UserID, ClassID> onMoveCamp)
    {
        var ranking_icon = string.Empty;
        if (ranking == 1)
        {
            ranking_icon = "flag_01";
        }
        else if (ranking < 4)
            ranking_icon = "flag_00";
        else
            ranking_icon = string.Empty;

        if (flagSprite != null)
        {
            flagSprite.spriteName = ranking_icon;
        }

        if (rankingLabel != null)
        {
            rankingLabel.text = ranking.ToString();
        }

        ShowInfo = onMoveCamp;
        userId = info.UserID;
        classId = info.ClassID;
        // Member mode: undoes the guild overload's portrait, level and label changes so a recycled
        // row looks right.
        m_isGuild = false;
        userNameLabel.text = string.Format("{0} {1}", info.UserName, UIStringDatas.GetStringData(UIStringDatas.StringData.Knightage));
        creatureNameLabel.text = info.CreatureName;
        rankingTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.GuildBattleScoreRanking);
        rankingValueLabel.text = info.GuildBattleScore.ToString();
        markPortrait.gameObject.SetActive(false);
        classPortrait.transform.parent.gameObject.SetActive(true);
        m_levelObject.gameObject.SetActive(true);
        m_levelObject.SetData(info.Level);
        if (m_guildNameOnlyGuildVersusLabel != null)
        {
            m_guildNameOnlyGuildVersusLabel.gameObject.SetActive(false);
            creatureNameLabel.gameObject.SetActive(true);
        }
        classPortrait.spriteName = UIUnitConverter.ClassIDToClassIcon(classId);

        var gradeValue = (int)info.GuildMemberGrade;
        for (int i = 0; i < gradeMarks.Length; i++)
        {
            gradeMarks[i].SetActive(i == gradeValue);
        }

        // The player's own row is highlighted and offers no button to open its own info.
        if (Engine.Instance.PlayerInfo.UserID == userId)
        {
            showButton.gameObject.SetActive(false);
            transform.FindChild("Background").GetComponent<UISprite>().spriteName = "RankingBar02";
        }
        else
        {
            showButton.gameObject.SetActive(true);
            transform.FindChild("Background").GetComponent<UISprite>().spriteName = "kindom_back0";
        }
    }

    public void OnButtonClick(GameObject target)
    {
        if (ShowInfo != null)
        {
            ShowInfo(userId, classId);
        }
    }

    public void OnGuildButtonClick(GameObject target)
    {
        // Guild rows report the guild ID; member rows report user and class.
        if (m_isGuild)
        {
            if (guildInfo != null)
            {
                guildInfo(guildID);
            }
        }
        else
        {
            if (ShowInfo != null)
            {
                ShowInfo(userId, classId);
            }
        }
    }

    public void Dispose()
    {
       
        // Destroys the whole row object, not just this component.
        Destroy(gameObject);
    }
}
