/*
 * Represents one chat message and turns it into display text: either the plain text as stored, or
 * BBCode with an optional channel prefix, a format string per chat type and a clickable sender
 * link. Links take the form "USER.uid.cid" or "ITEM.index". MakeBBCodeLink writes them and
 * TryParseUrl splits them back into a type and its parameters. Each instance takes the next value
 * of a process-wide counter as its globalIndex. Format strings are read once from UIStringDatas
 * when the class is first used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ServerLibrary.Packets;
using Assets.Script.Common;

using Assets.Script.Common;

namespace Assets.Script.Engine
{
    public class ChatLog
    {
        /// <summary>
        /// Separates the link type from its parameters and the parameters from each other, so
        /// TryParseUrl splits any dot inside a parameter into extra pieces.
        /// </summary>
        public const char CHAT_LINK_SEPARATOR = '.';
        public const string CHAT_LINK_USER_TYPE_PRIFIX = "USER";
        public const string CHAT_LINK_ITEM_TYPE_PRIFIX = "ITEM";

        /// <summary>
        /// For chat, {0} receives the sender text and {1} the message. The two item formats instead
        /// receive the sender link, the acquisition text and the item link.
        /// </summary>
        static readonly string myChatFormat = UIStringDatas.GetStringData(UIStringDatas.StringData.MyChatFormat);
        static readonly string villageChatFormat = UIStringDatas.GetStringData(UIStringDatas.StringData.VillageChatFormat);
        static readonly string guildChatFormat = UIStringDatas.GetStringData(UIStringDatas.StringData.GuildChatFormat);
        static readonly string partyChatFormat = UIStringDatas.GetStringData(UIStringDatas.StringData.PartyChatFormat);
        static readonly string whisperListenChatFormat = UIStringDatas.GetStringData(UIStringDatas.StringData.WhisperListenChatFormat);
        static readonly string whisperSayChatFormat = UIStringDatas.GetStringData(UIStringDatas.StringData.WhisperSayChatFormat);
        static readonly string serverNoticeChatFormat = UIStringDatas.GetStringData(UIStringDatas.StringData.ServerNoticeChatFormat);
        static readonly string systemChatFormat = UIStringDatas.GetStringData(UIStringDatas.StringData.SystemChatFormat);
        static readonly string adventureChatFormat = UIStringDatas.GetStringData(UIStringDatas.StringData.AdventureChatFormat);
        static readonly string combatChatFormat = UIStringDatas.GetStringData(UIStringDatas.StringData.BattleChatFormat);
        static readonly string itemAcquiredNotifyFormat = UIStringDatas.GetStringData(UIStringDatas.StringData.ItemAcquiredNotifyFormat);
        static readonly string itemAcquiredNotifyLevelUpFormat = UIStringDatas.GetStringData(UIStringDatas.StringData.ItemAcquiredNotifyLevelUpFormat);

        /// <summary>
        /// Static and never reset here, so indices rise across every ChatLog created during the
        /// process lifetime.
        /// </summary>
        public static long nextAutomaticIncresementKey { get; private set; } = 0;

        public readonly long globalIndex;
        public readonly ChatType type;
        public readonly string chat;
        public readonly string from;
        public readonly string to;
        public readonly float time;
        public readonly UserID fromUid;
        public readonly ClassID fromCid;
        public readonly string fromUserName;

        /// <summary>
        /// These fields stay mutable after construction. GetChatString rewrites isRead, and the
        /// constructor leaves the item fields unset.
        /// </summary>
        public ItemMessageType itemMsgType;
        public InventoryItem item;
        public bool isRead;
        public ChatLog(ChatType type_, string chat_, string from_, string to_, float time_,
            UserID? fromUid_ = null, ClassID? fromCid_ = null, string fromUserName_ = null)
        {
            globalIndex = nextAutomaticIncresementKey++;
            type = type_;
            chat = chat_;
            from = from_;
            to = to_;
            time = time_;
            // Missing ids become Invalid. GetUserLinkString and ConcatUserIDClassID treat Invalid
            // as meaning there is no link data.
            fromUid = fromUid_ ?? UserID.Invalid;
            fromCid = fromCid_ ?? ClassID.Invalid;
            fromUserName = fromUserName_;
            isRead = false;
        }

        /// <summary>
        /// Splits the link on the separator and decides by the first piece; the remaining pieces go
        /// into parameters. "USER.12.3" gives User with {"12","3"}, "ITEM.7" gives Item with {"7"},
        /// and a bare "USER" gives User with an empty array. Null, empty or unknown input returns
        /// None and leaves parameters null.
        /// </summary>
        public static ChatLinkType TryParseUrl(string link, out string[] parameters)
        {
            parameters = null;
            if (string.IsNullOrEmpty(link))
                return ChatLinkType.None;

            List<string> strings = link.Split(CHAT_LINK_SEPARATOR).ToList();
            switch (strings[0])
            {
                case CHAT_LINK_USER_TYPE_PRIFIX:
                    parameters = new string[strings.Count - 1];
                    strings.CopyTo(1, parameters, 0, strings.Count - 1);
                    return ChatLinkType.User;
                case CHAT_LINK_ITEM_TYPE_PRIFIX:
                    parameters = new string[strings.Count - 1];
                    strings.CopyTo(1, parameters, 0, strings.Count - 1);
                    return ChatLinkType.Item;
                default:
                    return ChatLinkType.None;
            }
        }

        /// <summary>
        /// Wraps text in an underlined BBCode url whose target is the type prefix, a dot and url.
        /// For User with no url, the text itself becomes the parameter: "Bob" gives
        /// [url=USER.Bob][u]Bob[/u][/url]. Item always uses url, and any other type throws.
        /// </summary>
        static string MakeBBCodeLink(ChatLinkType linkType, string text, string url = null)
        {
            if (linkType == ChatLinkType.User)
            {
                if (string.IsNullOrEmpty(url))
                    return String.Format("[url={0}.{1}][u]{1}[/u][/url]", CHAT_LINK_USER_TYPE_PRIFIX, text);
                return String.Format("[url={0}.{1}][u]{2}[/u][/url]", CHAT_LINK_USER_TYPE_PRIFIX, url, text);
            }
            else if (linkType == ChatLinkType.Item)
            {
                return String.Format("[url={0}.{1}][u]{2}[/u][/url]", CHAT_LINK_ITEM_TYPE_PRIFIX, url, text);
            }

            throw new System.ArgumentOutOfRangeException("linkType");
        }

        public static string MakeItemNotificationString(long globalIndex, string username, string creaturename
            , UserID uid, ClassID cid, ItemMessageType itemGetType, InventoryItem item)
        {
            // The link shows "creature(user)". If either id is Invalid the link data is empty, so
            // MakeBBCodeLink falls back to that display text as the link parameter.
            string userLink = string.Format("{0}({1})", creaturename, username);
            string userLinkData = ConcatUserIDClassID(uid, cid);
            string userLinkComponent = MakeBBCodeLink(ChatLinkType.User, userLink, userLinkData);
            // The item name is wrapped in its grade colour code, always looked up for the Equip
            // category, and closed with [-]. The link parameter is globalIndex written in decimal.
            string itemLinkComponent = MakeBBCodeLink(ChatLinkType.Item
                , $"{UIDefines.ItemGradeToColorCode(item.Info.Grade, ItemCategory.Equip)}{item.Name}[-]", globalIndex.ToString());
            // Only ItemGetLevelUp selects the level-up format; every other acquisition type uses
            // the plain format.
            string format = (itemGetType == ItemMessageType.ItemGetLevelUp) ? itemAcquiredNotifyLevelUpFormat : itemAcquiredNotifyFormat;
            return String.Format(format, userLinkComponent, UIDefines.GetItemAccquiredBy(itemGetType, item.Level), itemLinkComponent);
        }

        /// <summary>
        /// For example, ids 12 and 3 give "12.3". If either id is Invalid the result is empty.
        /// </summary>
        public static string ConcatUserIDClassID(UserID uid, ClassID cid)
        {
            return (uid != UserID.Invalid && cid != ClassID.Invalid)
                ? $"{uid.m_id}{CHAT_LINK_SEPARATOR}{cid.m_id}" : string.Empty;
        }

        /// <summary>
        /// Sets isRead to overwriteIsRead on every call, even in plain mode, so passing false marks
        /// the log unread. Plain mode returns the stored text unescaped. BBCode mode escapes player
        /// text and picks a format by chat type and by whether the sender is the local player.
        /// </summary>
        public string GetChatString(bool isBBCode = false, bool insertTypeName = false, bool overwriteIsRead = true)
        {
            isRead = overwriteIsRead;
            if (!isBBCode)
                return chat;

            string prefix = string.Empty;
            // Whispers always get a channel prefix; other types get one only when insertTypeName
            // is set. ServerNotice and System have no case here, so their prefix stays empty.
            if (insertTypeName || type == ChatType.Whisper)
            {
                switch (type)
                {
                    case ChatType.Village:
                        prefix = "[" + UIStringDatas.GetStringData(UIStringDatas.StringData.ChatTargetVillage) + "] ";
                        break;
                    case ChatType.Guild:
                        prefix = "[" + UIStringDatas.GetStringData(UIStringDatas.StringData.ChatTargetGuild) + "] ";
                        break;
                    case ChatType.Whisper:
                        prefix = "[" + UIStringDatas.GetStringData(UIStringDatas.StringData.ChatTargetWhisper) + "] ";
                        break;
                    case ChatType.Party:
                        prefix = "[" + UIStringDatas.GetStringData(UIStringDatas.StringData.ChatTargetParty) + "] ";
                        break;
                    case ChatType.Adventure:
                        prefix = "[" + UIStringDatas.GetStringData(UIStringDatas.StringData.ChatTargetAdventure) + "] ";
                        break;
                    case ChatType.Combat:
                        prefix = "[" + UIStringDatas.GetStringData(UIStringDatas.StringData.ChatTargetBattle) + "] ";
                        break;
                    case ChatType.GuildAgit:
                        prefix = "[" + UIStringDatas.GetStringData(UIStringDatas.StringData.VillageGuildAgit) + "] ";
                        break;
                }
            }

            switch (type)
            {
                // Notice and system lines ignore the prefix and insert chat without escaping, so
                // any markup in their text is kept.
                case ChatType.ServerNotice:
                    return string.Format(serverNoticeChatFormat, GetUserLinkString(), chat);
                case ChatType.System:
                    return string.Format(systemChatFormat, GetUserLinkString(), chat);                
                case ChatType.Whisper:
                    // Comparing the sender with the local player chooses between the outgoing and
                    // incoming whisper formats.
                    if (fromUid == Engine.Instance.PlayerInfo.UserID)
                    {
                        return string.Format(whisperSayChatFormat, prefix + GetUserLinkString(), Util.EscapeBBCode(chat));
                    }
                    else
                    {
                        return string.Format(whisperListenChatFormat, prefix + GetUserLinkString(), Util.EscapeBBCode(chat));
                    }
                case ChatType.Guild:
                    if (fromUid == Engine.Instance.PlayerInfo.UserID)
                        return string.Format(guildChatFormat, prefix + GetUserLinkString(), Util.EscapeBBCode(chat));
                    else
                        return string.Format(guildChatFormat, prefix + GetUserLinkString(), Util.EscapeBBCode(chat));
                case ChatType.Party:
                    if (fromUid == Engine.Instance.PlayerInfo.UserID)
                        return string.Format(partyChatFormat, prefix + GetUserLinkString(), Util.EscapeBBCode(chat));
                    else
                        return string.Format(partyChatFormat, prefix + GetUserLinkString(), Util.EscapeBBCode(chat));
                case ChatType.Adventure:
                    if (fromUid == Engine.Instance.PlayerInfo.UserID)
                        return string.Format(adventureChatFormat, prefix + GetUserLinkString(), Util.EscapeBBCode(chat));
                    else
                        return string.Format(adventureChatFormat, prefix + GetUserLinkString(), Util.EscapeBBCode(chat));
                case ChatType.Combat:
                    if (fromUid == Engine.Instance.PlayerInfo.UserID)
                        return string.Format(combatChatFormat, prefix + GetUserLinkString(), Util.EscapeBBCode(chat));
                    else
                        return string.Format(combatChatFormat, prefix + GetUserLinkString(), Util.EscapeBBCode(chat));
                // Village, GuildAgit and any type without its own case use myChatFormat for the
                // local player's lines and villageChatFormat for everyone else's.
                case ChatType.Village:
                case ChatType.GuildAgit:
                default:
                    if (fromUid == Engine.Instance.PlayerInfo.UserID)
                        return string.Format(myChatFormat, prefix + GetUserLinkString(), Util.EscapeBBCode(chat));
                    else
                        return string.Format(villageChatFormat, prefix + GetUserLinkString(), Util.EscapeBBCode(chat));
            }
        }

        /// <summary>
        /// Builds the sender label for BBCode output and links it when the ids allow. The locals
        /// uid and cid start as the sender's ids. For the player's own whispers they are replaced
        /// by the recipient's, so the link points at the other side of the conversation.
        /// </summary>
        private string GetUserLinkString()
        {
            string name;
            UserID uid = this.fromUid; 
            ClassID cid = this.fromCid; 

            switch (type)
            {
            case ChatType.ServerNotice:
                    return UIStringDatas.GetStringData(UIStringDatas.StringData.ServerNoticeChatName);
            case ChatType.System:
                    return UIStringDatas.GetStringData(UIStringDatas.StringData.SystemChatName);
            case ChatType.Whisper:
                if (fromUid == Engine.Instance.PlayerInfo.UserID)
                {
                    string userName;
                    // If the lookup by the recipient's name succeeds with a user name, the label
                    // becomes "to(userName)". Otherwise the label is just the escaped to name.
                    if (Engine.Instance.ChatManager.FindUserIDClassID(to, out uid, out cid, out userName) && userName != null)
                    {
                        name = string.Format("{0}({1})", Util.EscapeBBCode(to), Util.EscapeBBCode(userName));
                    }
                    else
                    {
                        name = Util.EscapeBBCode(to);
                    }
                }
                else
                {
                    if (fromUserName != null)
                    {
                        name = string.Format("{0}({1})", Util.EscapeBBCode(from), Util.EscapeBBCode(fromUserName));
                    }
                    else
                    {
                        name = Util.EscapeBBCode(from);
                    }
                }
                break;
            case ChatType.Village:
            case ChatType.Party:
            case ChatType.Guild:
            case ChatType.Adventure:
            case ChatType.Combat:
            case ChatType.GuildAgit:
            default:
                name = Util.EscapeBBCode(from);
                break;
            }

            // Links only when both ids are valid and the UserID is not the local player's, so the
            // player's own label stays plain text. Notices and system lines have already returned
            // and are never linked.
            if (uid != UserID.Invalid && cid != ClassID.Invalid && uid != Engine.Instance.PlayerInfo.UserID)
                return MakeBBCodeLink(ChatLinkType.User, name, ConcatUserIDClassID(uid, cid));
            return name;
        }
    }
}
