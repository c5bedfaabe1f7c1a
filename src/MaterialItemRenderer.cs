/*
 * Shows one stack item in an inventory grid and keeps two counters for it: m_stackItemCount, the
 * amount left on the inventory side, and m_materialCount, the amount taken as material. setData or
 * setDataElemental loads the item and its click callbacks. The Increase, Decrease, slider and
 * Reset methods then move units between the two counters and redraw the count label through
 * GetItemLevelLabel. The IsCancel flag decides whether a click sends the select callback or the
 * cancel callback, and SetDisable shows the disable overlay when nothing is left and no cancel is
 * pending.
 */
using System;
using ServerLibrary.Packets;
using System.Linq;
using UnityEngine;
using Assets.Script.Common;

/// <summary>
/// 재료 템 을 표시하는 클래스 입니다.
/// </summary>
public class MaterialItemRenderer : InventoryRenderer
{
    /// <summary>
    /// When false, SetDisable leaves the disable overlay untouched in every state.
    /// </summary>
    public bool isDisableWhenCountZero = true;
    private System.Action<StackItemTableID> m_stackClickEvent;
    private System.Action<StackItemTableID> m_stackClickCancelEvent;

    public GameObject m_stackItemMaterialCountContainer;
    public GameObject m_stackItemStepperContainer;
    public UIButton m_plusButton;
    public UIButton m_minusButton;
    public UILabel m_minusCountLabel;
    public UILabel m_runeDescLabel;
    public UILabel m_ExplainLabel;
    public UIToggle m_runeDescLabelMode;
    public UIButtonIdentifier m_Identifier;
    public UISprite m_runeDescSprite;
    public GameObject m_minusSprite;
    public GameObject m_DisableGameObject;


    [SerializeField, Header("[Elemental]")]
    private GameObject m_elementalNeedMoreObject;
    [SerializeField]
    private GameObject m_elementalLockObject;

    /// <summary>
    /// Units taken as material. The slider keeps this between 1 and m_canUseMaxCount, and
    /// IncreaseCount and DecreaseCount trade single units between it and m_stackItemCount.
    /// </summary>
    private int m_materialCount;

    private bool IsMaterialStack;
    /// <summary>
    /// Set by DecreaseBaseCount. While it is true, the next click with nothing taken sends the
    /// cancel callback instead of the select callback, and SetDisable keeps the slot enabled.
    /// </summary>
    private bool IsCancel;
    public bool isHasStartCount;

    public bool IsUseSliderBar;
    public UIProgressBar m_sliderBar;
    /// <summary>
    /// A value of -1 turns both slider methods into no-ops.
    /// </summary>
    public int m_canUseMaxCount;

    public Action<ServerLibrary.Packets.StackInventoryItem, int> OnCountEventFromSlider;

    public bool m_isElemental;

    public void SetSelected(bool state, bool showStepper = true)
    {
        if (m_overSprite != null)
        {
            m_overSprite.alpha = (state) ? 1f : 0.005f;
        }

        // The count container is toggled only when a remove callback is set, which is the
        // material-inventory case handled in OnClickEvent.
        if (RemoveMaterialEvent != null && m_stackItemMaterialCountContainer != null)
        {
            m_stackItemMaterialCountContainer.SetActive(state);
        }
    }

    /// <summary>
    /// Drops every callback so that later clicks or slider moves reach no previous owner. The
    /// cancel callback has to be cleared here because setData stores one only when none is already
    /// set.
    /// </summary>
    public void EventClear()
    {
        OnPressRepeatDelegate = null;
        RemoveMaterialEvent = null;
        OnCountEventFromSlider = null;
        m_stackClickEvent = null;
        m_stackClickCancelEvent = null;
    }

    public bool IsElementalLock()
    {
        if (m_elementalLockObject != null)
        {
            return m_elementalLockObject.activeSelf;
        }

        return false;
    }

    public bool IsElementalNeedMore()
    {
        if (m_elementalNeedMoreObject != null)
        {
            return m_elementalNeedMoreObject.activeSelf;
        }

        return false;
    }

    /// <summary>
    /// 재료가 균형이 다른경우 설정 합니다.
    /// </summary>
    /// <param name="itemCount">Item count.</param>
    public void SetElementalNeedMore(int itemCount = 0)
    {
        if (m_elementalNeedMoreObject != null)
        {
            // The need-more marker shows only for a count of zero or less, so calling with the
            // default argument shows it.
            m_elementalNeedMoreObject.SetActive((itemCount <= 0));
        }
    }

    /// <summary>
    /// 재료가 다른 속성이 있을경우 잠김 설정 합니다.
    /// </summary>
    /// <param name="isLock">if set to <c>true</c> [is lock].</param>
    public void SetElementalLock(bool isLock = false)
    {
        if (m_elementalLockObject != null)
        {
            m_elementalLockObject.SetActive(isLock);
        }
    }

    /// <summary>
    /// 속성이 다른 경우 잠금처리 설정 합니다.
    /// </summary>
    /// <param name="isLock">Locked.</param>
    public void setDataElementalLock(bool isLock = false)
    {
        SetElementalLock(isLock);
        if (m_elementalNeedMoreObject != null)
        {
            m_elementalNeedMoreObject.SetActive(false);
        }

        // A locked placeholder also clears its socket count and hides the rune description.
        if (isLock)
        {
            SetSocketCount(0);
            m_runeDescLabel.gameObject.SetActive(false);
        }
    }

    public void setDataElemental(ServerLibrary.Packets.StackInventoryItem item, System.Action<StackItemTableID> clickEvent, bool isMaterial = false, bool isEquipSocketMode = false, System.Action<StackItemTableID> clickEvent2 = null)
    {
        setData(item, clickEvent, isMaterial, isEquipSocketMode, clickEvent2);
        
        //잠금 , 필요 설정 초기화
        SetElementalNeedMore(item.Count);
        SetElementalLock(false);
    }

    public void setData(ServerLibrary.Packets.StackInventoryItem item, System.Action<StackItemTableID> clickEvent, bool isMaterial = false, bool isEquipSocketMode = false, System.Action<StackItemTableID> clickEvent2 = null)
    {
        if(m_compareEquipItem != null)
        {
            m_compareEquipItem.alpha = 0.005f;
        }
        SetSocketCount(0);
        var info = StackItemTable.GetInfo(item.StackItemTableID);

        m_stackTableID = item.StackItemTableID;
        m_grade = (int)item.Info.Grade;
        m_stackItemCount = item.Count;
        m_stackItemType = true;
        IconImage.SetTextureName(info.IconID);
        NameLabel.text = UIDefines.ItemGradeToColorCode(info.Grade, ItemCategory.Equip) + info.Name;
        
        // Stone items pass an extra false to DataRefresh; every other category uses the default.
        if(info.StackItemCategory == StackItemCategory.Stone)
        {
            DataRefresh(info.Grade, true, false);
        }
        else
        {
            DataRefresh(info.Grade, true);
        }

        if (ClassLockSprite != null)
        {
            ClassLockSprite.alpha = 0.001f;
        }

        // The rune text appears only in equip-socket mode and only when the table info has a
        // unique option. Rune, special rune and seal stone items also copy that text to the
        // explain label.
        if (isEquipSocketMode) //장착모드 룬일 경우만 표기
        {
            m_runeDescLabel.gameObject.SetActive(true);

            if (info.UniqueOption != null)
            {
                string desc = string.Empty;
                                
                if (info.UniqueOption != null)
                {
                    desc = Util.TrimAll(info.UniqueOption.GetDescAppendValue(true));
                }

                m_runeDescLabel.text = desc;
                m_runeDescLabelMode.enabled = true;

                if (item.Info.StackItemType == StackItemType.Rune || item.Info.StackItemType == StackItemType.SpecialRune || item.Info.StackItemCategory == StackItemCategory.SealStone)
                {
                    m_ExplainLabel.gameObject.SetActive(true);
                    m_ExplainLabel.text = desc;
                    m_runeDescSprite.alpha = 0.69803921568627450980392156862745f;
                }
            }
        }
        else
        {
            m_runeDescLabel.gameObject.SetActive(false);
        }
        
        ItemLevelLabel.text = "x" + m_stackItemCount;

        m_stackClickEvent = clickEvent;

        // A cancel callback is kept only if none is stored yet, so the first one set stays until
        // EventClear runs.
        if(clickEvent2 != null && m_stackClickCancelEvent == null)
        {
            m_stackClickCancelEvent = clickEvent2;
        }

        IsMaterialStack = isMaterial;

        // Only material mode remembers the item; ResetBaseCount, SetBaseCount and the slider all
        // read its Count as the total.
        if (isMaterial)
        {
            m_selectedStackItem = item;
        }

        // With a cancel callback the slot starts unhighlighted and out of cancel mode, and the
        // disable overlay is refreshed for the new count.
        if (m_stackClickCancelEvent != null)
        {
            m_overSprite.alpha = 0.005f;
            IsCancel = false;
            SetDisable();
        }

		SetTimeLimit( info.LimitInfo, item.RemainSec);
    }

    public string GetItemLevelLabel(int stackItemCount)
    {
        // Shows the plain inventory count unless this is an elemental material slot with units
        // taken. In that case it shows taken over total: 3 taken with 7 left gives 3/10.
        if (m_selectedStackItem == null || !m_isElemental || m_materialCount <= 0)
        {
            return "x" + stackItemCount;
        }

        return m_materialCount.ToString() + "/" + (stackItemCount + m_materialCount).ToString();
    }

    public void SetMaxButtonEnabled(bool state)
    {
        // Enabled raises the stepper 35 units in local space; disabled puts it back at the origin.
        if (!state)
        {
            m_stackItemStepperContainer.transform.localPosition = Vector3.zero;
        }
        else
        {
            m_stackItemStepperContainer.transform.localPosition = new Vector3(0f, 35f);
        }
    }

    public void ShowMaterialStepper()
    {
        bool state = m_stackItemMaterialCountContainer.activeSelf;

        // A visible stepper with nothing taken is closed. A hidden one with nothing taken either
        // fires the select callback when isHasStartCount is set, or resets the taken label to 0.
        if (state && m_materialCount <= 0)
        {
            SetSelected(false);
            m_stackItemMaterialCountContainer.SetActive(false);
        }
        else if(m_materialCount == 0)
        {
            if(isHasStartCount)
            {
                m_stackClickEvent(m_stackTableID);
            }
            else
            {
                m_materialCount = 0;
                m_minusCountLabel.text = m_materialCount.ToString();
            }
        }
    }

    public void ResetCount()
    {
        ResetBaseCount();

        m_materialCount = 0;
        SetSelected(false);
    }

    public void ResetBaseCount()
    {
        SetBaseCount(m_selectedStackItem.Count);
    }

    public void SetBaseCount(int count)
    {
        // Needs an item stored by setData in material mode. The count is clamped to 0 through that
        // stack's Count, so 12 on a stack of 10 becomes 10.
        m_stackItemCount = Mathf.Clamp(count, 0, m_selectedStackItem.Count);
        ItemLevelLabel.text = GetItemLevelLabel(m_stackItemCount);
    }

    /// <summary>
    /// Returns one taken unit to the inventory. It needs material mode and at least one unit taken,
    /// and it deselects the slot when the last one comes back.
    /// </summary>
    public void IncreaseCount()
    {
        if (!IsMaterialStack)
            return;

        if (m_materialCount < 1)
            return;

        m_stackItemCount++;
        m_materialCount--;

        m_minusCountLabel.text = "x" + m_materialCount;
        SetSelected(m_materialCount > 0, m_materialCount > 0);
    }

    public void IncreaseBaseCount()
    {
        m_stackItemCount++;
        ItemLevelLabel.text = GetItemLevelLabel(m_stackItemCount);

        if (m_stackClickCancelEvent != null)
        {
            m_overSprite.alpha = 0.005f;
            IsCancel = false;
            SetDisable();
        }
    }

    public void IncreaseCountWithBase()
    {
        // With the slider, the taken amount never drops below 1, which matches the slider's lowest
        // position.
        if (IsUseSliderBar && m_materialCount < 2)
        {
            return;
        }

        IncreaseCount();
        ItemLevelLabel.text = GetItemLevelLabel(m_stackItemCount);

        if (IsUseSliderBar)
        {
            SetSliderValuePos();
        }
    }

    /// <summary>
    /// Takes one unit from the inventory as material; it needs material mode and at least one unit
    /// left.
    /// </summary>
    public void DecreaseCount()
    {
        if (!IsMaterialStack)
            return;

        // 1 이상일 때만 실행
        if (m_stackItemCount < 1)
            return;

        m_stackItemCount--;
        m_materialCount++;
        
        m_minusCountLabel.text = "x" + m_materialCount;
    }

    public void DecreaseBaseCount()
    {
        // 1 이상일 때만 실행
        if (m_stackItemCount < 1)
            return;

        m_stackItemCount--;
        ItemLevelLabel.text = GetItemLevelLabel(m_stackItemCount);

        // A decrement outside cancel mode with a cancel callback enters cancel mode and fully
        // lights the highlight; while already cancelling, nothing more changes.
        if (!IsCancel)
        {
            if (m_stackClickCancelEvent != null)
            {
                IsCancel = true;
                m_overSprite.alpha = 1f;
                SetDisable();
            }
        } 
    }

    public void DecreaseCountWithBase()
    {
        DecreaseCount();
        ItemLevelLabel.text = GetItemLevelLabel(m_stackItemCount);

        if (IsUseSliderBar)
        {
            SetSliderValuePos();
        }
    }

    /// <summary>
    /// Nothing happens without a select callback. With a remove callback this is the material
    /// inventory, and the click goes to ShowMaterialStepper. Elsewhere, a click with nothing taken
    /// sends select, or in cancel mode sends cancel and then leaves cancel mode.
    /// </summary>
    public override void OnClickEvent()
    {
        if (m_stackClickEvent != null)
        {
            //재료 인벤에서 재료 개수 추가 버튼의 상태를 변경
            if (RemoveMaterialEvent != null)
            {
                ShowMaterialStepper();
            }
            //재료 인벤이 아닌 재료 인벤 선택 하는 곳
            else if (m_materialCount == 0 && m_stackClickEvent != null)
            {
                if (!IsCancel)
                {
                    m_stackClickEvent(m_stackTableID);
                }
                else
                {
                    if (m_stackClickCancelEvent != null)
                    {
                        m_stackClickCancelEvent(m_stackTableID);
                        IsCancel = false;
                    }
                }
            }
        }
    }

    /// <summary>
    /// 재료 아이템 선택 창 순차확장 버튼 처리 
    /// </summary>
    public void OnMaterialButtonClick(GameObject target)
    {
        // Plus reuses the select callback; minus hands the stored material item to the remove
        // callback.
        if (target == m_plusButton.gameObject) //플러스 버튼
        {
            m_stackClickEvent(m_stackTableID);
        }
        else if (target == m_minusButton.gameObject) //마이너스 버튼
        {
            if (RemoveMaterialEvent != null && m_selectedStackItem != null)
            {
                RemoveMaterialEvent(m_selectedStackItem);
            }
        }
    }

    public void OnSliderValueChange()
    {
        if (m_canUseMaxCount == -1)
        {
            return;
        }

        // Maps the slider position to a taken amount of 1 to m_canUseMaxCount. With a maximum of
        // 5, a value of 0.6 gives round(2.4) = 2, so 3 are taken.
        int percentValue = Mathf.RoundToInt(m_sliderBar.value * (m_canUseMaxCount - 1));

        m_materialCount = percentValue + 1;
        SetResultCountBySliderBar();
    }

    private void SetResultCountBySliderBar()
    {
        // The inventory side is the stack total minus the taken amount, so 10 owned with 3 taken
        // leaves 7; listeners then receive the item and the taken amount.
        int rs = m_selectedStackItem.Count - m_materialCount;

        m_stackItemCount = rs;
        m_minusCountLabel.text = "x" + m_materialCount;
        ItemLevelLabel.text = GetItemLevelLabel(m_stackItemCount);

        if (OnCountEventFromSlider != null)
        {
            OnCountEventFromSlider(m_selectedStackItem, m_materialCount);
        }
    }

    public void SetSliderValuePos()
    {
        if (m_canUseMaxCount == -1)
        {
            return;
        }

        float percentValue;

        // Inverse of OnSliderValueChange: 3 taken out of a maximum of 5 gives (3-1)/(5-1) = 0.5. A
        // maximum of 1 pins the bar to the end.
        if (m_canUseMaxCount == 1)
        {
            percentValue = 1;
        }
        else if (m_materialCount == 1)
        {
            percentValue = 0;
        }
        else
        {
            percentValue = (float)(m_materialCount - 1) / (m_canUseMaxCount - 1);
        }

        // When the bar already sits at the target within 0.001, the counts are applied here
        // directly; otherwise only the bar value is moved.
        if (Math.Abs(m_sliderBar.value - percentValue) < 0.001)
        {
            SetResultCountBySliderBar();
        }
        else
        {
            m_sliderBar.value = percentValue;
        }
    }

    protected override void OnPress(bool isPressed_)
    {
        base.OnPress(isPressed_);

        // The pressing effect follows the press state only while repeat-press handling is set and
        // the count container is visible.
        if (OnPressRepeatDelegate != null && m_EffectOnPressing != null && m_stackItemMaterialCountContainer.activeSelf)
        {
            m_EffectOnPressing.SetActive(isPressing);
        }
    }

    private void SetDisable()
    {
        if (!isDisableWhenCountZero)
        {
            return;
        }

        // With 0 left and no cancel pending, the overlay is shown. With 0 left while cancelling,
        // or any count of 1 or more, it is hidden.
        if (m_stackItemCount < 1 && !IsCancel)
        {
            m_DisableGameObject.SetActive(true);
        }
        else
        {
            m_DisableGameObject.SetActive(false);
        }
    }
}
