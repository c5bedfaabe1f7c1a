/*
 * Shows a list of reward items in a grid, either the costume-reward contents of a
 * `CostumeRewardInfo` or explicit item and stack-item ID arrays. Each public `SetData` calls
 * `Initialize` to clear the grid and reset the renderer list, then `SetItemListSort` to centre
 * short lists. It then calls `RendererInstantiate` once per entry to parent a scaled copy of the
 * renderer prefab under the grid. Equipment entries also get an NGUI colour-tagged grade string
 * built from the item's grade.
 */
using System.Collections.Generic;
using Assets.Script;
using Assets.Script.Engine;
using UnityEngine;
using Assets.Script.Common;

using Assets.Script.Common;

/// <summary>
/// Dialog whose grid content is rebuilt on every `SetData` call. Only the title and information
/// labels can be changed from outside.
/// </summary>
public class ItemListDialog : DialogComponent
{
    [SerializeField]
    private UILabel m_titleLabel;

    [SerializeField]
    private UILabel m_informationLabel;

    [SerializeField]
    private UILabel m_confirmButtonLabel;

    [SerializeField]
    private UIGrid m_grid;

    [SerializeField]
    private RewardItemRenderer m_renderer;

    /// <summary>
    /// Holds the renderers created since the last `Initialize`. It is replaced by a fresh list on
    /// each rebuild.
    /// </summary>
    private List<RewardItemRenderer> m_renderers;

    /// <summary>
    /// Lists with fewer entries than this are centred by `SetItemListSort`. Longer lists keep the
    /// grid's existing pivot and position.
    /// </summary>
    private int m_maxItemListCount = 5;

    public void SetData(CostumeRewardInfo data)
    {
        m_titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.CostumeList);
        // The information text depends only on the `IsAllReceive` flag of the reward data.
        m_informationLabel.text = data.IsAllReceive ? UIStringDatas.GetStringData(UIStringDatas.StringData.CostumeGoods1) : UIStringDatas.GetStringData(UIStringDatas.StringData.CostumeGoodsAll);

        Initialize();
        // The count passed here includes group entries that the loop below may skip as invalid, so
        // it can exceed the number of renderers created. For example, 2 packages plus 1 stack
        // package gives 3, which is below 5, so the grid is centred.
        SetItemListSort(data.GetMaxPackageCount() + data.StackItemPackageInfo.Length);

        var items = data.GetItemList();
        for (int i = 0; i < items.Length; i++)
        {
            // Each entry's max item group is resolved to a concrete item-table ID for the player's
            // class. If no item fits that class, the result is `ItemTableID.Invalid` and the entry
            // is skipped.
            var itemID = new ItemTableID(ItemGroupTable.Get(items[i].MaxItemInfo, Engine.Instance.PlayerInfo.ClassID));

            if (itemID == ItemTableID.Invalid)
            {
                continue;
            }

            var renderer = RendererInstantiate();
            // The grade text spans from the entry's min group to its max group, for example "B -
            // S" when the grades differ.
            renderer.SetData(ItemTable.GetItemInfo(itemID), MakeGradeText(items[i].MinItemInfo, items[i].MaxItemInfo));
        }

        // Stack packages are appended after all equipment renderers, so they always appear last in
        // the grid.
        for (int i = 0; i < data.StackItemPackageInfo.Length; i++)
        {
            var renderer = RendererInstantiate();
            renderer.SetData(data.StackItemPackageInfo[i]);
        }

    }

    /// <summary>
    /// Resolves both group IDs for the player's class and looks up their item infos. The colour
    /// code always comes from the max grade. With equal grades the text is colour + grade + "[-]".
    /// Otherwise it is colour + min grade + " - " + max grade + "[-]", where "[-]" closes the NGUI
    /// colour tag.
    /// </summary>
    string MakeGradeText(int minItemID, int maxItemID)
    {
        string displayGradeString = string.Empty;

        int minItemClass     = ItemGroupTable.Get(minItemID, Engine.Instance.PlayerInfo.ClassID);
        int maxItemClass     = ItemGroupTable.Get(maxItemID, Engine.Instance.PlayerInfo.ClassID);
        ItemInfo minItemInfo = ItemTable.GetItemInfo(new ItemTableID(minItemClass));
        ItemInfo maxItemInfo = ItemTable.GetItemInfo(new ItemTableID(maxItemClass));

        if (minItemInfo.Grade == maxItemInfo.Grade)
        {
            displayGradeString =  UIDefines.ItemGradeToColorCode(maxItemInfo.Grade, ItemCategory.Equip) + UIDefines.SystemGradeToDisplayGrade(maxItemInfo.Grade) + "[-]";
        }
        else
        {
            displayGradeString =  UIDefines.ItemGradeToColorCode(maxItemInfo.Grade, ItemCategory.Equip) + UIDefines.SystemGradeToDisplayGrade(minItemInfo.Grade) + " - " + UIDefines.SystemGradeToDisplayGrade(maxItemInfo.Grade) +"[-]";
        }

        return displayGradeString;
    }

    /// <summary>
    /// Maps group IDs to class-specific item infos and drops groups that resolve to
    /// `ItemTableID.Invalid`. The returned array can therefore be shorter than the input.
    /// </summary>
    ItemInfo[] ItemGroupArrayToItemInfoArray(int[] itemGroupIds)
    {
        var result = new List<ItemInfo>();

        for (int i = 0; i < itemGroupIds.Length; i++)
        {
            var itemID = new ItemTableID(ItemGroupTable.Get(itemGroupIds[i], Engine.Instance.PlayerInfo.ClassID));

            if (itemID != ItemTableID.Invalid)
            {
                result.Add(ItemTable.GetItemInfo(itemID));
            }
        }

        return result.ToArray();
    }

    /// <summary>
    /// IDs whose table lookup returns null are skipped without a placeholder, so the grid shows
    /// only known items.
    /// </summary>
    public void SetData(ItemTableID[] itemList, StackItemTableID[] stackItemList)
    {
        Initialize();
        SetItemListSort(itemList.Length + stackItemList.Length);

        for (int i = 0; i < itemList.Length; i++)
        {
            var info = ItemTable.GetItemInfo(itemList[i]);

            if (info == null)
            {
                continue;
            }

            var renderer = RendererInstantiate();
            // Builds a single grade string, such as colour + "S" + "[-]", because an explicit item
            // has one fixed grade.
            var grade = string.Format("{0}{1}[-]", UIDefines.ItemGradeToColorCode(info.Grade, ItemCategory.Equip), UIDefines.SystemGradeToDisplayGrade(info.Grade));
            renderer.SetData(info, grade);
        }

        for (int i = 0; i < stackItemList.Length; i++)
        {
            var info = StackItemTable.GetInfo(stackItemList[i]);

            if (info == null)
            {
                continue;
            }

            var renderer = RendererInstantiate();
            renderer.SetData(info);
        }
    }

    /// <summary>
    /// Only ever switches to a centred pivot at the origin. A count of 5 or more leaves whatever
    /// pivot and position the grid already has.
    /// </summary>
    public void SetItemListSort(int count)
    {
        if (count < m_maxItemListCount)
        {
            m_grid.GetComponent<UIGrid>().pivot = UIWidget.Pivot.Center;
            m_grid.GetComponent<UIGrid>().transform.localPosition = new Vector3(0f, 0f, 0f);
        }
    }

    public void SetTitle(string title)
    {
        m_titleLabel.text = title;
    }

    public void SetInformation(string information)
    {
        m_informationLabel.text = information;
    }

    private void Initialize()
    {
        // Removes the previous renderers from the grid's hierarchy before new ones are added under
        // it.
        m_grid.transform.DetachChildren();
        m_renderers   = null;
        m_renderers   = new List<RewardItemRenderer>();
        m_confirmButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm);
    }

    private RewardItemRenderer RendererInstantiate()
    {
        // Renderers are shrunk to 0.8 on all axes after being parented under the grid.
        var renderer = Instantiate(m_renderer);

        renderer.transform.parent = m_grid.transform;
        renderer.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);

        m_renderers.Add(renderer);

        return renderer;
    }

    /// <summary>
    /// 확인 버튼
    /// </summary>
    public void OnButtonClick(GameObject target)
    {
        fadeOutEffect(0f);
    }
}
