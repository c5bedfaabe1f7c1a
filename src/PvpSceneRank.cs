/*
 * Fills a result screen's title labels and per-player rows for raid, abyss, free-for-all and
 * exploration results. Each list setter activates one row of m_playerInfos per matching entry and
 * hands the data to that row's SetData, so m_playerInfos needs at least as many rows as there are
 * entries. Rows are never deactivated here, so rows activated by an earlier call stay visible. The
 * abyss variant places rows by the shared Util ranking list instead of by data order, then calls
 * Util.OnAbyssListClear.
 */
using UnityEngine;

using Assets.Script;
using Assets.Script.Engine;

using ServerLibrary.Packets;
using System;
using System.Collections.Generic;

public class PvpSceneRank : MonoBehaviour
{
    public UILabel[] m_titleLabels;
    public ResultCharacterInfoRenderer[] m_playerInfos;

    public void SetTitle(string[] titleString)
    {
        // Titles are applied only when the counts match exactly. A mismatch leaves every label
        // unchanged.
        if (m_titleLabels.Length != titleString.Length)
        {
            return;
        }

        for (int i = 0; m_titleLabels.Length > i; ++i)
        {
            m_titleLabels[i].text = titleString[i];
        }
    }

    public void SetRaidRankList(MultiBattleRewardData[] infos, System.Action<int, UserID> RequestFriendInvitePacket)
    {
        for (int i = 0; i < infos.Length; ++i)
        {
            m_playerInfos[i].gameObject.SetActive(true);
            
            m_playerInfos[i].SetData( 
                                    i
                                    , infos[i]                              
                                    );

            // The handler is assigned with =, which replaces any handler the row already had.
            m_playerInfos[i].FriendAddRequest = RequestFriendInvitePacket;
        }
    }

    public void SetAbyssRankList(DefenceBattleRewardData[] datas, System.Action<int, UserID> RequestFriendInvitePacket)
    {
        // A null ranking list is treated as empty, and an empty list activates no rows.
        List<Util.abyssPlayerRankingInfos> rank = Util.AbyssPlayersRankingList ?? new List<Util.abyssPlayerRankingInfos>();
        for (int i = 0; i < datas.Length; ++i)
        {
            CreatureScript creature = Engine.Instance.CreatureRepository.Get(datas[i].NetID);
            for (int j = 0; j < rank.Count; ++j)
            {
                // Players are matched to ranking slots by creature name, so row j follows ranking
                // order rather than the order of datas. For example, a player found at ranking
                // index 2 fills row 2 whatever its position in datas.
                if (creature.Name == rank[j].creatureName)
                {
                    m_playerInfos[j].gameObject.SetActive(true);
                    m_playerInfos[j].SetData(j, creature.Name, datas[i].IsAIPlayer, datas[i].IsMyself, creature.UserID, rank[j].damagePercent);
                    // This setter adds the handler with +=, while the raid setter assigns it with
                    // =.
                    m_playerInfos[j].FriendAddRequest += RequestFriendInvitePacket;
                }
            }
        }
        Util.OnAbyssListClear();
    }
    
    public void SetFreeForAllRankList(FreeForAllScore[] AllScores)
    {
        for (int i = 0; i < AllScores.Length; i++)
        {
            m_playerInfos[i].gameObject.SetActive(true);

            m_playerInfos[i].SetData( 
                                    i,
                                    AllScores[i]
                                    );                                   
        }
    }

    public void SetExplorationRankList(ExplorationBattleRewardData[] infos)
    {        
        for (int i = 0; i < infos.Length; ++i)
        {
            m_playerInfos[i].gameObject.SetActive(true);

            m_playerInfos[i].SetData( 
                                    i,
                                    infos[i]
                                    );
        }
    }
}
