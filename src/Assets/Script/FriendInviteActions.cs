/*
 * Runs a friend-invite flow. Execute stores the target user, their name and a completion callback,
 * then opens a confirmation dialog. Confirming the dialog sends an invite request to the game
 * server through a coroutine hosted on the supplied MonoBehaviour. On success, a timed notice is
 * shown, the user is moved from the random list into the invited list, and the callback runs. The
 * target is read from fields only when the dialog is confirmed, so calling Execute again before
 * then replaces the user being invited.
 */
using UnityEngine;
using System.Collections.Generic;
using ServerLibrary.Packets;
using System;
using Assets.Script.Engine;

namespace Assets.Script
{
  public class FriendInviteActions
  {
    UserID m_UserID;
    string m_UserName = string.Empty;

    Action m_CompleteFunc = null;
    /// <summary>
    /// Hosts the reply coroutine, so a null value here makes RequestFriendInvitePacket throw when
    /// the dialog is confirmed.
    /// </summary>
    MonoBehaviour m_RootObject = null;
    public FriendInviteActions(MonoBehaviour mono)
    {
      m_RootObject = mono;
    }

    public void Execute(UserID userID, string strName, Action completeFunc)
    {
      m_UserName = strName;
      m_UserID = userID;
      m_CompleteFunc = completeFunc;

      ShowInviteFriendNoticeDialog();
    }

    void ShowInviteFriendNoticeDialog()
    {
      var notice_friend_add_dialog = Engine.Engine.Instance.UIContainer.CreateDialog(0,
                                                                                     UIStringDatas.GetStringData(UIStringDatas.StringData.RequestFriend),
                                                                                     UIStringDatas.GetStringData(UIStringDatas.StringData.Request),
                                                                                     UIStringDatas.GetStringData(UIStringDatas.StringData.FriendListAdd, m_UserName),
                                                                                     RequestFriendInvitePacket,
                                                                                     null);

      // CreateDialog may return null; the dialog is re-parented under the UI root only when one
      // was created.
      if (notice_friend_add_dialog != null)
      {
        notice_friend_add_dialog.transform.parent = Engine.Engine.Instance.UIRoot.transform;
      }
    }
    void RequestFriendInvitePacket()
    {
      FriendInviteRequestPacket req = new FriendInviteRequestPacket();
      req.InviteUserID = m_UserID;
      PacketBoomerangForGameServer<FriendInviteRequestPacket, FriendInviteConfirmPacket>
        reciever = new PacketBoomerangForGameServer<FriendInviteRequestPacket, FriendInviteConfirmPacket>(req);
      // The reply handler goes to the coroutine, so list changes and the callback wait until the
      // server answers.
      m_RootObject.StartCoroutine(reciever.Go(m_RootObject, RecieveFriendInviteConfirm));
    }
    void RecieveFriendInviteConfirm(FriendInviteConfirmPacket packet)
    {
      if (packet.Result == ServerLibrary.PacketResult.Success)
      {

        Engine.Engine.Instance.UIContainer.CreateNotice(true, UIStringDatas.GetStringData(UIStringDatas.StringData.SendFriendRequest),
                                          null, string.Empty, NoticeWindow.CloseType.Timer, 1.5f);

        FriendsListManager friendsList = Engine.Engine.Instance.FriendsManager;
        // The removal below runs only when the manager already holds a random list.
        bool isContained = friendsList.HasSameTypeList(FriendListType.RandomList);

        // 리스트에 존재할 경우 .  
        if (isContained)
        {
          friendsList.Remove(FriendListType.RandomList, new WarppedFriendInfo(packet.FriendInfo));
        }
        // 친구초대 리스트에 추가 됨.
        Engine.Engine.Instance.FriendsManager.Add(FriendListType.InvitedFriendList, new WarppedFriendInfo(packet.FriendInfo));

        // 친구초대 완료 후 처리
        if (m_CompleteFunc != null) m_CompleteFunc();
      }
      else
      {
        // On failure, neither list changes and the completion callback is not invoked.
        Util.DevLog("Friend AskInvite Failed");
      }
    }

  }
}
