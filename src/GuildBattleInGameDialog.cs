/*
 * Switches one dialog between an entrance view and a result view. SetStartData shows the entrance
 * and maps my team and the enemy onto the red and blue sides; OnGuildRankingInfo fills the side
 * rankings using the team stored there; SetEndData swaps to the result view. Flags are only
 * planted if OnGuildEmblemInfo ran before SetStartData, because SetStartData builds them from the
 * stored emblems, and each build first destroys the previous flags.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Assets.Script.Common;
using Assets.Script.Engine;
using ServerLibrary.Packets;
using ServerLibrary.Packets.Guild;

/// <summary>
/// 길드전(야전) 안에서 쓰는 창. 시작할 때는 두 팀의 입장 연출(팀원, 길드 깃발, 길드 순위)을, 끝날 때는
/// 결과(승패, 순위, 점수, 보상, 팀원 처치 수)를 보인다. 결과에서 나가기를 누르면 OnExit를 부른다.
/// 전투 로직이 켜고 끄며 다시 쓴다.
/// </summary>
public class GuildBattleInGameDialog : DialogComponent
{
    [Header("입장")]
    public GameObject m_entranceRoot;
    public GuildBattleTeamRenderer m_redTeam;
    public GuildBattleTeamRenderer m_blueTeam;
    public UILabel m_redTeamRankingLabel;
    public UILabel m_blueTeamRankingLabel;

    /// <summary>
    /// 입장 연출에 세우는 길드 깃발과 그 자리.
    /// </summary>
    public GuildFlagScirpt m_guildFlagPrefab;
    public Transform m_redFlagPosition;
    public Transform m_blueFlagPosition;

    [Header("결과")]
    public GameObject m_resultRoot;
    public UILabel m_resultLabel;
    public UILabel m_rankingLabel;
    public UILabel m_scoreLabel;
    public UILabel m_goldLabel;
    public UILabel m_guildPointLabel;
    public UILabel m_ticketCountLabel;
    public UIButton m_exitButton;

    public Action OnExit;

    /// <summary>
    /// Red until SetStartData sets it, so rankings sent before then are placed as if my team were
    /// red.
    /// </summary>
    protected TeamType m_myTeamType = TeamType.Red;
    private GuildEmblemInfo m_myEmblemInfo;
    private GuildEmblemInfo m_targetEmblemInfo;
    /// <summary>
    /// Set once emblems arrive and never cleared, so later battles reuse the last emblems until new
    /// ones come.
    /// </summary>
    private bool m_hasEmblemInfo;
    /// <summary>
    /// Holds the flag instances so they can be destroyed before the next build.
    /// </summary>
    private readonly List<GuildFlagScirpt> m_flagObjects = new List<GuildFlagScirpt>();

    protected override void Awake()
    {
        base.Awake();

        if (m_exitButton != null) EventDelegate.Set(m_exitButton.onClick, OnClickExitButton);
    }

    /// <summary>
    /// 빨강 팀이 왼쪽(m_redTeam)이다. 내 팀 종류로 어느 쪽이 우리 팀인지 정한다.
    /// </summary>
    public void SetStartData(CreatureInfo[] myCreatureInfos, CreatureInfo[] targetCreatureInfos, TeamType myTeamType)
    {
        m_myTeamType = myTeamType;

        m_entranceRoot.SetActive(true);
        m_resultRoot.SetActive(false);

        bool myTeamIsRed = (myTeamType == TeamType.Red);
        // Each side gets the creature list for its colour plus a flag saying whether it is my
        // side: when my team is blue, my list goes to m_blueTeam with true.
        m_redTeam.SetEntranceMode(myTeamIsRed ? myCreatureInfos : targetCreatureInfos, myTeamIsRed);
        m_blueTeam.SetEntranceMode(myTeamIsRed ? targetCreatureInfos : myCreatureInfos, !myTeamIsRed);

        CreateGuildFlags();
    }

    /// <summary>
    /// 두 길드의 문장. 입장 연출의 깃발에 쓴다.
    /// </summary>
    public void OnGuildEmblemInfo(GuildEmblemInfo myGuildEmblemInfo, GuildEmblemInfo targetGuildEmblemInfo)
    {
        m_myEmblemInfo = myGuildEmblemInfo;
        m_targetEmblemInfo = targetGuildEmblemInfo;
        m_hasEmblemInfo = true;
    }

    public void OnGuildRankingInfo(GuildRankingInfo myTeamRanking, GuildRankingInfo targetTeamRanking)
    {
        bool myTeamIsRed = (m_myTeamType == TeamType.Red);
        m_redTeamRankingLabel.text = GetRankingText(myTeamIsRed ? myTeamRanking : targetTeamRanking);
        m_blueTeamRankingLabel.text = GetRankingText(myTeamIsRed ? targetTeamRanking : myTeamRanking);
    }

    private string GetRankingText(GuildRankingInfo rankingInfo)
    {
        // A zero or negative rank shows a dash instead of a rank.
        if (rankingInfo.Ranking <= 0)
        {
            return "-";
        }
        return UIStringDatas.GetString(UIStringDatas.StringData.GuildRankListTxt, rankingInfo.Ranking);
    }

    private void CreateGuildFlags()
    {
        OnGuildFlagObjectDelect();

        // Missing emblems or a missing prefab leave no flags, since the old ones are already gone.
        if (m_hasEmblemInfo == false || m_guildFlagPrefab == null)
        {
            return;
        }

        bool myTeamIsRed = (m_myTeamType == TeamType.Red);
        CreateGuildFlag(m_redFlagPosition, myTeamIsRed ? m_myEmblemInfo : m_targetEmblemInfo);
        CreateGuildFlag(m_blueFlagPosition, myTeamIsRed ? m_targetEmblemInfo : m_myEmblemInfo);
    }

    private void CreateGuildFlag(Transform position, GuildEmblemInfo emblemInfo)
    {
        if (position == null)
        {
            return;
        }

        GuildFlagScirpt flag = Instantiate(m_guildFlagPrefab);
        // Assigning parent keeps the world transform, so local position, rotation and scale are
        // reset afterwards to sit the flag exactly on its marker.
        flag.transform.parent = position;
        flag.transform.localPosition = Vector3.zero;
        flag.transform.localRotation = Quaternion.identity;
        flag.transform.localScale = Vector3.one;
        flag.UpdateFromGuildEmblemInfo(emblemInfo);
        m_flagObjects.Add(flag);
    }

    /// <summary>
    /// 입장 연출의 깃발들을 지운다.
    /// </summary>
    public void OnGuildFlagObjectDelect()
    {
        for (int i = 0; i < m_flagObjects.Count; i++)
        {
            if (m_flagObjects[i] != null)
            {
                // Flags already destroyed compare equal to null in Unity and are skipped.
                Destroy(m_flagObjects[i].gameObject);
            }
        }
        m_flagObjects.Clear();
    }

    public void SetEndData(MultiBattleResult result, int ranking, long score, int ticketCount, Gold gold, int guildPoint, GuildScore[] guildScores, FreeForAllScore[] allScores)
    {
        ShowResult(result, ranking, score, ticketCount, gold.m_value, guildPoint);

        if (allScores != null)
        {
            // Both sides receive the full score list; when the scores are null, the team rows stay
            // as they were.
            m_redTeam.SetResultMode(allScores);
            m_blueTeam.SetResultMode(allScores);
        }
    }

    protected void ShowResult(MultiBattleResult result, int ranking, long score, int ticketCount, long gold, int guildPoint)
    {
        m_entranceRoot.SetActive(false);
        m_resultRoot.SetActive(true);

        // Any result other than Win shows the lose text.
        m_resultLabel.text = UIStringDatas.GetStringData(result == MultiBattleResult.Win ? UIStringDatas.StringData.Win : UIStringDatas.StringData.Lose);
        m_rankingLabel.text = (ranking > 0) ? UIStringDatas.GetString(UIStringDatas.StringData.GuildRankListTxt, ranking) : "-";
        m_scoreLabel.text = UIStringDatas.GetString(UIStringDatas.StringData.GuildScoreTxt, score);
        m_goldLabel.text = Util.GetCurrencyFormat(gold, false);
        m_guildPointLabel.text = Util.GetCurrencyFormat(guildPoint, false);
        m_ticketCountLabel.text = "x" + ticketCount;
    }

    private void OnClickExitButton()
    {
        // With no OnExit set, the exit button does nothing, and the dialog never closes itself.
        if (OnExit != null)
        {
            OnExit();
        }
    }
}
