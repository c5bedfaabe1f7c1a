/*
 * Fills a reward notice popup. SetData reads every strategy reward entry from the table, sets the
 * title and tip text, and passes each entry to the renderer at the same index, highlighting the
 * one that matches the player's current strategy reward count. The close button fades the dialog
 * out.
 */
using UnityEngine;
using ServerLibrary.Packets;

public class AbyssDungeonPopupDialog : DialogComponent
{
    public UILabel titleLabel;
    public UIButton closeButton;
    public UILabel infoLabel;
    public AbyssDungeonRewardListRenderer[] m_rewardRenderers;

    public void SetData()
    {
        StrategyRewardInfo[] infos = StrategyRewardTable.GetInfos();
        titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.AbyssRewardNoticeText);
        infoLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.AbyssRewardNoticeTip);
        CreateList(infos);
    }

    void CreateList(params StrategyRewardInfo[] infos)
    {
        // A null list returns early and leaves the renderers showing whatever they held before.
        if (infos == null)
        {
            return;
        }

        byte dungeonStrategyCount = Assets.Script.Engine.Engine.Instance.ChallengeModeDataManager.AbyssDungeonRankingInfo.StrategyRewardCount;
        for (int i = 0; i < infos.Length; ++i)
        {
            // Entry i is marked current when the count equals i, so a count of 2 marks the third
            // row; entries map to renderers by position.
            m_rewardRenderers[i].SetData(i, infos[i], dungeonStrategyCount == i);
        }
    }

    public void OnClickCloseButton()
    {
        fadeOutEffect(0);
    }
}
