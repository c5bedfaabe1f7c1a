/*
 * Lists friends with invite buttons. SetData creates one FriendInviteRenderer per friend and gives
 * each the InviteButtonClick callback. A click sends a battle invite request to the game server
 * inside a coroutine. When the confirm packet returns, a short timed notice is shown.
 */
using System.Collections.Generic;
using Assets.Script;
using Assets.Script.Engine;
using ServerLibrary.Packets;
using UnityEngine;

public class FriendInviteDialog : DialogComponent
{
    public UILabel m_titleLabel;

    public UIButton m_closeButton;

    public UIPanel m_scrollPanel;

    public UIGrid m_scrollGrid;

    public FriendInviteRenderer m_friendRenderer;

    private List<FriendInviteRenderer> m_friendRendererLists = new List<FriendInviteRenderer>();

    protected override void Start()
    {
        base.Start();
        m_titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.FriendsList);
    }

    public void SetData(WarppedFriendInfo[] infos)
    {
        for (int i = 0; i < infos.Length; i++)
        {
            var newRenderer = Instantiate(m_friendRenderer);
            newRenderer.transform.parent = m_scrollGrid.transform;
            newRenderer.transform.localScale = Vector3.one;
            m_friendRendererLists.Add(newRenderer);
            // The renderer is parented to the grid before its data is set, and every renderer gets
            // the same invite callback.
            newRenderer.SetData(infos[i], InviteButtonClick);
        }
    }

    void InviteButtonClick(UserID id)
    {
        var packet = new BattleFriendInviteRequestPacket();
        packet.InviteUserID = id;

        var boomerang = new PacketBoomerangForGameServer
            <BattleFriendInviteRequestPacket, BattleFriendInviteConfirmPacket>(packet);
        // The coroutine runs on this dialog, so Unity stops it if the dialog's GameObject is
        // destroyed or deactivated.
        StartCoroutine(boomerang.Go(this, FriendInviteConfirm));
    }

    void FriendInviteConfirm(BattleFriendInviteConfirmPacket packet)
    {
        // The notice closes itself on a timer after 1.5 seconds.
        Engine.Instance.UIContainer.CreateNotice(
            false, 
            UIStringDatas.GetStringData(UIStringDatas.StringData.FriendInviteComplete), 
            null, string.Empty, 
            NoticeWindow.CloseType.Timer, 1.5f, -1);
    }

    public void OnButtonClick()
    {
        fadeOutEffect(0f);
    }
}
