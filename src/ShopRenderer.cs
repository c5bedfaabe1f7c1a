/*
 * Shows one shop entry and keeps it current. SetData stores the item, the callbacks and the
 * info-button mode, then Invalidate fills every widget once. Update calls UpdateRenderer each
 * frame, which redraws only the parts that change over time: the reset or countdown text, the
 * event badge, the purchase-limit text and the buy button. When the item can't be bought and has a
 * linked shop item, the linked item stands in for it. It drives the buy button and the ShopTableID
 * that the click and info handlers use, through InvalidateButton and GetRealShopItemInfo.
 */
using System;

using ServerLibrary.Packets;
using Assets.Script.Engine;
using System.Text;
using UnityEngine;
using Assets.Script.Common;

using Assets.Script.Common;

public class ShopRenderer : MonoBehaviour
{
    /// <summary>
    /// Chooses what the info button opens. None hides the button, set at the end of Invalidate.
    /// </summary>
    private enum EInfoType
    {
        None,
        CostumePreview,
        ItemList,
    }

    #region Properties
    public ShopType               CurrentShopType       { get; set; }
    #endregion

    //==============================================================================
    #region Variables
    private const string SHOP_BEST_LEVEL_BACKGROUND = "ShopLevelFrame";
    private const string SHOP_LEVEL_BACKGROUND = "ShopLevelFrame_silver";

    public                  UIContainerProxy       m_lockObject;
    public                  GameObject             soldoutObject;

    public                  UITextureLoaderFromAssetBundle m_iconSprite;
    public                  UILabel                m_itemNameLabel;
    public                  UILabel                m_descLabel;
    public                  UIContainerProxy       levelDisplay;
    public                  UILabel                itemCountInfoLabel;
    public                  UILabel                currentItemCountLabel;
    public                  UIContainerProxy       eventBadge;
    public                  UIContainerProxy       eventRibbon;
    public                  CommonBuyButton        buyButton;
            public          UIButtonIdentifier     m_identifier;
    [SerializeField] private UIButton              m_infoButton;

    /// <summary>
    /// Null until SetData runs. UpdateRenderer checks for null so that frames before SetData only
    /// hide the reset label.
    /// </summary>
    private                 ShopItemInfo           m_shopItemInfo;
    private                 bool                   m_isBestLevelItem;
    private                 bool                   m_itemIsSoldOut;

    /// <summary>
    /// Set by SetData from the wrapper's guide and question flags, and read by OnClickInfo.
    /// </summary>
    private                 EInfoType              m_infoType;
    #endregion

    //==============================================================================
    #region Event
    private System.Action< int >                          onClickEvent;

    /// <summary>
    /// Gets the ShopInformationTable entry for the real item's ShopTableID when the info button is
    /// in CostumePreview mode.
    /// </summary>
    private System.Action< CostumeRewardInfo >            onCostumePreviewEvent;
    #endregion


    //==============================================================================
    #region MonoBehaviour
    void Update()
    {
        // Runs every frame, so the state lookups in UpdateRenderer repeat each frame.
        UpdateRenderer();
    }
    #endregion


    //==============================================================================
    #region Renderer
    public void SetData(
                        WrapShopItemInfo info,
                        bool isBestLevelItem,
                        System.Action<int> clickEvent = null,
                        System.Action soldOutEvent = null,
                        System.Action<CostumeRewardInfo> costumePrevEvent = null)
    {
        m_shopItemInfo = info.Info;
        m_isBestLevelItem = isBestLevelItem;
        m_itemIsSoldOut = info.Info.IsSoldOut();

        onClickEvent = clickEvent;
        onCostumePreviewEvent = costumePrevEvent;

        // The guide flag is checked first, so if both flags are set, CostumePreview wins over
        // ItemList.
        if (info.ShowGuideButton)
        {
            this.m_infoType = EInfoType.CostumePreview;
        }
        else if (info.ShowQuestionButton)
        {
            this.m_infoType = EInfoType.ItemList;    
		}
        else
        {
            this.m_infoType = EInfoType.None;
        }

        // Invalidate dereferences m_shopItemInfo throughout, so it must only run after the
        // assignments above.
        Invalidate();
    }

    /// <summary>
    /// Full redraw of the entry. The lock object is set first because InvalidateButton reads its
    /// activeSelf to decide whether the buy button starts out enabled.
    /// </summary>
    void Invalidate()
    {
        // IsUnLocked is used as a required level. Any value of 0 or more shows the lock with the
        // LimitLevel text and that level, and a negative value hides the lock. For example, -1
        // leaves the item open, and 10 shows the lock with level 10 formatted by
        // Util.MakeReadableLevel.
        if (0 <= m_shopItemInfo.IsUnLocked)
        {
            m_lockObject.gameObject.SetActive(true);
            m_lockObject.SetText(
                UIStringDatas.GetStringData(UIStringDatas.StringData.LimitLevel) + " " + Util.MakeReadableLevel(m_shopItemInfo.IsUnLocked));
        }
        else
        {
            m_lockObject.gameObject.SetActive(false);
        }

        m_itemNameLabel.text = m_shopItemInfo.NameText;

        InvalidateIcon();

        InvalidateDesc();

        InvalidateEventInfo();

        // A non-empty DisplayLevel shows the level badge on the SHOP_BEST_LEVEL_BACKGROUND sprite
        // with an arrow suffix, so "30" becomes "30↑". An empty or null value hides the badge.
        if (!string.IsNullOrEmpty(m_shopItemInfo.DisplayLevel))
        {
            levelDisplay.SetSpriteName(SHOP_BEST_LEVEL_BACKGROUND);
            levelDisplay.SetText(m_shopItemInfo.DisplayLevel + "↑");
            levelDisplay.gameObject.SetActive(true);
        }
        else
        {
            levelDisplay.gameObject.SetActive(false);
        }

        InvalidateBuyLimitTxt();

        InvalidateButton();

        m_infoButton.gameObject.SetActive(m_infoType != EInfoType.None);
    }

    /// <summary>
    /// PackageCommon products take their icon from the PackageCommonTable entry keyed by
    /// PackageItemID. All other products use their own IconURL.
    /// </summary>
    void InvalidateIcon()
    {
        if (m_shopItemInfo.ProductType == ProductType.PackageCommon)
        {
            PackageCommonInfo commonInfo = PackageCommonTable.GetInfo(m_shopItemInfo.PackageItemID);

            m_iconSprite.SetTextureName(commonInfo.IconURL);
        }
        else
        {
            m_iconSprite.SetTextureName(m_shopItemInfo.IconURL);
        }
    }

    /// <summary>
    /// For Gold and Gem products, PackageItemID is read as the base amount, and an active event
    /// adds its Value. For example, 1000 plus an event Value of 200 shows the total as 1200 in
    /// currency format, wrapped in a colour tag that closes with [-]. Other products show Desc
    /// unchanged.
    /// </summary>
    void InvalidateDesc()
    {
        if (m_shopItemInfo.ProductType == ProductType.Gold)
        {
            int resultValue = m_shopItemInfo.PackageItemID;

            EventInfoManager.Element eventElementInfo;
            if (m_shopItemInfo.GetEventElementInfo(out eventElementInfo) == true)
            {
                resultValue += eventElementInfo.m_eventInfo.Value;
            }

            m_descLabel.text = "[C1A48AFF]" + UIStringDatas.GetStringData(UIStringDatas.StringData.TotalValueGold, Util.GetCurrencyFormat(resultValue, false)) + "[-]";
        }
        else if (m_shopItemInfo.ProductType == ProductType.Gem)
        {
            int resultValue = m_shopItemInfo.PackageItemID;

            EventInfoManager.Element eventElementInfo;
            if (m_shopItemInfo.GetEventElementInfo(out eventElementInfo) == true)
            {
                resultValue += eventElementInfo.m_eventInfo.Value;
            }

            m_descLabel.text = "[C1A48AFF]" + UIStringDatas.GetStringData(UIStringDatas.StringData.TotalValueGem, Util.GetCurrencyFormat(resultValue, false)) + "[-]";
        }
        else
        {
            m_descLabel.text = m_shopItemInfo.Desc;
        }
    }

    /// <summary>
    /// Shows the event badge only when the item has event data. Shop_Free_Count events use the
    /// buy-count notice string with Value, and any other event type shows "+" followed by the
    /// currency-formatted Value. With no event, the badge is hidden.
    /// </summary>
    void InvalidateEventInfo()
    {
        EventInfoManager.Element elementInfo;

        if (m_shopItemInfo.GetEventElementInfo(out elementInfo))
        {
            string bonusText;

            if (elementInfo.m_eventInfo.ServerEventType == ServerEventType.Shop_Free_Count)
            {
                bonusText = UIStringDatas.GetStringData(UIStringDatas.StringData.ShopBuyCountNotice, elementInfo.m_eventInfo.Value);
            }
            else
            {
                bonusText = "+" + Util.GetCurrencyFormat(elementInfo.m_eventInfo.Value, false);
            }

            eventBadge.SetText(bonusText);
            eventBadge.gameObject.SetActive(true);
        }
        else
        {
            eventBadge.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The purchase-limit text appears only when state info exists and MaxPurchaseCount is above 0.
    /// Otherwise the label falls back to Bonus_Text, or is hidden when Bonus_Text is null or empty.
    /// </summary>
    void InvalidateBuyLimitTxt()
    {
        ShopProductStateInfo stateInfo;
        
        if (m_shopItemInfo.GetShopProductStateInfo(out stateInfo) && 
            m_shopItemInfo.MaxPurchaseCount > 0)
        {
            // Either of these two waiting states counts as waiting for a reset. Only Free purchase
            // types are hidden because of it.
            bool isWaitingReset = (stateInfo.PurchaseState == ShopProductPurchaseState.SHOP_PRODUCT_STATE_WAITING_PURCHASE_COUNT_RESET ||
                                   stateInfo.PurchaseState == ShopProductPurchaseState.SHOP_PRODUCT_STATE_WAITING_COOL_TIME );
            
            //무료 코스튬의 경우 서버 응답을 대기합니다. 
            if(isWaitingReset && m_shopItemInfo.PurchaseType == PurchaseType.Free)
            {
                itemCountInfoLabel.gameObject.SetActive(false);
                return;
            }
            else
            {
                // Paid items, and free items that aren't waiting, show GetBuyCountLimitInfoTxt
                // behind a colour tag.
                itemCountInfoLabel.text = "[C1A48A]" + m_shopItemInfo.GetBuyCountLimitInfoTxt();
                itemCountInfoLabel.gameObject.SetActive(true);
            }
        }
        else
        {
            if (string.IsNullOrEmpty(m_shopItemInfo.Bonus_Text))
            {
                itemCountInfoLabel.gameObject.SetActive(false);
            }
            else
            {
                itemCountInfoLabel.text = m_shopItemInfo.Bonus_Text;
                itemCountInfoLabel.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// isEnabled starts as the opposite of the lock's visibility, so a locked item's button stays
    /// disabled whatever the state says. With no state info, the button shows this item, is enabled
    /// unless locked, and the sold-out mark stays hidden.
    /// </summary>
    void InvalidateButton()
    {
        bool isEnabled = !m_lockObject.gameObject.activeSelf;
        bool isSoldOut = false;

        ShopProductStateInfo stateInfo;
        if (m_shopItemInfo.GetShopProductStateInfo(out stateInfo))
        {
            // Swaps in the linked item when this one is either unbuyable or not displayable. The
            // linked item's CanBuyProduct then limits enabling, and if the linked item has no
            // state info, only the lock decides.
            if((stateInfo.CanBuyProduct() == false || stateInfo.CanDisplayProduct() == false) &&
               m_shopItemInfo.HasLinkShopItem() == true)// 구매 불가능하거나 숨김인 경우 연결아이템으로 버튼 교체
            {
                var realItemInfo = Engine.Instance.ShopDataManager.GetShopItem(m_shopItemInfo.LinkTableID);

                buyButton.SetButton(realItemInfo.Info);
                isSoldOut = realItemInfo.Info.IsSoldOut();

                ShopProductStateInfo subItemStateInfo;
                if(realItemInfo.Info.GetShopProductStateInfo(out subItemStateInfo))
                {
                    isEnabled = (isEnabled && subItemStateInfo.CanBuyProduct());
                }
            }
            else
            {
                buyButton.SetButton(m_shopItemInfo);
                isSoldOut = m_shopItemInfo.IsSoldOut();
                isEnabled = (isEnabled && stateInfo.CanBuyProduct());
            }
        }
        else
        {
            buyButton.SetButton(m_shopItemInfo);
        }

        // The enabled flag and sold-out mark are written on every call, so each refresh overwrites
        // the previous frame's values.
        buyButton.button.isEnabled = isEnabled;
        soldoutObject.SetActive( isSoldOut );
    }

    /// <summary>
    /// Chooses the reset text in order of priority. A target time still in the future shows a
    /// countdown. Otherwise a SpecificDayOfMonth reset lists the days, and an AfterSomeDays reset
    /// shows one interval.
    /// </summary>
    public void UpdateRenderer()
    {
        ShopProductStateInfo stateInfo;
        if (m_shopItemInfo == null ||
            m_shopItemInfo.GetShopProductStateInfo(out stateInfo) == false)
        {
            currentItemCountLabel.gameObject.SetActive(false);
        }
        else
        {
            string resetTxt = string.Empty;

            // Compares local DateTime.Now with the state's Unix target time after
            // Util.ConvertUnix2DateTime converts it.
            if (DateTime.Now < Util.ConvertUnix2DateTime(stateInfo.GetTargetTime()))
            {
                resetTxt = "[4AB0FFFF]" + stateInfo.GetTargetTimeTxt(m_shopItemInfo.PurchaseType) + "[-]";
            }
            else if(m_shopItemInfo.PurchaseCountResetType == PurchaseCountResetType.SpecificDayOfMonth)
            {
                StringBuilder datatxt = new StringBuilder();

                // Each positive value is appended with the 일 suffix and no separator, so values 1,
                // 15 and 0 build "1일15일" for the format string.
                if (m_shopItemInfo.PurchaseCountResetValue_0 > 0)
                    datatxt.AppendFormat("{0}일", m_shopItemInfo.PurchaseCountResetValue_0);

                if (m_shopItemInfo.PurchaseCountResetValue_1 > 0)
                    datatxt.AppendFormat("{0}일", m_shopItemInfo.PurchaseCountResetValue_1);

                if (m_shopItemInfo.PurchaseCountResetValue_2 > 0)
                    datatxt.AppendFormat("{0}일", m_shopItemInfo.PurchaseCountResetValue_2);

                // If no value is positive, resetTxt stays empty, but the label is still shown with
                // empty text.
                if (datatxt.ToString() != string.Empty)
                {
                    resetTxt = "[FFE556FF]" + 
                        UIStringDatas.GetStringData(UIStringDatas.StringData.ShopItemResetEveryDayOfMonthFormat, datatxt.ToString())
                                + "[-]";
                }
            }
            else if (m_shopItemInfo.PurchaseCountResetType == PurchaseCountResetType.AfterSomeDays)
            {
                // Later positive values overwrite earlier ones, so minutes beat hours and hours
                // beat days. Values 3, 0 and 30 show only the minute string with 30.
                if (m_shopItemInfo.PurchaseCountResetValue_0 > 0)
                    resetTxt = UIStringDatas.GetStringData(UIStringDatas.StringData.ShopResetDay, m_shopItemInfo.PurchaseCountResetValue_0);

                if (m_shopItemInfo.PurchaseCountResetValue_1 > 0)
                    resetTxt = UIStringDatas.GetStringData(UIStringDatas.StringData.ShopResetHour, m_shopItemInfo.PurchaseCountResetValue_1);

                if (m_shopItemInfo.PurchaseCountResetValue_2 > 0)
                    resetTxt = UIStringDatas.GetStringData(UIStringDatas.StringData.ShopResetMinute, m_shopItemInfo.PurchaseCountResetValue_2);
            }

            currentItemCountLabel.text = resetTxt;
            currentItemCountLabel.gameObject.SetActive(true);
        }

        // The branch above also covers a null item, so this check stops the Invalidate helpers
        // from dereferencing null. The lock, name, icon and description are not refreshed per
        // frame.
        if (m_shopItemInfo == null)
            return;

        InvalidateEventInfo();

        InvalidateBuyLimitTxt();

        InvalidateButton();
    }
    #endregion

    //==============================================================================
    #region Button Event
    public void OnClickEvent()
    {
        // Passes the ShopTableID of the linked item when this one can't be bought, so the handler
        // acts on the item the buy button shows.
        var info = GetRealShopItemInfo();

        if (onClickEvent != null)
        {
            onClickEvent(info.ShopTableID);
        }
    }

    public void OnClickInfo()
    {
        if (m_infoType == EInfoType.CostumePreview)
        {
            if (onCostumePreviewEvent != null)
            {
                var ShopTableID = GetRealShopItemInfo().ShopTableID;
                onCostumePreviewEvent( ShopInformationTable.Get( ShopTableID ) );
            }
        }
        else if (m_infoType == EInfoType.ItemList)
        {
            // PackageCommon and BonusID products open a plain confirm dialog built from NameText,
            // the Confirm string, Recommand and Desc, with no callbacks.
            if (this.m_shopItemInfo.ProductType == ProductType.PackageCommon ||
                this.m_shopItemInfo.ProductType == ProductType.BonusID)
            {
                string titleHowHave = m_shopItemInfo.NameText;
                string titleAction = UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm);
                string descHowHave = m_shopItemInfo.Recommand;
                string descAction = m_shopItemInfo.Desc;

                Engine.Instance.UIContainer.CreateNormalConfirmDialog(
                    titleHowHave, titleAction, descHowHave, descAction, null, null );
            }
            else
            {
                var ShopTableID = GetRealShopItemInfo().ShopTableID;
                var _costumeRewardInfo = ShopInformationTable.Get( ShopTableID );

                // More than 4 packages opens the vertical list, so a count of 5 goes vertical and
                // a count of 4 uses the regular list.
                if (_costumeRewardInfo.GetMaxPackageCount() > 4)
                {
                    Engine.Instance.UIContainer.CreateItemListVerticalDialog( _costumeRewardInfo );
                }
                else
                {
                    Engine.Instance.UIContainer.CreateItemListDialog( _costumeRewardInfo );
                }
            }
        }
    }

    /// <summary>
    /// Returns the linked item only when a link exists, state info is found, and this item can't be
    /// bought. Unlike InvalidateButton, display state is not checked here.
    /// </summary>
    protected ShopItemInfo GetRealShopItemInfo()
    {
        ShopProductStateInfo stateInfo;
        if (m_shopItemInfo.HasLinkShopItem() == true &&
          m_shopItemInfo.GetShopProductStateInfo(out stateInfo) &&
           stateInfo.CanBuyProduct() == false)
        {
            var realItemInfo = Engine.Instance.ShopDataManager.GetShopItem(m_shopItemInfo.LinkTableID);
            return realItemInfo.Info;
        }
        return m_shopItemInfo;
    }

    #endregion

    //==============================================================================
    #region Function
    public void Dispose()
    {
        // Destroys the whole GameObject this renderer is attached to, including its child widgets.
        Destroy(gameObject);
    }
    #endregion
}
