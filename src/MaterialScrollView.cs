/*
 * Builds and manages a grid of MaterialItemRenderer clones inside a scroll view. Both fill methods
 * first destroy every existing renderer and create one clone per entry through
 * RendererInstantiate. Each clone is loaded with the view's select and minus callbacks, and then
 * the grid is sorted, renamed and repositioned. materialRendererList is the shared record of live
 * renderers that sorting, renaming, lookup and removal all work on.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ServerLibrary.Packets;

/// <summary>
/// 재료 선택 스크롤뷰
/// </summary>
public class MaterialScrollView : MonoBehaviour
{
    public UIPanel _ScrollViewPanel;
    public UIGrid _scrollViewGrid;
    public MaterialItemRenderer _materialRenderer;

    //InventoryScrollView를 카피하여 사용.
    public Action<ItemID> OnInventoryItemClick;
    public Action<StackItemTableID> OnInventoryStackItemClick;
    public Action<StackItemTableID> OnInventoryStackMinusItemClick;
    private UIScrollView m_scrollView;

    [HideInInspector]
    public List<MaterialItemRenderer> materialRendererList = new List<MaterialItemRenderer>();

    /// <summary>
    /// 여기서 스택 데이터 테이블을 몇개로 할 것인가 갯수를 넣으면 된다
    /// </summary>
    /// <param name="_arguments">스택 템 정보들.</param>
    public virtual void setInventoryData(StackInventoryItem[] _arguments)
    {
        DestroyRenderer();
        // Any children still under the grid that were not in the list are detached, so the grid
        // repositions only the new clones.
        _scrollViewGrid.transform.DetachChildren();

        for (int i = 0; i < _arguments.Length; ++i)
        {

            StackInventoryItem item = _arguments[i];
            // Null entries get no renderer, so the renderer count can be lower than the array
            // length.
            if (item == null)
            {
                continue;
            }

            MaterialItemRenderer renderer = RendererInstantiate(i);
            renderer.setData(item, OnInventoryStackItemClick, false, false, OnInventoryStackMinusItemClick);
        }

        OnSortRenderer();
    }

    /// <summary>
    /// Every entry gets a renderer, and a short array gets one locked placeholder after them. With
    /// 2 items and the default elementalCount of 3, three renderers are made and the third is
    /// locked; 1 item still gets only one placeholder, for two renderers.
    /// </summary>
    public virtual void SetInventoryElementalData(StackInventoryItem[] _arguments, bool isMaterial, bool isEquipSocketMode, int elementalCount = 3)
    {
        DestroyRenderer();
        _scrollViewGrid.transform.DetachChildren();

        int i = 0;
        for (i = 0; i < _arguments.Length; ++i)
        {
            MaterialItemRenderer renderer = RendererInstantiate(i);
            renderer.setDataElemental(_arguments[i], OnInventoryStackItemClick, isMaterial, isEquipSocketMode, OnInventoryStackMinusItemClick);
        }

        if (_arguments.Length < elementalCount)
        {
            MaterialItemRenderer renderer = RendererInstantiate(i);
            renderer.setDataElementalLock(true);
        }

        OnSortRenderer();
    }

    public MaterialItemRenderer RendererInstantiate(int value)
    {
        // Every clone is scaled to 0.81 in the grid's space and recorded in the list, which the
        // later sort, lookup and destroy steps work on.
        MaterialItemRenderer renderer = (MaterialItemRenderer)Instantiate(_materialRenderer);
        materialRendererList.Add(renderer);
        renderer.transform.parent = _scrollViewGrid.transform;
        renderer.transform.localScale = new Vector3(0.81f, 0.81f, 0.81f);

        return renderer;
    }

    /// <summary>
    /// Sorts only when there are two or more renderers, then renumbers from 0 and repositions the
    /// grid.
    /// </summary>
    protected virtual void OnSortRenderer()
    {
        if (materialRendererList.Count > 1)
        {
            materialRendererList.Sort(new MaterialItemRendererCompare());
        }
        Renaming(0);
        scrollViewpositionReset();
    }

    /// <summary>
    /// Keeps the current list order and only renumbers and repositions.
    /// </summary>
    protected virtual void OnSealStoneSortRenderer()
    {
        Renaming(0);
        scrollViewpositionReset();
    }

    private class MaterialItemRendererCompare : IComparer<MaterialItemRenderer>
    {
        /// <summary>
        /// Stack-type renderers come before the rest, and higher grades come first. Ties compare
        /// equal, and List.Sort does not keep their original order.
        /// </summary>
        public int Compare(MaterialItemRenderer x, MaterialItemRenderer y)
        {
            if (x.m_stackItemType && !y.m_stackItemType)
            {
                return -1;
            }
            else if (!x.m_stackItemType && y.m_stackItemType)
            {
                return 1;
            }
            else
            {
                if (x.m_grade > y.m_grade)
                {
                    return -1;
                }
                else if (x.m_grade < y.m_grade)
                {
                    return 1;
                }
            }
            return 0;
        }
    }

    protected virtual void OnScrollViewpositionReset()
    {
        if (m_scrollView == null)
        {
            m_scrollView = _ScrollViewPanel.GetComponent<UIScrollView>();
        }

        _scrollViewGrid.Reposition();
        _scrollViewGrid.repositionNow = true;

        m_scrollView.ResetPosition();
    }

    /// <summary>
    /// Uses three-digit zero padding, so index 7 gives MaterialItemRenderer007.
    /// </summary>
    protected static string GetRendererName(int i)
    {
        return string.Format("MaterialItemRenderer{0:000}", i);
    }

    protected virtual void Renaming(int startIndex)
    {
        for (int i = startIndex; i < materialRendererList.Count; ++i)
        {
            materialRendererList[i].name = GetRendererName(i);
        }
    }

    public virtual void DestroyRenderer()
    {
        // The grid is repositioned before the clones are removed. DestroyImmediate removes each
        // object at once rather than at the end of the frame, and the list is cleared afterwards.
        scrollViewpositionReset(false, true);

        for (int i = 0; i < materialRendererList.Count; ++i)
        {
            MaterialItemRenderer renderer = materialRendererList[i];
            DestroyImmediate(renderer.gameObject);
        }
        materialRendererList.Clear();
    }

    /// <summary>
    /// 스크롤뷰 포지션 초기화
    /// </summary>
    public void scrollViewpositionReset(bool type = false, bool isDestroy = false)
    {
        if (m_scrollView == null)
        {
            m_scrollView = _ScrollViewPanel.GetComponent<UIScrollView>();
        }

        _scrollViewGrid.Reposition();
        _scrollViewGrid.repositionNow = true;

        // The view is dragged back to its start only when type is true; the grid reposition
        // happens in both cases.
        if (type)
        {
            m_scrollView.SetDragAmount(0f, 0f);
        }
    }

    /// <summary>
    /// 아이템의 옵션을 보여주는 함수입니다.
    /// </summary>
    /// <param name="value"></param>
    protected virtual void InventoryStackItemClick(StackItemTableID value)
    {
        OnInventoryStackItemClick(value);
    }

    /// <summary>
    /// 재료 확장 창에서 드래그를 통해서 변경시 강화 재료 선택 창에 그대로 적용함.
    /// </summary>
    /// <param name="materialId">재료 아이템 ID</param>
    protected virtual void RemoveRenderer(StackItemTableID materialId)
    {
        // Removes only the first renderer with the given table ID, then renumbers and repositions
        // the rest.
        for (int i = 0; i < materialRendererList.Count; ++i)
        {
            if (materialRendererList[i].m_stackTableID == materialId)
            {
                MaterialItemRenderer renderer = materialRendererList[i];
                renderer.Dispose();
                materialRendererList.RemoveAt(i);
                Renaming(0);
                scrollViewpositionReset();
                break;
            }
        }
    }

    /// <summary>
    /// 재료 아이템 테이블 ID를 통해 물 재료 아이템 아이템 정보를 가져옴.
    /// </summary>
    /// <param name="materialId">Material identifier.</param>
    protected virtual MaterialItemRenderer FindInventoryMaterialItemRenderer(StackItemTableID materialId)
    {
        // Returns the first match by table ID, or null when none is listed.
        for (int i = 0; i < materialRendererList.Count; ++i)
        {
            if (materialRendererList[i].m_stackTableID == materialId)
            {
                return materialRendererList[i];
            }
        }
        return null;
    }
}
