/*
 * Lists the rewards for one combat type and highlights the row that covers the viewer's own
 * standing. Start builds the list once: it picks a title for the combat type, fetches the reward
 * entries, and fills a pool of RewardDescRenderer children. For each combat type it reads the
 * viewer's rank and the total participant count from the engine, and derives a percentage. Rows
 * then compare against either the absolute rank or that percentage.
 */
using System.Collections.Generic;
using Assets.Script.Common;
using ServerLibrary.Packets;
using UnityEngine;

public class RewardsListDialog : DialogComponent
{
    public UILabel titleLabel;

    public UIButton closeButton;

    public UIGrid rendererContainer;

    public RewardDescRenderer rewardsRendererPrefab;

    public UIGrid UiGrid;

    public GameObject[] lines;

    public System.Action OnMyRank;

    private CombatType combatType;
    private readonly List<RewardDescRenderer> renderers = new List<RewardDescRenderer>();
    
    private bool rankChk = true;

    protected override void Start()
    {
        base.Start();
        
        // Only the first matching row shows the own-rank marker. That row calls OnMyRank, which
        // clears rankChk, so every later SetData call in the loop receives false.
        OnMyRank += OnSetMyRankChk;
        Invalidate();
    }

    /// <summary>
    /// 보상리스트 보여줄 CombatType 설정
    /// </summary>
    public void SetData(CombatType combatType_)
    {
        // This must run before Start, because Start reads combatType through Invalidate.
        combatType = combatType_;
    }

    /// <summary>
    /// 오브젝트 클릭 시 호출되는 메소드
    /// </summary>
    public void OnButtonClick(GameObject button)
    {
        if (closeButton.gameObject == button)
        {
            fadeOutEffect();
        }
    }

    private void Invalidate()
    {
        string titleString = null;

        switch (combatType)
        {
            case CombatType.Defence:
                titleString = UIStringDatas.GetStringData(UIStringDatas.StringData.RewardListDialogAbyssDungeonReward);
                break;

            case CombatType.InfinityTower:
                titleString = UIStringDatas.GetStringData(UIStringDatas.StringData.RewardListDialogInfinityTowerReward);
                break;

            case CombatType.FreeForAll:
                titleString = UIStringDatas.GetStringData(UIStringDatas.StringData.RewardListDialogFreeForAllReward);
                break;

            case CombatType.EliteRaid:
                titleString = UIStringDatas.GetStringData(UIStringDatas.StringData.RewardListDialogEliteRaidReward);
                break;

            case CombatType.GuildBattle:
                titleString = UIStringDatas.GetStringData(UIStringDatas.StringData.GuildBattleWeekCompensation);
                break;

            case CombatType.GuildWarFare:
                titleString = UIStringDatas.GetStringData(UIStringDatas.StringData.GuildWarFareWeekReward);
                break;

            // A combat type without a reward title closes the dialog without building any rows.
            default:
                fadeOutEffect();
                return;
        }

        titleLabel.text = titleString;

        List<RewardDesc> list = RewardDescTable.GetRewardListByCombatType(combatType);

        SetRenderers(list);

    }

    private void SetRenderers(List<RewardDesc> list)
    {
        if (rewardsRendererPrefab == null)
            return;

        if (list == null)
            return;

        // The loop starts at the current pool size, so only missing renderers are created and
        // existing ones are reused by index.
        for (var i = renderers.Count; i < list.Count; i++)
        {
            RewardDescRenderer renderer = NGUITools.AddChild(rendererContainer.gameObject, rewardsRendererPrefab.gameObject).GetComponent<RewardDescRenderer>();

            renderers.Add(renderer);
        }

        // When the viewer has no rank, -1 stays in both values, and -1 falls outside any row range
        // starting at 0 or above.
        int percentage = -1; //비율계산
        int myRank = -1;   //내 랭크
        int total = 0;    //총 인원

        switch (combatType)
        {
            case CombatType.FreeForAll:
                myRank = Assets.Script.Engine.Engine.Instance.ChallengeModeDataManager.FreeForAllInfoConfirmPacketInfo.Ranking;
                total = Assets.Script.Engine.Engine.Instance.ChallengeModeDataManager.FreeForAllInfoConfirmPacketInfo.TotalUserCount;
                break;

            case CombatType.InfinityTower:
                myRank = Assets.Script.Engine.Engine.Instance.ChallengeModeDataManager.InfinityTowerData.Ranking;
                total = Assets.Script.Engine.Engine.Instance.ChallengeModeDataManager.InfinityTowerData.TotalUserCount;
                break;

            case CombatType.Defence:
                myRank = Assets.Script.Engine.Engine.Instance.ChallengeModeDataManager.AbyssDungeonRankingInfo.Ranking;
                total = Assets.Script.Engine.Engine.Instance.ChallengeModeDataManager.AbyssDungeonRankingInfo.TotalUserCount;
                break;

            case CombatType.EliteRaid:
                myRank = Assets.Script.Engine.Engine.Instance.ChallengeModeDataManager.EliteRaidInfoData.Ranking;
                total = Assets.Script.Engine.Engine.Instance.ChallengeModeDataManager.EliteRaidInfoData.TotalUserCount;
                break;

            case CombatType.GuildBattle:
                myRank = Assets.Script.Engine.Engine.Instance.ChallengeModeDataManager.GuildRankingInfoData.Ranking;
                total = Assets.Script.Engine.Engine.Instance.ChallengeModeDataManager.GuildRankingInfoData.TotalGuildCount;
                break;

            case CombatType.GuildWarFare:
          
                // A guild warfare rank of zero or below is treated as unranked and becomes -1.
                myRank = Assets.Script.Engine.Engine.Instance.GuildManager.GetGuildWarfareRankingInfo().Ranking > 0
                    ? Assets.Script.Engine.Engine.Instance.GuildManager.GetGuildWarfareRankingInfo().Ranking
                    : -1;
                total = Assets.Script.Engine.Engine.Instance.GuildManager.TotalWarfareGuildRankingCount;
                break;
        }


        // The division is integer division before Floor: rank 37 of 500 gives 3700 / 500 = 7.
        if (myRank > 0)
            percentage = (int)UnityEngine.Mathf.Floor(myRank * 100 / total);

        for (int i = 0; i < list.Count; i++)
        {
            // RankingNumber rows are compared with the absolute rank; all other rows use the
            // percentage.
            if (list[i].Reward_Formula == RewardDescTable.RewardFormulaType.RankingNumber)
            {
                renderers[i].SetData(list[i], rankChk, myRank, OnMyRank);
            }
            else
            {
                renderers[i].SetData(list[i], rankChk, percentage, OnMyRank);
            }
        }
    }

    private void OnSetMyRankChk()
    {
        // This only ever clears the flag; nothing here sets it back to true.
        if (rankChk == true)
            rankChk = false;
    }
}
