/*
 * Fills a scroll grid with copies of template renderers for rewards and runs an optional callback
 * when the confirm button is pressed. Each SetData overload sets the title and confirm labels,
 * adds clones under m_scrollGrid, and stores the callback that OnButtonClick later invokes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoodsRewardDialog : DialogComponent
{
    public UILabel m_TitleLabel;
    public UILabel m_ConFirmLabel;
    public UIGrid m_scrollGrid;
    public UIButton m_ConFirmButton;

    /// <summary>
    /// Templates: index 0 is cloned for reward entries, index 1 for costume entries.
    /// </summary>
    public GameObject[] m_itemRenderer;

    

    public System.Action ConFirmAction;
    private GoodsRewardType m_goodsRewardType;

    public enum GoodsRewardType
    {
        TYPE_TREASURECHEST,
        TYPE_COSTUME,
        TYPE_GUILDRANKINGPOINT,
        /// <summary>
        /// Shares the underlying value of TYPE_TREASURECHEST, so the two names compare equal.
        /// </summary>
        TYPE_BOXREWARD = TYPE_TREASURECHEST,
    }

    public GoodsRewardDialog()
    {
    }

    public void SetData(GoodsRewardType type, List<RewardInfo> list,Action conFirmAction = null)
    {
        m_goodsRewardType = type;
        m_TitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.TreasureBoxOpen);
        m_ConFirmLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm);
        // One clone per reward. Names carry a three-digit index, so entry 7 becomes
        // TreasureChestRenderer007. An empty list adds no rows.
        for (int i = 0; i < list.Count; i++)
        {
            GameObject instance = GameObject.Instantiate(m_itemRenderer[0].gameObject) as GameObject;
            instance.name = "TreasureChestRenderer" + i.ToString("000");
            instance.transform.parent = m_scrollGrid.transform;
            instance.transform.localScale = Vector3.one;

            RewardItemRenderer target = instance.GetComponent<RewardItemRenderer>();
            target.SetData(list[i]);
        }

        ConFirmAction = conFirmAction;
    }

    public void SetData(GoodsRewardType type, RewardInfo info, Action conFirmAction = null)
    {
        m_goodsRewardType = type;
        m_TitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.TreasureBoxOpen);
        m_ConFirmLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm);

        GameObject instance = GameObject.Instantiate(m_itemRenderer[0].gameObject) as GameObject;
        instance.name = "TreasureChestRenderer" + 0.ToString("000");
        instance.transform.parent = m_scrollGrid.transform;
        instance.transform.localScale = Vector3.one;

        RewardItemRenderer target = instance.GetComponent<RewardItemRenderer>();
        target.SetData(info);

        ConFirmAction = conFirmAction;
    }

    public void SetData(GoodsRewardType type, InventoryRenderer info, Action conFirmAction = null)
    {
        m_goodsRewardType = type;
        m_TitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.CostumeOpen);
        m_ConFirmLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm);

        // Always adds exactly three costume renderers, parented to the grid.
        for (int i = 0; i < 3; i++)
        {
            GameObject instance = GameObject.Instantiate(m_itemRenderer[1].gameObject) as GameObject;
            instance.name = "CostumeRenderer" + i.ToString("000");
            instance.transform.parent = m_scrollGrid.transform;
            instance.transform.localScale = Vector3.one;
        }

        ConFirmAction = conFirmAction;
    }


    /// <summary>
    /// The dialog fades out on any click routed here; the callback runs only for the confirm
    /// button.
    /// </summary>
    public void OnButtonClick(GameObject target)
    {
        if (m_ConFirmButton.gameObject == target)
        {
            if (ConFirmAction != null)
                ConFirmAction();
        }
        fadeOutEffect();
    }

}
