/*
 * A single-product shop popup, set up per shop table ID from a serialized table of layouts that
 * give the background texture, buy button rectangle and withdrawal button position. SetData finds
 * the matching layout, fills the price text, resizes and moves the buy button and updates its
 * collider. Outside play mode it loads the background from Resources and shows a placeholder
 * price, so the layout can be previewed. Buy clicks go through NoticeShopBuyProcess, and the
 * dialog fades out once that chain ends.
 */
using UnityEngine;

public class NoticeShopDialog : DialogComponent
{
    /// <summary>
    /// One entry per shop table ID; FindNoticeShopData takes the first match.
    /// </summary>
    [System.Serializable]
    struct NoticeShopData
    {
        public int shopTableId;
        public string backgroundTextureName;
        /// <summary>
        /// x and y become the buy widget's local position; width and height its size, truncated to
        /// whole pixels.
        /// </summary>
        public Rect purchaseButtonRect;
        public Vector3 withDrawalButtonPos;
    }

    [SerializeField]
    NoticeShopData[] noticeShopDatas;
    public UIButton m_closeButton;

    public UIButton m_withdrawnButton;
    public UIContainerProxy m_buyButton;

    public UITextureLoaderFromAssetBundle m_backgroundTexture;

    public System.Action m_OnDesposeDelegate;

    public UIToggle m_dontshowToggle;

    private int _shopTabldId;

    NoticeShopBuyProcess m_noticeShopBuyProcess;

    protected override void Awake()
    {
        m_noticeShopBuyProcess = new NoticeShopBuyProcess();
    }

    public void SetData(int shopTableId)
    {
        if (Assets.Script.Engine.Engine.ServerType == ServerLibrary.Packets.LoginConfirmPacket.ServerTypeEnum.IosReview)
        {
            // 이 경우 웹결제가 없다.
            m_withdrawnButton.gameObject.SetActive(false);
        }

        _shopTabldId = shopTableId;

        NoticeShopData data;
        // Without a matching layout the dialog fades out and nothing else is set up.
        if (!FindNoticeShopData(_shopTabldId, out data))
        {
            // 있으면 안되는데;;
            this.fadeOutEffect(0.0f);
            return;
        }

        string priceString = string.Empty;

        if (Application.isPlaying)
        {
            m_backgroundTexture.SetTextureName(data.backgroundTextureName);

            var findedInfo = Assets.Script.Engine.Engine.Instance.ShopDataManager.GetShopItem(_shopTabldId);
            // An unknown shop item leaves the price empty, but the button text is still formatted.
            if (findedInfo != null)
            {
                priceString = findedInfo.Info.GetPriceString();
            }

        }
        else
        {
            if (!string.IsNullOrEmpty(data.backgroundTextureName))
                m_backgroundTexture.GetTexture().mainTexture = Resources.Load<Texture>("UI/CashStoreAndAttendTexture/" + data.backgroundTextureName);
            else
                m_backgroundTexture.GetTexture().mainTexture = null;

            priceString = "000,000";
        }

        m_buyButton.SetText(UIStringDatas.GetString(UIStringDatas.StringData.NoticeShopDialogPurchaseButtonFormat, priceString));

        Rect whr = data.purchaseButtonRect;

        //  폭 변경
        var buyButtonWidget = m_buyButton.GetComponentInChildren<UIWidget>();
        // The widget is first resized in place, then moved by local x and y while keeping its z.
        // For example, a rect of (100, -50, 300, 80) gives a 300 by 80 widget at local (100, -50).
        NGUIMath.ResizeWidget(buyButtonWidget, buyButtonWidget.pivot, buyButtonWidget.transform.position.x, buyButtonWidget.transform.position.y, (int)whr.width, (int)whr.height, (int)whr.width, (int)whr.height);
        Vector3 newPos = buyButtonWidget.transform.localPosition;
        newPos.x = whr.x; newPos.y = whr.y;
        buyButtonWidget.transform.localPosition = newPos;

        m_withdrawnButton.transform.localPosition = data.withDrawalButtonPos;

        // Runs after the resize, so the clickable area matches the new widget size.
        NGUITools.UpdateWidgetCollider(m_buyButton.gameObject);
    }

    private bool FindNoticeShopData(int shopTabldId, out NoticeShopData noticeShopData)
    {
        for (int i = 0; i < noticeShopDatas.Length; ++i)
        {
            if (noticeShopDatas[i].shopTableId == shopTabldId)
            {
                noticeShopData = noticeShopDatas[i];
                return true;
            }
        }

        // On failure the out value is a default struct, which callers must not use.
        noticeShopData = new NoticeShopData();
        return false;
    }

    public void OnButtonClick(GameObject target)
    {
        if (target == m_closeButton.gameObject)
        {
            this.fadeOutEffect(0.0f);
        }
        else if (target == m_withdrawnButton.gameObject)
        {
            Assets.Script.Engine.Engine.Instance.UIContainer.ShowWithdrawalWebView();

        }
        else if (target == m_buyButton.button.gameObject)
        {
            m_noticeShopBuyProcess.TryPurchaseItem(_shopTabldId, ProcessEnd);
        }
    }

    public void OnToggleDontShow()
    {
        if (m_dontshowToggle.value)
        {
            // 꺼라.
            fadeOutEffect(0.0f);
        }
    }

    private void ProcessEnd()
    {
        // Called at the end of the whole purchase chain, so the dialog closes only after both
        // server replies.
        fadeOutEffect(0.0f);
    }
    public bool DoNotShowState()
    {
        return m_dontshowToggle.value;
    }

    /// <summary>
    /// Lets the caller show or hide the don't-show toggle.
    /// </summary>
    public void ShowCRMToggleState(bool state)
    {
        m_dontshowToggle.gameObject.SetActive(state);
    }
}
