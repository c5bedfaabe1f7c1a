/*
 * Builds the list part of a drop-down: SetData sizes the panel, creates one DropDownMenuRenderer
 * per string on a grid and routes their clicks through OnButtonClick, which turns the clicked
 * object into its index for the callback. The list is shown or hidden by alpha only, so rows and
 * colliders stay in place while closed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using EnumDefinition;
using Assets.Script.Common;

public class DropDownScrollView : MonoBehaviour
{
    public UIPanel                                  m_scrollView;
    public UIGrid                                   m_scrollViewGrid;
    public UISprite                                 m_backgroundSprite;
    public UISprite                                 m_backgroundOverSprite;
    
    public DropDownMenuRenderer                     m_renderer;

    private Action<int>                             OnRendererClick;

    List<DropDownMenuRenderer>                      m_renderers = new List<DropDownMenuRenderer>();

    //스프라이트가 9 Slicing 될 경우 겹쳐지는 면적으로 렌더러의 위치가 튀는 현상을 방지하기 위해 사용하는 offset
    private int                                     m_offset = 5; 

    private const int                               m_maxSize = 10; //자동 rect설정 시 최대 10까지 됩니다.

    /// <summary>
    /// 열림, 닫힘 상태를 관리합니다.
    /// </summary>
    public void ToggleSelect(bool state)
    {
        int bit = state == true ? 1 : 0;

        m_scrollView.alpha = bit;
        m_backgroundSprite.alpha = bit;
        m_backgroundOverSprite.alpha = bit;
    }

    /// <summary>
    /// 스크롤뷰의 위치를 재설정합니다.
    /// </summary>
    public void ScrollViewpositionReset()
    {
        m_scrollViewGrid.Reposition();

        m_scrollViewGrid.repositionNow = true;
        m_scrollView.GetComponent<UIScrollView>().SetDragAmount(0, 0, false);
    }


    /// <summary>
    /// 설정된 렌더러들을 모두 제거합니다.
    /// </summary>
    public void DestroyRenderers()
    {
        ScrollViewpositionReset();

        for (int i = 0; i < m_renderers.Count; ++i )
        {
            GameObject temp = m_renderers[i].gameObject;
            Destroy(temp); 
        }

        m_renderers.Clear();
    }

    /// <summary>
    /// 타이틀을 매개변수에 맞게 생성합니다.
    /// </summary>
    public void SetData(string[] data, Vector3 rendererSize, SortDirection direction, Action<int> callback)
    {
        UIWidget.Pivot sortPivot = (direction == SortDirection.DownDirection) ? UIWidget.Pivot.Bottom : UIWidget.Pivot.Top;

        SortDirectionSetting(sortPivot);

        OnRendererClick = callback;
        
        //맥스 렌더러 사이즈 이상이면
        float rendererPanelHeight = data.Length >= m_maxSize ? rendererSize.y * m_maxSize + m_offset * 2 : (rendererSize.y * data.Length) + m_offset * 2;

        // Panel height fits at most m_maxSize rows plus a margin each side, using the m_offset
        // left from the previous call (5 the first time), since it is updated from rendererSize.z
        // only below. With rows 30 high and offset 5, four items give 130 and twelve give 310.
        float rendererWidth =  rendererSize.x;

        //메인 패널사이즈 설정.
        m_scrollView.transform.localPosition = new Vector3(0, -rendererPanelHeight/2);
        m_scrollView.SetRect(0, 0, rendererSize.x, rendererPanelHeight);

        //렌더러 
        m_scrollViewGrid.cellWidth = rendererSize.x;
        // Cell height comes from the prefab row's sprite, not rendererSize, plus half a unit of
        // spacing.
        m_scrollViewGrid.cellHeight = m_renderer.GetRendererHeight() + 0.5f;
        // Starts the grid at the panel's left edge, with the first row's centre half a row below
        // the top.
        m_scrollViewGrid.gameObject.transform.localPosition = new Vector3(-rendererSize.x / 2, rendererPanelHeight / 2 - m_renderer.GetRendererHeight()/2);
        //오프셋 설정
        m_offset = (int)rendererSize.z;




        // Rows are appended to any already in m_renderers, so indexes seen by the callback count
        // earlier rows unless DestroyRenderers ran first.
        for (int i = 0; i < data.Length; ++i)
        {
            DropDownMenuRenderer temp = RendererCreator(sortPivot, rendererSize, data[i], !(i == (data.Length -1)));
            m_renderers.Add(temp);

            if (i == 0)
            {
                // Selecting the first row at once makes the menu show element 0 as its title and
                // report index 0 as soon as data is set.
                OnButtonClick(temp.gameObject);
            }
        }

        m_scrollViewGrid.Reposition();
        m_scrollViewGrid.repositionNow = true;

        m_scrollView.GetComponent<UIScrollView>().SetDragAmount(0, 0, false);
    }
    
    private void SortDirectionSetting(UIWidget.Pivot pivot)
    {
        m_backgroundSprite.pivot = pivot;
        m_backgroundOverSprite.pivot = pivot;
    }

    /// <summary>
    /// 피벗 방향에 알맞게 렌더러를 생성합니다.
    /// </summary>
    private DropDownMenuRenderer RendererCreator(UIWidget.Pivot pivot, Vector3 rendererSize, string data, bool isLast)
    {
        DropDownMenuRenderer temp = (DropDownMenuRenderer)UnityEngine.Object.Instantiate(m_renderer);

        temp.transform.parent = m_scrollViewGrid.transform;
        temp.transform.localScale = Vector3.one;

        temp.SetPivot(pivot);
        temp.SetData(data, OnButtonClick, isLast);
        temp.SetRendererSize(rendererSize);
        // The name uses the count before this row is added, giving DropDownRenderer0,
        // DropDownRenderer1 and so on.
        temp.name = "DropDownRenderer" + m_renderers.Count;

        BoxCollider tempCollider = temp.GetComponent<BoxCollider>();

        if (tempCollider != null)
        {
            // The collider takes the whole rendererSize vector, so its depth is the offset carried
            // in z.
            tempCollider.center = new Vector2(rendererSize.x * 0.5f, 0);
            tempCollider.size = rendererSize;
        }
        return temp;
    }

    public void OnButtonClick(GameObject target)
    {
        // The index is the row's position in m_renderers; an object not in the list triggers
        // nothing.
        for (int i = 0; i < m_renderers.Count; ++i)
        {
            if((target == m_renderers[i].gameObject))
            {
                if (OnRendererClick != null)
                {
                    OnRendererClick(i);
                }
            }
        }  
    }
}
