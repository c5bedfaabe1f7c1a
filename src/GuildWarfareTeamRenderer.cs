/*
 * Draws one guild's team panel for guild warfare on top of GuildBattleTeamRenderer. Entrance mode
 * takes the guild name and emblem from the first member and fills the member rows. SetSkillData
 * fills a fixed set of skill icon slots. Result mode merges per-member scores by NetID, sorts the
 * members and redraws them with result styling.
 */
using UnityEngine;
using ServerLibrary.Packets.Guild;
using ServerLibrary.Packets;

public class GuildWarfareTeamRenderer : GuildBattleTeamRenderer
{
    /// <summary>
    /// Skill slots assigned in the inspector; SetSkillData fills them by position.
    /// </summary>
    [SerializeField]
    SkillInfo[] m_skillInfos;

    /// <summary>
    /// 입장 화면의 연출에 사용되는 팀 정보를 셋팅합니다.
    /// </summary>
    /// <param name="memberList">입장하는 팀의 팀원 정보</param>
    /// <param name="isMyTeam">그 팀이 유저의 팀인지(이름 색 설정용)</param>
    public void SetEntranceMode( CreatureInfo[] memberList, bool isMyTeam )
    {
        // Guild name and emblem come only from memberList[0], so the list needs at least one
        // member.
        SetName( memberList[0].GuildName, isMyTeam );
        SetGuildMark( memberList[0].GuildEmblemMiniInfo.MainIndex,
                        memberList[0].GuildEmblemMiniInfo.MainColor,
                        memberList[0].GuildEmblemMiniInfo.BaseOutterColor,
                        memberList[0].GuildEmblemMiniInfo.BaseInnerColor );

        SetMemberList( memberList );

        UpdateRenderer( GuildBattlePlayerRanderer.EShow.Entrance );
    }

    /// <summary>
    /// Fills the slots by index. A slot is cleared to an empty icon and label when the array is
    /// null, too short, or names a type missing from the table, so earlier data does not linger.
    /// Filled levels read as "Lv." plus the number, for example "Lv.3".
    /// </summary>
    public void SetSkillData( WarfareSkillInfo[] skillInfos )
    {
        for( int i = 0; i < m_skillInfos.Length; ++i )
        {
            // info is a copy of the struct, but its fields refer to the same Unity components, so
            // setting text through it updates the real slot.
            SkillInfo info = m_skillInfos[i];

            if( skillInfos == null || skillInfos.Length <= i )
            {
                info.Icon.SetTextureName( string.Empty );
                info.Level.text = string.Empty;
            }
            else
            {
                GuildWarFareSkillInfo table = GuildWarFareSkillTable.Get( skillInfos[i].WarfareSkillType );

                if( table == null )
                {
                    info.Icon.SetTextureName( string.Empty );
                    info.Level.text = string.Empty;
                }
                else
                {
                    info.Icon.SetTextureName( table.m_iconURL );
                    info.Level.text = "Lv." + skillInfos[i].Level.ToString();
                }
            }
        }
    }

    /// <summary>
    /// Uses one renderer per member index, so the base class must hold a renderer for every entry
    /// in m_memberInfo.
    /// </summary>
    protected override void UpdateRenderer( GuildBattlePlayerRanderer.EShow type )
    {
        for ( int i = 0; i < m_memberInfo.Count; ++i )
        {
            GuildBattleMemberInfo memberInfo = GetMemberInfo( i );
            GuildBattlePlayerRanderer renderer = GetRenderer( i );

            renderer.SetPortrait( memberInfo.ClassID );
            renderer.SetName( memberInfo.Level, memberInfo.CreatureName );
            renderer.SetScore( memberInfo.KillCount, memberInfo.RelicCount, memberInfo.TankCount );
            renderer.SetElementalType( memberInfo.ElementalType );
            renderer.SetShowType( type );

        }
    }

    /// <summary>
    /// Scores whose NetID matches no member are ignored.
    /// </summary>
    public void SetResultMode( WarfareMemberScore[] scoreInfos )
    {
        for( int i = 0; i < scoreInfos.Length; ++i )
        {
            UpdateScoreData( scoreInfos[i] );
        }

        // 결과창이 열릴때 점수에 따른 정렬을 한다.
        // 처치 점수 -> 거점 점수 순으로 높은 점수가 먼저 나온다.
        m_memberInfo.Sort( delegate( GuildBattleMemberInfo left, GuildBattleMemberInfo right )
        {
            // Returning 1 when left has fewer kills places higher kill counts first.
            if( left.KillCount < right.KillCount )
                return 1;
            if( left.KillCount > right.KillCount )
                return -1;

            // Tank and relic counts are compared as one sum, so 2 tanks plus 1 relic ties with 3
            // relics.
            int leftTankRelicCount = left.TankCount + left.RelicCount;
            int rightTankRelicCount = right.TankCount + right.RelicCount;

            if( leftTankRelicCount < rightTankRelicCount )
                return 1;

            if( leftTankRelicCount > rightTankRelicCount )
                return -1;
    
            return 0;
        }
        );

        UpdateRenderer(GuildBattlePlayerRanderer.EShow.Result);
    }

    /// <summary>
    /// Only the first member with a matching NetID is updated. The score passes kill, tank and
    /// relic counts in that order.
    /// </summary>
    private void UpdateScoreData( WarfareMemberScore scoreInfo )
    {
        for( int i = 0; i < m_memberInfo.Count; ++i )
        {
            GuildBattleMemberInfo memberInfo = m_memberInfo[i];

            if( memberInfo.NetID == scoreInfo.NetID )
            {
                memberInfo.SetResultScore( scoreInfo.UserKillCount, scoreInfo.TankKillCount, scoreInfo.RelicSkillCount );
                break;
            }
        }
    }

    /// <summary>
    /// Serializable so the slot pairs can be assigned in the inspector.
    /// </summary>
    [System.Serializable]
    public struct SkillInfo
    {
        public UITextureLoaderFromAssetBundle Icon;
        public UILabel Level;
    }
}
