/*
 * Builds the trade event list and keeps it current. SetData finds the open trade event, creates
 * one TradeRenderer per trade entry of its group under the grid, shows the MamonCoin balance and
 * starts a countdown that updates once a second. Inventory refresh events and the popup's confirm
 * callback both lead to ReflashUI, which redraws every row and the balance. Clicking a row opens a
 * TradePopupDialog for that trade. When the countdown ends, a notice appears, and either of its
 * buttons closes the popup and this dialog.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Script.Engine;
using ServerLibrary;
using ServerLibrary.Packets;
using UnityEngine;
using Assets.Script.Common;

public class TradeDialog : DialogComponent
{
    public TradeRenderer m_tradeRenderer;
    public UIGrid m_uiGrid;

    public UILabel m_remaintimeLabel;
    public UILabel m_mamonCoinLabel;

    private int m_mamonCoin;

    /// <summary>
    /// Elements of the open trade event; only index 0 drives the group lookup and the countdown.
    /// </summary>
    private EventInfoManager.Element[] m_eventElements;
    /// <summary>
    /// Rows made by SetData and kept so ReflashUI can redraw them; SetData only appends to this
    /// list.
    /// </summary>
    private readonly List<TradeRenderer> m_rendererList = new List<TradeRenderer>();

    #region Unity Method
    protected override void Awake()
    {
        base.Awake();
        // The handler is added here and removed in OnDestroy, so the manager does not call a
        // destroyed dialog.
        Engine.Instance.InventoryManager.OnRefreshInventory += UpdateInventory;
    }
    
    protected void OnDestroy()
    {
        Engine.Instance.InventoryManager.OnRefreshInventory -= UpdateInventory;
    }
    #endregion

    private void UpdateInventory()
    {
        ReflashUI();
    }

    public void SetData()
    {
        m_eventElements = Engine.Instance.EventInfoManager.GetElementByServerEventType(ServerEventType.Trade_Open);
        // If no trade event is open, no rows are built and the countdown never starts.
        if(m_eventElements.Length == 0)
        {
            return;
        }
        TradeTable.TradeGroupInfo groupInfo = TradeTable.GetGroupInfo(m_eventElements[0].m_eventInfo.Value);
        if(groupInfo == null)
        {
            return;
        }
        for (int i = 0; i < groupInfo.m_tradeInfoList.Count; i++)
        {
            TradeRenderer tradeRenderer = Instantiate(m_tradeRenderer) as TradeRenderer;
            tradeRenderer.name = "TradeRenderer_" + i.ToString("000");
            tradeRenderer.transform.parent = m_uiGrid.transform;
            // Setting the parent changes the local scale to keep the world scale, so it is reset
            // to the prefab size.
            tradeRenderer.transform.localScale = Vector3.one;
            tradeRenderer.SetData(groupInfo.m_tradeInfoList[i], OnClickTradeRenderer);
            m_rendererList.Add(tradeRenderer);
        }
        SetMamonCoin();
        StartCoroutine(RemainTime());
    }

    private void SetMamonCoin()
    {
        m_mamonCoin = Engine.Instance.InventoryManager.MamonCoin;
        // The "##,###" format prints nothing for zero, so zero is written out explicitly; e.g.
        // 12345 shows as 12,345.
        m_mamonCoinLabel.text = m_mamonCoin == 0 ? "0" : m_mamonCoin.ToString("##,###");
    }

    private void ReflashUI()
    {
        for (int i = 0; i < m_rendererList.Count; i++)
        {
            m_rendererList[i].ReflashUI();
        }
        SetMamonCoin();
    }
    
    private IEnumerator RemainTime()
    {
        // Each second the label shows the event's remaining seconds minus whole elapsed seconds,
        // e.g. 3600 - floor(12.7) = 3588, until the element reports TimeOver.
        while (m_eventElements.Length > 0)
        {
            if (m_eventElements[0].TimeOver) break;
            string remainTimeString = string.Format("{0} {1}", UIUnitConverter.TimeToKorLanguage(m_eventElements[0].m_eventInfo.RemainSec - Mathf.FloorToInt(m_eventElements[0].ElapsedSec), false),
                                                               UIStringDatas.GetStringData(UIStringDatas.StringData.TradeTimeLimit));
            m_remaintimeLabel.text = remainTimeString;
            yield return new WaitForSeconds(1.0f);
        }
        // Shows the remaining time one last time, then raises the end notice with OnEndEvent on
        // both buttons.
        m_remaintimeLabel.text = string.Format("{0} {1}", UIUnitConverter.TimeToKorLanguage(m_eventElements[0].m_eventInfo.RemainSec - Mathf.FloorToInt(m_eventElements[0].ElapsedSec), false),
                                                               UIStringDatas.GetStringData(UIStringDatas.StringData.TradeTimeLimit));
        Engine.Instance.UIContainer.CreateConfirmCancelNoticeDialog(0,
                                                                    UIStringDatas.GetStringData(UIStringDatas.StringData.Notice),
                                                                    UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                                                                    UIStringDatas.GetStringData(UIStringDatas.StringData.TradeEndNotice),
                                                                    OnEndEvent,
                                                                    OnEndEvent);
    }

    private void OnEndEvent()
    {
        // The popup may not be open, so it is closed only when the container returns one.
        TradePopupDialog dialog = Engine.Instance.UIContainer.GetLoadedDialog<TradePopupDialog>(UIBundleType.TradePopupDialog);
        if(dialog != null)
        {
            dialog.fadeOutEffect();
        }
        fadeOutEffect();
    }

    private void OnClickTradeRenderer(TradeTable.TradeInfo info)
    {
        // OnConfirm is handed to the popup so that a finished trade redraws this list.
        Engine.Instance.UIContainer.CreateTradePopupDialog(info, OnConfirm);
    }

    public void OnConfirm()
    {
        ReflashUI();
    }

    public void OnClickShop()
    {
        Engine.Instance.UIContainer.CreateShopDialog(7);
    }

    public void OnClickQuestion()
    {
        Engine.Instance.UIContainer.CreateHelpDialog(HelpType.Help_RewardEvent, SubHelpType.Help_RewardEvent_2);
    }

    public void OnClickClose()
    {
        fadeOutEffect();
    }
}
