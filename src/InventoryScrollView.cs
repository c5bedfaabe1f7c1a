using System;
using System.Collections.Generic;
using ServerLibrary.Packets;
using UnityEngine;
using Assets.Script.Engine;

/// <summary>
/// InventoryScrollView 인벤토리 탭 스크롤뷰 처리를 한다.
/// </summary>
public class InventoryScrollView : MonoBehaviour
{
    /// <summary>
    /// 아이템 클릭 시 호출되는 델리게이트
    /// </summary>
    public Action<ItemID> OnInventoryItemClick;

    /// <summary>
    /// 알 아이템 클릭 시 호출되는 델리게이트
    /// </summary>
    public Action<StackItemTableID> OnInventoryStackItemClick;

    /// <summary>
    /// asset위치 변경시 호출되는 델리게이트
    /// </summary>
    public UIWrapContentEx.OnInitializeItem OnInitializeItemDelegate;

    /// <summary>
    /// Receives the list and comparer on every setInventoryData call; its onInitializeItem is
    /// swapped between the item and stack item renderers by SetItems.
    /// </summary>
    public UIWrapContentEx wrapContent;

    #region Sort
    /// <summary>
    /// 아이템 정렬 타입 (등급->가치 high->low)
    /// </summary>
    /// <param name="x">x아이템</param>
    /// <param name="y">y아이템</param>
    /// <returns>정렬기준에 따른 -1, 0, 1 값 반환</returns>
    public virtual int CompareInventoryItemsGeneral(InventoryItem x, InventoryItem y)
    {
        // Higher grade sorts first. Grades are compared as ints, so the enum's numeric order is
        // the rank order.
        if ((int)x.Info.Grade > (int)y.Info.Grade)
            return -1;
        else if ((int)x.Info.Grade < (int)y.Info.Grade)
            return 1;

        // Items of equal grade fall back to Value, larger first. For example, grade 3 with value
        // 50 comes before grade 3 with value 20.
        if (x.Value > y.Value)
            return -1;
        else if (x.Value < y.Value)
            return 1;

        // Equal grade and value return 0, so the relative order of such items is left to the sort.
        return 0;
    }

    /// <summary>
    /// 아이템 정렬 타입 (등급 high->low)
    /// </summary>
    /// <param name="x">x아이템</param>
    /// <param name="y">y아이템</param>
    /// <returns>정렬기준에 따른 -1, 0, 1 값 반환</returns>
    public virtual int CompareInventoryItemsGeneralAscending(InventoryItem x, InventoryItem y)
    {
        // Despite the Ascending name, this puts the higher grade first, the same order as the
        // grade step of CompareInventoryItemsGeneral.
        if ((int)x.Info.Grade > (int)y.Info.Grade)
            return -1;
        else if ((int)x.Info.Grade < (int)y.Info.Grade)
            return 1;

        return 0;
    }

    /// <summary>
    /// 아이템 정렬 타입 (등급 low->high)
    /// </summary>
    /// <param name="x">x아이템</param>
    /// <param name="y">y아이템</param>
    /// <returns>정렬기준에 따른 -1, 0, 1 값 반환</returns>
    public virtual int CompareInventoryItemsGeneralDescending(InventoryItem x, InventoryItem y)
    {
        // Lower grade comes first here, the reverse of the Ascending variant.
        if ((int)x.Info.Grade < (int)y.Info.Grade)
            return -1;
        else if ((int)x.Info.Grade > (int)y.Info.Grade)
            return 1;

        return 0;
    }

    /// <summary>
    /// 알 아이템의 정렬 타입 (등급 -> 타입 -> TableID)
    /// </summary>
    /// <param name="x">x아이템</param>
    /// <param name="y">y아이템</param>
    /// <returns>정렬 조건에 따른 -1,0,1 값 반환</returns>
    public virtual int CompareInventoryStackItemsGeneral(StackInventoryItem x, StackInventoryItem y)
    {
        // Stack items order by grade, then StackItemType, then table ID, each larger first. The ID
        // step gives distinct IDs a fixed order.
        if ((int)x.Info.Grade > (int)y.Info.Grade)
            return -1;
        else if ((int)x.Info.Grade < (int)y.Info.Grade)
            return 1;

        if ((int)x.Info.StackItemType > (int)y.Info.StackItemType)
            return -1;
        else if ((int)x.Info.StackItemType < (int)y.Info.StackItemType)
            return 1;

        // Table IDs are compared through the raw m_value.
        if (x.Info.ID.m_value > y.Info.ID.m_value)
            return -1;
        else if (x.Info.ID.m_value < y.Info.ID.m_value)
            return 1;

        return 0;
    }

    /// <summary>
    /// 알 아이템의 정렬 타입 (등급 high->low)
    /// </summary>
    /// <param name="x">x아이템</param>
    /// <param name="y">y아이템</param>
    /// <returns>정렬 조건에 따른 -1,0,1 값 반환</returns>
    public virtual int CompareInventoryStackItemsGeneralAscending(StackInventoryItem x, StackInventoryItem y)
    {
        if ((int)x.Info.Grade > (int)y.Info.Grade)
            return -1;
        else if ((int)x.Info.Grade < (int)y.Info.Grade)
            return 1;

        return 0;
    }

    /// <summary>
    /// 알 아이템의 정렬 타입 (등급 low->high)
    /// </summary>
    /// <param name="x">x아이템</param>
    /// <param name="y">y아이템</param>
    /// <returns>정렬 조건에 따른 -1,0,1 값 반환</returns>
    public virtual int CompareInventoryStackItemsGeneralDescending(StackInventoryItem x, StackInventoryItem y)
    {
        if ((int)x.Info.Grade < (int)y.Info.Grade)
            return -1;
        else if ((int)x.Info.Grade > (int)y.Info.Grade)
            return 1;

        return 0;
    }
    #endregion

    #region Scroll View
    /// <summary>
    /// asset을 채운다.
    /// </summary>
    protected virtual void OnInitializeInventoryItem(GameObject go, int wrapIndex, int realIndex, object data)
    {
        // The caller's hook runs before the renderer is filled, so the caller sees each recycled
        // cell before setData overwrites its contents.
        if(OnInitializeItemDelegate != null)
        {
            OnInitializeItemDelegate(go, wrapIndex, realIndex, data);
        }

        // Every wrapped cell prefab must carry an InventoryRenderer; otherwise PopupData is null
        // and setData throws.
        InventoryRenderer PopupData = go.GetComponent<InventoryRenderer>();
        PopupData.setData(data as InventoryItem, OnInventoryItemClick);
    }

    /// <summary>
    /// 알 아이템 asset을 채운다.
    /// </summary>
    protected virtual void OnInitializeInventoryStackItem(GameObject go, int wrapIndex, int realIndex, object data)
    {
        if (OnInitializeItemDelegate != null)
        {
            OnInitializeItemDelegate(go, wrapIndex, realIndex, data);
        }

        InventoryRenderer PopupData = go.GetComponent<InventoryRenderer>();
        // Stack items pass false as the third argument, while regular items use that call's
        // default.
        PopupData.setData(data as StackInventoryItem, OnInventoryStackItemClick, false);
    }

    /// <summary>
    /// asset 데이터 할당. 할당된 데이터에 따라 Scroll View asset이 제거된다.
    /// </summary>
    /// <param name="items">데이터</param>
    /// <param name="isLockPosition">잠금 설정</param>
    protected void SetItems(List<InventoryItem> items, bool isLockPosition = false)
    {
        // The callback must be set before SetDatas, so cells built for this list use the matching
        // renderer method.
        this.wrapContent.onInitializeItem = OnInitializeInventoryItem;
        this.wrapContent.SetDatas(items, isLockPosition);
    }

    /// <summary>
    /// 알 아이템 할당. 할당된 데이터에 따라 Scroll View asset이 제거된다.
    /// </summary>
    /// <param name="items">데이터</param>
    /// <param name="isLockPosition">잠금 설정</param>
    protected void SetItems(List<StackInventoryItem> items, bool isLockPosition = false)
    {
        this.wrapContent.onInitializeItem = OnInitializeInventoryStackItem;
        this.wrapContent.SetDatas(items, isLockPosition);
    }
    #endregion

    /// <summary>
    /// 인벤토리 아이템 할당, 정렬 처리
    /// </summary>
    /// <param name="_arguments"> 인벤토리 아이템 </param>
    /// <param name="_isLockPosition"> 인벤토리 정렬값 유지 </param>
    public virtual void setInventoryData(List<InventoryItem> _arguments, bool _isLockPosition = false)
    {
        this.SetItems(_arguments, _isLockPosition);

        // Sorting runs after the data is assigned, and the lock flag is passed again so the sort
        // also keeps the scroll position.
        this.wrapContent.Sort<InventoryItem>(CompareInventoryItemsGeneral, _isLockPosition);
    }

    /// <summary>
    /// 인벤토리 알 아이템 할당, 정렬 처리
    /// </summary>
    /// <param name="_arguments"> 인벤토리 알 아이템 </param>
    /// <param name="_isLockPosition"> 인벤토리 정렬값 유지 </param>
    public virtual void setInventoryData(List<StackInventoryItem> _arguments, bool _isLockPosition = false)
    {
        this.SetItems(_arguments, _isLockPosition);

        // Stack items use the grade, type and ID comparer.
        this.wrapContent.Sort<StackInventoryItem>(CompareInventoryStackItemsGeneral, _isLockPosition);
    }
}
