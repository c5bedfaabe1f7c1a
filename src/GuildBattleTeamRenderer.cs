using System.Collections.Generic;
using UnityEngine;
using ServerLibrary.Packets;

/// <summary>
/// 길드전 한 팀의 판: 길드 이름(우리 팀과 상대 팀 색이 다르다), 길드 문장, 팀원 줄들.
/// 입장 연출과 결과 화면에 같이 쓴다. 길드 점령전 판(GuildWarfareTeamRenderer)의 바탕이다.
/// </summary>
public class GuildBattleTeamRenderer : MonoBehaviour
{
    [SerializeField]
    protected UILabel m_guildNameLabel;
    [SerializeField]
    protected Color m_myTeamNameColor = Color.green;
    [SerializeField]
    protected Color m_targetTeamNameColor = Color.red;

    /// <summary>
    /// 문장: 주 무늬 텍스처, 테두리, 바탕.
    /// </summary>
    [SerializeField]
    protected UITextureLoaderFromAssetBundle m_guildMark;
    [SerializeField]
    protected UISprite m_guildMarkLine;
    [SerializeField]
    protected UISprite m_guildMarkBG;

    /// <summary>
    /// 팀원 줄. 팀원 수보다 많은 줄은 감춘다.
    /// </summary>
    [SerializeField]
    protected GuildBattlePlayerRanderer[] m_playerRenderers;

    protected List<GuildBattleMemberInfo> m_memberInfo = new List<GuildBattleMemberInfo>();

    /// <summary>
    /// 입장 연출: 첫 팀원이 길드 이름과 문장을 준다 (memberList가 비어 있으면 안 된다).
    /// </summary>
    public void SetEntranceMode(CreatureInfo[] memberList, bool isMyTeam)
    {
        SetName(memberList[0].GuildName, isMyTeam);
        SetGuildMark(memberList[0].GuildEmblemMiniInfo.MainIndex,
                     memberList[0].GuildEmblemMiniInfo.MainColor,
                     memberList[0].GuildEmblemMiniInfo.BaseOutterColor,
                     memberList[0].GuildEmblemMiniInfo.BaseInnerColor);

        SetMemberList(memberList);

        UpdateRenderer(GuildBattlePlayerRanderer.EShow.Entrance);
    }

    /// <summary>
    /// 결과 화면: 점수를 NetID로 팀원에 맞춰 넣고(맞는 팀원이 없는 점수는 버린다) 처치 수가 많은
    /// 순으로 늘어놓는다.
    /// </summary>
    public void SetResultMode(FreeForAllScore[] scoreInfos)
    {
        for (int i = 0; i < scoreInfos.Length; ++i)
        {
            for (int j = 0; j < m_memberInfo.Count; ++j)
            {
                if (m_memberInfo[j].NetID == scoreInfos[i].NetID)
                {
                    m_memberInfo[j].SetResultScore(scoreInfos[i].KillCount, 0, 0);
                    break;
                }
            }
        }

        m_memberInfo.Sort(delegate(GuildBattleMemberInfo left, GuildBattleMemberInfo right)
        {
            return right.KillCount.CompareTo(left.KillCount);
        });

        UpdateRenderer(GuildBattlePlayerRanderer.EShow.Result);
    }

    protected void SetName(string guildName, bool isMyTeam)
    {
        m_guildNameLabel.text = guildName;
        m_guildNameLabel.color = isMyTeam ? m_myTeamNameColor : m_targetTeamNameColor;
    }

    /// <summary>
    /// 없는 무늬 번호면 문장을 그대로 둔다.
    /// </summary>
    protected void SetGuildMark(int mainIndex, int mainColor, int baseOutterColor, int baseInnerColor)
    {
        GuildFlagMainMarkInfo markInfo = GuildFlagMainMarkTable.GetGuildFlagMainMarkInfo(mainIndex);
        if (markInfo == null)
        {
            return;
        }

        m_guildMark.SetTextureName(markInfo.IconName);
        UITexture markTexture = m_guildMark.GetComponent<UITexture>();
        if (markTexture != null)
        {
            markTexture.color = Util.IntToColor(mainColor);
        }
        m_guildMarkLine.color = Util.IntToColor(baseOutterColor);
        m_guildMarkBG.color = Util.IntToColor(baseInnerColor);
    }

    /// <summary>
    /// 줄 수를 넘는 팀원은 보이지 않는다.
    /// </summary>
    protected void SetMemberList(CreatureInfo[] memberList)
    {
        m_memberInfo.Clear();
        for (int i = 0; i < memberList.Length && i < m_playerRenderers.Length; ++i)
        {
            m_memberInfo.Add(new GuildBattleMemberInfo(memberList[i]));
        }

        for (int i = 0; i < m_playerRenderers.Length; ++i)
        {
            m_playerRenderers[i].gameObject.SetActive(i < m_memberInfo.Count);
        }
    }

    protected GuildBattleMemberInfo GetMemberInfo(int index)
    {
        return m_memberInfo[index];
    }

    protected GuildBattlePlayerRanderer GetRenderer(int index)
    {
        return m_playerRenderers[index];
    }

    protected virtual void UpdateRenderer(GuildBattlePlayerRanderer.EShow type)
    {
        for (int i = 0; i < m_memberInfo.Count; ++i)
        {
            GuildBattleMemberInfo memberInfo = GetMemberInfo(i);
            GuildBattlePlayerRanderer renderer = GetRenderer(i);

            renderer.SetPortrait(memberInfo.ClassID);
            renderer.SetName(memberInfo.Level, memberInfo.CreatureName);
            renderer.SetScore(memberInfo.KillCount, memberInfo.RelicCount, memberInfo.TankCount);
            renderer.SetElementalType(memberInfo.ElementalType);
            renderer.SetShowType(type);
        }
    }
}
