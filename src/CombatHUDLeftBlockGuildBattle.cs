/*
 * Shows the two guilds of a guild battle on the combat HUD: their names, emblem marks and rank
 * scores. Start puts "0" in both score labels. SetTeamColor then points the own and enemy label
 * references at slot 1 or slot 2 by team, and paints each guild's emblem into its slot. For a
 * non-Blue team it also swaps the side colors and sprites. SetGuildScore uses those references and
 * the guild ID that SetTeamColor stores, so it must run after SetTeamColor.
 */
using UnityEngine;


using ServerLibrary.Packets;
using ServerLibrary.Packets.Guild;

public class CombatHUDLeftBlockGuildBattle : CombatHUDLeftBlockMultiBattle
{
    public UILabel m_GuildName1;
    public UILabel m_GuildName2;
    public UILabel m_GuildScore1;            // 길드의 랭킹 점수는 0으로 시작
    public UILabel m_GuildScore2;            // 길드의 랭킹 점수는 0으로 시작
    public UITextureLoaderFromAssetBundle m_GuildMark1;
    public UITexture m_GuildLine1;
    public UITexture m_Guilflag1;
    public UITextureLoaderFromAssetBundle m_GuildMark2;
    public UITexture m_GuildLine2;
    public UITexture m_Guilflag2;


    public Color m_GuildColorNoActivity;   // 비활성화
    public Color m_GuildColorActivity;     // 활성화
    public Color m_GuildColorBule;
    public Color m_GuildColorRad;

    public Color m_GuildColorBuff;

    [Header("-- 컬러 변경용 링크 --")]
    // 팀 컬러
    public UISprite m_leftLine;
    public UISprite m_rightLine;
    public UISprite m_leftBackground1;
    public UISprite m_leftBackground2;
    public UISprite m_rightBackground1;
    public UISprite m_rightBackground2;

    /// <summary>
    /// Own guild ID, taken from myInfos[0] in SetTeamColor; SetGuildScore compares score entries
    /// against it.
    /// </summary>
    GuildID m_guildId;
    /// <summary>
    /// These four references point at the slot 1 or slot 2 labels according to the team given to
    /// SetTeamColor, and stay null until that call.
    /// </summary>
    UILabel m_myGuildName; 
    UILabel m_enemyGuildName;
    UILabel m_myGuildScore;
    UILabel m_enemyGuildScore;

    GameObject m_myGuildBuffBar;
    GameObject m_enemyGuildBuffBar;

	bool IsBuffActivity;
	bool IsBuffGaugeActivity;

    TeamType m_teamType;

    string m_guilName = string.Empty;

    TeamType m_myTeamType;

    protected override void Start()
    {
        base.Start();

        if (m_GuildScore1 != null) // SetGuildScore 를 통해 점수를 셋팅하기전 에는 0점
        {
            m_GuildScore1.text = "0";
        }

        if (m_GuildScore2 != null) // SetGuildScore 를 통해 점수를 셋팅하기전 에는 0점
        {
            m_GuildScore2.text = "0";
        }
    }

    /// <summary>
    /// 팀 에따른 길드 명을 할당 및 색상변경
    /// </summary>
    /// <param name="type">팀 컬러</param>
    /// <param name="myInfos">자신의 길드 정보</param>
    /// <param name="enemyInfos">상대방 길드 정보</param>
    public void SetTeamColor(TeamType type, CreatureInfo[] myInfos, CreatureInfo[] enemyInfos)
    {
        // Only element 0 of myInfos and enemyInfos is read, so each array needs at least one
        // entry. Blue keeps the own guild in slot 1 and the enemy in slot 2; any other team puts
        // the own guild in slot 2.
        m_myTeamType = type;
        if (type == TeamType.Blue)
        {
            m_myGuildScore = m_GuildScore1;
            m_myGuildName = m_GuildName1;
            m_enemyGuildScore = m_GuildScore2;
            m_enemyGuildName = m_GuildName2;

			m_GuildMark1.SetTextureName(GuildFlagMainMarkTable.GetGuildFlagMainMarkInfo(myInfos[0].GuildEmblemMiniInfo.MainIndex).IconName);
			m_GuildMark1.GetComponent<UITexture>().color = Util.IntToColor(myInfos[0].GuildEmblemMiniInfo.MainColor);
			m_GuildLine1.color = Util.IntToColor(myInfos[0].GuildEmblemMiniInfo.BaseOutterColor);
			m_Guilflag1.color = Util.IntToColor(myInfos[0].GuildEmblemMiniInfo.BaseInnerColor);

			m_GuildMark2.SetTextureName(GuildFlagMainMarkTable.GetGuildFlagMainMarkInfo(enemyInfos[0].GuildEmblemMiniInfo.MainIndex).IconName);
			m_GuildMark2.GetComponent<UITexture>().color = Util.IntToColor(enemyInfos[0].GuildEmblemMiniInfo.MainColor);
			m_GuildLine2.color = Util.IntToColor(enemyInfos[0].GuildEmblemMiniInfo.BaseOutterColor);
			m_Guilflag2.color = Util.IntToColor(enemyInfos[0].GuildEmblemMiniInfo.BaseInnerColor);
        }
        else
        {
            // Every call with a non-Blue team swaps the colors and sprites between the sides
            // again, so a second such call puts them back where they were.
            Color BirthColor = Color.white;

            m_myGuildScore = m_GuildScore2;
            m_myGuildName = m_GuildName2;
            m_enemyGuildScore = m_GuildScore1;
            m_enemyGuildName = m_GuildName1;

            // 텍스트 컬러 바꾸기
            BirthColor = m_myGuildName.color;
            m_myGuildName.color = m_enemyGuildName.color;
            m_enemyGuildName.color = BirthColor;

            // 라인 컬러바꾸기
            BirthColor = m_leftLine.color;
            m_leftLine.color = m_rightLine.color;
            m_rightLine.color = BirthColor;

            // 스프라이트 모양 바꾸기
            string BirthSprite = string.Empty;
            // Both right backgrounds take the sprite that left background 1 had, while left
            // background 2 takes the sprite of right background 2.
            BirthSprite = m_leftBackground1.spriteName;
            m_leftBackground1.spriteName = m_rightBackground1.spriteName;
            m_leftBackground2.spriteName = m_rightBackground2.spriteName;
            m_rightBackground1.spriteName = BirthSprite;
            m_rightBackground2.spriteName = BirthSprite;

			// 스프라이트 컬러 바꾸기
			BirthColor = m_leftBackground1.color;
			m_leftBackground1.color = m_rightBackground1.color;
			m_leftBackground2.color = m_rightBackground2.color;
			m_rightBackground1.color = BirthColor;
			m_rightBackground2.color = BirthColor;

			// The enemy emblem goes to slot 1 and the own emblem to slot 2, matching the label
			// references set above.
			m_GuildMark1.SetTextureName(GuildFlagMainMarkTable.GetGuildFlagMainMarkInfo(enemyInfos[0].GuildEmblemMiniInfo.MainIndex).IconName);
			m_GuildMark1.GetComponent<UITexture>().color = Util.IntToColor(enemyInfos[0].GuildEmblemMiniInfo.MainColor);
			m_GuildLine1.color = Util.IntToColor(enemyInfos[0].GuildEmblemMiniInfo.BaseOutterColor);
			m_Guilflag1.color = Util.IntToColor(enemyInfos[0].GuildEmblemMiniInfo.BaseInnerColor);

			m_GuildMark2.SetTextureName(GuildFlagMainMarkTable.GetGuildFlagMainMarkInfo(myInfos[0].GuildEmblemMiniInfo.MainIndex).IconName);
			m_GuildMark2.GetComponent<UITexture>().color = Util.IntToColor(myInfos[0].GuildEmblemMiniInfo.MainColor);
			m_GuildLine2.color = Util.IntToColor(myInfos[0].GuildEmblemMiniInfo.BaseOutterColor);
			m_Guilflag2.color = Util.IntToColor(myInfos[0].GuildEmblemMiniInfo.BaseInnerColor);
		}

        // The second assignment overwrites the first, so m_guilName ends up holding the enemy
        // guild name.
        m_myGuildName.text = m_guilName = myInfos[0].GuildName;
        m_guildId = myInfos[0].GuildID;

        m_enemyGuildName.text = m_guilName = enemyInfos[0].GuildName;

        // Scores restart at 0 on every call until SetGuildScore supplies rank scores.
        m_myGuildScore.text = "0";
        m_enemyGuildScore.text = "0";
    }

    /// <summary>
    /// Reads scores[0] and scores[1], so at least two entries are needed. If scores[0] carries the
    /// own guild ID, it goes to the own label; otherwise scores[1] does. Example: scores[0] is
    /// another guild with RankScore 80 and scores[1] has RankScore 120; the own label shows 120 and
    /// the enemy label 80.
    /// </summary>
    public void SetGuildScore(GuildScore[] scores)
    {
        if(m_guildId == scores[0].GuildID)
        {
            m_myGuildScore.text = scores[0].RankScore.ToString();
            m_enemyGuildScore.text = scores[1].RankScore.ToString();
        }
        else
        {
            m_myGuildScore.text = scores[1].RankScore.ToString();
            m_enemyGuildScore.text = scores[0].RankScore.ToString();
        }
    }
}
