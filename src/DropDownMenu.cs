/*
 * Drives a toggle-based drop-down list: SetData sizes and fills a DropDownScrollView created
 * lazily under this object, the toggle shows or hides it, and a row click reports the chosen
 * index, shows that text as the title and closes the list. When UnusedList is set, CheckUnusedList
 * greys the title and hides the arrow for lists of at most one entry.
 */
using UnityEngine;
using System;
using EnumDefinition;
using Assets.Script.Common;

public class DropDownMenu : MonoBehaviour
{
    public UILabel                          m_toggleTitle;
    public UIToggle                         m_toggle;
    public DropDownScrollView               m_scrollViewPrefab;
    public UISprite                         m_backgroundSprite;

    [HideInInspector]public SortDirection   m_directionType;

    public Action<int>                      OnDropDownChange;

    [SerializeField]private GameObject      m_arrowObejct;
    public GameObject                       m_arrowSpriteObject;

    DropDownScrollView                      m_scrollView;
    UIPanel                                 m_mainPanel;
    string[]                                m_elements;
    
    bool                                    m_unusedList;
    bool                                    m_usePanelDepth;

    public int                              m_offset = 5;

    public bool UnusedList
    {
        get
        {
            return m_unusedList;
        }
        set
        {
            m_unusedList = value;
        }
    }

    public bool UsePanelDepth
    {
        get
        {
            return m_usePanelDepth;
        }
        set
        {
            m_usePanelDepth = value;
        }
    }

    /// <summary>
    /// 드랍박스에 들어가는 리스트타이틀을 설정합니다.
    /// </summary>
    public void SetData(string[] datas, bool variableSize = false)
    {
        m_elements = datas;

        //offset 만큼 양쪽의 여백을 설정하고 Sprite의 사이즈를 전달합니다.
        Vector3 rendererSize = new Vector3(m_backgroundSprite.width - (m_offset * 2), m_backgroundSprite.height - (m_offset * 2), m_offset);

        // The z component carries the margin on to the scroll view. With a 200 by 40 background
        // and m_offset 5 the size is 190 by 30, or 190 by 40 when variableSize keeps the full
        // height.
        if (variableSize)
            rendererSize = new Vector3(m_backgroundSprite.width - (m_offset * 2), m_backgroundSprite.height, m_offset);

        // The panel is fetched before CreateScrollView, which reads its depth when UsePanelDepth
        // is set.
        if(m_mainPanel == null)
        {
            m_mainPanel = GetComponent<UIPanel>(); 
        }

        if (m_scrollView == null)
            CreateScrollView();


        m_scrollView.SetData(datas, rendererSize, m_directionType, RendererClick);
        m_scrollView.ToggleSelect(false);

        // With one entry or none there is nothing to choose, so the toggle's button is disabled.
        if (datas.Length <= 1)
        {
            m_toggle.gameObject.GetComponent<UIButton>().isEnabled = false;
        }
        else
        {
            m_toggle.gameObject.GetComponent<UIButton>().isEnabled = true;
        }
        CheckUnusedList();
    }

    private void CreateScrollView()
    {
        m_scrollView = (DropDownScrollView)UnityEngine.Object.Instantiate(m_scrollViewPrefab);

        if(m_usePanelDepth)
            SetScrollDepth(m_mainPanel.depth + 1);

        m_scrollView.transform.parent = transform;
        m_scrollView.transform.localScale = Vector3.one;
        // Opening downward keeps the list at the origin; otherwise it is raised one background
        // height per element plus one, e.g. 40 high with 3 elements gives 160. This reads
        // m_elements, so SetData assigns it first.
        m_scrollView.transform.localPosition = m_directionType == SortDirection.DownDirection ? Vector3.zero : new Vector3(0, m_backgroundSprite.height * (m_elements.Length +1) , 0);
     }

    /// <summary>
    /// 최초 상태로 돌려줍니다.
    /// </summary>
    public void ClearScrollView()
    {
        if(m_scrollView != null)
            m_scrollView.DestroyRenderers();
    }

    public void OnToggleChange()
    {
        if(m_scrollView != null)
        {
            m_scrollView.ScrollViewpositionReset();
            m_scrollView.ToggleSelect(m_toggle.value);
            SetArrowDirect(m_toggle.value);
        }

        CheckUnusedList();
    }

    private void SetArrowDirect(bool value)
    {
        if (m_arrowSpriteObject == null)
            return;

        // Turns the arrow half a turn on each call; the value argument is not read, so the arrow
        // alternates with each toggle change.
        m_arrowSpriteObject.transform.Rotate(new Vector3(0, 0, 180));
    }

    /// <summary>
    /// 드랍박스를 열어준 상태에서 텍스트 타이틀을 클릭하면 호출
    /// </summary>
    public void RendererClick(int index)
    {
        // The listener hears the index before the title changes and the list closes.
        if (OnDropDownChange != null)
        {
            OnDropDownChange(index);
        }

        m_toggleTitle.text = m_elements[index];
        
        if(m_scrollView != null)
        {
            m_scrollView.ToggleSelect(false);
        }
        m_toggle.value = false;
    }

    public void SetScrollDepth(int nDepth)
    {
        // Needs the scroll view to exist; CreateScrollView calls this only after instantiating it.
        if(m_scrollView.m_scrollView != null)
            m_scrollView.m_scrollView.depth = nDepth;
    }


    public void CheckUnusedList()
    {
        bool active = true;
        string color = "6788C8FF";

        if (m_unusedList == false)
            return;

        if (m_elements.Length <= 1)
        {
            active = false;
            color = "7F7F7FFF";
        }

        if (m_arrowObejct != null)
            m_arrowObejct.SetActive(active);

        m_toggleTitle.color = Util.HexStringToColor(color);
    }
}
