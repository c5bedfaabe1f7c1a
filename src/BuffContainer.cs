/*
 * Lays out buff icons as child instances of a prefab, kept in one list whose order gives each icon
 * its grid slot. An icon is found either by buff type or by its unique handle. Adding a type that
 * is already shown restarts that icon's animation instead of creating another. Each add or removal
 * re-runs the layout, which tweens icons into a six-wide grid of two rows and folds any beyond
 * that into a counter label.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.Script.UIComponent;


public class BuffContainer : MonoBehaviour
{
    private const int m_buffIconWidth = 40;
    private const int m_buffIconHeight = 37;
    /// <summary>
    /// Icons per grid row. With the 40 by 37 cell size, slot i is tweened over 0.2 seconds to x =
    /// 40 * (i % 6), y = -37 * (i / 6); slot 7, for example, lands at (40, -37).
    /// </summary>
    private const int m_buffSellCount = 6;

    [SerializeField]
    private BuffComponent m_buffComponentRendererPrefab;
    [SerializeField]
    private UILabel m_buffCountLabel;

    private readonly List<BuffComponent> m_buffComponentList = new List<BuffComponent>();
    private UISprite m_uiSpriteEmpty;

    void Start()
    {
        // The container is deactivated only for tutorial combat. Its methods do not check this, so
        // icons may still be added while it is hidden.
        if(Assets.Script.Engine.Engine.Instance.CombatType == CombatType.Tutorial)
        {
            gameObject.SetActive(false);
        }
    }

    public void SetAlphaValue(float value)
    {
        // The UISprite on this object is looked up on first use and cached. If none is found, the
        // call does nothing and the lookup repeats on the next call.
        if (m_uiSpriteEmpty == null)
        {
            m_uiSpriteEmpty = GetComponent<UISprite>();
            if (m_uiSpriteEmpty == null)
            {
                return;
            }
        }

        m_uiSpriteEmpty.alpha = value;
    }

    public Handle AddBuffIcon(BuffTypeID id, string iconURL)
    {
        if (string.IsNullOrEmpty(iconURL))
        {
            return null;
        }

        // A matching type means the buff is already shown. Its animation restarts and the existing
        // handle is returned, so adding the same type twice yields the same handle.
        var index = BuffSearchSameType(id);
        if (index != -1)
        {
            var buff = m_buffComponentList[index];
            buff.SetState(BuffComponent.BuffIconAnimation.Start);
            return buff.m_uniqueHandle;
        }
        else
        {
            return AddNewBuffIcon(id, iconURL);
        }
    }

    public Handle AddUniqueBuffIcon(string iconURL)
    {
        if (string.IsNullOrEmpty(iconURL))
        {
            return null;
        }

        // The invalid type keeps every such icon distinct. The type search skips it, so these
        // icons are never merged and can only be removed by handle.
        return AddNewBuffIcon(BuffTypeID.Invalid, iconURL);
    }

    private Handle AddNewBuffIcon(BuffTypeID id, string iconURL)
    {
        if (string.IsNullOrEmpty(iconURL))
        {
            return null;
        }

        var buff = Instantiate<BuffComponent>(m_buffComponentRendererPrefab);
        buff.SetSprite(id, iconURL, 0, string.Empty);

        buff.transform.parent = transform;
        buff.transform.localPosition = Vector3.zero;
        buff.transform.localScale = Vector3.one;

        m_buffComponentList.Add(buff);
        BuffIconSort();

        return buff.m_uniqueHandle;
    }

    public void RemoveBuffIcon(BuffTypeID id)
    {
        int index = BuffSearchSameType(id);
        RemoveBuffIcon(index);
    }

    public void RemoveBuffIcon(Handle handle)
    {
        var index = BuffSearchSameHandle(handle);
        RemoveBuffIcon(index);
    }

    /// <summary>
    /// Index -1 means the search found nothing, so removal does nothing. Otherwise the icon is
    /// destroyed, dropped from the list, and the sort slides the remaining icons into the freed
    /// slots.
    /// </summary>
    private void RemoveBuffIcon(int index)
    {
        if (index == -1)
        {
            return;
        }

        var iconObject = m_buffComponentList[index].gameObject;
        Destroy(iconObject);

        m_buffComponentList.RemoveAt(index);
        BuffIconSort();
    }

    public void BuffIconStateChange(BuffTypeID id, BuffComponent.BuffIconAnimation type)
    {
        var index = BuffSearchSameType(id);

        if (index == -1)
        {
            return;
        }
        
        m_buffComponentList[index].SetState(type);
    }

    private int BuffSearchSameType(BuffTypeID id)
    {
        if (id == BuffTypeID.Invalid)
        {
            return -1;
        }

        for(int i = 0; i < m_buffComponentList.Count; i++)
        {
            if(m_buffComponentList[i].m_buffTypeID == id)
            {
                return i;
            }
        }

        return -1;
    }

    private int BuffSearchSameHandle(Handle handle)
    {
        if(handle == null)
        {
            return -1;
        }

        for(int i = 0; i < m_buffComponentList.Count; i++)
        {
            if(m_buffComponentList[i].m_uniqueHandle == handle)
            {
                return i;
            }
        }

        return -1;
    }

    private void BuffIconSort()
    {
        int viewCount = 0;
        for(int i = 0; i < m_buffComponentList.Count; i++)
        {
            // Indices 0 to 11 fill two rows of six; later icons are hidden and counted.
            if(i > 11)
            {
                m_buffComponentList[i].gameObject.SetActive(false);
                viewCount++;
                continue;
            }
            else
            {
                m_buffComponentList[i].gameObject.SetActive(true);
            }
            
            TweenPosition.Begin(m_buffComponentList[i].gameObject, 0.2f, new Vector3(m_buffIconWidth * (i % m_buffSellCount), -m_buffIconHeight * (i / m_buffSellCount), 0));
        }

        if(m_buffCountLabel == null)
        {
            return;
        }
            
        m_buffCountLabel.transform.parent.gameObject.SetActive(viewCount > 0);
        // The counter label takes over the twelfth slot, so that icon is hidden too and included
        // in the total. With 14 icons, indices 12 and 13 give viewCount 2, index 11 is hidden, and
        // the label reads +3.
        if (viewCount > 0)
        {
            int actualCount = viewCount + 1;
            m_buffComponentList[11].gameObject.SetActive(false);
            m_buffCountLabel.text = "+" + actualCount;
        }
    }

    public void RestartBuffAnimation()
    {
        for(int i = 0; i < m_buffComponentList.Count; i++)
        {
            m_buffComponentList[i].SetState(BuffComponent.BuffIconAnimation.Start);
        }
    }

    public void ResetLocalPosition(Vector3 pos)
    {
        transform.localPosition = pos;
    }
}
