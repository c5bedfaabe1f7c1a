/*
 * Lists what one option prefix gives at each set count. The title comes from the prefix's
 * set-count-2 entry, and the grid gets one SelectOptionInfoRenderer row per set count.
 */
using Assets.Script.Engine.Option;
using UnityEngine;

public class SelectOptionInfoDialog : DialogComponent
{
    public SelectOptionInfoRenderer m_selectOptionInfoRendererPrefab;

    public UILabel m_titleLabel;
    public UIGrid m_uiGrid;

    public void SetData(DynamicOptionPrefixType prefixType)
    {
        var prefixId = ((int)prefixType);
        var prefixInfo = ItemPrefixCombineTable.Get(prefixId, 2);
        m_titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.SelectOptionInfoTitle, prefixInfo.m_prefixTypeText);

        const int OPTION_SET_MIN = 2;
        const int OPTION_SET_MAX = 7;

        // The upper bound is exclusive, so five rows are made, for set counts 2 through 6.
        for (int i = OPTION_SET_MIN; i < OPTION_SET_MAX; ++i)
        {
            var renderer = Instantiate(m_selectOptionInfoRendererPrefab) as SelectOptionInfoRenderer;
            renderer.transform.parent = m_uiGrid.transform;
            renderer.transform.localPosition = UnityEngine.Vector3.zero;
            renderer.transform.localScale = UnityEngine.Vector3.one;
            renderer.SetData(prefixId, i);
        }
        m_uiGrid.Reposition();
    }

    public void OnClickCloseButton()
    {
        fadeOutEffect(0f);
    }
}
