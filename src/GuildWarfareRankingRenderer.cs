/*
 * One row of the guild warfare ranking list. SetData stores the guild id and callback and fills
 * rank, name, level, record and score. It also colours the emblem from the packed colour ints and
 * binds the button. Clicking passes the stored id to the callback.
 */
using System;
using UnityEngine;
using ServerLibrary.Packets;
using ServerLibrary.Packets.Guild;

/// <summary>
/// 길드 점령전 순위 한 줄: 순위, 길드 문장과 이름, 길드 레벨, 전적(승/무/패), 점수. 누르면 그 길드의
/// 정보를 보도록 길드 번호를 콜백에 넘긴다.
/// </summary>
public class GuildWarfareRankingRenderer : MonoBehaviour
{
    public UILabel rankingLabel;
    public UILabel guildNameLabel;
    public UILabel guildLevelLabel;
    public UILabel recordLabel;
    public UILabel scoreLabel;

    /// <summary>
    /// 문장: 주 무늬 텍스처와 바탕 안쪽, 바깥쪽 스프라이트.
    /// </summary>
    public UITextureLoaderFromAssetBundle markTexture;
    public UISprite markBaseInnerSprite;
    public UISprite markBaseOutterSprite;

    public UIButton showGuildButton;

    private GuildID m_guildID;
    private Action<GuildID> m_onShowGuild;

    public void SetData(WarFareApplicationGuildInfo info, Action<GuildID> onShowGuild)
    {
        m_guildID = info.GuildID;
        m_onShowGuild = onShowGuild;

        rankingLabel.text = UIStringDatas.GetString(UIStringDatas.StringData.GuildRankListTxt, info.Ranking);
        guildNameLabel.text = info.GuildName;
        guildLevelLabel.text = "Lv." + info.GuildLevel.m_id;
        recordLabel.text = UIStringDatas.GetString(UIStringDatas.StringData.GuildWarFareRecordValue, info.WinCount, info.DrawCount, info.LoseCount);
        scoreLabel.text = UIStringDatas.GetString(UIStringDatas.StringData.GuildScoreTxt, info.RankScore);

        // When the main mark index has no table row, the mark texture and its colour stay
        // unchanged. The base sprites below still get their colours.
        GuildFlagMainMarkInfo markInfo = GuildFlagMainMarkTable.GetGuildFlagMainMarkInfo(info.GuildEmblemMiniInfo.MainIndex);
        if (markInfo != null)
        {
            markTexture.SetTextureName(markInfo.IconName);
            UITexture texture = markTexture.GetComponent<UITexture>();
            if (texture != null)
            {
                texture.color = Util.IntToColor(info.GuildEmblemMiniInfo.MainColor);
            }
        }
        markBaseInnerSprite.color = Util.IntToColor(info.GuildEmblemMiniInfo.BaseInnerColor);
        markBaseOutterSprite.color = Util.IntToColor(info.GuildEmblemMiniInfo.BaseOutterColor);

        if (showGuildButton != null)
        {
            // EventDelegate.Set replaces the handler list instead of adding to it, so rebinding
            // the row on each SetData does not stack clicks.
            EventDelegate.Set(showGuildButton.onClick, OnClickShowGuildButton);
        }
    }

    private void OnClickShowGuildButton()
    {
        // m_guildID is read at click time, so the most recent SetData decides which guild is
        // passed.
        if (m_onShowGuild != null)
        {
            m_onShowGuild(m_guildID);
        }
    }
}
