/*
 * Connects the friends-list dialog's events to game-server round trips and applies the confirm
 * packets to the shared FriendsManager lists. The actions covered are deleting a friend, inviting,
 * cancelling an invite, accepting or denying a request, sending one or all tickets, refreshing
 * random friends and searching by name. Most single-friend actions store the target in
 * m_lockedUserID first, and confirm handlers read that field back when the response arrives, so
 * only one pending target is tracked at a time. Requests run as PacketBoomerangForGameServer
 * coroutines hosted on the HUD scene. WarppedFriendInfo wraps a FriendInfo and tracks its ticket
 * cooldown both by accumulated frame time and by a wall-clock deadline.
 */
using UnityEngine;
using ServerLibrary.Packets;
using System;

namespace Assets.Script
{
    public class FriendsListActions
    {
        /// <summary>
        /// Seconds in a day (3600 * 24 = 86400); GetRemainSecond subtracts the seconds already
        /// elapsed today from this, so a ticket cooldown always ends at the next midnight of game
        /// time.
        /// </summary>
        public const int REMAIN_SECOND = 3600 * 24;



        /// <summary>
        /// Hosts every request coroutine except the mission update and shows the notice labels; its
        /// runtime type also decides which HUD's menu buttons InvalidateCommonMenuButtons
        /// refreshes.
        /// </summary>
        private HUDScene m_uiScene;

        private FriendsListDialog m_friendListDialog = null;
        /// <summary>
        /// Outward delegates raised by the forwarding handlers near the end of the class; when one
        /// is unassigned, the null check drops that request without any message.
        /// </summary>
        public System.Action<UserID> RequestMoveFriendVillage;
        public System.Action<UserID> RequestVisitCampfire;
        public System.Action<UserID, ClassID> RequestAsyncBattle;
        public System.Action<UserID, ClassID> RequestCharacterInfo;

        /// <summary>
        /// Target of the pending action. Confirm lambdas and response handlers read m_info.UserID
        /// from here, so a second action that locks a new friend before the first response arrives
        /// retargets the first handler. The empty wrapper from the parameterless constructor means
        /// nothing is locked.
        /// </summary>
        private WarppedFriendInfo m_lockedUserID = new WarppedFriendInfo();

        /// <summary>
        /// Kept only so the failure dialog can echo the searched name; it is cleared after every
        /// search response.
        /// </summary>
        private string m_searchTargetName;

        /// <summary>
        /// Snapshot of the friend list plus a cursor into it for the send-all-tickets sequence;
        /// both are reset each time OnSendAllTicketRequestNotice runs.
        /// </summary>
        private WarppedFriendInfo[] m_friendsList;
        private int m_friendsListIdx;

        /// <summary>
        /// Fills the dialog with the player's own list first, then subscribes a handler to each
        /// dialog event. The dialog's character-info event is routed to the campfire handler, which
        /// raises RequestVisitCampfire.
        /// </summary>
        public FriendsListActions(HUDScene hudScene, FriendsListDialog friendsListDialog)
        {
            m_uiScene = hudScene;
            m_friendListDialog = friendsListDialog;
            m_friendListDialog.SetMyPlayerFriendList();
            m_friendListDialog.OnDeleteFriendRequest += new System.Action<WarppedFriendInfo>(this.CreateDeleteFriendConfirmDialog);
            m_friendListDialog.OnInviteFriendRequest += new System.Action<WarppedFriendInfo>(this.CreateInviteNotice);


            m_friendListDialog.OnRequestFriendAcceptRequest += new System.Action<WarppedFriendInfo>(this.OnRequestFriendAcceptRequestPacket);
            m_friendListDialog.OnRequestFriendCancelRequest += new System.Action<WarppedFriendInfo>(this.OnRequestFriendCancelPacket);
            m_friendListDialog.OnSendTicketRequest += new System.Action<WarppedFriendInfo>(this.OnSendTicketRequestNotice);
            m_friendListDialog.OnRandomFriendRefreshRequest += new System.Action(this.OnRandomFriendsRequestPacket);
            m_friendListDialog.OnMoveFriendsVillageRequest += new System.Action<WarppedFriendInfo>(this.OnMoveFriendsVillageBoomerang);
            m_friendListDialog.OnAsyncBattleRequest += new System.Action<WarppedFriendInfo>(this.OnAsyncBattleRequestBoomerang);
            m_friendListDialog.OnCharacterInfoRequest += new System.Action<WarppedFriendInfo>(this.OnVisitCampfireRequestBoomerang);
            m_friendListDialog.OnInvitedFriendCacnelRequest += new System.Action<WarppedFriendInfo>(this.OnInvitedFirendCancelNotice);

            m_friendListDialog.OnSearchFriend += new System.Action<string>(this.SendSearchUserPacket);
            m_friendListDialog.OnSendAllTicketRequest += new System.Action(this.OnSendAllTicketRequestNotice);
        }

        //Delete Friend
        private void CreateDeleteFriendConfirmDialog(WarppedFriendInfo info)
        {
            // The lock must come before the dialog because the confirm lambda reads the target
            // from m_lockedUserID; the cancel lambda clears it again.
            LockFriendInfo(info);
            Engine.Engine.Instance.UIContainer.CreateDialog(
                0,
                UIStringDatas.GetStringData(UIStringDatas.StringData.FriendDelete),
                UIStringDatas.GetStringData(UIStringDatas.StringData.Delete),
                UIStringDatas.GetStringData(UIStringDatas.StringData.RemoveFriend),
                () => OnDeleteFriendRequestPacket()
                , () => UnlockFriendInfo());
        }
        /// <summary>
        /// Uses the friend locked when the dialog opened; the response is handled by
        /// OnFriendsDeleteConfirmReceived.
        /// </summary>
        private void OnDeleteFriendRequestPacket()
        {
            FriendDeleteRequestPacket sendPacket = new FriendDeleteRequestPacket();
            sendPacket.DeleteUserID = m_lockedUserID.m_info.UserID;
            PacketBoomerangForGameServer<FriendDeleteRequestPacket, FriendDeleteConfirmPacket> boomerang = new PacketBoomerangForGameServer<FriendDeleteRequestPacket, FriendDeleteConfirmPacket>(sendPacket);
            m_uiScene.StartCoroutine(boomerang.Go(m_uiScene, OnFriendsDeleteConfirmReceived));
        }

        private void OnFriendsDeleteConfirmReceived(FriendDeleteConfirmPacket packet)
        {
            if (packet.Result == FriendDeleteConfirmPacket.ResultType.SUCCESS)
            {
                // Remove receives a new wrapper that carries only the locked UserID, not the
                // stored entry.
                FriendInfo info = new FriendInfo();
                info.UserID = m_lockedUserID.m_info.UserID;
                Engine.Engine.Instance.FriendsManager.Remove(FriendListType.FriendList, new WarppedFriendInfo(info));
                m_uiScene.setNoticeLabel(1, UIStringDatas.GetStringData(UIStringDatas.StringData.DeleteFriend));
            }
            else
            {
                m_uiScene.setNoticeLabel(1, UIStringDatas.GetStringData(UIStringDatas.StringData.DeleteFriendFailed));
            }
            // Runs on success and on failure, so the lock never outlives a delete response.
            UnlockFriendInfo();
        }


        //Send Friend Invite
        private void CreateInviteNotice(WarppedFriendInfo info)
        {
            LockFriendInfo(info);
            Engine.Engine.Instance.UIContainer.CreateDialog(
                0,
                UIStringDatas.GetStringData(UIStringDatas.StringData.InviteFriendTitle),
                UIStringDatas.GetStringData(UIStringDatas.StringData.Send),
                UIStringDatas.GetStringData(UIStringDatas.StringData.AskInvite),
                () => OnInviteFriendRequestPacket()
                , () => UnlockFriendInfo());
        }
        private void OnInviteFriendRequestPacket()
        {
            FriendInviteRequestPacket sendPacket = new FriendInviteRequestPacket();
            sendPacket.InviteUserID = m_lockedUserID.m_info.UserID;
            PacketBoomerangForGameServer<FriendInviteRequestPacket, FriendInviteConfirmPacket> boomerang = new PacketBoomerangForGameServer<FriendInviteRequestPacket, FriendInviteConfirmPacket>(sendPacket);
            // Unlike the delete call, this passes three extra arguments to Go. It is reached both
            // from the invite dialog and from the user-search confirm dialog, and each route locks
            // the target first.
            m_uiScene.StartCoroutine(boomerang.Go(m_uiScene, OnFriendsInviteConfirmReceived, false, null, true));
        }
        /// <summary>
        /// Shows a failure dialog with no confirm or cancel callbacks, so closing it changes no
        /// state.
        /// </summary>
        private void FriendInviteFailed(PacketBoomerangResult result)
        {
            Engine.Engine.Instance.UIContainer.CreateDialog(
            0,
            UIStringDatas.GetStringData(UIStringDatas.StringData.FriendInvitationFailed),
            UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
            UIStringDatas.GetStringData(UIStringDatas.StringData.FriendInvitationFailedNotice),
            null, null);
        }
        /// <summary>
        /// On success the invited user comes from the packet, not from the lock. The user is added
        /// to InvitedFriendList and removed from RandomList when that list exists, so a recommended
        /// user does not show up twice.
        /// </summary>
        private void OnFriendsInviteConfirmReceived(FriendInviteConfirmPacket packet)
        {
            if (packet.Result == FriendInviteConfirmPacket.ResultType.SUCCESS)
            {
                FriendInfo info = packet.FriendInfo;
                Engine.Engine.Instance.FriendsManager.Add(FriendListType.InvitedFriendList, new WarppedFriendInfo(info));
                var isRandom = Engine.Engine.Instance.FriendsManager.HasSameTypeList(FriendListType.RandomList);
                if (isRandom == true)
                {
                    Engine.Engine.Instance.FriendsManager.Remove(FriendListType.RandomList, new WarppedFriendInfo(packet.FriendInfo));
                }
                // The notice is the invitee's creature name followed by the invitation strings,
                // joined by plain concatenation.
                m_uiScene.setNoticeLabel(0, info.CreatureName + UIStringDatas.GetStringData(UIStringDatas.StringData.FriendInvitationUser) + " " + UIStringDatas.GetStringData(UIStringDatas.StringData.InviteFriend));
            }
            else
            {
                m_uiScene.setNoticeLabel(0, UIStringDatas.GetStringData(UIStringDatas.StringData.InviteFriendFailed));
            }
            UnlockFriendInfo();
        }


        //Cancel Request 
        private void OnInvitedFirendCancelNotice(WarppedFriendInfo id)
        {
            // The dialog text is the format string filled with the user name as the first argument
            // and the creature name as the second.
            LockFriendInfo(id);
            Engine.Engine.Instance.UIContainer.CreateDialog(
                0,
                    UIStringDatas.GetStringData(UIStringDatas.StringData.RequestFriend),
                    UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                    string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.FriendUserInvite), id.m_info.UserName, id.m_info.CreatureName),
                    () => OnRequestFriendCancelInviteRequestPacket(), () => UnlockFriendInfo());
        }
        private void OnRequestFriendCancelInviteRequestPacket()
        {
            FriendCancelInviteRequestPacket sendPacket = new FriendCancelInviteRequestPacket();
            sendPacket.InviteeUserID = m_lockedUserID.m_info.UserID;
            PacketBoomerangForGameServer<FriendCancelInviteRequestPacket, FriendCancelInviteConfirmPacket> boomerang = new PacketBoomerangForGameServer<FriendCancelInviteRequestPacket, FriendCancelInviteConfirmPacket>(sendPacket);
            // The response handler removes the invitee from InvitedFriendList by the locked
            // UserID.
            m_uiScene.StartCoroutine(boomerang.Go(m_uiScene, OnRequestFriendCancelInviteReceived));

        }
        private void OnRequestFriendCancelInviteReceived(FriendCancelInviteConfirmPacket packet)
        {
            if (packet.Result == FriendCancelInviteConfirmPacket.ResultType.SUCCESS)
            {
                FriendInfo info = info = new FriendInfo();
                info.UserID = m_lockedUserID.m_info.UserID;
                Engine.Engine.Instance.FriendsManager.Remove(FriendListType.InvitedFriendList, new WarppedFriendInfo(info));
                m_uiScene.setNoticeLabel(1, UIStringDatas.GetStringData(UIStringDatas.StringData.CancelInviteFriendComplete));
            }
            else
            {
                m_uiScene.setNoticeLabel(1, UIStringDatas.GetStringData(UIStringDatas.StringData.CancelInviteFriendFailed));
            }
            UnlockFriendInfo();
        }


        //Accept Invite
        private void OnRequestFriendAcceptRequestPacket(WarppedFriendInfo id)
        {
            Engine.Engine.Instance.UIContainer.BlockScreen(false, 2.0f);
            RequestFriendAcceptRequestPacket sendPacket = new RequestFriendAcceptRequestPacket();
            sendPacket.AcceptUserID = id.m_info.UserID;
            LockFriendInfo(id);
            PacketBoomerangForGameServer<RequestFriendAcceptRequestPacket, RequestFriendAcceptConfirmPacket> boomerang = new PacketBoomerangForGameServer<RequestFriendAcceptRequestPacket, RequestFriendAcceptConfirmPacket>(sendPacket);
            // The extra arguments include OnFailPacketReceive, which hides the dimmer if the round
            // trip itself fails.
            m_uiScene.StartCoroutine(boomerang.Go(m_uiScene, OnRequestFriendAcceptConfirmReceived, true, OnFailPacketReceive));
        }
        private void OnRequestFriendAcceptConfirmReceived(RequestFriendAcceptConfirmPacket packet)
        {
            if (packet.Result == RequestFriendAcceptConfirmPacket.ResultType.SUCCESS)
            {
                FriendInfo info = info = new FriendInfo();
                info.UserID = m_lockedUserID.m_info.UserID;
                // The full record is read from RequestFriendList before the removals below,
                // because that is the only copy to add to FriendList.
                var warppedInfo = Engine.Engine.Instance.FriendsManager.IndexToFriendInfo(FriendListType.RequestFriendList, m_lockedUserID.m_info.UserID);
                Engine.Engine.Instance.FriendsManager.Remove(FriendListType.RequestFriendList, new WarppedFriendInfo(info));
                // The user is also removed from the invited and random lists, so after acceptance
                // they remain only in FriendList.
                Engine.Engine.Instance.FriendsManager.Remove(FriendListType.InvitedFriendList, new WarppedFriendInfo(info));
                Engine.Engine.Instance.FriendsManager.Remove(FriendListType.RandomList, new WarppedFriendInfo(info));
                Engine.Engine.Instance.FriendsManager.Add(FriendListType.FriendList, warppedInfo);

                m_uiScene.setNoticeLabel(0, UIStringDatas.GetStringData(UIStringDatas.StringData.InviteFriendConfirm));
                // The request list has changed, so the HUD's common menu buttons are refreshed.
                InvalidateCommonMenuButtons();
            }
            else
            {
                m_uiScene.setNoticeLabel(1, UIStringDatas.GetStringData(UIStringDatas.StringData.InviteFriendConfirmFailed));
            }
            UnlockFriendInfo();
            // Hides the dimmer after either result, which ends the blocking shown while the
            // request was pending.
            DisableDimmer();
        }

        //Deny Invite
        private void OnRequestFriendCancelPacket(WarppedFriendInfo id)
        {
            // Denying also skips the confirm dialog but blocks for only 0.8 seconds. It passes no
            // failure callback and does not call DisableDimmer on any path.
            Engine.Engine.Instance.UIContainer.BlockScreen(false, 0.8f);
            RequestFriendCancelRequestPacket sendPacket = new RequestFriendCancelRequestPacket();
            sendPacket.CancelUserID = id.m_info.UserID;
            LockFriendInfo(id);
            PacketBoomerangForGameServer<RequestFriendCancelRequestPacket, RequestFriendCancelConfirmPacket> boomerang = new PacketBoomerangForGameServer<RequestFriendCancelRequestPacket, RequestFriendCancelConfirmPacket>(sendPacket);
            m_uiScene.StartCoroutine(boomerang.Go(m_uiScene, OnRequestFriendCancelConfirmReceived));
        }
        private void OnRequestFriendCancelConfirmReceived(RequestFriendCancelConfirmPacket packet)
        {
            if (packet.Result == RequestFriendCancelConfirmPacket.ResultType.SUCCESS)
            {
                FriendInfo info = info = new FriendInfo();
                info.UserID = m_lockedUserID.m_info.UserID;
                // A denied requester is removed from both RequestFriendList and RandomList.
                Engine.Engine.Instance.FriendsManager.Remove(FriendListType.RequestFriendList, new WarppedFriendInfo(info));
                Engine.Engine.Instance.FriendsManager.Remove(FriendListType.RandomList, new WarppedFriendInfo(info));
                m_uiScene.setNoticeLabel(1, UIStringDatas.GetStringData(UIStringDatas.StringData.DeniedFriencInvite));
                InvalidateCommonMenuButtons();
            }
            else
            {
                m_uiScene.setNoticeLabel(1, UIStringDatas.GetStringData(UIStringDatas.StringData.DeniedFriencInviteFailed));
            }
            UnlockFriendInfo();
        }

        /// <summary>
        /// If the HUD is a VillageHUDScene, that component is looked up; Unity's
        /// GetComponentInChildren also searches the object itself. Otherwise a CampFireHUDScene is
        /// assumed. Both branches check for null, so when neither component is found nothing
        /// happens.
        /// </summary>
        private void InvalidateCommonMenuButtons()
        {
            if (m_uiScene is VillageHUDScene)
            {
                VillageHUDScene villageHUDScene = m_uiScene.GetComponentInChildren<VillageHUDScene>() as VillageHUDScene;
                if (villageHUDScene != null)
                {
                    villageHUDScene.InvalidateCommonMenuButtons();
                }
            }
            else
            {
                CampFireHUDScene campFireHUDScene = m_uiScene.GetComponentInChildren<CampFireHUDScene>() as CampFireHUDScene;
                if (campFireHUDScene != null)
                {
                    campFireHUDScene.InvalidateCommonMenuButtons();
                }
            }
        }

        //Send Ticket
        private void OnSendTicketRequestNotice(WarppedFriendInfo id)
        {
            // Same lock, confirm and unlock pattern as delete; the ticket goes to the locked
            // friend.
            LockFriendInfo(id);
            Engine.Engine.Instance.UIContainer.CreateDialog(
                0,
                    UIStringDatas.GetStringData(UIStringDatas.StringData.SendTicket),
                    UIStringDatas.GetStringData(UIStringDatas.StringData.Send),
                    UIStringDatas.GetStringData(UIStringDatas.StringData.SendTicketToFriend),
                    () => OnSendTicketRequestPacket(),
                    () => UnlockFriendInfo()
                );
        }
        private void OnSendTicketRequestPacket()
        {
            FriendSendTicketRequestPacket sendPacket = new FriendSendTicketRequestPacket();
            sendPacket.FriendUserID = m_lockedUserID.m_info.UserID;
            PacketBoomerangForGameServer<FriendSendTicketRequestPacket, FriendSendTicketConfirmPacket> boomerang = new PacketBoomerangForGameServer<FriendSendTicketRequestPacket, FriendSendTicketConfirmPacket>(sendPacket);
            m_uiScene.StartCoroutine(boomerang.Go(m_uiScene, OnSendTicketConfirmReceived));
        }
        private void OnSendTicketConfirmReceived(FriendSendTicketConfirmPacket packet)
        {
            if (packet.Result == FriendSendTicketConfirmPacket.ResultType.SUCCESS)
            {
                // Looks up the stored FriendList entry by UserID and changes it in place.
                // RemainSec becomes the seconds until midnight and IsSend becomes true, then both
                // the manager and the dialog renderer are told about the change.
                var warppedInfo = Engine.Engine.Instance.FriendsManager.IndexToFriendInfo(FriendListType.FriendList, m_lockedUserID.m_info.UserID);
                warppedInfo.m_info.RemainSec = GetRemainSecond();
                warppedInfo.m_info.IsSend = true;
                Engine.Engine.Instance.FriendsManager.FriendInfoDataChange(FriendListType.FriendList, warppedInfo);
                m_friendListDialog.RendererDataChange(FriendListType.FriendList, warppedInfo);

                m_uiScene.setNoticeLabel(1, UIStringDatas.GetStringData(UIStringDatas.StringData.SendTicketComplete));
                // A mission status refresh follows each successful ticket.
                RequestMissionUpdate();
            }
            else
            {
                m_uiScene.setNoticeLabel(1, UIStringDatas.GetStringData(UIStringDatas.StringData.SendTicketCompleteFailed));
            }
            UnlockFriendInfo();
        }

        //Send All Ticket
        private void OnSendAllTicketRequestNotice()
        {
            // Takes a fresh snapshot of the list and starts at index 0. The dialog gets no cancel
            // callback, and nothing has been locked at this point.
            m_friendsList = Engine.Engine.Instance.FriendsManager.GetList(FriendListType.FriendList);
            m_friendsListIdx = 0;
            Engine.Engine.Instance.UIContainer.CreateDialog(
                0,
                    UIStringDatas.GetStringData(UIStringDatas.StringData.SendTicket),  UIStringDatas.GetStringData(UIStringDatas.StringData.Send),
                    UIStringDatas.GetStringData(UIStringDatas.StringData.SendTicketToAllFriends),
                () => OnSendAllTicketRequestPacket());
        }
        /// <summary>
        /// Sends one ticket per call and advances in the response handler, so requests go out one
        /// after another, never in parallel. Friends whose stored IsSend is already true are
        /// skipped by recursing here. For example, with [sent, unsent, sent], index 0 is skipped,
        /// index 1 is sent, its response moves to 2, index 2 is skipped and index 3 finishes. An
        /// empty list goes from 0 to 1 and finishes at once.
        /// </summary>
        private void OnSendAllTicketRequestPacket()
        {
            Engine.Engine.Instance.UIContainer.BlockScreen(false, 2.0f);
            // The length test comes first, so CheckFriendInfoSendStatus is never called with an
            // index past the end.
            if (m_friendsListIdx < m_friendsList.Length && !CheckFriendInfoSendStatus())
            {
                LockFriendInfo(m_friendsList[m_friendsListIdx]);
                FriendSendTicketRequestPacket sendPacket = new FriendSendTicketRequestPacket();
                sendPacket.FriendUserID = m_lockedUserID.m_info.UserID;
                PacketBoomerangForGameServer<FriendSendTicketRequestPacket, FriendSendTicketConfirmPacket> boomerang = new PacketBoomerangForGameServer<FriendSendTicketRequestPacket, FriendSendTicketConfirmPacket>(sendPacket);
                m_uiScene.StartCoroutine(boomerang.Go(m_uiScene, OnSendAllTicketConfirmReceived, true, OnFailPacketReceive));
            }
            else
            {

                // Skips an already-sent friend. The recursion is as deep as the run of consecutive
                // already-sent friends.
                ++m_friendsListIdx;
                if (m_friendsListIdx < m_friendsList.Length)
                {
                    OnSendAllTicketRequestPacket();
                }
                else
                {
                    // Finish path: shows the completion notice, turns the dialog's list buttons
                    // back on and hides the dimmer.
                    m_uiScene.setNoticeLabel(1, UIStringDatas.GetStringData(UIStringDatas.StringData.SendTicketComplete));
                    m_friendListDialog.SetButtonsUsingFriendsList(true);
                    DisableDimmer();
                }
            }
        }

        private void RequestMissionUpdate()
        {
            MissionStatusUpdateRequestPacket sendPacket = new MissionStatusUpdateRequestPacket();
            PacketBoomerangForGameServer<MissionStatusUpdateRequestPacket, MissionStatusUpdateConfirmPacket> boomerang = new PacketBoomerangForGameServer<MissionStatusUpdateRequestPacket, MissionStatusUpdateConfirmPacket>(sendPacket);
            // Hosted on Engine.StaticMonoBehaviour.Instance, not on the HUD scene, and receives
            // the updated missions in OnMissionUpdated.
            Engine.StaticMonoBehaviour.Instance.StartCoroutine(boomerang.Go(Engine.StaticMonoBehaviour.Instance, OnMissionUpdated));
        }

        private void OnMissionUpdated(MissionStatusUpdateConfirmPacket received)
        {
            MissionSyncData[] updatedDatas = received.UpdatedMissions;
            // Merges the server's changed missions into MissionTable.
            MissionTable.AppendOrRefreshSyncData(updatedDatas);
        }

        private bool CheckFriendInfoSendStatus()
        {
            // Reads IsSend from the manager's current entry, looked up by UserID, not from the
            // snapshot array, so changes made after the snapshot are seen.
            var warppedInfo = Engine.Engine.Instance.FriendsManager.IndexToFriendInfo(FriendListType.FriendList, m_friendsList[m_friendsListIdx].m_info.UserID);
            return warppedInfo.m_info.IsSend;
        }
        /// <summary>
        /// Success updates the stored entry the same way as a single send, then clears the lock
        /// before moving on, because the next step locks the next friend.
        /// </summary>
        private void OnSendAllTicketConfirmReceived(FriendSendTicketConfirmPacket packet)
        {
            if (packet.Result == FriendSendTicketConfirmPacket.ResultType.SUCCESS)
            {
                var warppedInfo = Engine.Engine.Instance.FriendsManager.IndexToFriendInfo(FriendListType.FriendList, m_lockedUserID.m_info.UserID);
                warppedInfo.m_info.RemainSec = GetRemainSecond();
                warppedInfo.m_info.IsSend = true;
                Engine.Engine.Instance.FriendsManager.FriendInfoDataChange(FriendListType.FriendList, warppedInfo);
                m_friendListDialog.RendererDataChange(FriendListType.FriendList, warppedInfo);
                UnlockFriendInfo();
                ++m_friendsListIdx;
                if (m_friendsListIdx < m_friendsList.Length)
                {
                    // Continues the sequence by re-entering the sender with the advanced index.
                    OnSendAllTicketRequestPacket();
                }
                else
                {
                    m_uiScene.setNoticeLabel(1, UIStringDatas.GetStringData(UIStringDatas.StringData.SendTicketComplete));
                    m_friendListDialog.SetButtonsUsingFriendsList(true);
                    DisableDimmer();
                }
                // Runs after the next request has been started, so with N successful tickets there
                // are N mission updates.
                RequestMissionUpdate();
            }
            else
            {
                // A failed ticket ends the sequence at that friend: no further requests are sent
                // and the index stays where it is.
                m_uiScene.setNoticeLabel(1, UIStringDatas.GetStringData(UIStringDatas.StringData.SendTicketCompleteFailed));
                UnlockFriendInfo();
                DisableDimmer();
            }
         
        }

        //Random friend refresh

        private void OnRandomFriendsRequestPacket()
        {
            // The instance wrapper refreshes with this HUD and passes no callback.
            RandomFriendsRequest(m_uiScene);
        }

        /// <summary>
        /// Static, so any HUD scene can call it. On success the random list is cleared, then
        /// refilled from the packet. If given, isSuccess gets startIndex after either result code.
        /// It is not called when the round trip fails, because that path goes to
        /// RandomFriendRequestFailed.
        /// </summary>
        public static void RandomFriendsRequest(HUDScene uiScene, System.Action<int> isSuccess = null, int startIndex = 0)
        {
            RandomFriendRequestPacket sendPacket = new RandomFriendRequestPacket();
            Action<RandomFriendConfirmPacket> func = (RandomFriendConfirmPacket receivePacket) =>
            {
                if (receivePacket.Result == RandomFriendConfirmPacket.ResultType.SUCCESS)
                {
                    Engine.Engine.Instance.FriendsManager.Clear(FriendListType.RandomList);
                    Engine.Engine.Instance.FriendsManager.AddList(FriendListType.RandomList, receivePacket.RandomFriendInfos);
                }
                else
                {
                    Engine.Engine.Instance.UIContainer.CreateDialog(0, UIStringDatas.GetStringData(UIStringDatas.StringData.Notice), UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm), UIStringDatas.GetStringData(UIStringDatas.StringData.RecommendFriendListRefreshFailed));
                }
                if (isSuccess != null)
                {
                    isSuccess(startIndex);
                }
            };
            PacketBoomerangForGameServer<RandomFriendRequestPacket, RandomFriendConfirmPacket> boomerang = new PacketBoomerangForGameServer<RandomFriendRequestPacket, RandomFriendConfirmPacket>(sendPacket);
            uiScene.StartCoroutine(boomerang.Go(uiScene, func, false, RandomFriendRequestFailed));
        }
        /// <summary>
        /// Failure handler for the random-friend round trip; it shows a notice instead of a dialog.
        /// </summary>
        public static void RandomFriendRequestFailed(PacketBoomerangResult result)
        {
            Engine.Engine.Instance.CreateNotice(true, UIStringDatas.GetString(UIStringDatas.StringData.FriendsListRefreshSubInfo));
        }

        //Move To Village
        private void OnMoveFriendsVillageBoomerang(WarppedFriendInfo id)
        {
            // Forwards only the UserID; the move itself is up to whoever subscribed to
            // RequestMoveFriendVillage.
            if (RequestMoveFriendVillage != null)
                RequestMoveFriendVillage(id.m_info.UserID);
        }

        //Async Battle Boomerang
        private void OnAsyncBattleRequestBoomerang(WarppedFriendInfo id)
        {
            // Passes the class ID along with the user, taken from the wrapped FriendInfo.
            if (RequestAsyncBattle != null)
                RequestAsyncBattle(id.m_info.UserID, id.m_info.ClassID);
        }

        //Visit Campfire Boomerang
        private void OnVisitCampfireRequestBoomerang(WarppedFriendInfo id)
        {
            if(RequestVisitCampfire != null)
                RequestVisitCampfire(id.m_info.UserID);
        }

        //SearchUser
        private void	SendSearchUserPacket(string str)
        {
			// Stored so the failure branch can show the searched name after the response arrives.
			m_searchTargetName	=	str;
            SearchUserNameRequestPacket sendPacket = new SearchUserNameRequestPacket();
            sendPacket.Name = m_searchTargetName;
            PacketBoomerangForGameServer<SearchUserNameRequestPacket, SearchUserNameConfirmPacket> boomerang = new PacketBoomerangForGameServer<SearchUserNameRequestPacket, SearchUserNameConfirmPacket>(sendPacket);
            m_uiScene.StartCoroutine(boomerang.Go(m_uiScene, OnSearchUserConfirmReceived));
        }

        /// <summary>
        /// On success any earlier lock is replaced by a wrapper built from the found user, and the
        /// dialog's confirm reuses OnInviteFriendRequestPacket, which reads that lock. The dialog
        /// has no cancel callback, so the lock stays until the next lock or unlock.
        /// </summary>
        private void	OnSearchUserConfirmReceived(SearchUserNameConfirmPacket packet)
        {
            if (packet.Success)
            {
                UnlockFriendInfo();
                LockFriendInfo(new WarppedFriendInfo(packet.ToFriendInfo));
                Engine.Engine.Instance.UIContainer.CreateDialog(
                    0
                    , UIStringDatas.GetStringData(UIStringDatas.StringData.RequestFriend)
                    , UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm)
                    , string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.SendMessageToUser), packet.ToFriendInfo.UserName, packet.ToFriendInfo.CreatureName) + UIStringDatas.GetStringData(UIStringDatas.StringData.AskInvite)
                    , () => OnInviteFriendRequestPacket(), null);
            }
            else
            {
                // Failure shows the searched name wrapped in the markup tags shown, followed by
                // the failure string.
                Engine.Engine.Instance.UIContainer.CreateNoticeDialog(
                    0, UIStringDatas.GetStringData(UIStringDatas.StringData.InviteFriendFailed), UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                    "[00AA33]" + m_searchTargetName + "[-] " + UIStringDatas.GetStringData(UIStringDatas.StringData.InviteFailed),
                    null, -1.0f, string.Empty, true, false, false);
            }
			// Cleared after either result.
			m_searchTargetName	=	string.Empty;
        }

        /// <summary>
        /// Stores the wrapper reference itself, so later changes to that object are visible through
        /// the lock.
        /// </summary>
        private void LockFriendInfo(WarppedFriendInfo id)
        {
            m_lockedUserID = id;
        }
        private void UnlockFriendInfo()
        {
            // Replaces the target with a new empty wrapper rather than null, so the wrapper read
            // by later handlers is never null.
            m_lockedUserID = new WarppedFriendInfo();
        }
        private bool LockFriend()
        {
            return m_lockedUserID == new WarppedFriendInfo();
        }
        /// <summary>
        /// Used as the transport-failure callback for accept and send-all; it only hides the
        /// dimmer.
        /// </summary>
        private void OnFailPacketReceive(PacketBoomerangResult packet)
        {
            DisableDimmer();
        }

        private void DisableDimmer()
        {
            // The dimmer may be missing, hence the null check before hiding its GameObject.
            Dimmer dimmer = Engine.Engine.Instance.UIContainer.GetDimmer;
            if (dimmer != null)
            {
                dimmer.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Computes the seconds left until the next midnight of game time. For a game time of
        /// 15:30:00, diff is 55800 s and the result is 86400 - 55800 = 30600. At exactly midnight
        /// it returns the full 86400.
        /// </summary>
        private int GetRemainSecond()
        {
            DateTime time = Util.GetGameTimeSince();
            TimeSpan diff = (time - new DateTime(time.Year, time.Month, time.Day));
            return REMAIN_SECOND - (int)diff.TotalSeconds;
        }
    }

    /// <summary>
    /// Mutable reference wrapper shared by FriendsManager, the dialog and the lock. Update uses
    /// RemainSec together with m_startTime and m_currentTime, while GetRemainTime works from the
    /// wall-clock blockSendTicketUntil.
    /// </summary>
    public class WarppedFriendInfo
    {
        public FriendInfo m_info;
        /// <summary>
        /// Invoked by Update when the cooldown runs out, so the ticket button can change state.
        /// </summary>
        public System.Action m_ticketButtonStateChange;
        /// <summary>
        /// Accumulators in engine time; Update compares their difference with RemainSec.
        /// </summary>
        private float m_startTime;
        private float m_currentTime;
        /// <summary>
        /// Local wall-clock time until which sending is blocked; DateTime.MinValue means no block.
        /// </summary>
        public DateTime blockSendTicketUntil;

        /// <summary>
        /// Leaves every field at its default; this instance is the "nothing locked" marker.
        /// </summary>
        public WarppedFriendInfo()
        {
        }

        /// <summary>
        /// Both timers start at the engine's current time. A non-zero RemainSec sets the deadline
        /// that many seconds from DateTime.Now, so 30600 gives a deadline 8.5 hours ahead.
        /// </summary>
        public WarppedFriendInfo(FriendInfo info)
        {
            m_startTime = m_currentTime = Engine.Engine.Instance.CurrentTime;
            m_info = info;
            if (info.RemainSec != 0)
            {
                blockSendTicketUntil = DateTime.Now.AddSeconds(info.RemainSec);
            }
            else
            {
                blockSendTicketUntil = DateTime.MinValue;
            }
        }
        /// <summary>
        /// Copies only the six identity and profile fields. RemainSec and IsSend keep their
        /// FriendInfo defaults, and blockSendTicketUntil stays default(DateTime), which is
        /// DateTime.MinValue.
        /// </summary>
        public WarppedFriendInfo(RandomFriendInfo info)
        {
            m_startTime = m_currentTime = Engine.Engine.Instance.CurrentTime;
            m_info = new FriendInfo();
            m_info.UserID = info.UserID;
            m_info.UserName = info.UserName;
            m_info.ClassID = info.ClassID;
            m_info.ConnectTime = info.ConnectTime;
            m_info.Level = info.Level;
            m_info.CreatureName = info.CreatureName;
        }

        /// <summary>
        /// Does nothing while RemainSec is 0. Otherwise each call adds unscaled delta time. Once
        /// the elapsed total reaches RemainSec, for example 30600 accumulated seconds, the cooldown
        /// is cleared, IsSend is reset to false and the callback runs. blockSendTicketUntil is not
        /// touched.
        /// </summary>
        public void Update()
        {
            if (m_info.RemainSec == 0)
                return;
            m_currentTime += Engine.Engine.Instance.UnscaledDeltaTime;
            if (m_currentTime - m_startTime >= m_info.RemainSec)
            {
                m_info.RemainSec = 0;
                m_startTime = m_currentTime = 0f;
                m_info.IsSend = false;
                if (m_ticketButtonStateChange != null)
                    m_ticketButtonStateChange();
            }
        }

        public int GetRemainTime()
        {
            // Whole seconds until the deadline, truncated toward zero and clamped to 0 once it has
            // passed. For example, 90.7 s remaining gives 90.
            return Mathf.Max(0, (int)(blockSendTicketUntil - DateTime.Now).TotalSeconds);
        }
    }
}
