/*
 * Fills the warfare tab from the guild manager. It shows the ranking, record and score of the
 * player's guild, the opening window of warfare registration, and one line per warfare skill.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.Script.Engine;
using ServerLibrary.Packets.Guild;

/// <summary>
/// 길드 정보 창의 점령전 탭: 우리 길드의 점령전 순위, 전적, 점수, 다음 점령전 시간, 영지 스킬 레벨.
/// </summary>
public class GuildWarFareInfoDialog : MonoBehaviour
{
    public UILabel rankingLabel;
    public UILabel recordLabel;
    public UILabel scoreLabel;
    public UILabel openTimeLabel;

    /// <summary>
    /// WarfareSkillType 순서의 스킬 줄: 아이콘, 레벨, 설명과 기부 버튼.
    /// </summary>
    public GuildWarfareSkillListRenderer[] skillRenderers;

    public void SetData()
    {
        GuildManager guildManager = Engine.Instance.GuildManager;

        WarFareApplicationGuildInfo rankingInfo = guildManager.GetGuildWarfareRankingInfo();
        string noRankText = UIStringDatas.GetString(UIStringDatas.StringData.NoRankMine);
        // A RankScore of 0 or below counts as unranked. In that case all three labels show the
        // no-rank text instead of ranking, record and score.
        bool hasRank = rankingInfo.RankScore > 0;

        rankingLabel.text = hasRank ? UIStringDatas.GetString(UIStringDatas.StringData.GuildRankListTxt, rankingInfo.Ranking) : noRankText;
        recordLabel.text = hasRank ? UIStringDatas.GetString(UIStringDatas.StringData.GuildWarFareRecordValue, rankingInfo.WinCount, rankingInfo.DrawCount, rankingInfo.LoseCount) : noRankText;
        scoreLabel.text = hasRank ? UIStringDatas.GetString(UIStringDatas.StringData.GuildScoreTxt, rankingInfo.RankScore) : noRankText;

        // Joins the start and end strings of the GuildWarFare/Regist window as "start ~ end".
        openTimeLabel.text = guildManager.GetGuildContentStartTimeString(CombatType.GuildWarFare, GuildMethod.Regist) + " ~ " +
                             guildManager.GetGuildContentEndTimeString(CombatType.GuildWarFare, GuildMethod.Regist);

        List<WarfareSkillInfo> skills;
        // Renderers beyond the returned count are hidden. If there are more skills than renderers,
        // the extra skills are not shown.
        int skillCount = guildManager.GetGuildWarFareSkillInfos(out skills);
        for (int i = 0; i < skillRenderers.Length; i++)
        {
            skillRenderers[i].gameObject.SetActive(i < skillCount);
            if (i < skillCount)
                skillRenderers[i].SetData(skills[i]);
        }
    }
}
