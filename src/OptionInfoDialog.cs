/*
 * Lists the value range of every option in a description entry, one row per dynamic value ID.
 * OpenDaialog clears the previous rows and sets the labels. For each ID it then reads the first
 * and last table values and shows them as a range, and scrollViewpositionReset lays the rows out
 * and scrolls back to the start.
 */
using System.Collections.Generic;
using System.Linq;
using ServerLibrary.Packets;
using UnityEngine;

public class OptionInfoDialog : DialogComponent
{
    public UIGrid m_scrollViewGrid;
    public UIPanel m_scrollViewPanel;
    UIScrollView m_scrollViewTarget;

    public OptionInfoRenderer m_optionInfoRenderer;
    private readonly List<OptionInfoRenderer> m_rendererList = new List<OptionInfoRenderer>();

    public UILabel titleName;
    public UILabel itempLabel;
    public UILabel selectLabel;

    public void OpenDaialog(OptionDescriptionTable.Info descriptionInfo)
    {
        // Destroy only takes effect at the end of the frame, so the old rows are also detached
        // from the grid to keep them out of the repositioning below.
        DestroyRenderer();

        m_scrollViewGrid.transform.DetachChildren();

        SetstringData();

        // With no description entry the list stays empty, but the labels are still set.
        if (descriptionInfo == null)
        {
            return;
        }

        for (int i = 0; i < descriptionInfo.DynamicValueIDs.Count(); i++)
        {
            ItemDynamicOptionID id = new ItemDynamicOptionID(descriptionInfo.DynamicValueIDs[i]);
            ItemDynamicValue valueInfo = ItemDynamicValueTable.GetItemDynamicValue(id);
            global::Assets.Script.Engine.Option.OptionValue startValue =
                ItemDynamicValueTable.GetOptionInfo(id, 0);
            // Index 0 and Count - 1 are the two ends of the value table; for example, a table of 5
            // values gives the range from entry 0 to entry 4.
            global::Assets.Script.Engine.Option.OptionValue endValue =
                ItemDynamicValueTable.GetOptionInfo(id, valueInfo.Count - 1);

   
            string optionInfo = startValue.GetValue() + " ~ " + endValue.GetValue();

       
            OptionInfoRenderer renderer = Instantiate(m_optionInfoRenderer);
            // Zero-padded names such as OptionInfoRenderer007 keep alphabetical and numeric order
            // the same.
            renderer.name = "OptionInfoRenderer" + i.ToString("000");
            renderer.transform.parent = m_scrollViewGrid.transform;
            renderer.transform.localScale = Vector3.one;
            renderer.SetData(startValue.GetDesc(), optionInfo);
            m_rendererList.Add(renderer);
        }
        scrollViewpositionReset();
    }

    public void scrollViewpositionReset()
    {
        m_scrollViewTarget = m_scrollViewPanel.transform.GetComponent<UIScrollView>();

        m_scrollViewPanel.Refresh();
        m_scrollViewGrid.Reposition();

        // Refresh and Reposition settle the layout first, then a drag amount of zero moves the
        // view to its start.
        m_scrollViewTarget.SetDragAmount(0, 0, false);
    }

    private void DestroyRenderer()
    {
        for (int i = 0; i < m_rendererList.Count; i++)
        {
            OptionInfoRenderer renderer = m_rendererList[i];
            renderer.Dispose();
        }

        m_rendererList.Clear();
    }

    private void SetstringData()
    {
        titleName.text = UIStringDatas.GetStringData(UIStringDatas.StringData.OptionDescriptionIndex);
        itempLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.OptionRangeList);
        selectLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm);
    }
}
