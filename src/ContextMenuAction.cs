/*
 * Builds and handles the community menu shown for another player. OpenCommunityMenu picks entries
 * from block and friend state, then opens either a modal selection dialog or a positioned menu
 * button. It also records a depth above that dialog's panel. ProcessMenu receives the chosen entry
 * and dispatches to character info, a camp-fire visit, a friend invite, a whisper, a friendly
 * match, or block and unblock; the last two open their result dialogs at the recorded depth.
 * Network-backed entries run request/confirm coroutines on the MonoBehaviour cached in Initialize.
 */
using System;
using Assets.Script;
using ServerLibrary.Packets;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class ContextMenuAction : IContentsLogic
{
    /// <summary>
    /// Added to the opening dialog's panel depth so dialogs opened from the menu draw above it; a
    /// panel at depth 10 gives 60.
    /// </summary>
    private const int ADD_HIRARCHY_DEPTH = 50;   

    private MonoBehaviour m_attachMono;
    /// <summary>
    /// Shared between OpenCommunityMenu and the block handlers; it keeps its previous value, 0 at
    /// first, when the created dialog has no UIPanel.
    /// </summary>
    private int m_nTargetDepth = 0;

    public System.Action LoadCampFireScene { get; set; }

    // --------------------------------------------------------------------------------------------    
    public override void Initialize()
    {
        // Coroutine host for every request this class sends; Release sets it back to null.
        m_attachMono = Assets.Script.Engine.StaticMonoBehaviour.Instance;
    }

    public override void Release()
    {
        m_attachMono = null;
    }

    public void OpenCommunityMenu(CreatureInfo creatureInfo, UserID userID, Vector3 screenPos, bool bIsModal)
    {
        // A creature info with a raw user ID of 0 is patched with the passed userID, so later
        // handlers see a usable ID; this changes the caller's object.
        if (creatureInfo.UserID.RawValue == 0)
        {
            creatureInfo.UserID = userID;
        }

        var uiContainer = Assets.Script.Engine.Engine.Instance.UIContainer;
        E_COMMUNITYMENU[] contexts = GetMenuContexts(creatureInfo);

        int blockArguments = GetBlockArguments(creatureInfo);
        if (bIsModal)
        {
            // The modal dialog's callback gets only the button index, so the lambda captures the
            // creature info and IDs and forwards them to ProcessMenu.
            SelectionDialog targetDialog = uiContainer.CreateSelectionDialog(0, creatureInfo.CreatureName, contexts, blockArguments, (int buttonIndex) =>
            {
                ProcessMenu(creatureInfo, new ClassID(creatureInfo.ClassID), userID, buttonIndex);
            });
            UIPanel targetUiPanel = targetDialog.GetComponent<UIPanel>();
            if (targetUiPanel != null)
            {
                m_nTargetDepth = targetUiPanel.depth + ADD_HIRARCHY_DEPTH;
            }
        }
        else
        {
            // The non-modal menu is placed at the screen position truncated to whole pixels and
            // receives ProcessMenu directly as its callback.
            CommunityMenuDialog targetDialog = uiContainer.CreateCommunityMenuButton(creatureInfo, userID, (int)screenPos.x, (int)screenPos.y,
                contexts, blockArguments, ProcessMenu, false);
            UIPanel targetUiPanel = targetDialog.GetComponent<UIPanel>();
            if (targetUiPanel != null)
            {
                m_nTargetDepth = targetUiPanel.depth + ADD_HIRARCHY_DEPTH;
            }
        }
    }

    /// <summary>
    /// Builds the entries in fixed order: ShowInformation, VisitCampFire, one friend entry or none,
    /// SendWhisper, FriendlyMatch, then BlockUser or UnBlockUser. A target in no friend list, or in
    /// the random or request list, gets InviteFriend, and one in the invited list gets
    /// WaitAnswerFriend. Any other list type gets no friend entry, leaving five entries instead of
    /// six.
    /// </summary>
    private E_COMMUNITYMENU[] GetMenuContexts(CreatureInfo target)
    {
        bool blockMenu = BlockUsers.IsBlockUser(target.UserID.RawValue);

        List<E_COMMUNITYMENU> items = new List<E_COMMUNITYMENU>();
        items.Add(E_COMMUNITYMENU.ShowInformation);
        items.Add(E_COMMUNITYMENU.VisitCampFire);

        FriendListType friendListType;
        bool isContains = Assets.Script.Engine.Engine.Instance.FriendsManager.FindListType(target.UserID, out friendListType);
        if (isContains == false)
        {
            items.Add(E_COMMUNITYMENU.InviteFriend);
        }
        else if (friendListType == FriendListType.RandomList
            || friendListType == FriendListType.RequestFriendList)
        {
            items.Add(E_COMMUNITYMENU.InviteFriend);
        }
        else if (friendListType == FriendListType.InvitedFriendList)
        {
            items.Add(E_COMMUNITYMENU.WaitAnswerFriend);
        }

        items.Add(E_COMMUNITYMENU.SendWhisper);
        items.Add(E_COMMUNITYMENU.FriendlyMatch);

        if (!blockMenu)
        {
            items.Add(E_COMMUNITYMENU.BlockUser);
        }
        else
        {
            items.Add(E_COMMUNITYMENU.UnBlockUser);
        }

        return items.ToArray();
    }

    /// <summary>
    /// Returns a bit mask passed to the dialogs alongside the entries: a target in the invited list
    /// yields bits 2 and 3, so 4 | 8 = 12, and every other target yields 0.
    /// </summary>
    private int GetBlockArguments(CreatureInfo target)
    {
        int nBlockArguments = 0;
        FriendListType friendListType;
        bool isContains = Assets.Script.Engine.Engine.Instance.FriendsManager.FindListType(target.UserID, out friendListType);
        if (isContains && friendListType == FriendListType.InvitedFriendList)
        {
            nBlockArguments |= (1 << 2);    // E_COMMUNITYMENU.InviteFriend
            nBlockArguments |= (1 << 3);    // E_COMMUNITYMENU.WaitAnswerFriend
        }

        return nBlockArguments;
    }

    /// <summary>
    /// menuIndex is cast straight to E_COMMUNITYMENU, so callers must pass the enum value of the
    /// chosen entry, not its position in the list; values with no case fall to the default and
    /// throw.
    /// </summary>
    private void ProcessMenu(CreatureInfo creatureInfo, ClassID classID, UserID userID, int menuIndex)
    {
        switch ((E_COMMUNITYMENU)menuIndex)
        {
            case E_COMMUNITYMENU.ShowInformation:
                {
                    RequestCharacterInfo(userID, new ClassID(creatureInfo.ClassID));
                    break;
                }
            case E_COMMUNITYMENU.VisitCampFire:
                {
                    SendOtherPlayerCampFire(userID);
                    break;
                }
            case E_COMMUNITYMENU.InviteFriend:
                {
                    OnInviteFriend(userID, creatureInfo.CreatureName);
                    break;
                }
            case E_COMMUNITYMENU.SendWhisper:
                {
                    OpenWhisperChat(creatureInfo.UserName);
                    break;
                }
            case E_COMMUNITYMENU.FriendlyMatch:
                {
                    RequestAsyncBattle(userID, classID);
                    break;
                }
            case E_COMMUNITYMENU.BlockUser:
                {
                    BlockUser(userID, creatureInfo.UserName);
                    break;
                }
            case E_COMMUNITYMENU.UnBlockUser:
                {
                    UnblockUser(userID.RawValue);
                    break;
                }
            default:
                throw new System.Exception("Not Implemented yet.");
        }
    }

    // --------------------------------------------------------------------------------------------
    public void RequestCharacterInfo(UserID friendUserID, ClassID classId)
    {
        // The same failure string is given for all three failure messages of the boomerang.
        string failMsg = UIStringDatas.GetStringData(UIStringDatas.StringData.Failed);

        var req = new UserCreatureInfoRequestPacket(friendUserID);
        req.ClassID = classId;

        var boomerang = new PacketBoomerangForGameServer<UserCreatureInfoRequestPacket,
            UserCreatureInfoConfirmPacket>(req, failMsg, failMsg, failMsg);

        m_attachMono.StartCoroutine(boomerang.Go(m_attachMono, (packet) =>
        {
            // An unsuccessful reply returns with no further UI from this handler.
            if (!packet.Success)
            {
                return;
            }

            // 안전 처리를 위해 InfoDialog를 표시하고, UI Block을 함
            var uiContainer = Assets.Script.Engine.Engine.Instance.UIContainer;
            // The info dialog is not created at once but in the callback handed to BlockScreen;
            // after creating it, the callback closes the chat dialog if it is active.
            System.Action afterAction = () => 
            {
                uiContainer.CreateCharacterInfoDialog(packet.CreatureInfo, packet.CreatureRankingInfo, packet.CreatureInfo.GuildName, null);
            
                if (Assets.Script.Engine.Engine.Instance.UIContainer.GetChatDialog != null
                    && Assets.Script.Engine.Engine.Instance.UIContainer.GetChatDialog.WindowActivate)
                {
                    Assets.Script.Engine.Engine.Instance.UIContainer.GetChatDialog.OnCloseDialog();
                }
            };
            uiContainer.BlockScreen(true, 0f, null, afterAction);
        }));
    }

    // 플레이어의 캠프파이어를 방문한다.
    private void SendOtherPlayerCampFire(UserID userID)
    {
        m_attachMono.StartCoroutine(SendOtherPlayerCampFireCo(userID));
    }

    /// <summary>
    /// Waits for the camp move round trip and counts it as a success only when the boomerang
    /// finished with Success and the reply's own IsSuccess flag is set. OnReceive, when given,
    /// hears the result before any scene change.
    /// </summary>
    private IEnumerator SendOtherPlayerCampFireCo(UserID userID, Action<bool> OnReceive = null)
    {
        var packet = new UserCampMoveRequestPacket();

        var boomerang = new PacketBoomerangForGameServer<UserCampMoveRequestPacket,
            UserCampMoveConfirmPacket>(packet);

        packet.UserID = userID;

        yield return boomerang.Go(m_attachMono);

        var isSuccess = boomerang.Result == PacketBoomerangResult.Success &&
                          boomerang.receivedPacket.IsSuccess;

        if (OnReceive != null)
        {
            OnReceive(isSuccess);
        }

        if (isSuccess)
        {
            // Creature infos from the reply are cached for use after the scene load below.
            UIDataCacheForSceneChange.CampFireCreatureInfos = boomerang.receivedPacket.CreatureInfos;

            // 마을 네트워크가 연결 중이라면
            if (Assets.Script.Engine.Engine.Instance.VillageNetworkIsAlive)
            {
                var movePacket = new VillageChangeUserStatePacket(VillageUserState.CempFire);

                // 마을에 캠프파이어 방문 상태라는 것을 알림.
                Assets.Script.Engine.Engine.Instance.VillageNetwork.Send(movePacket);
            }

            // The weapon is put away only when a local player object exists; the level load
            // happens either way.
            if (Assets.Script.Engine.Engine.Instance.Player != null)
                Assets.Script.Engine.Engine.Instance.Player.GrabWeapon(false);
            Assets.Script.Engine.Engine.Instance.LoadPeaceLevel("Campfire_Map_R", true);
        }
        else
        {
            // Failure uses the same string for the notice's title and body.
            Assets.Script.Engine.Engine.Instance.UIContainer.CreateNoticeDialog(0,
                UIStringDatas.GetStringData(UIStringDatas.StringData.VisiteCampFailed),
                UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                    UIStringDatas.GetStringData(UIStringDatas.StringData.VisiteCampFailed));
        }
    }

    private void OnInviteFriend(UserID userID, string strName)
    {
        var inviteAction = Assets.Script.Engine.Engine.Instance.ContentsLogicManager.Get<FriendInviteActions>();
        // When the invite action completes, the character info dialog is refreshed.
        inviteAction.Execute(userID, strName, () =>
        {
            Assets.Script.Engine.Engine.Instance.UIContainer.UpdateCharacterInfoDialog();
        }
        );
    }

    private void RequestAsyncBattle(UserID friendUserID, ClassID classID)
    {
        var request = new AsyncBattleRequestPacket(friendUserID, Assets.Script.Engine.Engine.pvpMapID, classID);
        var boomGo = new PacketBoomerangForGameServer<AsyncBattleRequestPacket,
            AsyncBattleConfirmPacket>(request);

        m_attachMono.StartCoroutine(boomGo.Go(m_attachMono,
            (AsyncBattleConfirmPacket packet) =>
            {
                // The opponent's creature info is stored on Engine before LoadPvpLevel, which is
                // called with UserID.Invalid, -1, false and the async battle combat type.
                Assets.Script.Engine.Engine.Instance.AsyncBattleOpponentCreatureInfo = packet.CreatureInfo;
                Assets.Script.Engine.Engine.Instance.LoadPvpLevel(
                    Assets.Script.Engine.Engine.pvpMapID,
                    UserID.Invalid,
                    -1,
                    false,
                    CombatType.AsyncBattle,
                    CombatTicketType.None
                    );
            })
        );
    }

    private void OpenWhisperChat(string userName)
    {
        // Null, empty and whitespace-only names are ignored, and nothing happens if no chat dialog
        // exists.
        if (userName == null || string.IsNullOrEmpty(userName.Trim()))
            return;

        ChatDialog chatDialog = Assets.Script.Engine.Engine.Instance.UIContainer.GetChatDialog;
        if (chatDialog != null)
        {   
            chatDialog.OpenWhisperChat(userName);
        }
    }

    private void BlockUser(UserID userID, string userName)
    {
        var blockUserActions = Assets.Script.Engine.Engine.Instance.ContentsLogicManager.Get<BlockUserAction>();
        // Both block handlers pass m_nTargetDepth so their result dialogs appear above the menu
        // opened last.
        blockUserActions.BlockUser(userID, userName, m_nTargetDepth);
    }

    private void UnblockUser(long userId)
    {
        var blockUserActions = Assets.Script.Engine.Engine.Instance.ContentsLogicManager.Get<BlockUserAction>();
        blockUserActions.UnBlockUser(userId, m_nTargetDepth);
    }
}
