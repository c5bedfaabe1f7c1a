/*
 * Turns player chat input into network sends and local chat entries. Village and guild-agit
 * messages are filtered in place and shown over the local player's head, then sent if the matching
 * connection is alive; otherwise a system line is posted instead. Whispers go through a
 * request/confirm round trip run as a coroutine on the cached MonoBehaviour. The target and text
 * are parked on ChatManager until ReceiveWhisperData reads and clears them. Community-menu
 * requests by user ID fetch the creature info first and then open ContextMenuAction's modal menu.
 */
using ServerLibrary.Packets;
using ServerLibrary.Packets.Guild;
using UnityEngine;
using Object = System.Object;

namespace Assets.Script.Engine
{
    public class ChatAction : IContentsLogic
    {
        /// <summary>
        /// Host for the coroutines this class starts; it is set in Initialize, so whisper and
        /// community-menu requests need Initialize to have run first.
        /// </summary>
        private MonoBehaviour m_targetMono;

        // --------------------------------------------------------------------------------------------
        public override void Initialize()
        {
            m_targetMono = StaticMonoBehaviour.Instance;
        }

        public override void Release()
        {
        }

        public void OnVillageSendChat(string msg)
        {
            // ReplaceText takes msg by ref, with "***" as the replacement string, so the bubble
            // and the packet below both use the rewritten text.
            UnusableWorldTable.ReplaceText(ref msg, "***");

            // The bubble is skipped when there is no local player object, but the send below still
            // happens.
            if (Engine.Instance.Player != null)
                Engine.Instance.Player.CreateSpeechBubble("[E7C43A]" + msg);

            // On a dead connection nothing is sent and the text exists only in the bubble; the
            // user is told through the system line below.
            if (Engine.Instance.VillageNetworkIsAlive)
            {
                Engine.Instance.VillageNetwork.Send(new VillageSendChatPacket(msg));
            }
            else
            {
                Engine.Instance.ChatManager.AddSystemChat(
                    UIStringDatas.GetStringData(UIStringDatas.StringData.VillageChatConnectFailed));
            }
        }

        /// <summary>
        /// Same filter, bubble and send steps as OnVillageSendChat, but gated on and sent over the
        /// guild agit connection.
        /// </summary>
        public void OnGuildAgitSendChat(string msg)
        {
            UnusableWorldTable.ReplaceText(ref msg, "***");

            if (Engine.Instance.Player != null)
                Engine.Instance.Player.CreateSpeechBubble("[E7C43A]" + msg);

            if (Engine.Instance.GuildAgitNetworkIsAlive)
            {
                Engine.Instance.GuildAgitNetwork.Send(new VillageSendChatPacket(msg));
            }
            else
            {
                Engine.Instance.ChatManager.AddSystemChat(
                    UIStringDatas.GetStringData(UIStringDatas.StringData.VillageChatConnectFailed));
            }
        }

        /// <summary>
        /// Guild, party and battle chat go straight over the main network with no filtering, no
        /// bubble and no connection check here.
        /// </summary>
        public void OnSendGuildChat(string msg)
        {
            var packet = new GuildChattingNotifyPacket {Msg = msg};
            Engine.Instance.Network.Send(packet);
        }

        public void OnSendPartyChat(string msg)
        {
            var packet = new PartyChatPackets {Message = msg};
            Engine.Instance.Network.Send(packet);
        }

        public void OnSendBattleChat(string msg)
        {
            var packet = new MultiBattleChatPacket();

            // Battle chat carries the player's NetID alongside the text.
            packet.NetID = Engine.Instance.PlayerInfo.NetID;
            packet.Message = msg;
            Engine.Instance.Network.Send(packet);
        }

        public void OnWhisperSend(string receiverName, string message)
        {
            var senderAccountName = Engine.Instance.PlayerInfo.UserName;
            var senderChacacterName = Engine.Instance.PlayerInfo.CreatureName;

            // Local Check
            if (!Engine.Instance.VillageNetworkIsAlive)
            {
                // Whispers are gated on the village connection even though the request itself goes
                // through PacketBoomerangForGameServer.
                Engine.Instance.ChatManager.AddSystemChat(
                    UIStringDatas.GetStringData(UIStringDatas.StringData.VillageChatConnectFailed));
                return;
            }

            // With no scene logic active the whisper is refused with a system line plus a notice
            // that closes on a 1.5-second timer.
            if (Engine.Instance.SceneLogicType == SceneLogicType.None)
            {
                var str = UIStringDatas.GetStringData(UIStringDatas.StringData.ChatWhisperFailed);
                Engine.Instance.ChatManager.AddSystemChat(str);

                Engine.Instance.UIContainer.CreateNotice(true, str, null, string.Empty,
                    NoticeWindow.CloseType.Timer, 1.5f);

                return;
            }

            // Whispering yourself, by either account name or character name, is dropped silently
            // with no message.
            if (receiverName == senderAccountName ||
                receiverName == senderChacacterName)
                return;

            var req = new WhisperRequestPacket(receiverName, message);
            var chatMgr = Engine.Instance.ChatManager;
            // The confirm callback receives only the packet, so the target and text are stored on
            // ChatManager for ReceiveWhisperData; a second whisper sent before the reply arrives
            // overwrites them.
            chatMgr.WhisperTarget = receiverName;
            chatMgr.WhisperMessage = message;

            var boomerang = new PacketBoomerangForGameServer<WhisperRequestPacket, WhisperConfirmPacket>(req);
            m_targetMono.StartCoroutine(boomerang.Go(m_targetMono, ReceiveWhisperData, false));
        }

        /// <summary>
        /// Runs when the whisper confirm arrives. On success the stored message is added as a
        /// whisper from the local player to the stored target; on failure the format string is
        /// filled with the target name. Both stored fields are then reset to null.
        /// </summary>
        private void ReceiveWhisperData(WhisperConfirmPacket packet)
        {
            var chatMgr = Engine.Instance.ChatManager;

            if (packet.IsSuccess)
            {
                CreatureInfo player = Engine.Instance.PlayerInfo;

                chatMgr.AddWhisperChat(chatMgr.WhisperMessage, player.CreatureName, chatMgr.WhisperTarget,
                    player.UserID, new ClassID(player.ClassID), player.UserName);
            }
            else
            {
                var Failmsg = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.WhisperSendFailedFormat), chatMgr.WhisperTarget);

                Engine.Instance.ChatManager.AddSystemChat(Failmsg);
            }

            chatMgr.WhisperTarget = null;
            chatMgr.WhisperMessage = null;
        }

        /// <summary>
        /// Reply handler for CreateCommunityMenuByUserId. The menu is opened modal at the picker's
        /// screen position read when the reply arrives, not when the request was made.
        /// </summary>
        private static void OnUserCreatureInfoForCommunityMenu(UserCreatureInfoConfirmPacket packet)
        {
            Vector3 mousePosition = Engine.Instance.ColliderPicker.GetScreenPos();

            ContextMenuAction menu = Engine.Instance.ContentsLogicManager.Get<ContextMenuAction>();
            menu.OpenCommunityMenu(packet.CreatureInfo, packet.CreatureInfo.UserID, mousePosition, true);
        }

        /// <summary>
        /// Guards mirror OnWhisperSend: no scene logic shows a timed notice, and asking for your
        /// own user ID only logs a warning. Otherwise the target's creature info is requested, with
        /// the generic failure string used for all three failure messages.
        /// </summary>
        public void CreateCommunityMenuByUserId(UserID uid, ClassID cid)
        {
            if (Engine.Instance.SceneLogicType == SceneLogicType.None)
            {
                Engine.Instance.UIContainer.CreateNotice(true,
                    UIStringDatas.GetStringData(UIStringDatas.StringData.ChatMenuFailed), null, string.Empty,
                    NoticeWindow.CloseType.Timer, 1.5f);

                return;
            }

            if (Engine.Instance.PlayerInfo.UserID == uid)
            {
                Debug.LogWarning("Could not create community menu for Player: ");
                return;
            }

            var failMsg = UIStringDatas.GetStringData(UIStringDatas.StringData.Failed);
            var req = new UserCreatureInfoRequestPacket(uid);
            req.ClassID = cid;

            var boomerang = new PacketBoomerangForGameServer<UserCreatureInfoRequestPacket,
                UserCreatureInfoConfirmPacket>(req, failMsg, failMsg, failMsg);

            m_targetMono.StartCoroutine(boomerang.Go(m_targetMono,
                OnUserCreatureInfoForCommunityMenu));
        }

        // --------------------------------------------------------------------------------------------
        public void SubmitPublicChat(ChatType type, string chat)
        {
            // Adds the line to the local chat log under the player's own name, user ID and class;
            // nothing is sent over the network here.
            var creatureName = Engine.Instance.PlayerInfo.CreatureName;
            var userID = Engine.Instance.PlayerInfo.UserID;
            var classID = new ClassID(Engine.Instance.PlayerInfo.ClassID);

            Engine.Instance.ChatManager.AddPublicChat(type, chat, creatureName, userID, classID);
        }
    }
}
