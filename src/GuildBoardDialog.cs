/*
 * Shows the guild notice board. On open it builds the top goods bar once and fills the list from
 * what the guild manager already holds. It then asks the server for the board and redraws if that
 * succeeds. Writing sends the input text and, on success, clears the input and redraws. Both
 * redraws read GuildManager.myGuildBoardInfos, so the list shows whatever the manager holds when
 * the reply callback runs. Disposal calls m_dialogDisposeEvent once before the base cleanup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Assets.Script.Common;
using Assets.Script.Engine;
using ServerLibrary.Packets.Guild;

/// <summary>
/// 길드 게시판 창. 열 때 서버에서 게시판을 받아 최신 글부터 보이고, 글을 써 올릴 수 있다.
/// 닫히면 m_dialogDisposeEvent를 부른다; 상단 바의 상점 버튼은 m_showShopDialog를 부른다.
/// </summary>
public class GuildBoardDialog : DialogComponent
{
    public TopGoodsBar topGoodsBarPrefab;
    public GuildBoardItemRenderer guildBoardItemRenderer;
    public UIGrid guildBoardList;
    public UIInput guildBoardInput;
    public UILabel writeButtonLabel;
    public UIButton writeButton;

    public Action m_dialogDisposeEvent;
    public Action<int> m_showShopDialog;

    private TopGoodsBar m_topGoodsBar;

    protected override void Awake()
    {
        base.Awake();

        if (writeButton != null) EventDelegate.Set(writeButton.onClick, WriteGuildBoard);
    }

    public void OpenDialog()
    {
        // The goods bar is built on the first open only. Later opens reuse it, so its close and
        // shop callbacks stay the ones passed that first time.
        if (m_topGoodsBar == null && topGoodsBarPrefab != null)
        {
            m_topGoodsBar = CreateGoodsBar(topGoodsBarPrefab, transform);
            m_topGoodsBar.SetData(UIStringDatas.GetStringData(UIStringDatas.StringData.GuildBoardBtn), CloseDialog, m_showShopDialog, null, TopGoodsBarType.GuildType);
        }

        guildBoardInput.defaultText = UIStringDatas.GetStringData(UIStringDatas.StringData.GuildDialogBoardInputDefaultText);
        writeButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.GuildDialogBoardInputBtn);

        // Drawing before the request shows cached posts at once; the reply callback redraws with
        // the server data.
        InvalidateGuildBoard();
        Engine.Instance.GuildManager.SendGuildNoticeBoardRequestPacket((succeeded, sent, received) =>
        {
            if (succeeded)
            {
                InvalidateGuildBoard();
            }
        });
    }

    /// <summary>
    /// 길드 매니저가 가진 게시판을 최신 글부터 채운다. 남는 줄은 지우고 모자라는 줄은 만든다.
    /// </summary>
    private void InvalidateGuildBoard()
    {
        List<GuildNoticeBoardInfo> items = Engine.Instance.GuildManager.myGuildBoardInfos.OrderByDescending(item => item.RegTime).ToList();

        List<Transform> children = guildBoardList.GetChildList();
        // Walks down from the last child, destroying rows at or past items.Count, so 5 children
        // and 3 items removes indices 4 and 3. Rows are detached from the grid first because
        // Destroy only takes effect at the end of the frame. Without that, the rows would still be
        // counted by GetChild and Reposition below.
        for (int i = children.Count - 1; items.Count <= i; --i)
        {
            children[i].parent = null;
            Destroy(children[i].gameObject);
        }

        // Adds rows until the counts match, so 3 children and 5 items adds two.
        for (int i = children.Count; i < items.Count; ++i)
        {
            NGUITools.AddChild(guildBoardList.gameObject, guildBoardItemRenderer.gameObject);
        }

        for (int i = 0; i < items.Count; ++i)
        {
            // Rows are filled by index in sorted order, newest first. A child without a
            // GuildBoardItemRenderer keeps its old content.
            GuildBoardItemRenderer renderer = guildBoardList.GetChild(i).GetComponent<GuildBoardItemRenderer>();
            if (renderer != null)
            {
                renderer.SetData(items[i]);
            }
        }

        guildBoardList.Reposition();
    }

    private void WriteGuildBoard()
    {
        string inputTxt = guildBoardInput.value;
        // Empty input sends no request.
        if (string.IsNullOrEmpty(inputTxt))
        {
            return;
        }

        Engine.Instance.GuildManager.SendGuildInsertNoticeBoardRequestPacket(inputTxt, (succeeded, sent, received) =>
        {
            if (succeeded == false)
            {
                return;
            }

            // The input is cleared only after the server accepts the post, so a failed post keeps
            // the text for another try.
            guildBoardInput.value = string.Empty;
            InvalidateGuildBoard();
        });
    }

    private void CloseDialog()
    {
        fadeOutEffect(0f);
    }

    protected override void DisposeImplement()
    {
        if (m_dialogDisposeEvent != null)
        {
            // The field is set to null after the call, so the event fires at most once even if
            // disposal runs again.
            m_dialogDisposeEvent();
            m_dialogDisposeEvent = null;
        }
        base.DisposeImplement();
    }
}
