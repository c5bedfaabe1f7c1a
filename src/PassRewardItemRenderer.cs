/*
 * Shows one stage's rewards in a fixed set of slot positions. When its animation ends it reports
 * back with its own index, so the owning dialog can start the next renderer.
 */
using UnityEngine;

public class PassRewardItemRenderer : MonoBehaviour {

    public UILabel m_titleLabel;

    public InventoryEquipSlot m_equipSlotPrefab;
    public GameObject[] itemRendererPos;

    public UIAnimationEventTrigger m_uiAnimation;
    public GameObject m_animationObject;

    int m_index;
    System.Action<int> OnFinishedAnimationEvent;

    public void SetData(int rendererIndex, GachaResult[] datas, System.Action<int> onFinishedAni)
    {
        if (m_uiAnimation != null)
            m_uiAnimation.onFinishedEvent += new UIAnimationEventTrigger.UIAnimationEvent(OnFinishedAnimation);

        // The title number is one-based, so index 0 shows 1.
        m_titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.PassRewardDialogTitle, rendererIndex + 1);
        m_index = rendererIndex;
        OnFinishedAnimationEvent = onFinishedAni;
        SetRewardItems(datas);
    }

    void SetRewardItems(GachaResult[] datas)
    {
        if (datas == null)
            return;
        
        for (int i = 0; i < datas.Length; ++i)
        {
            // Rewards beyond the number of slot positions are not shown.
            if (i >= itemRendererPos.Length)
                return;

            SetReward(i, UIUnitConverter.ItemInfoToGachaRendererData(datas[i]));
        }
    }

    void SetReward(int itemIndex, GachaData data)
    {
        // None and gold entries get no slot, and their position object is left in whatever state
        // it was in.
        if(data.gachaType == GachaType.None || data.gachaType == GachaType.Gold )
            return;

        InventoryEquipSlot inventoryEquipSlot = UnityEngine.Object.Instantiate(m_equipSlotPrefab) as InventoryEquipSlot;
        inventoryEquipSlot.transform.parent = itemRendererPos[itemIndex].transform;

        inventoryEquipSlot.transform.localPosition = Vector3.zero;

        inventoryEquipSlot.transform.localScale = Vector3.one;

        inventoryEquipSlot.SetData(data);
        // A position object is activated only once a slot has been placed in it.
        itemRendererPos[itemIndex].gameObject.SetActive(true);
    }

    /// <summary>
    /// Activating the object starts its animation. The trigger's finish event reaches
    /// OnFinishedAnimation, which passes m_index to the dialog's callback.
    /// </summary>
    public void StartAnimation()
    {
        m_animationObject.gameObject.SetActive(true);
    }

    public void OnFinishedAnimation(GameObject targetGameObject)
    {
        if (OnFinishedAnimationEvent != null)
            OnFinishedAnimationEvent(m_index);
    }
}
