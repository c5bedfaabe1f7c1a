/*
 * Reveals a received item in steps driven by an animation. SetData stores the item, retry callback
 * and shop ID, sets up the buttons and title, and spawns an item renderer that shows only base
 * info while the value and option labels read "?". The animation's start event plays an effect on
 * the renderer. Additional event 0 spawns effects behind the option labels and collects them in
 * m_effectList. Additional event 1 fills in the value and options and refreshes the renderer with
 * the full item. The finished event destroys the collected effects. Either button closes the
 * dialog.
 */
using System.Collections.Generic;
using Assets.Script.Common;
using Assets.Script.Engine;
using Assets.Script.Engine.Option;
using ServerLibrary.Packets;
using UnityEngine;
using System;

public class RewardImmortalItemDialog : DialogComponent
{
    public InventoryRenderer inventoryRendererPrefab;
    public UIAnimationEventTrigger animationEventTrigger;
    public Transform inventoryRendererPos;
    public UILabel titleLabel;
    public UILabel confirmButtonLabel;
    public UILabel retryButtonLabel;
    public UISprite purchaseTypeIconSprite;
    public UILabel costLabel;
    public UIButton confirmButton;
    public UIButton retryButton;
    public UILabel itemValueLabel;
    public GameObject rendererEffect;
    public GameObject startRendererEffect; 
    public GameObject optionLabelEffect; 

    [Header("Option Description UILabels")]
    public UILabel normalOptionTitleLabel;
    public UILabel uniqueOptionTitleLabel;
    public UILabel[] normalOptionLabels;
    public UILabel uniqueOptionLabel;
    public Transform[] labelEffectPositions;
    public Transform uniqueLabelEffectPosition;

    private InventoryItem m_targetItem;
    private Action<int> m_retryAction;
    private int m_shopID;
    private InventoryRenderer m_itemRenderer;
    private List<UIParticleSystem> m_effectList = new List<UIParticleSystem>();

    void Awake()
    {
        // Two additional event slots are requested before indexes 0 and 1 of onAdditionalEvent are
        // subscribed.
        animationEventTrigger.SetAddtionalEventCount(2);
        animationEventTrigger.onAdditionalEvent[0] += OnSetLabelEffect;
        animationEventTrigger.onAdditionalEvent[1] += OnSetUILabelEvent;
        animationEventTrigger.onStartedEvent += OnStartRendererEvent;
        animationEventTrigger.onFinishedEvent += OnLastEvent;
        
        confirmButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm);
        retryButtonLabel.text   = UIStringDatas.GetStringData(UIStringDatas.StringData.RetryBuy);
        normalOptionTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.NormalOption);
        uniqueOptionTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.UniqueOptionLabel);


        // The labels stay hidden behind "?" until OnSetUILabelEvent fills them in.
        InitOptionDescUILabel();
    }

    public void SetData(InventoryItem item, UIDefines.ItemRecieveType recieveType, Action<int> retryAction, int shopID, PurchaseType type, int cost)
    {
        m_targetItem = item;
        // The callback must be stored before SetButton runs, because SetButton removes the retry
        // button when m_retryAction is null.
        m_retryAction = retryAction;
        m_shopID = shopID;

        SetButton(shopID ,type, cost);
        titleLabel.text = UIDefines.GetReciveTypeTitleString(recieveType, item.Info.Grade);

        SetRewardItem();
    }

    private void SetButton(int shopID, PurchaseType type, int cost)
    {
        // The retry button is destroyed if there is no shop (-1), the purchase is free or untyped,
        // the cost is negative, or no retry callback was given. The confirm button is then centred
        // at x = 0.
        if (shopID == -1 || type == PurchaseType.Free || type == PurchaseType.None || cost < 0 || m_retryAction == null)
        {
            Destroy(retryButton.gameObject);
            Vector3 confirmButtonPosition = confirmButton.transform.localPosition;
            confirmButton.transform.localPosition = new Vector3(0, confirmButtonPosition.y, confirmButtonPosition.z);
        }
        else
        {
            purchaseTypeIconSprite.spriteName = UIUnitConverter.PurchaseTypeToIconImageString(type);
            costLabel.text = cost.ToString("##,###");
        }
    }

    private void SetRewardItem()
    {
        m_itemRenderer = Instantiate(inventoryRendererPrefab) as InventoryRenderer;
        m_itemRenderer.transform.parent = inventoryRendererPos;
        m_itemRenderer.transform.localPosition = Vector3.zero;
        m_itemRenderer.transform.localScale = Vector3.one;
        // At this point the renderer gets only the item's base info; OnSetUILabelEvent later
        // refills it with the full inventory item.
        m_itemRenderer.setData(m_targetItem.Info, -1, false);
    }

    UIParticleSystem CreateEffect(Transform parentTrans, GameObject targetRendererObject, GameObject effectObject, Vector3 scale)
    {
        GameObject effect = GameObject.Instantiate(effectObject) as GameObject;
        effect.transform.parent = parentTrans;
        effect.transform.localScale = scale;
        effect.transform.localPosition = Vector3.zero;

        UIParticleSystem particleSystem = effect.GetComponent<UIParticleSystem>();

        // NGUITools.CalculateNextDepth returns a depth above the widgets under the target object,
        // so the particles draw over the item renderer or label anchor.
        particleSystem.depth = NGUITools.CalculateNextDepth(targetRendererObject);
        return particleSystem;
    }

    void OnStartRendererEvent(GameObject target)
    {
        // This effect is not added to m_effectList, so OnLastEvent does not destroy it.
        CreateEffect(inventoryRendererPos, m_itemRenderer.gameObject, startRendererEffect, Vector3.one);
    }

    void OnLastEvent(GameObject target)
    {
        // Only the label effects collected by OnSetLabelEffect are removed here.
        for(int i = 0; i < m_effectList.Count; i++)
            Destroy(m_effectList[i].gameObject);
    }

    private void InitOptionDescUILabel()
    {
        for(int i = 0; i < normalOptionLabels.Length; i++)
            normalOptionLabels[i].text = "?";

        uniqueOptionLabel.text = "?";
        itemValueLabel.text = "?";
    }

    void OnSetUILabelEvent(GameObject target)
    {
        itemValueLabel.text = m_targetItem.GetValueDescAppendLevelValue;

        CreateEffect(inventoryRendererPos, m_itemRenderer.gameObject, rendererEffect, Vector3.one);

        m_itemRenderer.setData(m_targetItem, null);
        
        DynamicOption[] options = m_targetItem.DynamicOptions;

        // With dynamic options, labels are filled in order up to the smaller of the two counts;
        // surplus labels keep "?".
        if (options.Length > 0)
        {
            for (int i = 0; i < normalOptionLabels.Length; i++)
            {
                if (options.Length > i)
                    SetOptionDesc(options[i], normalOptionLabels[i]);
            }
        }
        else
        {
            for (int i = 0; i < normalOptionLabels.Length; i++)
            {
                // Without dynamic options, the item's unique descriptions are read with a 1-based
                // index, so label 0 shows index 1. Labels whose description is empty are hidden.
                string desc = m_targetItem.UniqueDescAppendValueIndex(i + 1);

                if (!Util.IsNullOrEmpty(desc))
                    SetOptionDesc(m_targetItem.UniqueDescAppendValueIndex(i + 1), normalOptionLabels[i]);
                else
                    normalOptionLabels[i].gameObject.SetActive(false);
            }
        }

        // Without legend options the unique label stays at "?". Otherwise only the first legend
        // option is shown.
        if (m_targetItem.LegendDynamicOptions == null || m_targetItem.LegendDynamicOptions.Length <= 0) return;

        DynamicOption uniqueOption = m_targetItem.LegendDynamicOptions[0];
        SetOptionDesc(uniqueOption, uniqueOptionLabel);
    }

    void OnSetLabelEffect(GameObject target)
    {
        //label effect
        for (int i = 0; i < normalOptionLabels.Length; i++)
        {
            // labelEffectPositions must hold at least as many entries as normalOptionLabels. Each
            // effect is kept in m_effectList so it can be removed when the animation finishes.
            UIParticleSystem effect = CreateEffect(labelEffectPositions[i].transform, labelEffectPositions[i].gameObject, optionLabelEffect, new Vector3(0.9f, 0.7f, 1));
            m_effectList.Add(effect);
        }

        UIParticleSystem uniqueEffect = CreateEffect(uniqueLabelEffectPosition.transform, uniqueLabelEffectPosition.gameObject, optionLabelEffect, new Vector3(0.9f, 1.2f, 1));
        m_effectList.Add(uniqueEffect);
    }

    void SetOptionDesc(string option, UILabel targetLabel)
    {
        targetLabel.gameObject.SetActive(true);
        targetLabel.text = option;
    }

    void SetOptionDesc(DynamicOption option, UILabel targetLabel)
    {
        ItemDynamicOptionID optionID = option.DynamicOptionValueID;

        // An invalid option ID or a missing value-table entry returns early, leaving the label's
        // text and visibility unchanged.
        if (optionID == ItemDynamicOptionID.Invalid) return;

        OptionValue value = ItemDynamicValueTable.GetOptionInfo(optionID, option.OptionValuePosition);

        if (value == null) return;

        targetLabel.gameObject.SetActive(true);
        targetLabel.text = value.GetDesc(false) + " " + value.GetValue(false);
    }

    public void OnClickButton(GameObject target)
    {
        // Both buttons fall through to fadeOutEffect; confirm additionally runs the
        // better-equipment check.
        if (target == confirmButton.gameObject)
        {
            Engine.Instance.BetterEquipedItemManager.CheckBetterEquip();
        }
        else if (target == retryButton.gameObject)
        {
            // Retry hands the stored shop ID back to the caller's callback, and is skipped when no
            // callback or shop was given.
            if (m_retryAction != null && m_shopID != -1)
                m_retryAction(m_shopID);
        }

        fadeOutEffect();
    }
}
