/*
 * Keeps a fixed set of eight score rows for a multi-battle HUD and a NetID-keyed table of members.
 * Rows are created once in Awake and then only shown, hidden and refilled. Score updates rewrite
 * rows in array order and record each member's row in itemNumber, which later death updates use.
 * Names and CreatureInfo come from the CombatHUDLeftBlockMultiBattle that Awake fetches from the
 * parent object.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Assets.Script.Engine;
using ServerLibrary.Packets;

public class PartyScoreContainer : MonoBehaviour
{
    /// <summary>
    /// Pairs a row GameObject with its PartyScoreItem so the component is looked up only once, at
    /// creation.
    /// </summary>
    private class ItemInfo
    {
        public ItemInfo(GameObject gameObject, PartyScoreItem partyScoreItem)
        {
            GameObject = gameObject;
            PartyScoreItem = partyScoreItem;
        }

        public GameObject GameObject { get; private set; }
        public PartyScoreItem PartyScoreItem { get; private set; }
    }

    /// <summary>
    /// Per-member state kept across score updates: isDeed is the last death state shown, and
    /// itemNumber is the row the member was last drawn in.
    /// </summary>
    public class MemberInfo
    {
        public NetID NetID;
        public int itemNumber;
        public int RankCount;
        public int KillCount;
		public long RankScore;
        public string Name;
        public bool isDeed;
        public CreatureInfo info;
        public int sampleId;
    }

    public struct Scores
    {
		public GuildID GuildID;
        public long RankScore;
    }
    public UIGrid       uiGrid;
    public GameObject   itemObj;

    private int m_itemObjTotal;
    private readonly List<ItemInfo> m_itemList = new List<ItemInfo>();
    private readonly Dictionary<NetID, MemberInfo> m_membersInfo = new Dictionary<NetID, MemberInfo>();
    private CombatHUDLeftBlockMultiBattle m_combatHudLeftBlock;
    /// <summary>
    /// Index of the next row OnStartItemSetting fills. It advances by one per call, and OnClear
    /// does not reset it.
    /// </summary>
    private int count;

    void Awake()
    {
        m_combatHudLeftBlock = transform.parent.GetComponent<CombatHUDLeftBlockMultiBattle>();
        // The row count is fixed at eight; later updates only toggle and refill these rows.
        m_itemObjTotal = 8;

        for (int i = 0; i < m_itemObjTotal; i++)
        {
            var item = NGUITools.AddChild(uiGrid.gameObject, itemObj);
            item.name = i.ToString();

            ItemInfo itemInfo = new ItemInfo(item, item.GetComponent<PartyScoreItem>());
            m_itemList.Add(itemInfo);
            // New rows start hidden until data arrives for them.
            m_itemList[i].GameObject.SetActive(false);
        }
    }

    public void Init()
    {
        OnClear();
    }

    public void OnStartItemSetting(CreatureInfo creatureInfo)
    {
        // Both combat types fill the row the same way, with rank shown as '-' and zero kills and
        // score.
        if (Engine.Instance.CombatType == CombatType.FreeForAll)
        {
            m_itemList[count].PartyScoreItem.onSetData("-", 0, 0, creatureInfo);
        }
        else
        {
            m_itemList[count].PartyScoreItem.onSetData("-", 0, 0, creatureInfo);
        }
        m_itemList[count].PartyScoreItem.onSetDeed(false);
        m_itemList[count].GameObject.SetActive(true);
        count++;
    }

    public void OnSetAllItemList(FreeForAllScore[] scores)
    {
        // Ranks are dense: a rank only rises when a score differs from the one before it, so
        // scores 300, 300, 200 get ranks 1, 1, 2. Rows past scores.Length are hidden, and entries
        // past the eighth row are not drawn.
        long tempScore = -1;
        int scoreRank = 0;
        
        for (int i = 0; i < m_itemList.Count; i++)
        {
            if (i < scores.Length)
            {
                m_itemList[i].GameObject.SetActive(true);
                // True when the member is already known. An unknown NetID gets a new entry whose
                // name comes from PlayerInfo for the local player and from the HUD block
                // otherwise.
                bool isNullPlayer = m_membersInfo.ContainsKey(scores[i].NetID);
                if(isNullPlayer == false)
                {
                    MemberInfo memberInfo = new MemberInfo();
                    memberInfo.NetID = scores[i].NetID;
                    memberInfo.isDeed = false;

                    if(memberInfo.NetID == Engine.Instance.Player.NetID)
                    {
                        memberInfo.Name = Engine.Instance.PlayerInfo.CreatureName;
                    }
                    else
                    {
                        memberInfo.Name = m_combatHudLeftBlock.GetCreatureName(scores[i].NetID);
                    }

                    m_membersInfo.Add(scores[i].NetID, memberInfo);
                }

                m_membersInfo[scores[i].NetID].KillCount = scores[i].KillCount;
                m_membersInfo[scores[i].NetID].RankScore = scores[i].RankScore;
                // The death state is carried over from the member table so a refill does not clear
                // a dead member's overlay.
                var isDeed = m_membersInfo[scores[i].NetID].isDeed;
                
                if (tempScore != scores[i].RankScore)
                {
                    scoreRank++;
                    tempScore = scores[i].RankScore;
                }

                m_itemList[i].PartyScoreItem.onSetData(scoreRank.ToString(), scores[i].KillCount, scores[i].RankScore, m_combatHudLeftBlock.GetCreatureInfo(scores[i].NetID));
                m_itemList[i].PartyScoreItem.onSetDeed(isDeed);

                // Stored so OnSetDeed can find this member's row without searching.
                m_membersInfo[scores[i].NetID].itemNumber = i;
            }
            else
            {
                m_itemList[i].GameObject.SetActive(false);
            }
        }
    }

    public void OnGuildSetAllItemList(GuildMemberScore[] scores)
    {
        // Same flow as OnSetAllItemList, fed by guild member scores: dense ranks, lazily created
        // member entries, and rows hidden past the list.
        long tempScore = -1;
        int scoreRank = 0;

        for (int i = 0; i < m_itemList.Count; i++)
        {
            if (i < scores.Length)
            {
                m_itemList[i].GameObject.SetActive(true);
                bool isNullPlayer = m_membersInfo.ContainsKey(scores[i].NetID);
                if (isNullPlayer == false)
                {
                    MemberInfo memberInfo = new MemberInfo();
                    memberInfo.NetID = scores[i].NetID;
                    memberInfo.isDeed = false;

                    if (memberInfo.NetID == Engine.Instance.Player.NetID)
                    {
                        memberInfo.Name = Engine.Instance.PlayerInfo.CreatureName;
                    }
                    else
                    {
                        memberInfo.Name = m_combatHudLeftBlock.GetCreatureName(scores[i].NetID);
                    }

                    m_membersInfo.Add(scores[i].NetID, memberInfo);
                }

                m_membersInfo[scores[i].NetID].KillCount = scores[i].KillCount;
                m_membersInfo[scores[i].NetID].RankScore = scores[i].RankScore;
                var isDeed = m_membersInfo[scores[i].NetID].isDeed;

                if (tempScore != scores[i].RankScore)
                {
                    scoreRank++;
                    tempScore = scores[i].RankScore;
                }

                m_itemList[i].PartyScoreItem.onSetData(scoreRank.ToString(), scores[i].KillCount, scores[i].RankScore, m_combatHudLeftBlock.GetCreatureInfo(scores[i].NetID));
                m_itemList[i].PartyScoreItem.onSetDeed(isDeed);

                m_membersInfo[scores[i].NetID].itemNumber = i;
            }
            else
            {
                m_itemList[i].GameObject.SetActive(false);
            }
        }
    }

    public void onJoinCreature(CreatureInfo creatureInfo)
    {
        // The creature is handed to the HUD block, the source that score updates use for names and
        // CreatureInfo.
        m_combatHudLeftBlock.AddCreatureInfo(creatureInfo);
        
        MemberInfo memberInfo = new MemberInfo();
        memberInfo.KillCount = 0;
        memberInfo.RankScore = 0;
        memberInfo.isDeed = false;
        memberInfo.NetID = creatureInfo.NetID;

        // Replaces any entry already present for this NetID, e.g. one a score update already
        // created.
        m_membersInfo[creatureInfo.NetID] = memberInfo;
    }

    /// <summary>
    /// CombatJoinHandler 일때 자신을 제외한 다른 멤버가 나갔을때 , CombatLeaveHandler 일때는 본인이 나간 경우 받는 패킷
    /// </summary>
    /// <param name="id"></param>
    public void OnReaveCreature(NetID id)
    {
        // An unknown NetID is ignored. The member's row stays as drawn until the next score update
        // rewrites it.
        if (!m_membersInfo.ContainsKey(id))
        {
            return;
        }

        m_membersInfo.Remove(id);
    }

    /// <summary>
    /// 사망 체크하기
    /// </summary>
    public void OnSetDeed(NetID id, bool isDeed)
    {
        if(m_membersInfo == null || m_membersInfo.Count == 0)
        {
            return;
        }

        // Only a change of state is applied. For the local player nothing is stored or drawn. For
        // others, the assignment inside the call stores the new state and passes it to the row
        // given by itemNumber, which is 0 until a score update sets it.
        if (m_membersInfo.ContainsKey(id) && m_membersInfo[id].isDeed != isDeed)
        {
            if (id != Engine.Instance.Player.NetID)
            {
                m_itemList[m_membersInfo[id].itemNumber].PartyScoreItem.onSetDeed(m_membersInfo[id].isDeed = isDeed);
            }
        }
    }

    public void OnClear()
    {
        // Rows are only hidden when more than one exists; the members are kept in that case
        // too.
        if(m_itemList.Count <=  1)
        {
            return;
        }

        for(int i = 0; i < m_itemList.Count; i ++)
        {
            // The hidden rows stay in m_itemList and are reused by later updates.
            m_itemList[i].GameObject.SetActive(false);
        }

        m_membersInfo.Clear();
    }
}
