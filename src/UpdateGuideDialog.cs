/*
 * Shows update guide pages from UpdateGuideTable as tabs, one for each category that GetCategories
 * returns. SetData stores the close callback, builds the tabs and shows the first page. Each tab
 * selection fills the labels and remembers the help type and sub type that the help button opens.
 * The close and don't-show buttons both fade the dialog out, and on disposal the callback learns
 * whether the don't-show button was used.
 */
using Assets.Script;
using Assets.Script.Engine;
using UnityEngine;
using System;
using System.Collections.Generic;
using Assets.Script.Common;

public class UpdateGuideDialog : DialogComponent
{
    #region Editor
    [SerializeField] private UIButton m_closeButton;
    [SerializeField] private UIButton m_helpButton;
    [SerializeField] private UILabel m_helpButtonLabel;
    [SerializeField] private UIButton m_dontShowButton;
    [SerializeField] private UILabel m_dontShowButtonLabel;
    [SerializeField] private UILabel m_titleLabel;
    [SerializeField] private UILabel m_subTitleLabel;
    [SerializeField] private UILabel m_descLabel;
    [SerializeField] private UILabel m_informationLabel;
    [SerializeField] private TabContainer m_tabContainer;
    [SerializeField] private UIScrollView m_scrollView;
    [SerializeField] private UIScrollBar m_scrollBar;

    [SerializeField] private UITextureLoaderFromAssetBundle m_backGroundLoader;
    #endregion

    #region Variables
    private Action<bool> m_closeCallBack;

    private string[] m_tabList;
    private SubHelpType m_currentSubHelpType;
    private HelpType m_currentHelpType = HelpType.Help_hero;
    /// <summary>
    /// Set only by the don't-show button and passed to the close callback on disposal; the close
    /// button leaves it false.
    /// </summary>
    private bool m_dontShowToday = false;
    #endregion

    #region Functions
    protected override void Awake()
    {
        m_helpButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ViewHelp);
        m_dontShowButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.TodayToStopWatching);
        m_informationLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.UpdateGuideTip);
        m_backGroundLoader.SetTextureName("UpdateGuide");
    }

    public void SetData(Action<bool> onClose)
    {
        m_closeCallBack = onClose;
        m_tabList = UpdateGuideTable.GetCategories();
        this.InitTabButtons();
        // The first page is shown by a direct call because the tab event is subscribed only in
        // InitTabButtons; this needs GetCategories to return at least one category.
        this.OnTabSelect(0);
    }

    private void InitTabButtons()
    {
        List<string> tabLabelText = new List<string>();

        for (int i = 0; i < m_tabList.Length; i++)
        {
            // Labels follow the category order, so tab index i maps back to m_tabList[i] in
            // OnTabSelect.
            string languageKey = UpdateGuideTable.GetData(m_tabList[i]).TabName;
            tabLabelText.Add(languageKey);
        }

        m_tabContainer.AddTabbuttons(tabLabelText.ToArray());

        // Every tab's new-item icon is hidden.
        for (int i = 0; i < m_tabContainer.tabbuttons.Count; i++)
        {
            TabButton button = m_tabContainer.tabbuttons[i];
            
            button.newIconVisible = false;

        }
        m_tabContainer.OnTabSelected += this.OnTabSelect;
    }

    private void OnTabSelect(int Index)
    {
        // data setting
        UpdateGuideTable.Data updateGuideData = UpdateGuideTable.GetData(m_tabList[Index]);
        m_titleLabel.text = updateGuideData.Title;
        m_subTitleLabel.text = updateGuideData.SubTitle;
        m_descLabel.text = updateGuideData.Desc;
        // Stored so the help button opens help for the page being shown.
        m_currentHelpType = updateGuideData.helpType;
        m_currentSubHelpType = updateGuideData.subHelpType;

        // scroll setting
        m_scrollView.ResetPosition();
        // The view is reset to the top and the scrollbars updated before measuring. Scrolling is
        // enabled and the bar shown only when the content is taller than the panel: a 400-high
        // panel with 600 of content scrolls, with 300 it does not.
        m_scrollView.UpdateScrollbars();
        bool isNeedScroll = m_scrollView.panel.height < m_scrollView.bounds.size.y;
        m_scrollView.enabled = isNeedScroll;
        m_scrollBar.alpha = isNeedScroll ? 1f : 0f;
    }

    public void OnButtonClick(GameObject obj)
    {
        if (m_closeButton.gameObject == obj)
        {
            this.fadeOutEffect(0.0f);
        }
        else if (m_helpButton.gameObject == obj)
        {
            Engine.Instance.UIContainer.CreateHelpDialog(m_currentHelpType, m_currentSubHelpType);
        }
        else if (m_dontShowButton.gameObject == obj)
        {
            this.fadeOutEffect(0.0f);
            // Read only at disposal, so setting it after the fade call still reaches the callback.
            m_dontShowToday = true;
        }
    }

    protected override void DisposeImplement()
    {
        // Runs at disposal after either fade-out, passing true only when the don't-show button
        // closed the dialog.
        if (m_closeCallBack != null)
        {
            this.m_closeCallBack(m_dontShowToday);
        }
        base.DisposeImplement();
    }

    #endregion
}
