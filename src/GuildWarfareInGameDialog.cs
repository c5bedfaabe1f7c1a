using UnityEngine;
using Assets.Script.Common;
using ServerLibrary.Packets;
using ServerLibrary.Packets.Guild;

/// <summary>
/// 길드 점령전 안에서 쓰는 창. 길드전 창과 같되 팀 판(GuildWarfareTeamRenderer)이 영지 스킬을 보이고,
/// 결과에 길드가 받은 골드와 길드 포인트를 보인다.
/// </summary>
public class GuildWarfareInGameDialog : GuildBattleInGameDialog
{
    /// <summary>
    /// 빨강 팀 스킬이 먼저다.
    /// </summary>
    public void SetSkillDatas(WarfareSkillInfo[] redTeamSkills, WarfareSkillInfo[] blueTeamSkills)
    {
        GuildWarfareTeamRenderer redTeam = m_redTeam as GuildWarfareTeamRenderer;
        GuildWarfareTeamRenderer blueTeam = m_blueTeam as GuildWarfareTeamRenderer;

        if (redTeam != null)
        {
            redTeam.SetSkillData(redTeamSkills);
        }
        if (blueTeam != null)
        {
            blueTeam.SetSkillData(blueTeamSkills);
        }
    }

    /// <summary>
    /// 끝 패킷은 팀원마다 처치 수만 주므로 그것을 점령전 점수(사용자 처치)로 옮겨 판에 넣는다.
    /// </summary>
    public void SetEndData(MultiBattleResult result, int ranking, long score, int ticketCount, long totalGuildGold, int totalGuildPoint, FreeForAllScore[] allScores)
    {
        ShowResult(result, ranking, score, ticketCount, totalGuildGold, totalGuildPoint);

        if (allScores == null)
        {
            return;
        }

        WarfareMemberScore[] memberScores = new WarfareMemberScore[allScores.Length];
        for (int i = 0; i < allScores.Length; i++)
        {
            memberScores[i].NetID = allScores[i].NetID;
            memberScores[i].UserKillCount = allScores[i].KillCount;
        }

        GuildWarfareTeamRenderer redTeam = m_redTeam as GuildWarfareTeamRenderer;
        GuildWarfareTeamRenderer blueTeam = m_blueTeam as GuildWarfareTeamRenderer;

        if (redTeam != null)
        {
            redTeam.SetResultMode(memberScores);
        }
        if (blueTeam != null)
        {
            blueTeam.SetResultMode(memberScores);
        }
    }
}
