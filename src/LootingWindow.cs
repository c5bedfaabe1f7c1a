/*
 * Queues looted items and rewards and shows them one at a time as a label plus icon, then fades
 * the window out and destroys it. setData only enqueues. Update pulls the next entry whenever
 * nothing is playing, taking items before rewards. Each display method starts a countdown that
 * FlowRemoveTime runs down on unscaled time. When the countdown ends with both queues empty, an
 * NGUI alpha tween fades the object, and its finish callback runs the end action and destroys the
 * GameObject.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Assets.Script.Engine;
using Assets.Script.Common;

public class LootingWindow : MonoBehaviour
{
    public GameObject _backGroundSprite;
    public UILabel m_titleLabel;
    public UITextureLoaderFromAssetBundle m_itemImage;
    public GameObject m_container;

    public List<ItemInfo> m_getItemList = new List<ItemInfo>();
    public List<RewardInfo> m_getRewardList = new List<RewardInfo>();

    /// <summary>
    /// Seconds left for the current entry. It starts at -1, so FlowRemoveTime does nothing until a
    /// display method sets it to m_displayTime.
    /// </summary>
    private float m_deleteTime = -1;
    private bool isPlaying;
    private System.Action m_endAction;

    const float m_displayTime = 3;      // 보여주는 시간
    const int   m_textureWidthHalf = 35; // (타입에 따른) 아이템 문구 왼쪽에 들어갈 텍스처너비

   public void setData( ItemInfo item, System.Action endAction)
    {
        // Each call replaces the stored callback, so only the endAction from the last setData call
        // runs when the window closes.
        m_endAction = endAction;
        m_getItemList.Add(item);
    }

    public void setData( RewardInfo item, System.Action endAction)
    {
        m_endAction = endAction;
        m_getRewardList.Add(item);
    }

    void Update()
    {
        if(isPlaying)
            FlowRemoveTime();

        if(!isPlaying && m_getItemList.Count > 0)
        {
            ShowTakeItem();
        }
        else if(!isPlaying && m_getRewardList.Count > 0)
        {
            ShowTakeReward();
        }
    }

    void FlowRemoveTime()
    {
        if (m_deleteTime > 0f)
        {
            m_deleteTime -= Engine.Instance.UnscaledDeltaTime;
            if (m_deleteTime <= 0f)
            {
                RemoveEquipSlot();
            }
        }
    }

    void ShowTakeItem()
    {
        ItemInfo item = m_getItemList[0];
        m_getItemList.RemoveAt(0);
        DisplayGetItem(item);
    }

    void ShowTakeReward()
    {
        RewardInfo item = m_getRewardList[0];
        m_getRewardList.RemoveAt(0);
        DisplayRewardItem(item);
    }

    void DisplayGetItem(ItemInfo m_showTarget)
    {
        m_titleLabel.text = UIDefines.ItemGradeToColorCode(m_showTarget.Grade, ItemCategory.Equip) + m_showTarget.Name + "[-] " +
            UIStringDatas.GetStringData(UIStringDatas.StringData.GetLootingItem);
        // Centers the icon and text together. Both operands are ints, so a label 200 wide gives
        // -(35 + 200) / 2 = -117 by integer division before it becomes the x position.
        m_container.transform.localPosition = new Vector3(-(m_textureWidthHalf + m_titleLabel.width) / 2, m_container.transform.localPosition.y, 0);
        m_itemImage.SetTextureName(m_showTarget.IconID);
        m_deleteTime = m_displayTime;

        isPlaying = true;
    }

    void DisplayRewardItem(RewardInfo data)
    {
        m_titleLabel.text = string.Format("[9898FF]{0}[-] {1} {2}",
            UIUnitConverter.RewardTypeToNameString(data.RewardType, (int)data.RewardValue), data.RewardValue,
            UIStringDatas.GetStringData(UIStringDatas.StringData.GetLootingItem));
        m_container.transform.localPosition = new Vector3(-(m_textureWidthHalf + m_titleLabel.width) / 2, m_container.transform.localPosition.y, 0);
        m_itemImage.SetTextureName(UIUnitConverter.MissionRewardTypeToIcon(data.RewardType, (int)data.RewardValue));
        m_deleteTime = m_displayTime;

        isPlaying = true;
    }

    void RemoveEquipSlot()
    {
        isPlaying = false;

        // While entries remain, the window stays open and the next Update shows the next entry
        // without fading.
        if(m_getItemList.Count == 0 && m_getRewardList.Count == 0)
            FadeOutEffect();
    }

    private void FadeOutEffect()
    {
        isPlaying = false;
        TweenAlpha twn = TweenAlpha.Begin(gameObject, 0.5f, 0f);
        twn.from = 1;
        twn.method = UITweener.Method.EaseOut;
        twn.eventReceiver = this.gameObject;
        // The tween finds DisposeImplement by its string name on eventReceiver, so renaming that
        // method stops the window from closing.
        twn.callWhenFinished = "DisposeImplement";
    }

    private void DisposeImplement()
    {
        if (null != m_endAction)
        {
            m_endAction();
        }
        GameObject.Destroy(gameObject);
    }
}
