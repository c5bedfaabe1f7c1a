/*
 * Binds an array of shop items, index for index, to parallel arrays of buy buttons, price labels,
 * remaining-count labels and preview buttons. SetData sets the labels and enabled states and keeps
 * the items and callbacks. Refresh reruns SetData with the kept items. The click handlers map a
 * clicked button back to its index and report that item's shop table ID. The placement methods,
 * driven by MultipleCRMDialog, show and move single elements.
 */
using UnityEngine;
using ServerLibrary.Packets;

public class MultipleCRMDatas : MonoBehaviour
{
    public UIButton[] m_buyButtons;
    public UILabel[] m_buyButtonLabels;
    public UILabel[] m_stackLabels;

    public UIButton[] m_prevButtons;

    public System.Action<int> m_buyButtonClick;
    public System.Action<int> m_prevButtonClick;
    private ShopItemInfo[] m_datas;

    public void SetData(ShopItemInfo[] datas, System.Action<int> callBack = null, System.Action<int> prevCallBack = null)
    {
        if (callBack != null)
            m_buyButtonClick = callBack;

        // Like the buy callback, a null preview callback keeps the previous one.
        if (prevCallBack != null)
            m_prevButtonClick = prevCallBack;

        m_datas = datas;

        // Every data index is used on all three arrays, so each must be at least as long as datas;
        // null slots are skipped.
        for (int i = 0; i < datas.Length; ++i)
        {
            ShopProductStateInfo productInfoState;
            datas[i].GetShopProductStateInfo(out productInfoState);
            bool canBuy = productInfoState.CanBuyProduct();

            if (m_buyButtons[i] != null && m_buyButtonLabels[i] != null)
            {
                string priceString = datas[i].GetPriceString();
                string buttonString = UIStringDatas.GetString(UIStringDatas.StringData.NoticeShopDialogPurchaseButtonFormat, priceString);

                m_buyButtons[i].isEnabled = canBuy;
                // The price format string is built even when the item is sold out, but it is shown
                // only if the item can be bought.
                m_buyButtonLabels[i].text = (canBuy) ? buttonString : "SOLD OUT";
            }

            if (m_stackLabels[i] != null)
            {
                // Shows remaining out of maximum: with MaxPurchaseCount 3 and 1 bought, the label
                // ends in "2/3".
                m_stackLabels[i].text = UIStringDatas.GetStringData(UIStringDatas.StringData.CRMBuyCount) + " " + (datas[i].MaxPurchaseCount - datas[i].GetPurchaseCount()) + "/" + datas[i].MaxPurchaseCount;
            }
        }
    }

    public void Refresh()
    {
        // Null arguments keep both callbacks from the first SetData, so only labels and states
        // change.
        SetData(m_datas, null, null);
    }
    public void OnButtonClick(GameObject target)
    {
        for (int i = 0; i < m_buyButtons.Length; i++)
        {
            // Button i reports m_datas[i], so a matched button's index must be inside the data
            // array.
            if (target == m_buyButtons[i].gameObject && m_buyButtonClick != null)
            {
                m_buyButtonClick(m_datas[i].ShopTableID);
            }
        }
    }

    public void OnPrevClick(GameObject target)
    {
        for (int i = 0; i < m_prevButtons.Length; ++i)
        {
            if (target == m_prevButtons[i].gameObject && m_prevButtonClick != null)
            {
                m_prevButtonClick(m_datas[i].ShopTableID);
            }
        }
    }

    public void DisableAllButton()
    {
        // Every element is hidden first; the placement methods then reactivate only those a preset
        // names.
        foreach (var item in m_buyButtons)
        {
            item.gameObject.SetActive(false);
        }

        foreach (var item in m_prevButtons)
        {
            item.gameObject.SetActive(false);
        }

        foreach (var item in m_stackLabels)
        {
            item.gameObject.SetActive(false);
        }
    }

    public void SetButtonPlacement(int i, MultipleCRMBtnPlacementData.BtnPlacementInfo placementInfo)
    {
        // An index beyond the button array is ignored without error.
        if (m_buyButtons.Length <= i) return;

        m_buyButtons[i].gameObject.SetActive(true);
        m_buyButtons[i].transform.localPosition = placementInfo.m_btnPos;
        BoxCollider coll = m_buyButtons[i].GetComponentInChildren<BoxCollider>();
        coll.size = placementInfo.m_boxColliderSize;

        if (placementInfo.m_disableString != string.Empty)
        {
            // When set, the disabled sprite is replaced and every child UISprite gets the collider
            // size, truncated to whole pixels.
            m_buyButtons[i].disabledSprite = placementInfo.m_disableString;

            UISprite[] sprit = m_buyButtons[i].GetComponentsInChildren<UISprite>();

            foreach (var item in sprit)
            {
                item.height = (int)placementInfo.m_boxColliderSize.y;
                item.width = (int)placementInfo.m_boxColliderSize.x;
            }
        }
    }

    public void SetPrevButtonPlacement(int i, MultipleCRMBtnPlacementData.PrevPlacementInfo placementInfo)
    {
        // As with buy buttons, an out-of-range index does nothing.
        if (m_prevButtons.Length <= i) return;

        m_prevButtons[i].gameObject.SetActive(true);
        m_prevButtons[i].transform.localPosition = placementInfo.m_pos;
    }

    public void SetStackLabelPlacement(int i, MultipleCRMBtnPlacementData.StackPlacementInfo placementInfo)
    {
        if (m_stackLabels.Length <= i) return;

        m_stackLabels[i].gameObject.SetActive(true);
        m_stackLabels[i].transform.localPosition = placementInfo.m_pos;
    }





}
