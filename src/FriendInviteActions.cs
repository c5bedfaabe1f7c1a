/*
 * Asks the user to confirm a friend invite and, on acceptance, sends it to the game server and
 * updates the local friend lists from the reply. Execute stores the target user, name and
 * completion callback, then opens a dialog whose accept action sends the request packet. The reply
 * handler shows a notice and moves the returned friend out of the random list into the invited
 * list, then runs the callback. Initialize must run before an invite is accepted, because the
 * request coroutine is started on the MonoBehaviour it stores.
 */
using Assets.Script.Engine;
using Engine = Assets.Script.Engine;
using ServerLibrary.Packets;
using System;
using UnityEngine;
using Assets.Script;


public class FriendInviteActions : IContentsLogic
{
    /// <summary>
    /// Set by Execute and read later when the request is built, so a second Execute before the user
    /// accepts replaces the target of the pending invite.
    /// </summary>
    private UserID m_UserID;
    private string m_UserName = string.Empty;
    private Action m_CompleteFunc;
    /// <summary>
    /// Host for the request coroutine; it is null until Initialize and again after Release.
    /// </summary>
    private MonoBehaviour m_RootObject;

    public FriendInviteActions()
        : base()
    {
    }

    public override void Initialize()
    {
        m_RootObject = StaticMonoBehaviour.Instance;
    }

    public override void Release()
    {
        m_RootObject = null;
        m_CompleteFunc = null;
    }

    public void Execute(UserID userID, string strName, Action completeFunc)
    {
        m_UserName = strName;
        m_UserID = userID;
        m_CompleteFunc = completeFunc;

        ShowInviteFriendNoticeDialog();
    }

    private void ShowInviteFriendNoticeDialog()
    {
        string strMessage = UIStringDatas.GetStringData(UIStringDatas.StringData.RequestFriend);
        string strAcceptLabel = UIStringDatas.GetStringData(UIStringDatas.StringData.Request);
        // Only this label is formatted with the stored user name; the message and accept label are
        // fixed strings.
        string strCancelLabel = UIStringDatas.GetStringData(UIStringDatas.StringData.FriendListAdd, m_UserName);

        // RequestFriendInvitePacket is passed as the accept callback, so no packet is sent unless
        // the user accepts the dialog.
        NormalDialog dialog = Engine.Engine.Instance.UIContainer.CreateDialog(0,
            strMessage,
            strAcceptLabel,
            strCancelLabel,
            RequestFriendInvitePacket,
            null);
        if (dialog != null)
        {
            dialog.transform.parent = Engine.Engine.Instance.UIRoot.transform;
        }
    }

    private void RequestFriendInvitePacket()
    {
        FriendInviteRequestPacket packet = new FriendInviteRequestPacket();
        packet.InviteUserID = m_UserID;

        var boomerang = new PacketBoomerangForGameServer<FriendInviteRequestPacket, FriendInviteConfirmPacket>(packet);
        // The confirm handler runs through this coroutine, so it depends on m_RootObject still
        // being set when the reply arrives.
        m_RootObject.StartCoroutine(boomerang.Go(m_RootObject, RecieveFriendInviteConfirm, true, null, true));
    }

    private void RecieveFriendInviteConfirm(FriendInviteConfirmPacket packet)
    {
        // On any non-success result nothing is shown and the completion callback is not invoked.
        if (packet.Result == PacketResult.Success)
        {
            string strMessage = UIStringDatas.GetStringData(UIStringDatas.StringData.SendFriendRequest);

            Engine.Engine.Instance.UIContainer.CreateNotice(true, strMessage, null);

            FriendsListManager friendManager = Engine.Engine.Instance.FriendsManager;
            bool hasRandomList = friendManager.HasSameTypeList(FriendListType.RandomList);
            if( hasRandomList )
            {
                // Removal from the random list happens only when that list exists; the friend is
                // then always added to the invited list.
                friendManager.Remove(FriendListType.RandomList, new WarppedFriendInfo(packet.FriendInfo));
            }
            Engine.Engine.Instance.FriendsManager.Add(FriendListType.InvitedFriendList, new WarppedFriendInfo(packet.FriendInfo));

            // The callback runs last, after both friend lists have been updated.
            if(m_CompleteFunc != null)
                m_CompleteFunc();
        }
    }
}
