/*
 * Shows one crafting recipe: its title, description, icon with a grade-tinted light, up to six
 * material slots and a can-craft badge, and reports the recipe's ItemProducedID when clicked.
 * SetData stores the info and the callback first and then fills each part. With null info it
 * returns right after storing them, so the labels keep their previous content and a click does
 * nothing. Material slots are kept in m_materialRenderers and reused on later SetData calls.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MakingAttributeRenderer : MonoBehaviour {
    public InventoryEquipSlot m_inventoryEquipSlotPrefab;
    public UITextureLoaderFromAssetBundle m_iconTexture;
    public UISprite m_lightSprite;
    public UILabel m_titleLabel;
    public UILabel m_descLabel;
    public UILabel m_possibleMakingLabel;
    public GameObject[] m_materialItemPos;

    Action<int> m_onClickRenderer;
    ItemProducedInfo m_itemProducedInfo;
    readonly List<InventoryEquipSlot> m_materialRenderers = new List<InventoryEquipSlot>();
    
    public void SetData(ItemProducedInfo producedInfo, Action<int> onClickRenderer)
    {
        m_itemProducedInfo = producedInfo;
        m_onClickRenderer = onClickRenderer;
        if (m_itemProducedInfo == null)
            return;

        m_titleLabel.text = producedInfo.Title;
        m_descLabel.text = producedInfo.FrontExplanation;
        SetMaterailRenderer();
        SetAttrubuteIcon();
        SetPossibleState();
    }

    private void SetMaterailRenderer()
    {
        var materialsData = m_itemProducedInfo.StackMaterials;
        // Slots beyond the new material count are hidden first. For example, with 5 existing slots
        // and 3 materials, slots 3 and 4 are hidden.
        for (int i = materialsData.Length; i < m_materialRenderers.Count; ++i)
            m_materialRenderers[i].gameObject.SetActive(false);
        for (int i = 0; i < materialsData.Length; ++i)
        {
            // Only indices 0 to 5 are filled, so at most six materials show. m_materialItemPos
            // needs an entry for every index that is reached.
            if (i > 5) return;
            CreateEquipRenderer(materialsData[i], i);			
        }
    }

    private void CreateEquipRenderer(ProduceMaterialData data, int index)
    {
        if (m_inventoryEquipSlotPrefab == null)
            return;

        // Slots are created once and reused across SetData calls; slots left over from a longer
        // recipe are hidden.
        if (index >= m_materialRenderers.Count)
        {
            InventoryEquipSlot instance = Instantiate(m_inventoryEquipSlotPrefab) as InventoryEquipSlot;
            instance.transform.parent = m_materialItemPos[index].transform;
            instance.transform.localPosition = Vector3.zero;
            instance.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
            m_materialRenderers.Add(instance);
        }

        m_materialRenderers[index].gameObject.SetActive(true);
        m_materialRenderers[index].SetData(data.StackItemId, true, data.NeedCount);
    }

    private void SetAttrubuteIcon()
    {
        m_iconTexture.SetTextureName(m_itemProducedInfo.Icon);
        m_lightSprite.color = UIUnitConverter.GetLegendItemLightColor(m_itemProducedInfo.LegendType);
    }

    private void SetPossibleState()
    {
        var isPossible = ItemProducedTable.IsPossibleMaking(m_itemProducedInfo.ItemProducedID);
        if (isPossible)
        {
            m_possibleMakingLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.MakingAttributePossible);
        }
        // The label's parent object is toggled, so the whole badge disappears when crafting is not
        // possible. Its text is set only when the badge is shown.
        m_possibleMakingLabel.transform.parent.gameObject.SetActive(isPossible);
    }

    public void OnClickRenderer() {
        if (m_itemProducedInfo != null && m_onClickRenderer != null) {
            m_onClickRenderer(m_itemProducedInfo.ItemProducedID);
        }
    }
}
