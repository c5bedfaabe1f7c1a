/*
 * Shows the reward list of a PvP league, with one toggle per league class, starting on the
 * player's own class. Switching a toggle on stores its index and calls Invalidate. Invalidate
 * looks up that class's reward rows, grows the grid's pool of renderers as needed, and fills each
 * renderer with the player's ranking or percentile. The player's standing is passed as known only
 * when the viewed class is the player's own. OnMyRank is handed to each renderer, and invoking it
 * clears rankChk.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.Script.Engine;
using System.Linq;
using ServerLibrary.Packets;

public class LeagueRewardInfoDialog : DialogComponent
{
    public RewardDescRenderer   rewardDescRendererPrefab;
    public UIButton             exitButton;
    public UIToggle[]           toggles;
    public UILabel[]            toggleLabels;
    public UIGrid               list;
    public System.Action        OnMyRank;
    int                         currentLeagueClass;
    /// <summary>
    /// Reset to true on every Invalidate; cleared for other leagues or through OnMyRank.
    /// </summary>
    bool                        rankChk                 = true;

    protected override void Start()
    {
        base.Start();
        for (int i = 0; i < toggleLabels.Length; i++)
        {
            toggleLabels[i].text = UIDefines.GetPVPLeagueRankShort(i);
        }

        // The clamp upper bound is the last toggle index, so a league class at or above the toggle
        // count selects the last toggle.
        currentLeagueClass = Mathf.Clamp(Engine.Instance.ChallengeModeDataManager.AsyncPVPLeagueInfo.LeagueClass, 0, toggles.Length - 1);

        // Marks the player's league toggle as the one that starts checked.
        toggles[currentLeagueClass].startsActive = true;
        OnMyRank += OnSetMyRankChk;
    }

    List<Transform> GetAllRenderers(int count)
    {
        // The pool only grows: children are added until there are count of them, and Invalidate
        // hides surplus ones rather than destroying them.
        if (list.transform.childCount < count)
        {
            for (int i = 0, create = count - list.transform.childCount; i < create; i++)
            {
                NGUITools.AddChild(list.gameObject, rewardDescRendererPrefab.gameObject).GetComponent<RewardDescRenderer>();
            }
            // Asks the grid to lay out again because new children were added.
            list.repositionNow = true;
        }

        return list.GetChildList();
    }

    void Invalidate()
    {
        int percent     = -1;
        int ranking     = -1;
        rankChk         = true;

        if (this.currentLeagueClass == Engine.Instance.ChallengeModeDataManager.AsyncPVPLeagueInfo.LeagueClass)
        {
            ranking  = Engine.Instance.ChallengeModeDataManager.AsyncPVPLeagueInfo.Ranking;
            // A ranking below 1 means no rank, so percent stays -1.
            if (ranking < 1)
            {
                percent = -1;
            }
            else
            {
                // Integer percentile, for example ranking 37 of 500 users gives 3700 / 500 = 7.
                percent = (int)Mathf.Floor(ranking * 100 / Engine.Instance.ChallengeModeDataManager.AsyncPVPLeagueInfo.TotalUser);                
            }
        }
        else
        {
            rankChk = false;
        }

        List<RewardDesc> infoList = RewardDescTable.GetRewardListByLeagueClass(this.currentLeagueClass);
        List<Transform> list      = GetAllRenderers(infoList.Count());

        for (int i = 0; i < list.Count; i++)
        {
            list[i].gameObject.SetActive(true);

            if (i < infoList.Count)
            {
                // Rows using the Ranking formula get the raw ranking; all other formulas get the
                // percentile.
                if (infoList.ElementAt(i).Reward_Formula == RewardDescTable.RewardFormulaType.Ranking)
                {
                    list[i].GetComponent<RewardDescRenderer>().SetData(infoList.ElementAt(i), rankChk, ranking, OnMyRank);
                }
                else
                {
                    list[i].GetComponent<RewardDescRenderer>().SetData(infoList.ElementAt(i), rankChk, percent, OnMyRank);
                }                                
            }
            else
            {
                list[i].gameObject.SetActive(false);
            }
        }
    }

    public void OnChangedToggle(GameObject go)
    {
        // A change that leaves this toggle off is ignored, so only a toggle being switched on
        // decides the league.
        if (go.GetComponent<UIToggle>().value == false)
        {
            return;
        }

        for (int i = 0; i < toggles.Length; i++)
        {
            if (go == toggles[i].gameObject)
            {
                this.currentLeagueClass = i;
                break;
            }
        }

        Invalidate();
    }

    public void OnButtonClick(GameObject go)
    {
        if (go == this.exitButton.gameObject)
        {
            fadeOutEffect();
        }
    }

    void OnSetMyRankChk()
    {
        if (rankChk == true)
            rankChk = false;
    }
}
