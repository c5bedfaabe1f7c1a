/*
 * Hosts the crafting screen: a top goods bar plus one tab per produced type, with each tab showing
 * its own dialog. SetData creates the bar once, builds every tab dialog and the tab buttons on the
 * first call, and only reselects a tab on later calls. Tab positions tie the pieces together:
 * m_makingLegendDialogPos, m_makingHeavenDialogPos and the keys of m_makingItemDialogs each hold a
 * 0-based tab index, and OnClickTabButton and GetRefreshAction compare the selected index against
 * them. A produced ID passed to SetData goes to the first stack-item tab shown afterward and is
 * then cleared.
 */
using UnityEngine;
using System.Collections.Generic;
using Assets.Script.Common;

public class MakingDialog : DialogComponent {
    public TopGoodsBar m_topGoodsBarPrefeb;

    public MakingLegendItemDialog m_makingLegendItemDialogPrefab;
    public MakingStackItemDialog m_makingStackItemDialogPrefab;

    public TabContainer m_tabContainer;
    public UILabel m_noticeLabel;

    private int m_makingLegendDialogPos;
    private MakingLegendItemDialog m_makingLegendDialog;

    private int m_makingHeavenDialogPos;
    private MakingLegendItemDialog m_makingHeavenDialog;

    private TopGoodsBar m_topGoodsBar;

    /// <summary>
    /// -1 means no tab is chosen yet, so any index gets past the same-tab check in
    /// OnClickTabButton.
    /// </summary>
    private int m_selectedTabIndex = -1;
    private int m_selectedProducedID;

    private readonly Dictionary<int, MakingStackItemDialog> m_makingItemDialogs = new Dictionary<int, MakingStackItemDialog>();
    private bool m_makingDialogsCreated;
    
    public void SetData(int selectedTabIndex, int selectedProducedId)
    {
        // The bar is created once and wired to close, open-shop and refresh handlers on this
        // dialog.
        if (m_topGoodsBar == null)
        {
			m_topGoodsBar = Instantiate(m_topGoodsBarPrefeb) as TopGoodsBar;
			m_topGoodsBar.transform.parent = this.transform;
			m_topGoodsBar.transform.localScale = Vector3.one;
            m_topGoodsBar.SetData(UIStringDatas.GetStringData(UIStringDatas.StringData.MakingTitle), OnClickCloseButton, OnCreateShopDialog, RefreshMakingData);
        }
        
        m_selectedProducedID = selectedProducedId;
        if (m_makingDialogsCreated)
        {
            // Resetting to -1 makes OnClickTabButton run even when the same tab is requested
            // again, so that tab reloads with the new produced ID.
            m_selectedTabIndex = -1;
            m_tabContainer.selectedTabbuttonIndex = selectedTabIndex;
            OnClickTabButton(selectedTabIndex);
            return;
        }
        m_makingDialogsCreated = true;
        CreateMakingDialogs(selectedTabIndex);
    }

    private void CreateMakingDialogs(int selectedIndex)
    {
        var produceType = ItemProducedTable.GetAllDataByProdecedType();

        string[] tabNameString = new string[produceType.Count];

        // Legend Dialog 생성.

        foreach (KeyValuePair<ProducedType, ItemProducedTable.TabData> keyValue in produceType)
        {
            // Table positions are 1-based, so position 1 becomes tab 0.
            int createPosition = keyValue.Value.position - 1;
            // With the immortality tab flag at 0 and the ultimate tab flag nonzero, Legend_Equip
            // is moved to the last tab. With 4 produced types, for example, it becomes index 3
            // whatever its table position is.
            if ((LocalFormulaTable.Get(LocalFormulaDataTitle.UIControl_Production_ImmortalityTab).Value == 0) &&
                (LocalFormulaTable.Get(LocalFormulaDataTitle.UIControl_Production_UltimateTab).Value) != 0 )
            {
                if (keyValue.Key == ProducedType.Legend_Equip)
                {
                    createPosition = produceType.Count - 1;
                }
            }

            // Each createPosition has to fall within 0 to Count-1, since tabNameString has exactly
            // one entry per produced type.
            tabNameString[createPosition] = keyValue.Value.tabNameText;

            // Legend and Heaven each get a MakingLegendItemDialog. Every other type gets a stack
            // dialog keyed by its tab index, and Dictionary.Add throws if two types share a
            // position.
            if (keyValue.Key == ProducedType.Legend_Equip)
            {
                m_makingLegendDialogPos = createPosition;
                m_makingLegendDialog = CreateMakingLegendItemDialog(ProducedType.Legend_Equip);
            }
            else if (keyValue.Key == ProducedType.Heaven_Equip)
            {
                m_makingHeavenDialogPos = createPosition;
                m_makingHeavenDialog = CreateMakingLegendItemDialog(ProducedType.Heaven_Equip);
            }
            else
            {
                var newDialod = CreateMakingStackItemDialog(keyValue.Key);
                m_makingItemDialogs.Add(createPosition, newDialod);
            }
        }

        SetTabButton(selectedIndex, tabNameString);
    }

    private void SetTabButton(int selectedIndex, params string[] tabNameStrings)
    {
        m_tabContainer.SetTabbuttonText(tabNameStrings, false, true);
        // The handler is attached here; the tabs are built only once, so it is attached once.
        m_tabContainer.OnTabSelected += OnClickTabButton;
        m_tabContainer.selectedTabbuttonIndex = selectedIndex;
    }

    private MakingLegendItemDialog CreateMakingLegendItemDialog(ProducedType type)
    {
        if (m_makingLegendItemDialogPrefab == null)
            return null;
        
        var instance = Instantiate(m_makingLegendItemDialogPrefab) as MakingLegendItemDialog;
        instance.transform.parent = this.transform;
        instance.transform.localPosition = Vector3.zero;
        instance.transform.localScale = Vector3.one;
        // Created inactive; OnClickTabButton activates the dialog whose position matches the
        // selected tab.
        instance.gameObject.SetActive(false);

        if (type == ProducedType.Heaven_Equip)
        {
            instance.SetData(MakingLegendItemDialog.MakingType.MAKING_HEAVEN);
        }
        else
        {
            instance.SetData(MakingLegendItemDialog.MakingType.MAKING_LEGEND);
        }
        return instance;
    }

    private MakingStackItemDialog CreateMakingStackItemDialog(ProducedType producedType)
    {
        if (m_makingStackItemDialogPrefab == null)
            return null;

        var instance = Instantiate(m_makingStackItemDialogPrefab) as MakingStackItemDialog;
        instance.transform.parent = this.transform;
        instance.transform.localPosition = Vector3.zero;
        instance.transform.localScale = Vector3.one;
        instance.m_producedType = producedType;
        // All stack dialogs share this dialog's notice label.
        instance.m_noticeLabel = m_noticeLabel;
        instance.gameObject.SetActive(false);

        return instance;
    }

    private void OnClickTabButton(int index)
    {
        if (m_selectedTabIndex == index)
            return;
        m_selectedTabIndex = index;

        // The legend and heaven dialogs are toggled only while the ultimate tab flag is nonzero;
        // otherwise they keep their current state, which is inactive after creation. The one that
        // is shown is given SetData again so it reloads.
        if ((LocalFormulaTable.Get(LocalFormulaDataTitle.UIControl_Production_UltimateTab).Value) != 0)
        {
            m_makingLegendDialog.gameObject.SetActive(index == m_makingLegendDialogPos);
            if ( index == m_makingLegendDialogPos )
            {
                m_makingLegendDialog.SetData(MakingLegendItemDialog.MakingType.MAKING_LEGEND);
            }

            m_makingHeavenDialog.gameObject.SetActive(index == m_makingHeavenDialogPos);
            if ( index == m_makingHeavenDialogPos )
            {
                m_makingHeavenDialog.SetData(MakingLegendItemDialog.MakingType.MAKING_HEAVEN);
            }
        }

        foreach (var keyValue in m_makingItemDialogs)
        {
            keyValue.Value.gameObject.SetActive(keyValue.Key == index);
            if (keyValue.Key == index)
            {
                keyValue.Value.SetData(m_selectedProducedID);
                // Cleared after first use, so only the first stack tab shown after SetData
                // receives the preselected ID.
                m_selectedProducedID = -1;
            }
        }
    }

    // Help
    public void OnClickHelpButton()
    {
        Assets.Script.Engine.Engine.Instance.UIContainer.CreateHelpDialog(HelpType.Help_Craft, SubHelpType.Help_Craft_1);
    }

    /// <summary>
    /// The shop dialog receives RefreshMakingData as its callback, with default(ShopType) as the
    /// shop type.
    /// </summary>
    private void OnCreateShopDialog(int index)
    {
        Assets.Script.Engine.Engine.Instance.UIContainer.CreateShopDialog(default(ShopType), index, RefreshMakingData);
    }

    private void RefreshMakingData()
    {
        var refreshAction = GetRefreshAction();
        if (refreshAction != null)
            refreshAction();
    }

    /// <summary>
    /// Checks the stack dialogs first, then the legend position, then the heaven position. It
    /// returns null when the selected index matches none of them, and RefreshMakingData then does
    /// nothing.
    /// </summary>
    private System.Action GetRefreshAction()
    {
        if (m_makingItemDialogs.ContainsKey(m_selectedTabIndex))
        {
            return m_makingItemDialogs[m_selectedTabIndex].RefreshMakingItemDatas;
        }

        if (m_makingLegendDialogPos == m_selectedTabIndex)
        {
            return m_makingLegendDialog.RefreshData;
        }
        
        if (m_makingHeavenDialogPos == m_selectedTabIndex)
        {
            return m_makingHeavenDialog.RefreshData;
        }

        return null;
    }

    void OnClickCloseButton() {
        fadeOutEffect(0f);
    }
}
