using UnityEngine;
using ServerLibrary.Packets.Guild;

/// <summary>
/// 길드 게시판 글 한 줄: 쓴 길드원의 이름과 등급, 글.
/// </summary>
public class GuildBoardItemRenderer : MonoBehaviour
{
    public UILabel nameLabel;
    public UILabel gradeLabel;
    public UILabel messageLabel;

    public void SetData(GuildNoticeBoardInfo info)
    {
        nameLabel.text = info.CreatureName;
        gradeLabel.text = info.GuildMemberGrade.GetString();
        messageLabel.text = info.Message;
    }
}
