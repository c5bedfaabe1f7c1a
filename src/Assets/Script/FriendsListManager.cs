/*
 * Keeps friend-related lists in memory, one list of WarppedFriendInfo per FriendListType, and lets
 * callers add, look up, update and remove entries by UserID. Every write path goes through
 * SearchSameArray, which creates an empty list for a type on first use. Reads go through GetList
 * or TryGetValue and never create one. Add, AddList and Remove raise a dirty flag that callers
 * read with DirtyFlag and reset with ClearDirty, so a consumer can refresh only after a change.
 * Update forwards the call to each entry of the FriendList type alone.
 */
using System;
using System.Collections.Generic;
using ServerLibrary.Packets;

namespace Assets.Script
{
    public class FriendsListManager
    {
        public const float SERVER_REFRESH_TIME = 10f;

        public float LastRefreshTime { get; set; }
        /// <summary>
        /// Lists are created lazily per type, so a type absent here has never been written; a type
        /// present may still hold an empty list after Clear.
        /// </summary>
        private readonly Dictionary<FriendListType, List<WarppedFriendInfo>> m_friendInfos = new Dictionary<FriendListType, List<WarppedFriendInfo>>();

        /// <summary>
        /// Raised by Add, each AddList and Remove; lowered only by ClearDirty and ClearFriendInfos.
        /// </summary>
        private bool m_dirtyFlag;

        private void SetDirty()
        {
            m_dirtyFlag = true;
        }

        public void ClearDirty()
        {
            m_dirtyFlag = false;
        }

        public bool DirtyFlag()
        {
            return m_dirtyFlag;
        }

        public void Update()
        {
            List<WarppedFriendInfo> list;
            bool success = m_friendInfos.TryGetValue(FriendListType.FriendList, out list);
            // TryGetValue leaves list null when the FriendList type has never been created, so
            // nothing is updated until the first write to that type.
            if (list == null)
                return;

            for (int i = 0; i < list.Count; i++)
            {
                list[i].Update();
            }
        }

        public bool HasSameTypeList(FriendListType type)
        {
            List<WarppedFriendInfo> list;
            return m_friendInfos.TryGetValue(type, out list);
        }

        /// <summary>
        /// Appends without checking for duplicate UserIDs, unlike Add, so a user sent twice appears
        /// twice; the dirty flag is raised even for an empty array.
        /// </summary>
        public void AddList(FriendListType type, WarppedFriendInfo[] data)
        {
            List<WarppedFriendInfo> oldArray = SearchSameArray(type);
            oldArray.AddRange(data);
            SetDirty();
        }

        public void AddList(FriendListType type, FriendInfo[] data)
        {
            AddList(type, friendInfoToWarppedFriendInfos(data));
        }

        /// <summary>
        /// Wraps each packet entry in a WarppedFriendInfo, keeping array order; an empty input
        /// yields an empty array.
        /// </summary>
        WarppedFriendInfo[] friendInfoToWarppedFriendInfos(FriendInfo[] list)
        {
            List<WarppedFriendInfo> tempFriendInfos = new List<WarppedFriendInfo>();

            for (int i = 0; i < list.Length; i++)
            {
                tempFriendInfos.Add(new WarppedFriendInfo(list[i]));
            }

            return tempFriendInfos.ToArray();
        }

        public void AddList(FriendListType type, RandomFriendInfo[] data)
        {
            AddList(type, randomFriendInfoToWarppedFriendInfos(data));
        }

        WarppedFriendInfo[] randomFriendInfoToWarppedFriendInfos(RandomFriendInfo[] list)
        {
            List<WarppedFriendInfo> tempFriendInfos = new List<WarppedFriendInfo>();

            for (int i = 0; i < list.Length; i++)
            {
                tempFriendInfos.Add(new WarppedFriendInfo(list[i]));
            }

            return tempFriendInfos.ToArray();
        }

        /// <summary>
        /// Returns before the dirty flag is raised when an entry with the same UserID is already in
        /// that type's list; otherwise appends info. The list for the type is created even when
        /// nothing ends up added.
        /// </summary>
        public void Add(FriendListType type, WarppedFriendInfo info)
        {
            List<WarppedFriendInfo> oldArray = SearchSameArray(type);
            for (int i = 0; i < oldArray.Count; i++)
            {
                if (oldArray[i].m_info.UserID == info.m_info.UserID)
                {
                    return;
                }
            }

            oldArray.Add(info);
            SetDirty();
        }

        /// <summary>
        /// 리스트에서 유저 인덱스와 상대 인덱스가 같은것을 FriendInfo에 넣어준다.
        /// </summary>
        /// <param name="type">FriendList,GuildAdMemberList,LfgList</param>
        /// <param name="id">상대의 유저인덱스</param>
        /// <returns></returns>
        public WarppedFriendInfo IndexToFriendInfo(FriendListType type, UserID id)
        {
            // A missing type yields an empty array here, so the loop falls straight through to the
            // default result.
            WarppedFriendInfo[] tempFriendList = GetList(type);

            for (int i = 0; i < tempFriendList.Length; i++)
            {
                if (tempFriendList[i].m_info.UserID == id)
                {
                    return tempFriendList[i];
                }
            }

            // Callers get a new default-constructed entry rather than null when no UserID matches,
            // so null cannot be used to test for absence.
            return new WarppedFriendInfo();
        }

        public void FriendInfoDataChange(FriendListType type, WarppedFriendInfo info)
        {
            // Every entry whose UserID matches receives the copy, not only the first.
            WarppedFriendInfo[] tempFriendList = GetList(type);

            for (int i = 0; i < tempFriendList.Length; i++)
            {
                if (tempFriendList[i].m_info.UserID == info.m_info.UserID)
                {
                    tempFriendList[i].m_info.UserID = info.m_info.UserID;
                    tempFriendList[i].m_info.ClassID = info.m_info.ClassID;
                    tempFriendList[i].m_info.Level = info.m_info.Level;
                    tempFriendList[i].m_info.ConnectTime = info.m_info.ConnectTime;
                    tempFriendList[i].m_info.RemainSec = info.m_info.RemainSec;
                    tempFriendList[i].m_info.RemainTime = info.m_info.RemainTime;
                    tempFriendList[i].m_info.UserName = info.m_info.UserName;
                    tempFriendList[i].m_info.CreatureName = info.m_info.CreatureName;
                    tempFriendList[i].m_info.IsSend = info.m_info.IsSend;
                    tempFriendList[i].m_info.IsOnline = info.m_info.IsOnline;
                    tempFriendList[i].m_info.VillageID = info.m_info.VillageID;
                    tempFriendList[i].m_info.GuildID = info.m_info.GuildID;
                    tempFriendList[i].m_info.GuildName = info.m_info.GuildName;
                    // Runs after RemainSec was copied, so it uses the new value: with RemainSec
                    // 30, blockSendTicketUntil becomes DateTime.Now plus 30 seconds.
                    tempFriendList[i].blockSendTicketUntil = DateTime.Now.AddSeconds(tempFriendList[i].m_info.RemainSec);
                }
            }
        }

        /// <summary>
        /// listType is set to FriendList before the search, so a false return still leaves that
        /// value; on a match, the first list in dictionary enumeration order that holds the id
        /// wins.
        /// </summary>
        public bool FindListType(UserID id, out FriendListType listType)
        {
            listType = FriendListType.FriendList;

            foreach (KeyValuePair<FriendListType, List<WarppedFriendInfo>> pair in m_friendInfos)
            {
                for (int i = 0; i < pair.Value.Count; i++)
                {
                    if (pair.Value[i].m_info.UserID == id)
                    {
                        listType = pair.Key;
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Searches every list type, so a user in any of them counts, not only one in the
        /// FriendList type.
        /// </summary>
        public bool IsMyFriend(UserID id)
        {
            foreach(KeyValuePair<FriendListType, List<WarppedFriendInfo>> pair in m_friendInfos)
            {
                for(int i=0;i<pair.Value.Count; i++)
                {
                    if (pair.Value[i].m_info.UserID == id)
                        return true;
                }
            }
            return false;
        }

        public void Clear(FriendListType type)
        {
            // Goes through SearchSameArray, so clearing a type that never existed creates an empty
            // list for it, after which HasSameTypeList returns true.
            List<WarppedFriendInfo> list = SearchSameArray(type);
            list.Clear();
        }

        /// <summary>
        /// Compares UserID.RawValue and removes only the first match; the dirty flag is raised
        /// whether or not an entry was removed.
        /// </summary>
        public void Remove(FriendListType type, WarppedFriendInfo info)
        {
            List<WarppedFriendInfo> oldArray;
            bool success = m_friendInfos.TryGetValue(type, out oldArray);
            if (!success)
            {
                return;
            }

            for (int i = 0; i < oldArray.Count; i++)
            {
                if (oldArray[i].m_info.UserID.RawValue == info.m_info.UserID.RawValue)
                {
                    oldArray.RemoveAt(i);
                    break;
                }
            }
            
            SetDirty();
        }

        /// <summary>
        /// 해당 리스트가 없으면 새로 만들어 FriendList에 추가해주며, 있으면 기존의 List를 리턴한다.
        /// </summary>
        /// <param name="type">FriendList,GuildAdMemberList,LfgList</param>
        /// <returns></returns>
        List<WarppedFriendInfo> SearchSameArray(FriendListType type)
        {
            List<WarppedFriendInfo> array;

            bool success = m_friendInfos.TryGetValue(type, out array);
            if (!success)
            {
                array = new List<WarppedFriendInfo>();
                m_friendInfos.Add(type, array);
            }
            return array;
        }

        /// <summary>
        /// 요청한 리스트타입에 해당하는 리스트를 반환하여준다.
        /// </summary>
        /// <param name="type">FriendList,GuildAdMemberList,LfgList</param>
        /// <returns></returns>
        public WarppedFriendInfo[] GetList(FriendListType type)
        {
            List<WarppedFriendInfo> list;
            if (!m_friendInfos.TryGetValue(type, out list))
                return new WarppedFriendInfo[0];
            // ToArray copies the list, so resizing or reassigning slots of the returned array
            // leaves the stored list unchanged.
            return list.ToArray();
        }

        /// <summary>
        /// 친구 목록을 모두 지운다.
        /// </summary>
        public void ClearFriendInfos()
        {
            // Drops the lists themselves, not just their contents, so every type reads as missing
            // until written again; the dirty flag is lowered here rather than raised.
            m_friendInfos.Clear();
            m_dirtyFlag = false;
        }
    }
}
