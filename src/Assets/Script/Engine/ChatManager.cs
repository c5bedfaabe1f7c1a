/*
 * Keeps the client's chat history as one newest-first list per chat type, capped at MAX_CAPACITY
 * entries, and turns incoming village, guild-agit and game-server packets into entries in it.
 * Every add goes through AddChat, which normalises the text, word-filters player messages, drops
 * blocked senders, trims the list and raises OnAddedChat and, when that type has unread entries,
 * OnNewChat. Readers such as GetMultipleTypesChats and FindUserIDClassID go through
 * GetChatEnumerator, which merges several type lists into one stream ordered by globalIndex. The
 * log dictionary is static, so every instance shares it, and constructing a new instance wipes it.
 */
namespace Assets.Script.Engine
{
    using ServerLibrary;
    using ServerLibrary.Packets;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using UnityEngine;

    public class ChatManager
    {
        /// <summary>
        /// Raised from AddChat with each log that was actually stored; not raised for messages
        /// dropped because the sender is blocked.
        /// </summary>
        public event Action<ChatLog> OnAddedChat;

        /// <summary>
        /// Raised only through OnNoticeMessage; nothing in this class calls that method itself.
        /// </summary>
        public event Action<string> OnNoticeChat;

        /// <summary>
        /// Raised through SetNewAlarm; AddChat passes true whenever the type it just added to still
        /// holds an unread log.
        /// </summary>
        public event Action<bool> OnNewChat;

        /// <summary>
        /// Replacement text handed to UnusableWorldTable.ReplaceText for player chat; ServerNotice
        /// and System text is never passed through it.
        /// </summary>
        public const string CHAT_SUBSTITUTION_TEXT = "***";
        private string m_whisperMessage;
        private string m_whisperTarget;
        /// <summary>
        /// Per-type cap used in logMaxCount; AddChat trims a list to one below this before
        /// inserting, so a list never grows past it.
        /// </summary>
        public const int MAX_CAPACITY = 100;

        /// <summary>
        /// 출력되는 로그. 최대수 아래로 유지 됨.
        /// </summary>
        private static readonly Dictionary<ChatType, List<ChatLog>> m_dicAllLogs = new Dictionary<ChatType, List<ChatLog>>();
        /// <summary>
        /// Caps looked up by AddChat on every add; the indexer throws for a missing key, so this
        /// must list every type that ClearLogs creates a list for.
        /// </summary>
        private static readonly Dictionary<ChatType, int> logMaxCount = new Dictionary<ChatType, int>
                                                                        {
                                                                            {ChatType.Village, MAX_CAPACITY},
                                                                            {ChatType.Guild, MAX_CAPACITY},
                                                                            {ChatType.Whisper, MAX_CAPACITY},
                                                                            {ChatType.ServerNotice, MAX_CAPACITY},
                                                                            {ChatType.System, MAX_CAPACITY},
                                                                            {ChatType.Party, MAX_CAPACITY},
                                                                            {ChatType.Adventure, MAX_CAPACITY},
                                                                            {ChatType.Combat, MAX_CAPACITY},
                                                                            {ChatType.GuildAgit, MAX_CAPACITY},
                                                                        };
        /// <summary>
        /// Second source of creatures for FindUserIncludeWaitingRoom, consulted only when the main
        /// creature repository has no entry for a NetID.
        /// </summary>
        private WaitingRoomCreatureHandler m_waitingRoomCreatureHandler =
            new WaitingRoomCreatureHandler();

        public string WhisperTarget
        {
            get
            {
                return m_whisperTarget;
            }
            set
            {
                m_whisperTarget = value;
            }
        }

        public string WhisperMessage
        {
            get
            {
                return m_whisperMessage;
            }
            set
            {
                m_whisperMessage = value;
            }
        }

        public WaitingRoomCreatureHandler WaitingRoomCreatureHandler
        {
            get
            {
                return m_waitingRoomCreatureHandler;
            }
        }

        public ChatManager()
        {
            // 로그를 클리어하고 리스트들을 생성해준다.
            ClearLogs();
            // 블락유저를 로드한다.
            BlockUsers.LoadFromData();
        }

        /// sorted list
        /// <param name="types">filtering chat logs</param>
        /// <returns>sorted list</returns>
        private static IEnumerator<ChatLog> GetChatEnumerator(ICollection<ChatType> types)
        {
            // A null or empty filter yields nothing rather than every type; pass ChatType.All to
            // read all lists.
            if (types == null || types.Count == 0)
            {
                yield break;
            }

            // Holds one enumerator per non-empty list, each already advanced to its first (newest)
            // entry, so Current is valid for as long as the enumerator stays in this list.
            List<IEnumerator<ChatLog>> its = new List<IEnumerator<ChatLog>>();
            foreach (var type in types)
            {
                // All overrides the rest of the filter: whatever was collected is discarded, every
                // stored list is added, and the loop stops, so {Village, All} reads the same as
                // {All}.
                if (type == ChatType.All)
                {
                    its.Clear();
                    foreach (var logsPair in m_dicAllLogs)
                    {
                        var logIt = logsPair.Value.GetEnumerator();
                        if (logIt.MoveNext())
                        {
                            its.Add(logIt);
                        }
                    }
                    break;
                }

                // Types without a stored list are skipped with a warning instead of throwing.
                if (m_dicAllLogs.ContainsKey(type))
                {
                    var logIt = m_dicAllLogs[type].GetEnumerator();
                    if (logIt.MoveNext())
                    {
                        its.Add(logIt);
                    }
                }
                else
                {
                    Debug.LogWarning("Unknown chatType: " + type);
                }
            }

            // Each round yields the Current with the largest globalIndex among the enumerators and
            // advances only that one. Lists are stored newest-first, so as long as globalIndex
            // grows with each new log, the merged stream comes out newest-first. Example: heads
            // Village 12 and Guild 15 yield 15 first, then Guild's next head is compared with 12.
            // Ties go to the later enumerator because of the <= comparison.
            while (its.Count > 0)
            {
                IEnumerator<ChatLog> lastestIt = its[0];
                for (int i = 1; i < its.Count; i++)
                {
                    if (lastestIt.Current.globalIndex <= its[i].Current.globalIndex)
                    {
                        lastestIt = its[i];
                    }
                }

                yield return lastestIt.Current;
                // An exhausted enumerator is removed, so the loop ends once every list has been
                // consumed.
                if (lastestIt.MoveNext() == false)
                {
                    its.Remove(lastestIt);
                }
            }
        }

        /// <summary>
        /// Finds the sender identity of the most recent message whose from equals creatureName
        /// exactly, across the player chat types only; System and ServerNotice are not searched.
        /// With no match, the outs are UserID.Invalid, ClassID.Invalid and null, and the method
        /// returns false.
        /// </summary>
        public bool FindUserIDClassID(string creatureName, out UserID uid, out ClassID cid, out string targetUserName)
        {
            var enumerator = GetChatEnumerator(
            new[] {ChatType.Village, ChatType.Party, ChatType.Whisper, ChatType.Guild, ChatType.Adventure, ChatType.Combat, ChatType.GuildAgit});
            while (enumerator.MoveNext())
            {
                var log = enumerator.Current;
                if (log.from == creatureName)
                {
                    uid = log.fromUid;
                    cid = log.fromCid;
                    targetUserName = log.fromUserName;
                    return true;
                }
            }

            uid = UserID.Invalid;
            cid = ClassID.Invalid;
            targetUserName = null;
            return false;
        }

        /// <summary>
        /// Looks up the sender's raw user id in BlockUsers. It is checked both when adding and when
        /// reading, so a user blocked after their message was stored is still hidden from
        /// GetMultipleTypesChats output.
        /// </summary>
        public static bool IsBlockedUser(ChatLog log)
        {
            return BlockUsers.IsBlockUser(log.fromUid.RawValue);
        }

        /// <summary>
        /// Linear scan of the ServerNotice list for the log with this globalIndex; returns its
        /// item, or null when no stored notice has that index, e.g. after trimming or clearing.
        /// </summary>
        public InventoryItem FindAcquiredNotifyItem(long globalIndex)
        {
            foreach (var log in m_dicAllLogs[ChatType.ServerNotice])
            {
                if (log.globalIndex == globalIndex)
                {
                    return log.item;
                }
            }
            return null;
        }

        /// <summary>
        /// 로그를 리셋 한다. keepChatTypes를 통해 특정 타입의 채팅을 리셋시키지 않도록 유지시킬 수 있다.
        /// </summary>
        public void ClearLogs(params ChatType[] keepChatTypes)
        {
            // With no arguments the dictionary is rebuilt with a fresh empty list for each of the
            // nine stored types; the constructor's call is what first populates it.
            if (keepChatTypes.Length == 0)
            {
                m_dicAllLogs.Clear();

                m_dicAllLogs.Add(ChatType.Village, new List<ChatLog>());
                m_dicAllLogs.Add(ChatType.Guild, new List<ChatLog>());
                m_dicAllLogs.Add(ChatType.Whisper, new List<ChatLog>());
                m_dicAllLogs.Add(ChatType.ServerNotice, new List<ChatLog>());
                m_dicAllLogs.Add(ChatType.System, new List<ChatLog>());
                m_dicAllLogs.Add(ChatType.Party, new List<ChatLog>());
                m_dicAllLogs.Add(ChatType.Adventure, new List<ChatLog>());
                m_dicAllLogs.Add(ChatType.Combat, new List<ChatLog>());
                m_dicAllLogs.Add(ChatType.GuildAgit, new List<ChatLog>());
            }
            else
            {
                // With arguments, the existing lists are emptied in place rather than replaced,
                // and lists whose type is in keepChatTypes are left untouched; e.g.
                // ClearLogs(ChatType.Whisper) empties everything except whispers.
                foreach (var log in m_dicAllLogs)
                {
                    bool keep = false;
                    for (int i = 0; i < keepChatTypes.Length; ++i)
                    {
                        if (keepChatTypes[i] == log.Key)
                        {
                            keep = true;
                            break;
                        }
                    }

                    if (keep == false)
                    {
                        log.Value.Clear();
                    }
                }
            }
        }

        /// <summary>
        /// Single entry point that stores a log. Returns the new log, or null when the sender is
        /// blocked; callers use that null to skip the speech bubble.
        /// </summary>
        private ChatLog AddChat(
            ChatType type,
            string chat,
            string from,
            string to,
            UserID? fromUid = null,
            ClassID? fromCid = null,
            string fromUserName = null,
            ItemMessageType itemMsgType_ = ItemMessageType.Shop,
            InventoryItem item = null
        )
        {
            if (m_dicAllLogs.ContainsKey(type) == false)
            {
                Debug.LogError("logs don't have ChatType: " + type);
            }

            // Null or empty text and names are stored as string.Empty, so ChatLog and later
            // comparisons never see null.
            if (string.IsNullOrEmpty(chat))
            {
                chat = string.Empty;
            }
            if (string.IsNullOrEmpty(from))
            {
                from = string.Empty;
            }
            if (string.IsNullOrEmpty(to))
            {
                to = string.Empty;
            }

            // Only player-originated types go through the word filter; notice and system text is
            // kept verbatim.
            if (type != ChatType.ServerNotice && type != ChatType.System)
            {
                UnusableWorldTable.ReplaceText(ref chat, CHAT_SUBSTITUTION_TEXT);
            }

            var log = new ChatLog(type, chat, from, to, Time.time, fromUid, fromCid, fromUserName);
            log.itemMsgType = itemMsgType_;
            log.item = item;
            // A blocked sender's message is discarded before it touches the list or raises any
            // event.
            if (IsBlockedUser(log))
            {
                return null;
            }
            // Trims the list to logMaxCount-1 entries, removing from the old end before inserting
            // at the front, so the cap still holds after the insert. Example with cap 100: at 100
            // entries it removes 1 entry starting at index 99, and the insert brings it back to
            // 100. At 50 entries the clamps give start 50 and count 0, so nothing is removed.
            m_dicAllLogs[type].RemoveRange(Mathf.Clamp(logMaxCount[type] - 1, 0, m_dicAllLogs[type].Count), Mathf.Clamp(m_dicAllLogs[type].Count - (logMaxCount[type] - 1), 0, m_dicAllLogs[type].Count));
            // The newest log goes to index 0; GetChatEnumerator relies on this newest-first order.
            m_dicAllLogs[type].Insert(0, log);
            if (OnAddedChat != null)
            {
                OnAddedChat(m_dicAllLogs[type][0]);
            }
            // The alarm fires whenever this type holds any unread log, not only when the one just
            // added is unread.
            if (HasNewChat(type))
            {
                this.SetNewAlarm(true);
            }
            return log;
        }

        // public API
        public ChatLog AddPublicChat(
            ChatType type,
            string chat,
            string from,
            UserID fromUid,
            ClassID fromCid
        )
        {
            // Public messages carry no target and no user name; fromUserName stays null.
            return AddChat(type, chat, from, null, fromUid, fromCid: fromCid);
        }

        public void AddWhisperChat(string chat, string from, string to, UserID fromUid, ClassID fromCid, string fromUserName)
        {
            AddChat(ChatType.Whisper, chat, @from, to, fromUid, fromCid: fromCid, fromUserName: fromUserName);
        }

        public void AddSystemChat(string chat)
        {
            AddChat(ChatType.System, chat, null, null);
        }

        public void AddServerNotice(string chat)
        {
            AddChat(ChatType.ServerNotice, chat, null, null);
        }

        public void AddItemAccquiredNotification(UserID uid, ClassID cid,
        string userName,
        string creatureName, ItemMessageType itemMsgType,
        InventoryItem item)
        {
            // Null items are ignored, so each non-null item gets its own notice entry.
            if (null == item)
            {
                return;
            }

            // The notice string is built with ChatLog.nextAutomaticIncresementKey, read before
            // AddChat creates the log.
            string message = ChatLog.MakeItemNotificationString(ChatLog.nextAutomaticIncresementKey, userName, creatureName, uid, cid, itemMsgType, item);

            // The creature name is stored as from, but FindUserIDClassID does not search
            // ServerNotice, so these entries never answer its lookups.
            AddChat(ChatType.ServerNotice, message, creatureName, null, uid, fromCid: cid,
                fromUserName: userName,
                itemMsgType_: itemMsgType, item: item);
        }

        /// <summary>
        /// Returns up to maxCount formatted lines, newest first, skipping blocked senders without
        /// using up the count.
        /// </summary>
        public List<string> GetMultipleTypesChats(ICollection<ChatType> types, int maxCount, bool useBBCode, bool insertTypeName, string whisperName = null)
        {
            var list = new List<string>();
            var enumerator = GetChatEnumerator(types);
            if (types.Contains(ChatType.Whisper) == false)
            {
                whisperName = null;
            }
            // Blocked entries refund the decrement. Example: with maxCount 2 and entries A
            // (blocked), B and C, A takes the count to 1 and the refund restores it to 2. B and C
            // then bring it to 0, and the next check stops the loop.
            while (enumerator.MoveNext() && maxCount-- > 0)
            {
                if (IsBlockedUser(enumerator.Current))
                {
                    ++maxCount;
                    continue;
                }

                list.Add(enumerator.Current.GetChatString(useBBCode, insertTypeName, true));
            }
            return list;

        }

        private IEnumerable<string> GetChats(ChatType type, int maxCount, bool useBBCode, bool insertTypeName, string whisperName = null)
        {
            return GetMultipleTypesChats(new[] { type }, maxCount, useBBCode, insertTypeName, whisperName);
        }

        /// <summary>
        /// True when any stored log of this type has isRead false; types without a list report
        /// false.
        /// </summary>
        public bool HasNewChat(ChatType eType)
        {
            if (false == m_dicAllLogs.ContainsKey(eType))
            {
                return false;
            }

            var logs = m_dicAllLogs[eType];

            for (var i = 0; i < logs.Count; ++i)
            {
                if (false == logs[i].isRead)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns true when the packet is one of the three chat packets handled here, and false so
        /// the caller can route it elsewhere.
        /// </summary>
        public bool ProcessVillagePacket(IPacket packet)
        {
            if (packet.ID == PacketID.VillageChat)
            {
                OnVillageChat(packet as VillageChatPacket);
            }
            else if (packet.ID == PacketID.WhisperNotify)
            {
                WhisperNotifyRecieve(packet as WhisperNotifyPacket);
            }
            else if (packet.ID == PacketID.VillageUserItemMessage)
            {
                OnVillageUserItemMessage(packet as VillageUserItemMessagePacket);
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Same routing as ProcessVillagePacket, except that VillageChat is stored as GuildAgit
        /// chat.
        /// </summary>
        public bool ProcessGuildAgitPacket(IPacket packet)
        {
            if (packet.ID == PacketID.VillageChat)
            {
                OnGuildAgitChat(packet as VillageChatPacket);
            }
            else if (packet.ID == PacketID.WhisperNotify)
            {
                WhisperNotifyRecieve(packet as WhisperNotifyPacket);
            }
            else if (packet.ID == PacketID.VillageUserItemMessage)
            {
                OnVillageUserItemMessage(packet as VillageUserItemMessagePacket);
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Handles guild, multi-battle and party chat packets from the game server and returns
        /// false for anything else.
        /// </summary>
        public bool ProcessGameServerPacekt(IPacket packet)
        {
            if (packet.ID == PacketID.GuildChattingNotify)
            {
                OnGuildChat(packet as ServerLibrary.Packets.Guild.GuildChattingNotifyPacket);
            }
            else if (packet.ID == PacketID.MultiBattleChat)
            {
                OnMultiBattleChat(packet as MultiBattleChatPacket);
            }
            else if (packet.ID == PacketID.PartyChatFromServerNotify)
            {
                NotifyPartyChat(packet as PartyChatFromServerNotifyPacket);
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The sender is resolved by NetID in the creature repository, and a message from a
        /// creature not present there is dropped entirely. A speech bubble is shown only when the
        /// log was stored, that is, when the sender is not blocked.
        /// </summary>
        private void OnVillageChat(VillageChatPacket packet)
        {
            var user = Engine.Instance.CreatureRepository.Get(packet.NetID);
            if (user == null)
            {
                return;
            }

            var log = AddPublicChat(ChatType.Village, packet.Msg, user.Name, user.UserID, new ClassID(user.ClassID));
            if (log != null)
            {
                OnShowSpeechBubble(user, log.GetChatString(true, false, false));
            }
        }

        /// <summary>
        /// Adds one server notice per item in the packet, all with the same sender data.
        /// </summary>
        private void OnVillageUserItemMessage(VillageUserItemMessagePacket packet)
        {
            for (int i = 0; i < packet.InventoryItems.Length; ++i)
            {
                AddItemAccquiredNotification(packet.UserID, packet.ClassID, packet.UserName, packet.CreatureName, packet.ItemMessageType, packet.InventoryItems[i]);
            }
        }

        private void OnGuildAgitChat(VillageChatPacket packet)
        {
            var user = Engine.Instance.CreatureRepository.Get(packet.NetID);
            if (user == null)
            {
                return;
            }

            var log = AddPublicChat(ChatType.GuildAgit, packet.Msg, user.Name, user.UserID, new ClassID(user.ClassID));
            if (log != null)
            {
                OnShowSpeechBubble(user, log.GetChatString(true, false, false));
            }
        }

        /// <summary>
        /// Guild chat carries the sender's name and ids in the packet, so there is no creature
        /// lookup and no speech bubble.
        /// </summary>
        private void OnGuildChat(ServerLibrary.Packets.Guild.GuildChattingNotifyPacket packet)
        {
            AddPublicChat(ChatType.Guild, packet.Msg, packet.CreatureName, packet.UserID, packet.ClassID);
        }

        private void OnMultiBattleChat(MultiBattleChatPacket packet)
        {
            var user = FindUserIncludeWaitingRoom(packet.NetID);
            if (user == null)
            {
                return;
            }

            // Exploration combat files chat under Combat; any other combat type files it under
            // Adventure.
            var type = Engine.Instance.CombatType == CombatType.Exploration
                ? ChatType.Combat
                : ChatType.Adventure;

            var log = AddPublicChat(type, packet.Message, user.Name, user.UserID, new ClassID(user.ClassID));
            if (log != null)
            {
                OnShowSpeechBubble(user, log.GetChatString(true, false, false));
            }
        }

        private void NotifyPartyChat(PartyChatFromServerNotifyPacket packet)
        {
        }

        /// <summary>
        /// Accepts null, so callers can pass a lookup result straight through.
        /// </summary>
        private void OnShowSpeechBubble(CreatureScript user, string message)
        {
            if (null == user)
            {
                return;
            }

            user.CreateSpeechBubble(message, 5f, false, false);
        }

        public void WhisperNotifyRecieve(WhisperNotifyPacket packet)
        {
            // Incoming whispers are always addressed to the local player's creature name.
            var to = Engine.Instance.PlayerInfo.CreatureName;
            AddWhisperChat(packet.Message, packet.SenderCreatureName, to, packet.SenderUserID, packet.SenderClassID, packet.SenderName);
        }

        public void OnNoticeMessage(string message)
        {
            if (OnNoticeChat != null)
            {
                OnNoticeChat(message);
            }
        }

        public void SetNewAlarm(bool bNew)
        {
            if (OnNewChat != null)
            {
                OnNewChat(bNew);
            }
        }

        /// <summary>
        /// Checks the main creature repository first and falls back to the waiting-room handler, so
        /// multi-battle chat from a creature known only to the waiting room still resolves; returns
        /// null if neither has the NetID.
        /// </summary>
        private CreatureScript FindUserIncludeWaitingRoom(NetID netID)
        {
            CreatureScript user = Engine.Instance.CreatureRepository.Get(netID);
            if (user != null)
            {
                return user;
            }

            user = WaitingRoomCreatureHandler.Get(netID);
            if (user != null)
            {
                return user;
            }

            return null;
        }
    }
}
