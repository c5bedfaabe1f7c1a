/*
 * Popup that lists one entry per produced-item group; picking an entry passes its group id to the
 * caller's callback and fades the popup out.
 */
using System;
using UnityEngine;

public class MakingTypeSelectDialog : DialogComponent
{
    public InventoryRenderer inventoryRendererPrefab;
    public UIGrid uiGrid;
    public UILabel titleLabel;

    private Action<int> m_OnClickRenderer;

    public void SetData(int[] groupIDs, Action<int> onClickRenderer)
    {
        titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.MakingLegendItemPopupTitle);
        m_OnClickRenderer = onClickRenderer;
        CreateList(groupIDs);
    }

    private void CreateList(params int[] groupIDs)
    {
        for (int i = 0; i < groupIDs.Length; i++)
        {
            var items = ItemProducedTable.GetByGroupId(groupIDs[i]);
            // Groups with no recipes get no entry.
            if (items.Length <= 0)
            {
                continue;
            }

            InventoryRenderer renderer = Instantiate(inventoryRendererPrefab);
            renderer.transform.parent = uiGrid.transform;
            renderer.transform.localPosition = Vector3.zero;
            renderer.transform.localScale = Vector3.one;
            // The icon comes from the first recipe's RewardID, read as an item id.
            renderer.setData(new ItemTableID(items[0].RewardID), groupIDs[i]);
            renderer.m_SeletClickEvent = OnClickRenderer;
        }

        uiGrid.Reposition();
    }

    public void OnClickRenderer(int producedGroupId)
    {
        if (m_OnClickRenderer != null)
            m_OnClickRenderer(producedGroupId);

        // The popup fades out after every pick, whether or not a callback was set.
        fadeOutEffect(0f);
    }

    public void OnClickCloseButton()
    {
        fadeOutEffect(0f);
    }
}
