using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 데이터 목록을 자식 렌더러 몇 개로 돌려 가며 보여 주는 스크롤 목록 (UIWrapContent에 데이터를 붙인 것).
/// 자식 렌더러 수만큼의 데이터가 한 번에 보이고, 렌더러가 데이터 하나를 받을 때마다
/// onInitializeItem이 불린다. 맨 위(처음)에 보이는 데이터의 위치는 m_firstIndex.
/// </summary>
public class UIWrapContentEx : MonoBehaviour
{
    public delegate void OnInitializeItem(GameObject go, int wrapIndex, int realIndex, object data);

    /// <summary>
    /// 렌더러 하나의 높이 (렌더러끼리의 간격).
    /// </summary>
    public int itemSize = 100;

    public OnInitializeItem onInitializeItem;

    /// <summary>
    /// 돌려 쓰는 렌더러: 이 개체의 자식들.
    /// </summary>
    public List<Transform> renderers = new List<Transform>();

    private IList m_datas;
    private int m_totalDataCount;
    private int m_firstIndex;

    /// <summary>
    /// 보여 줄 데이터 수. SetDatas가 데이터 수로 정하며, 데이터 없이 수만 정하면 렌더러는 data null로
    /// 초기화되고 호출한 쪽이 realIndex로 자기 목록을 읽는다.
    /// </summary>
    public int totalDataCount
    {
        get { return m_totalDataCount; }
        set
        {
            m_totalDataCount = Mathf.Max(0, value);
            WrapContent();
        }
    }

    /// <summary>
    /// 호출한 쪽의 배열이나 리스트를 그대로 붙든다 (Sort는 그것을 정렬한다).
    /// lockPosition이 false이면 처음부터 보여 준다.
    /// </summary>
    public void SetDatas<T>(IList<T> datas, bool lockPosition = true)
    {
        if (datas == null)
        {
            m_datas = null;
        }
        else if (datas is IList)
        {
            m_datas = (IList)datas;
        }
        else
        {
            m_datas = new List<T>(datas);
        }

        m_totalDataCount = (m_datas != null) ? m_datas.Count : 0;

        if (lockPosition == false)
        {
            m_firstIndex = 0;
        }

        WrapContent();
    }

    /// <summary>
    /// 붙든 데이터를 정렬하고 렌더러를 다시 채운다.
    /// </summary>
    public void Sort<T>(Comparison<T> comparison, bool lockPosition = true)
    {
        List<T> list = m_datas as List<T>;
        T[] array = m_datas as T[];

        if (list != null)
        {
            list.Sort(comparison);
        }
        else if (array != null)
        {
            Array.Sort(array, comparison);
        }
        else if (m_datas != null)
        {
            List<T> sorted = new List<T>();
            for (int i = 0; i < m_datas.Count; i++)
            {
                sorted.Add((T)m_datas[i]);
            }
            sorted.Sort(comparison);
            for (int i = 0; i < sorted.Count; i++)
            {
                m_datas[i] = sorted[i];
            }
        }

        if (lockPosition == false)
        {
            m_firstIndex = 0;
        }

        WrapContent();
    }

    /// <summary>
    /// 처음 데이터부터 다시 보여 준다.
    /// </summary>
    public void ResetAllPosition()
    {
        m_firstIndex = 0;
        WrapContent();
    }

    /// <summary>
    /// 데이터를 받아 켜져 있는 렌더러들.
    /// </summary>
    public List<Transform> GetActiveRenderers()
    {
        List<Transform> actives = new List<Transform>();
        CollectRenderers();
        for (int i = 0; i < renderers.Count; i++)
        {
            if (renderers[i] != null && renderers[i].gameObject.activeSelf)
            {
                actives.Add(renderers[i]);
            }
        }
        return actives;
    }

    private void CollectRenderers()
    {
        if (renderers.Count > 0)
        {
            return;
        }

        for (int i = 0; i < transform.childCount; i++)
        {
            renderers.Add(transform.GetChild(i));
        }
    }

    /// <summary>
    /// 렌더러 i에 데이터 m_firstIndex + i를 주고 제자리에 놓는다. 데이터가 모자라면 남는 렌더러는 끈다.
    /// </summary>
    private void WrapContent()
    {
        CollectRenderers();

        // 끝에 가까우면 마지막 데이터가 맨 아래 렌더러에 오도록 당긴다.
        m_firstIndex = Mathf.Clamp(m_firstIndex, 0, Mathf.Max(0, m_totalDataCount - renderers.Count));

        for (int i = 0; i < renderers.Count; i++)
        {
            Transform item = renderers[i];
            if (item == null)
            {
                continue;
            }

            int realIndex = m_firstIndex + i;
            bool active = realIndex < m_totalDataCount;
            item.gameObject.SetActive(active);
            if (active == false)
            {
                continue;
            }

            item.localPosition = new Vector3(0f, -realIndex * itemSize, 0f);

            object data = (m_datas != null && realIndex < m_datas.Count) ? m_datas[realIndex] : null;
            if (onInitializeItem != null)
            {
                onInitializeItem(item.gameObject, i, realIndex, data);
            }
        }
    }
}
