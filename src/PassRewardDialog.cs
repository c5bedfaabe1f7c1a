/*
 * Shows the results of several passed stages at once: one item renderer per ticket stacked down a
 * grid, then one totals renderer below them. SetData builds the renderers, fills each with that
 * stage's rewards, sums the gold for the totals renderer and starts the first renderer's
 * animation. Each finished animation calls back here to start the next renderer, and the last one
 * starts the totals renderer. That renderer reports whether the player levelled up, and only then
 * is the close button shown. Closing either opens the level-up notice, passing it the equip-check
 * callback, or runs that callback directly.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ServerLibrary.Packets;
using Assets.Script.Engine;

public class PassRewardDialog : DialogComponent
{
    /// <summary>
    /// Vertical spacing in grid units between stacked renderers. With three tickets the item
    /// renderers sit at y 0, -190 and -380, and the totals renderer sits at -570.
    /// </summary>
    const float m_rewardRendererHeight = 190f;

    public PassRewardItemRenderer m_passRewardItemRendererPrefab;
    public PassRewardResultRenderer m_passRewardResultRendererPrefab;

    public UIScrollView m_uiScrollView;
    public GameObject m_GridObject;

    public UILabel m_titleLabel;
    public UIButton m_closeButton;

    readonly List<PassRewardItemRenderer> m_itemRendererList = new List<PassRewardItemRenderer>();

    PassRewardResultRenderer m_resultRenderer;

    int m_itemRendererCount;
    bool m_isLevelup;

    System.Action OnCheckBetterEquipItem;

    public void SetData(int ticketCount, ExtinctStageConfirmPacket[] datas, System.Action onCheckBetterEquipItem)
    {
        // Kept hidden until the totals renderer reports its animation finished, so the dialog
        // cannot be closed partway through the chain.
        m_closeButton.gameObject.SetActive(false);
        m_titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.PassRewardDialogTitle, ticketCount);
        CreateRenderer(ticketCount);

        long getGold = 0;

        for (int i = 0; i < datas.Length; ++i)
        {
            GachaResult[] invenReward = UIUnitConverter.ItemTableIDToGachaTypeInfo(datas[i].IRewardItems);
            GachaResult[] stackReward = UIUnitConverter.StackItemTableIDToGachaTypeInfo(datas[i].IRewardStackItems);

            // The capacity leaves room for the one gacha result appended after the filtered items.
            List<GachaResult> gachaResultDataList =
                new List<GachaResult>(invenReward.Length + stackReward.Length + 1);

            // Inventory and stack rewards keep only entries whose Value is not -1. The packet's
            // gacha result is then appended without that filter.
            AddValidItems(gachaResultDataList, invenReward);
            AddValidItems(gachaResultDataList, stackReward);

            gachaResultDataList.Add(datas[i].IGachaResults);

            // Packets beyond the number of created renderers get no renderer, because
            // SetRewardDatas drops them, but their gold is still added below.
            SetRewardDatas(i, gachaResultDataList.ToArray());

            // Gold is summed as a long, and SetResultDatas casts the total to int.
            getGold += datas[i].IRewardGold.RawValue;
        }
        
        SetResultDatas(getGold);

        // Starts the chain; later renderers are started from OnFinishedAnimation.
        if (0 < m_itemRendererList.Count)
            m_itemRendererList[0].StartAnimation();

        OnCheckBetterEquipItem = onCheckBetterEquipItem;
    }

    void AddValidItems(ICollection<GachaResult> output, GachaResult[] input)
    {
        for (int i = 0; i < input.Length; ++i)
        {
            if (input[i].Value != -1)
            {
                output.Add(input[i]);
            }
        }
    }

    void CreateRenderer(int resultCount)
    {
        float offsetY = 0;
        for (int i = 0; i < resultCount; i++)
        {
            PassRewardItemRenderer renderer = Instantiate(m_passRewardItemRendererPrefab) as PassRewardItemRenderer;

            renderer.transform.parent = m_GridObject.transform;
            renderer.transform.localScale = Vector3.one;
            renderer.transform.localPosition = new Vector3(0, -offsetY, 0f);

            m_itemRendererList.Add(renderer);
            offsetY += m_rewardRendererHeight;
        }
        // Cached so OnFinishedAnimation can tell which renderer is the last one.
        m_itemRendererCount = m_itemRendererList.Count;


        PassRewardResultRenderer finalresultRenderer = Instantiate(m_passRewardResultRendererPrefab) as PassRewardResultRenderer;

        finalresultRenderer.transform.parent = m_GridObject.transform;
        finalresultRenderer.transform.localPosition = new Vector3(0, -offsetY, 0f);
        finalresultRenderer.transform.localScale = Vector3.one;

        m_resultRenderer = finalresultRenderer;
    }

    void SetRewardDatas(int rendererIndex, GachaResult[] datas)
    {
        if (datas == null)
            return;
        if (rendererIndex >= m_itemRendererList.Count)
            return;
        m_itemRendererList[rendererIndex].SetData(rendererIndex, datas, OnFinishedAnimation);

    }

    void SetResultDatas(long getGold)
    {
        if (m_resultRenderer != null)
        {
            m_resultRenderer.SetData(m_itemRendererCount, (int)getGold, CheckNewLevelDialog);
        }
    }
    /// <summary>
    /// The index comes from the renderer that finished. With three renderers, 0 starts 1, 1 starts
    /// 2, and 2 starts the totals renderer; any other index does nothing.
    /// </summary>
    void OnFinishedAnimation(int rendererIndex)
    {
        if (rendererIndex < m_itemRendererCount - 1)
            m_itemRendererList[++rendererIndex].StartAnimation();
        else if(rendererIndex == m_itemRendererCount - 1)
            m_resultRenderer.StartAnimation();
    }

    /// <summary>
    /// Called by the totals renderer when its progress animation ends. The flag is stored so that
    /// closing the dialog can decide which path to take.
    /// </summary>
    void CheckNewLevelDialog(bool isLevelup)
    {
        m_isLevelup = isLevelup;
        m_closeButton.gameObject.SetActive(true);
    }
    public void OnClickCloseButton()
    {
        CheckLevelupState();
        fadeOutEffect();
    }

    /// <summary>
    /// On level-up, the equip-check callback is handed to the level-up notice dialog along with the
    /// player's current level, rather than being run here.
    /// </summary>
    void CheckLevelupState()
    {
        if (m_isLevelup)
        {
            int level = Engine.Instance.Player.Stat.Level.RawValue;
            Engine.Instance.UIContainer.CreateLevelupNoticeDialog(level,OnCheckBetterEquipItem,false);
        }
        else
        {
            if (OnCheckBetterEquipItem != null)
                OnCheckBetterEquipItem();
        }
    }
}
