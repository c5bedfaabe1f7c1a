/*
 * A small shop popup fades in, lists the items for one shop link type, and fades out and destroys
 * itself when closed. SetData loads the items and builds one ShopRenderer per item, each wired to
 * OnShopClick. Purchase results come back through RecieveItemProcess, which shows the rewards one
 * at a time and a mailbox notice when needed. The close callback given to SetData runs whenever
 * the object is disabled.
 */
using ServerLibrary.Packets;
using ServerLibrary.Packets.LoginServer;
using System;
using System.Collections.Generic;
using Assets.Script.Engine;
using UnityEngine;

public class ShopMiniDialog : ShopBaseDialog 
{
    protected UIScrollView _scrollViewTarget;

    public UIPanel _scrollViewPanel;
    public UIGrid _scrollViewGrid;

    public ShopRenderer _shopRenderer;

    public TopGoodsBar m_topGoodsBarPrefeb;

    public UIButton m_closeButton;

    public UIButton m_infoButton;
    public UILabel m_infoButtonLabel;
    public UILabel m_withDrawalInfoStr;

    public UILabel m_titleInfoLabel;

    private LinkShopInfo.ShopLinkType m_shopLinkType;

    /// <summary>
    /// Stored by SetData and invoked from OnDisable, which also runs as part of the self-destroy at
    /// the end of the fade-out.
    /// </summary>
    private Action OnCloseEvent;
    public Action<bool> ShowSystemDialog;
    private List<ShopRenderer> m_rendererList = new List<ShopRenderer>();
    private List<WrapShopItemInfo> m_shopItemInfos = new List<WrapShopItemInfo>();

    protected override void Awake()
    {
        base.Awake();

        // Fades the popup in from alpha 0 to 1 over 0.2 seconds.
        TweenAlpha objectEffect = TweenAlpha.Begin(gameObject, 0.2f, 1);
        objectEffect.method = UITweener.Method.EaseIn;
        objectEffect.from = 0f;

        m_infoButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ShopInfoButton);
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        if (OnCloseEvent != null)
            OnCloseEvent();
    }

    public void SetData(LinkShopInfo.ShopLinkType linkType, string titleString, Action onCloseEvent)
    {
        // In the iOS review server mode the info button and the withdrawal text are hidden.
        if (Engine.ServerType == LoginConfirmPacket.ServerTypeEnum.IosReview)
        {
            m_infoButton.gameObject.SetActive(false);
            m_withDrawalInfoStr.gameObject.SetActive(false);
        }

        m_shopLinkType = linkType;

        OnCloseEvent = onCloseEvent;

        m_titleInfoLabel.text = titleString;
        m_shopItemInfos = LinkShopTable.GetShopItemInfoList(m_shopLinkType);

        CreateShopRenderer();
    }

    private void CreateShopRenderer()
    {
        int playerLevel = Engine.Instance.PlayerInfo.Level.RawValue;
        // Finds the lowest required level among the items the player already qualifies for. For
        // example, at player level 10 with items requiring 1, 5 and 15, the result is 1. If none
        // qualify, it stays int.MaxValue.
        int minLevel = int.MaxValue;
        for (int i = 0; i < m_shopItemInfos.Count; ++i)
        {
            if (m_shopItemInfos[i].Info.RequireMinLevel <= playerLevel)
            {
                if (m_shopItemInfos[i].Info.RequireMinLevel < minLevel)
                    minLevel = m_shopItemInfos[i].Info.RequireMinLevel;
            }
        }

        // Earlier renderers are disposed and the grid's children detached before the list is
        // rebuilt, so calling SetData again replaces the entries rather than adding to them.
        DestroyRenderer();
        _scrollViewGrid.transform.DetachChildren();

        if (m_shopItemInfos.Count > 0)
        {
            for (int i = 0; i < m_shopItemInfos.Count; ++i)
            {
                ShopRenderer renderer = Instantiate(_shopRenderer);
                m_rendererList.Add(renderer);
                renderer.name = "ShopRenderer" + i.ToString("000");
                renderer.transform.parent = _scrollViewGrid.transform;
                renderer.transform.localScale = new Vector3(0.9f, 0.9f, 1f);
                renderer.transform.localPosition = Vector3.zero;
                // Only items whose required level equals that minimum get true for the second
                // argument.
                renderer.SetData(m_shopItemInfos[i], m_shopItemInfos[i].Info.RequireMinLevel == minLevel, OnShopClick);
            }

            _scrollViewGrid.Reposition();
            _scrollViewGrid.repositionNow = true;
            this._scrollViewTarget = _scrollViewPanel.transform.GetComponent<UIScrollView>();
            // Setting the drag amount to (0, 0) scrolls the view back to its start after the
            // layout.
            _scrollViewTarget.SetDragAmount(0, 0, false);   
        }
    }

    public void scrollViewpositionReset()
    {
        _scrollViewGrid.Reposition();
        _scrollViewGrid.repositionNow = true;
        this._scrollViewTarget = _scrollViewPanel.transform.GetComponent<UIScrollView>();
        _scrollViewTarget.SetDragAmount(0, 0, false);   
    }

    private void DestroyRenderer()
    {
        for (int i = 0; i < m_rendererList.Count; ++i)
        {
            var renderer = m_rendererList[i];
            renderer.Dispose();
        }

        m_rendererList.Clear();
    }

    public void OnButtonClick(GameObject target)
    {
        if (target == m_closeButton.gameObject)
        {
            fadeoutEffect();
        }
        else if (target == m_infoButton.gameObject)
        {
            Engine.Instance.UIContainer.ShowWithdrawalWebView();
        }
    }

    protected override void ShowReward()
    {
        // Shows one queued reward at a time. When that dialog is disposed, it calls this method
        // again for the next reward, until the queue is empty.
        if (m_rewardElements.Count == 0)
            return;

        var tempReward = m_rewardElements.Dequeue();

        var showDialog = Engine.Instance.UIContainer.CreateItemRewardCompleteDialog(GetItemCause.Buy, tempReward);
        showDialog.OnDispose += this.ShowReward;
    }

    protected override void RecieveItemProcess(ShopResultProduct resultProduct)
    {
        base.RecieveItemProcess(resultProduct);
        ShowReward();

        // Any items sent to the mailbox get a single notice, however many there are.
        if (resultProduct.MailBoxInfos.Length > 0)
        {
            Engine.Instance.UIContainer.CreateNoticeDialog(0, 
                                                            UIStringDatas.GetStringData(UIStringDatas.StringData.Notice),
                                                            UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                                                            UIStringDatas.GetStringData(UIStringDatas.StringData.ResultSendToMailBox),
                                                            null,
                                                            -1.0f,
                                                            string.Empty,
                                                            true);
        }

        // The item is looked up by the ID the purchase process still holds.
        WrapShopItemInfo shopItemInfo = Engine.Instance.ShopDataManager.GetShopItem(m_shopBuyProcess.SelectedShopTableID);
        UIRecieveItemResult(resultProduct, shopItemInfo.Info);
    }

    private void fadeoutEffect() {
        // Fades out over 0.2 seconds. When the tween finishes it calls selfDestroyDialog by name
        // through eventReceiver, so that string must match the method name.
        TweenAlpha objectEffect = TweenAlpha.Begin(gameObject, 0.2f, 0);
        objectEffect.method = UITweener.Method.EaseOut;
        objectEffect.eventReceiver = gameObject;
        objectEffect.callWhenFinished = "selfDestroyDialog";
    }
    private void selfDestroyDialog()
    {
        Destroy(gameObject);
    }
}
