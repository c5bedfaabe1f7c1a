/*
 * Shows the result of a shop purchase, one inventory renderer per slot container, with a
 * retry-purchase button and an exit button. `SetData` stores the purchased items and fills the
 * slots. Equipment is also added to the inventory at that point, while stack items are first split
 * into single-count entries. `SetButton` then decides whether retry is possible, using
 * `CheckPrice` for currency and bag space. `Update` polls the opening animation, and once it
 * passes `m_effectAttachTime` it attaches a grade-dependent effect to each filled slot and reveals
 * the buttons. A button click either re-runs the purchase through the stored retry callback or
 * checks for better equipment, and then disposes the dialog.
 */
using System;
using System.Collections.Generic;
using Assets.Script;
using Assets.Script.Engine;
using ServerLibrary.Packets;
using UnityEngine;
using Assets.Script.Common;

public class ItemMultiBuyResultDialog : DialogComponent
{
    public GameObject[] m_targetContainer;
    public InventoryRenderer m_inventoryRendererPrefeb;
    /// <summary>
    /// Normalized animator time on layer 0 after which effects and buttons appear. With 0.6 they
    /// appear 60% through the first play of the state.
    /// </summary>
    public float m_effectAttachTime = 0.6f;
    public Animator m_animator;
    public GameObject m_effectObject;
    public GameObject m_normalEffectObject;
    public UISprite m_purchaseSprite; 
    public UILabel m_retryButtonLabel;
    public UILabel m_priceLabel;
    public string m_audioID;
    public UIButton m_retryButton;
    public UIButton m_exitButton;

    private List<InventoryRenderer> m_renderers = new List<InventoryRenderer>();
    private InventoryItem[] m_itemDatas;
    private StackInventoryItem[] m_stackItemDatas;
    /// <summary>
    /// Set once the effects have been attached, so `Update` performs that step only once.
    /// </summary>
    private bool m_isAnimationEnd;

    /// <summary>
    /// A value of -1 means no retry target has been set. `OnButtonClick` then skips the retry
    /// callback.
    /// </summary>
    private int m_buyShopID = -1;
    private Action<int> RetryBuy;
    /// <summary>
    /// Stays false unless `ButtonStateCheck` runs, which happens only when a retry callback was
    /// given. This keeps the retry button hidden otherwise.
    /// </summary>
    private bool RetryPossible; 

    /// <summary>
    /// Set when the first purchased item is heir equipment. It suppresses the better-equipment
    /// check on exit.
    /// </summary>
    private bool m_HeirEquipState;

    protected override void Start()
    {
        base.Start();
        // A non-empty `m_audioID` is played as soon as the dialog starts.
        if(m_audioID != string.Empty)
        {
            AudioController.Play(m_audioID);
        }
    }

    private void Update()
    {
        if (m_isAnimationEnd)
        {
            return;
        }

        // normalizedTime keeps growing past 1 as the state loops, so the threshold is reached even
        // after several loops.
        if (m_animator.GetCurrentAnimatorStateInfo(0).normalizedTime > m_effectAttachTime)
        {
            AnimationEndAttachEffect();
            ButtonStateChange();
            m_isAnimationEnd = true;
        }
    }	

    private void ButtonStateChange()
    {
        m_retryButton.gameObject.SetActive(RetryPossible);
        m_exitButton.gameObject.SetActive(true);
    }

    public void SetData(InventoryItem[] data, Action<int> retryAction, PurchaseType type, int price, int shopID)

    {
        // Equipment is added to the inventory before anything is displayed. The stack-item
        // overload does not do this.
        Engine.Instance.InventoryManager.AddOrAppendItem(data, true, true, false);
        
        // `data` must hold at least one item, because the heir-equip state is taken from `data[0]`
        // alone.
        if(data[0].Info.NativeCategory == ItemCategory.HeirEquip)
        {
            m_HeirEquipState = true;
        }
        else
        {
            m_HeirEquipState = false;
        }
        
        m_itemDatas = data;

        for (int i = 0; i < data.Length; i++)
        {
            // Items beyond the number of slot containers are not shown. The loop ends at the first
            // index without a container.
            if (i >= m_targetContainer.Length)
            {
                //넘어갈 경우 임시로 리턴 처리
                return;
            }
            var instance = Instantiate(m_inventoryRendererPrefeb);
            instance.transform.parent = m_targetContainer[i].transform;
            instance.transform.localScale = Vector3.one;
            instance.transform.localPosition = Vector3.zero;
            instance.setData(data[i], null);
            m_renderers.Add(instance);

            // Runs once per shown item with the same arguments, so every call after the first
            // reaches the same result.
            SetButton(retryAction, type, price, shopID);
        }
    }

    public void SetData(StackInventoryItem[] data, Action<int> retryAction, PurchaseType type, int price, int shopID)
    {

        // Stack items are expanded to one entry per unit so that each unit gets its own slot.
        StackInventoryItem[] itemData = ItemCountBreakUp(data);
        m_stackItemDatas = itemData;

        for (int i = 0; i < itemData.Length; i++)
        {
            if (i >= m_targetContainer.Length)
            {
                //넘어갈 경우 임시로 리턴 처리
                return;
            }
            var instance = Instantiate(m_inventoryRendererPrefeb);
            instance.transform.parent = m_targetContainer[i].transform;
            instance.transform.localScale = Vector3.one;
            instance.transform.localPosition = Vector3.zero;
            instance.setData(itemData[i], null);
            m_renderers.Add(instance);

            SetButton(retryAction, type, price, shopID);
        }
    }

    
    /// <summary>
    /// With a retry callback, the shop ID is stored before `CheckPrice` runs, because `CheckPrice`
    /// reads `m_buyShopID`. Without one, the retry button is hidden and the exit button moves to x
    /// = 0, keeping its y.
    /// </summary>
    void SetButton(Action<int> retryAction, PurchaseType type, int price, int shopID)
    {
        if(retryAction != null)
        {
            RetryBuy = retryAction;
            m_buyShopID = shopID;
            m_retryButton.isEnabled = CheckPrice(type , price);
        }
        else
        {
            m_retryButton.gameObject.SetActive(false);
            m_exitButton.gameObject.transform.localPosition = new Vector3(0, m_exitButton.gameObject.transform.localPosition.y , 0); 
        }
    }

    /// <summary>
    /// Entries with a count other than 1 become that many copies with count 1 and keep the table ID
    /// and remaining seconds. For example, {A×3, B×1} becomes A, A, A, B. A count of 0 or below
    /// adds nothing, so that entry is dropped.
    /// </summary>
    StackInventoryItem[] ItemCountBreakUp(StackInventoryItem[] data)
    {
        List<StackInventoryItem> result = new List<StackInventoryItem>();

        for (int i = 0; i < data.Length; i++)
        {
            if (data[i].Count != 1)
            {
                for (int j = 0; j < data[i].Count; j++)
                {
                    StackInventoryItem item = new StackInventoryItem();
                    item.StackItemTableID = data[i].StackItemTableID;
                    item.Count = 1;
                    item.RemainSec = data[i].RemainSec;
                    result.Add(item);
                }

            }
            else
            {
                result.Add(data[i]);
            }
        }

        return result.ToArray();
    }
    
    /// <summary>
    /// Grades A, S, SS, SSS, SSS_2, SSS_3 and X use the highlighted effect. Every other grade uses
    /// the normal effect.
    /// </summary>
    bool AttachEffect(GradeType grade)
    {
        switch (grade)
        {
            case GradeType.A:
            case GradeType.S:
            case GradeType.SS:
            case GradeType.SSS:
            case GradeType.SSS_2:
            case GradeType.SSS_3:
            case GradeType.X:
                return true;
            default:
                return false;
        }
    }

    void AnimationEndAttachEffect()
    {
        if (m_itemDatas != null)
        {
            for (int i = 0; i < m_itemDatas.Length && i < m_renderers.Count; i++)
            {
                // Entries are indexed the same as m_targetContainer and m_renderers. With more
                // items than containers, only the slots that were actually filled get an effect.
                InstantiateEffect(i, AttachEffect(m_itemDatas[i].Info.Grade));
            }
        }
        else if (m_stackItemDatas != null)
        {
            for (int i = 0; i < m_stackItemDatas.Length && i < m_renderers.Count; i++)
            {
                InstantiateEffect(i, AttachEffect(m_stackItemDatas[i].Info.Grade));
            }
        }

    }

    void InstantiateEffect(int index, bool type)
    {
        // `true` picks `m_effectObject`, `false` picks `m_normalEffectObject`, and the result is
        // added as a child of the slot container at `index`.
        var effectObject = NGUITools.AddChild(m_targetContainer[index], type ? m_effectObject : m_normalEffectObject);

        ParticleSystem[] particleSystems = effectObject.GetComponentsInChildren<ParticleSystem>();

        for (int i = 0; i < particleSystems.Length; i++)
        {
            // Every particle system in the effect is shrunk to 90% of its start size.
            particleSystems[i].startSize = particleSystems[i].startSize * 0.9f;
        }

        effectObject.GetComponent<UIParticleSystem>().NotUseParticleEnable = true;
        // The effect is made inactive while its transform is reset to unit scale at the container
        // origin, then activated again.
        effectObject.SetActive(false);
        effectObject.transform.localScale = Vector3.one;
        effectObject.transform.localPosition = Vector3.zero;
        effectObject.SetActive(true);
        // The renderer is first lifted above this dialog's depth, and then the particle effect is
        // lifted above the renderer, so the effect draws over the item icon.
        NGUITools.AdjustDepth(m_renderers[index].gameObject, NGUITools.CalculateNextDepth(gameObject));
        effectObject.GetComponent<UIParticleSystem>().depth = NGUITools.CalculateNextDepth(m_renderers[index].gameObject);
    }

    /// <summary>
    /// `ButtonStateCheck` runs first, so the retry label, icon, price and exit position are set
    /// even when the result is false. Package products fail if their bag count does not fit in free
    /// bag slots. Otherwise the result is whether the matching currency covers the price, and
    /// unlisted purchase types return false.
    /// </summary>
    bool CheckPrice(PurchaseType type, int price)
    {
        ButtonStateCheck(type, price);

        var shopInfo = Engine.Instance.ShopDataManager.GetShopItem(m_buyShopID);
        if (shopInfo.Info.ProductType == ProductType.PackageItem)
        {
            var packageInfo = PackageItemTable.Get(shopInfo.Info.PackageItemID);
            if (!IsEnoughInventoryCount(packageInfo.BagCount , shopInfo.Info.IsPet))
            {
                return false;
            }
        }

        if(shopInfo.Info.ProductType == ProductType.LevelPackageItem)
        {
            var packageInfo = LevelPackageItemTable.Get(shopInfo.Info.PackageItemID);
            if (!IsEnoughInventoryCount(packageInfo.BagCount, shopInfo.Info.IsPet))
            {
                return false;
            }
        }
        
        switch (type)
        {
            case PurchaseType.Gem:
                return Engine.Instance.InventoryManager.CurrentGem.RawValue >= price;
            case PurchaseType.Gold:
                return Engine.Instance.InventoryManager.CurrentGold.RawValue >= price;
            case PurchaseType.HonorPoint:
                return Engine.Instance.InventoryManager.CurrentHonor >= price;
            default:
                return false;
        }
    }

    /// <summary>
    /// Free space is total slots minus used slots, counted separately for pets. For example, with
    /// 100 slots and 97 used, a need of 4 fails because 3 &lt; 4.
    /// </summary>
    bool IsEnoughInventoryCount(int needCount , bool isPet)
    {
        if(isPet)
        {
            if(Engine.Instance.InventoryManager.TotalPetInventoryCount - Engine.Instance.InventoryManager.PetItemCountInBag < needCount)
            {
                return false;
            }
        }
        else
        {
            if (Engine.Instance.InventoryManager.TotalInventoryCount - Engine.Instance.InventoryManager.ItemCountInBag < needCount)
            {
                return false;
            }
        }

        return true;
    }

    void ButtonStateCheck(PurchaseType type, int price)
    {
        RetryPossible = true;
        m_retryButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.RetryBuy);
        m_purchaseSprite.spriteName = UIUnitConverter.PurchaseTypeToIconImageString(type);
        // The "##,###" format writes 1500 as "1,500" and writes 0 as an empty string.
        m_priceLabel.text = price.ToString("##,###");     
        // Moves the exit button to make room for the retry button beside it.
        m_exitButton.transform.localPosition = new Vector3(125f, -297f);
    }

    /// <summary>
    /// Any target other than the retry button is handled as exit. Both paths end by disposing the
    /// dialog.
    /// </summary>
    public void OnButtonClick(GameObject target)
    {
        if (m_retryButton.gameObject == target)
        {
            if(RetryBuy != null && m_buyShopID != -1)
            {
                RetryBuy(m_buyShopID);
            }
            AudioController.Play("UI_Shop_Button");
        }

        else
        {
            AudioController.Play("UI_enter");
            ShowBetterEquipItem();
        }
        
        Dispose();
    }

    public void ShowBetterEquipItem()
    {
        if (!m_HeirEquipState)
        {
            Engine.Instance.BetterEquipedItemManager.CheckBetterEquip();
        }
    }
}
