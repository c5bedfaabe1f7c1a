/*
 * Shows one exploration reward: SetData picks the total or the fast exploration wording and adds
 * one item renderer for the reward under the grid. OnExit fades the dialog out.
 */
using Assets.Script.Engine;
using ServerLibrary.Packets;
using UnityEngine;
using Assets.Script.Common;

public class ExplorationRewardDialog : DialogComponent
{    
    public EliteRaidItemRenderer m_itemRenderer;
    public UILabel m_missionInfoLabel;
    public UILabel m_titleLabel;
    public UIGrid m_scrollListParentGrid;

    public void OnExit()
    {
        fadeOutEffect(0f);

    }

    public void SetData(RewardType type, int reward, bool isTotal)
    {
        if (isTotal)
        {
            m_missionInfoLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.TotalExplorationRewardTxt);
            m_titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.TotalExplorationRewardLabel);
        }
        else
        {
            m_missionInfoLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.FastExplorationRewardTxt);
            m_titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.FastExplorationRewardLabel);
        }
        SetRewardList(type, reward);
    }

    private void SetRewardList(RewardType type, int reward)
    {
        // Each call adds another renderer and keeps the earlier ones. The grid is enabled and
        // repositioned so the new child is laid out.
        var itemRenderer = Instantiate(m_itemRenderer);
        itemRenderer.transform.parent = m_scrollListParentGrid.transform;
        itemRenderer.transform.localScale = Vector3.one;
        itemRenderer.SetData(type , reward);

        m_scrollListParentGrid.enabled = true;
        m_scrollListParentGrid.Reposition();
    }    

}
