/*
 * Shows a help screen with a menu of help topics beside a scrolling text panel. Awake creates the
 * top goods bar. SetData picks the topic, fills the text, builds the menu rows once, lays them out
 * and highlights the selection. Menu rows report clicks to OnClickMenuButton, which updates the
 * text, re-lays out the rows so the selected topic's sub rows have room, and refreshes the
 * highlights.
 */
using System.Collections.Generic;
using Assets.Script.Engine;
using UnityEngine;
using Assets.Script.Common;

public class HelpDialog : DialogComponent
{
    /// <summary>
    /// Row heights used for manual layout. With 3 topics and the second selected with 2 sub rows,
    /// the rows land at y = 0, -58 and -204 (58 + 2 × 44 + 58).
    /// </summary>
    private const float m_menuHeight = 58f;
    private const float m_subMenuHeight = 44f;

    public HelpMenuRenderer menuRendererPrefab;
    public TopGoodsBar m_topGoodsBarPrefeb;
    public UIScrollView m_textScrollView;
    public UIScrollView m_menuScrollView;
    public UIGrid m_menuScrollViewGrid;
    public UILabel m_titleLabel;
    public UILabel m_helpText;

    private TopGoodsBar m_topGoodsBar;

    private HelpType m_selectedHelpType;
    private SubHelpType m_selectedSubHelpType;

    /// <summary>
    /// Top-level rows only; once the list is non-empty, CreateRenderer never rebuilds it.
    /// </summary>
    private readonly List<HelpMenuRenderer> m_menuList = new List<HelpMenuRenderer>();

    /// <summary>
    /// Running downward offset built while placing the rows.
    /// </summary>
    private float m_lastRendererPos;
    
    protected override void Awake()
    {
        if(m_topGoodsBar == null)
        {
            m_topGoodsBar = Object.Instantiate(m_topGoodsBarPrefeb) as TopGoodsBar;
            m_topGoodsBar.transform.parent = transform;
            m_topGoodsBar.transform.localScale = Vector3.one;
            // In the listed combat types the shop callback is null, so the bar has no shop
            // shortcut there.
            switch (Assets.Script.Engine.Engine.Instance.CombatType)
            {
                case CombatType.FreeForAll:
                case CombatType.EliteRaid:
                case CombatType.GuildBattle:
                case CombatType.Coop:
                case CombatType.Defence:
                    m_topGoodsBar.SetData( UIStringDatas.GetStringData( UIStringDatas.StringData.Help ), OnCloseButtonClick, null, null, TopGoodsBarType.NormalType );
                    break;
                default:
                    m_topGoodsBar.SetData( UIStringDatas.GetStringData( UIStringDatas.StringData.Help ), OnCloseButtonClick, OnCreateShopDialog, null, TopGoodsBarType.NormalType );
                    break;
            }
        }
    }

    public void SetData(HelpType type, SubHelpType subType = SubHelpType.None , bool isSopDialog = true )
    {
        // The hero help topic hides the top goods bar entirely.
        if( type == HelpType.Help_hero )
        {
            m_topGoodsBar.SetActive( false );
        }
        // Passing false for the shop flag closes the bar's shop shortcut while the bar is visible.
        if( m_topGoodsBar.gameObject.activeSelf && !isSopDialog )
        {
            m_topGoodsBar.CloseGoShop();
        }
        // The selection must be stored before CreateRenderer, because its layout pass uses the
        // selected topic to leave room for sub rows.
        m_selectedHelpType = type;
        m_selectedSubHelpType = subType;

        SetText();
        CreateRenderer();
        SetButtonStat();
    }

    private void SetText()
    {
        string title = string.Empty;
        string text = string.Empty;

        QuestionTable.GetQuestionInfo( m_selectedHelpType, m_selectedSubHelpType, out title, out text );
        
        m_titleLabel.text = title;
        m_helpText.text = text;

        // Scrolls the text back to the top for each new topic.
        m_textScrollView.ResetPosition();
    }

    private void CreateRenderer()
    {
        // Guards against duplicate rows when SetData is called again.
        if( m_menuList.Count > 0 )
        {
            return;
        }
        HelpType[] totalHelpTypes = QuestionTable.GetTotalHelpType();
        for( int i = 0; i < totalHelpTypes.Length; i++ )
        {
            HelpMenuRenderer renderer = Object.Instantiate( menuRendererPrefab ) as HelpMenuRenderer;
            m_menuList.Add( renderer );
            // Names are zero-padded, for example i = 7 gives HelpMenu007.
            renderer.name = "HelpMenu" + i.ToString("000");
            renderer.transform.parent = m_menuScrollViewGrid.transform;
            renderer.transform.localScale = Vector3.one;
            renderer.SetData( false, totalHelpTypes[i], OnClickMenuButton, 0 );
        }
        OnRepositionRenderer();
    }

    /// <summary>
    /// Rows are placed by hand rather than by the grid. Each row takes one main height, and the
    /// selected row also adds one sub height per sub row, pushing later rows down. The scroll
    /// position is adjusted afterwards for the selected index.
    /// </summary>
    private void OnRepositionRenderer()
    {
        m_lastRendererPos = 0;
        int currentIndex = 0;
        for( int i = 0; i < m_menuList.Count; i++ )
        {
            m_menuList[i].transform.localPosition = new Vector3(0,-m_lastRendererPos,0);

            if(m_menuList[i].GetHelpType == m_selectedHelpType)
            {
                currentIndex = i;
                int subMenuCount = m_menuList[i].GetSubMenuList.Count;
                if( subMenuCount > 0 )
                {
                    m_lastRendererPos += subMenuCount * m_subMenuHeight;
                }
            }
            m_lastRendererPos += m_menuHeight;
        }
        ResetSrcollViewPos( currentIndex );
    }

    /// <summary>
    /// Scrolls only when the selected index is past the middle. Example: with 10 rows, index 7 sets
    /// the scrollbar to 0.7, while index 5 leaves it where it is.
    /// </summary>
    private void ResetSrcollViewPos( int index )
    {
        if( index <= m_menuList.Count / 2 || index == m_menuList.Count )
        {
            return;
        }

        m_menuScrollView.ResetPosition();
        m_menuScrollView.verticalScrollBar.value = (float)index / (float)m_menuList.Count;
    }

    public void OnClickMenuButton( HelpType type, SubHelpType subType)
    {
        // Clicking the same topic again with no sub type, or with the same sub type, changes
        // nothing.
        if( m_selectedHelpType == type )
        {
            if( m_selectedSubHelpType == subType || subType == SubHelpType.None )
            {
                return;
            }
        }

        m_selectedHelpType = type;
        m_selectedSubHelpType = subType;

        SetText();
        OnRepositionRenderer();
        SetButtonStat();
    }

    /// <summary>
    /// The selected topic's row is expanded and highlighted, and only its sub row matching the
    /// selected sub type is highlighted. Every other top-level row is collapsed.
    /// </summary>
    private void SetButtonStat()
    {
        if( m_menuList.Count == 0 )
        {
            return;
        }

        for( int i = 0; i < m_menuList.Count; i++ )
        {
            HelpMenuRenderer menuRenderer = m_menuList[i];

            if( menuRenderer.GetHelpType == m_selectedHelpType )
            {
                menuRenderer.OnToggleValueChange( true );
                List<HelpMenuRenderer> subMenuList = menuRenderer.GetSubMenuList;
                if( subMenuList.Count <= 0 )
                {
                    continue;
                }
                for( int q = 0; q < subMenuList.Count; q++ )
                {
                    subMenuList[q].OnToggleValueChange( subMenuList[q].GetSubHelpType == m_selectedSubHelpType );
                }
            }
            else
            {
                menuRenderer.OnToggleValueChange( false );
            }
        }
    }

    public void OnCreateShopDialog(int index)
    {
        Engine.Instance.UIContainer.CreateShopDialog(index);
    }

    public void OnCloseButtonClick()
    {
        // Also the close callback given to the top goods bar in Awake.
        fadeOutEffect();
    }
}
