/*
 * Lists the guild contribution reward tiers and marks the highest tier the member's last-week
 * contribution reaches. Tier ids run from 0 up to the first id the table has no row for. SetData
 * creates one row per tier under the grid and then repositions it.
 */
using UnityEngine;
using ServerLibrary.Packets.Guild;

/// <summary>
/// 길드 공헌 보상 안내 창. 보상 단계(GuildContributionRewardTable, 0번부터)를 한 줄씩 보이고,
/// 길드원의 지난주 공헌도가 닿은 가장 높은 단계를 표시한다.
/// 줄 프리팹: 라벨 0 이름, 라벨 1 필요 공헌도, 텍스처 상자 아이콘, 토글 도달 여부.
/// </summary>
public class GuildContributeRewardDialog : DialogComponent
{
    public UILabel titleLabel;
    public UILabel contributionLabel;
    public UIContainerProxy rewardRowPrefab;
    public UIGrid rewardGrid;
    public UIButton closeButton;

    protected override void Awake()
    {
        base.Awake();

        if (closeButton != null) EventDelegate.Set(closeButton.onClick, OnClickCloseButton);
    }

    public void SetData(GuildMemberInfo info)
    {
        contributionLabel.text = info.LastWeekContribution.ToString();

        // Keeps the last id whose Min is met. With Mins of 0, 100 and 300 and a contribution of
        // 150, it ends at 1. A result of -1 means no tier is met, and then no toggle is checked.
        int reachedID = -1;
        for (int id = 0; GuildContributionRewardTable.GetGuildContributionRewardInfo(id) != null; id++)
        {
            if (info.LastWeekContribution >= GuildContributionRewardTable.GetGuildContributionRewardInfo(id).Min)
            {
                reachedID = id;
            }
        }

        for (int id = 0; ; id++)
        {
            GuildContributionRewardInfo rewardInfo = GuildContributionRewardTable.GetGuildContributionRewardInfo(id);
            if (rewardInfo == null)
            {
                break;
            }

            // Rows are appended on every call; SetData does not remove rows from an earlier call.
            UIContainerProxy row = Instantiate(rewardRowPrefab);
            row.transform.parent = rewardGrid.transform;
            row.transform.localPosition = Vector3.zero;
            row.transform.localScale = Vector3.one;
            // Zero-padded names such as 03 make name order match id order up to 99.
            row.name = id.ToString("D2");

            row.SetText(0, rewardInfo.Name);
            row.SetText(1, rewardInfo.Min.ToString());
            row.SetTextureName(rewardInfo.BoxIcon);
            if (row.toggle != null)
            {
                row.toggle.value = (id == reachedID);
            }
        }

        rewardGrid.Reposition();
    }

    private void OnClickCloseButton()
    {
        fadeOutEffect(0f);
    }
}
