/*
 * Drives a single-message dialog. Callers fill its labels through one of several setData/SetData
 * overloads. Then a button click, DisposeDialog or an optional countdown decides which of the
 * OnConfirm/OnCancel callbacks runs before the dialog fades out. The currency overloads pick an
 * icon and write a cost label, then fall through to the four-string setData, which also turns the
 * countdown off and shows the cancel button. The not-enough-currency SetData builds all texts
 * itself, and for Gold and Gem it wraps the confirm callback so a shop dialog opens afterwards. A
 * target item stored by one overload makes CloseDialog reopen the item level-up dialog.
 */
using Assets.Script.Engine;
using ServerLibrary.Packets;
using System;
using UnityEngine;
using ServerLibrary;
using Assets.Script.Common;

using Assets.Script.Common;

public class NormalDialog : DialogComponent
{
    public UIButton ConfirmButton;
    public UIButton CancelButton;

    public UILabel TitleLabel;
    public UILabel InfoLabel;
    public UILabel InfoLabel2;
    public UILabel SubInfoLabel;
    public UILabel ConfirmLabel;

    public UISprite m_goodsSprite;
    public UILabel m_goodsLabel;

    int DialogIndex = 0;

    /// <summary>
    /// When non-null, CloseDialog requests the item level-up dialog for this item on both the
    /// confirm and the cancel path.
    /// </summary>
    private InventoryItem m_targetItem = null;
    public Action OnConfirm;
    public Action OnCancel;
    /// <summary>
    /// Auto-confirm countdown where -1 is the off marker Update checks for. Any other value is
    /// reduced by Engine.Instance.UnscaledDeltaTime each frame until it reaches zero or below.
    /// </summary>
    private float m_remainTime = -1f;

    /// <summary>
    /// The defaults of -1 and true mean no countdown and a visible cancel button, so calling this
    /// again also stops a running countdown. A remainTime of 0 auto-confirms on the very next
    /// Update.
    /// </summary>
    public void setData(int index, string _title, string _confirmButtonStr, string _infoStr, float remainTime = -1, bool closeButtonActive = true)
    {
        DialogIndex = index;
        TitleLabel.text = _title;
        ConfirmLabel.text = _confirmButtonStr;
        InfoLabel.text = _infoStr;
        m_remainTime = remainTime;
        CancelButton.gameObject.SetActive(closeButtonActive);
    }

    public void setData(int index, string _title, string _confirmButtonStr, string _infoStr, string cost, PurchaseType type, string colorCode)
    {
        string spriteName;
        // Maps the currency to its icon sprite; any other PurchaseType, including None, leaves the
        // sprite name empty.
        if (type == PurchaseType.Gem)       spriteName = "GemIcon";
        else if (type == PurchaseType.HonorPoint) spriteName = "HonorIcon";
        else if (type == PurchaseType.Gold)       spriteName = "GoldIcon";
        else if (type == PurchaseType.GuildPoint) spriteName = "Guild_Point";
        else if (type == PurchaseType.Akkad) spriteName = "akkad_icon";
        else if (type == PurchaseType.GuildGold) spriteName = "Guild_Gold";
        else spriteName = string.Empty;

        m_goodsSprite.spriteName = spriteName;
        // colorCode is prepended unchanged to the already formatted cost; the not-enough-currency
        // SetData passes a fixed color prefix and its formatted needCost here.
        m_goodsLabel.text = colorCode + cost;

        // Runs last so the texts go through the plain overload, which also resets m_remainTime to
        // -1 and reactivates the cancel button.
        this.setData(index, _title, _confirmButtonStr, _infoStr);
    }

    public void setData(int index, string _title, string _confirmButtonStr, string _infoStr, int cost, ProductType type, string colorCode)
    {
        string spriteName = string.Empty;
        // ProductType values outside these six cases keep the empty sprite name.
        switch (type)
        {
            case ProductType.Ticket:
                spriteName = "TicketIcon";
                break;
            case ProductType.Gold:
                spriteName = "GoldIcon";
                break;
            case ProductType.Gem:
                spriteName = "GemIcon";
                break;
            case ProductType.HonorPoint:
                spriteName = "HonorIcon";
                break;
            case ProductType.GuildGold:
                spriteName = "Guild_Gold";
                break;
            case ProductType.GuildPoint:
                spriteName = "Guild_Point";
                break;  
        }

        m_goodsSprite.spriteName = spriteName;
        // The format groups thousands and keeps one required digit: 1234567 becomes "1,234,567"
        // and 0 becomes "0", with the separator taken from the current culture.
        m_goodsLabel.text = cost.ToString("##,##0");

        this.setData(index, _title, _confirmButtonStr, _infoStr);
    }

    /// <summary>
    /// Same as the first overload, plus SubInfoLabel.
    /// </summary>
    public void setData(int index, string _title, string _confirmButtonStr, string _infoStr, string _subInfoStr, float remainTime = -1, bool closeButtonActive = true)
    {
        DialogIndex = index;
        TitleLabel.text = _title;
        ConfirmLabel.text = _confirmButtonStr;
        InfoLabel.text = _infoStr;
        SubInfoLabel.text = _subInfoStr;

        m_remainTime = remainTime;
        CancelButton.gameObject.SetActive(closeButtonActive);
    }

    /// <summary>
    /// Gem uses an Exchange of 4 and Gold uses 2, so 50 XP with Gem shows 200 in InfoLabel2 and
    /// passes 50, 4, 4 to the RestConfirmInfo text. Other types leave both labels untouched and
    /// clear the icon. DialogIndex and InfoLabel are not set, and cost goes into the confirm button
    /// label.
    /// </summary>
    public void SetData(int _updateXp, string cost, PurchaseType type)
    {
        TitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Notice);

        string spriteName = string.Empty;
        if (type == PurchaseType.Gem)
        {
            spriteName = "GemIcon";

            int Exchange = 4;
            InfoLabel2.text = UIStringDatas.GetStringData(UIStringDatas.StringData.RestConfirmExpValue, _updateXp * Exchange);
            SubInfoLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.RestConfirmInfo, _updateXp, Exchange, Exchange);
        }
        else if (type == PurchaseType.Gold)
        {
            spriteName = "GoldIcon";

            int Exchange = 2;
            InfoLabel2.text = UIStringDatas.GetStringData(UIStringDatas.StringData.RestConfirmExpValue, _updateXp * Exchange);
            SubInfoLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.RestConfirmInfo, _updateXp, Exchange, Exchange);
        }
        else spriteName = string.Empty;

        m_goodsSprite.spriteName = spriteName;
        ConfirmLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.RestConfirmCostInfo, cost);
    }

    /// <summary>
    /// Builds a not-enough-currency notice. Only Gold and Gem get a go-to-shop confirm button; the
    /// other listed types and any unlisted type get a plain confirm button.
    /// </summary>
    public void SetData(int index, PurchaseType purchaseType, int needCost, Action onConfirm, Action onCancel)
    {
        string title = UIStringDatas.GetStringData(UIStringDatas.StringData.Notice);
        string confirmString = string.Empty;
        string infoString = string.Empty;

        int shopTabType = 0;
        // -1 marks no shop redirect; only the Gold and Gem cases overwrite it with the current
        // balance.
        int currencyCount = -1;
        switch (purchaseType)
        {
            case PurchaseType.Gold:
                infoString = UIStringDatas.GetStringData(UIStringDatas.StringData.NotEnoughGold);

                // Shop tab passed to CreateShopDialog on confirm; the Gem case uses 1.
                shopTabType = 2;
                currencyCount = (int)Engine.Instance.InventoryManager.CurrentGold.RawValue;

                infoString += UIStringDatas.GetStringData(UIStringDatas.StringData.GoldReserveLack);
                break;  
            case PurchaseType.Gem:
                infoString = UIStringDatas.GetStringData(UIStringDatas.StringData.NotEnoughGem);

                shopTabType = 1;
                currencyCount = (int)Engine.Instance.InventoryManager.CurrentGem.RawValue;

                infoString += UIStringDatas.GetStringData(UIStringDatas.StringData.GemRerserveLack);
                break;
            case PurchaseType.HonorPoint:
                infoString = UIStringDatas.GetStringData(UIStringDatas.StringData.NotEnoughHonorPoint);
                break;
            case PurchaseType.GuildPoint:
                infoString = UIStringDatas.GetStringData(UIStringDatas.StringData.NotEnoughGuildPoint);
                break;
            case PurchaseType.GuildGold:
                infoString = UIStringDatas.GetStringData(UIStringDatas.StringData.GuildGoldLackBuyAgitBuff);
                break;
            case PurchaseType.Akkad:
                infoString = UIStringDatas.GetStringData(UIStringDatas.StringData.NotEnoughAkkad);
                break;
        }

        if (currencyCount != -1)
        {
            confirmString = UIStringDatas.GetStringData(UIStringDatas.StringData.PartyResultGoShop);
            // The caller's onConfirm runs first, then the shop opens on the captured tab.
            OnConfirm = delegate()
            {
                if (onConfirm != null) onConfirm();
                Engine.Instance.UIContainer.CreateShopDialog(shopTabType);
            };
        }
        else
        {
            confirmString = UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm);
            // A null onConfirm keeps any OnConfirm assigned earlier instead of clearing it;
            // OnCancel below behaves the same way.
            if (onConfirm != null) OnConfirm = onConfirm;
        }
        if (onCancel != null)
            OnCancel = onCancel;

        // Goes through the PurchaseType overload with a fixed color prefix, which sets icon and
        // cost and then the texts, also turning the countdown off.
        setData(index, title, confirmString, infoString, Util.GetCurrencyFormat(needCost, false), purchaseType, "[FF0000]");
    }

    /// <summary>
    /// Unlike the other overloads, this leaves m_remainTime and the cancel button as they were.
    /// </summary>
    public void setData(int index, string _title, string _confirmButtonStr, string _infoStr, InventoryItem item)
    {
        DialogIndex = index;
        TitleLabel.text = _title;
        ConfirmLabel.text = _confirmButtonStr;
        InfoLabel.text = _infoStr;
        m_targetItem = item;
    }

    /// <summary>
    /// Both button paths call this before their callback, so the level-up dialog is requested
    /// before OnConfirm or OnCancel runs.
    /// </summary>
    public void CloseDialog()
    {
        if (m_targetItem != null)
            Engine.Instance.UIContainer.CreateItemLevelupDialog(m_targetItem, true);

        fadeOutEffect();
    }

    public void SetConfirmButtonSound(string soundID)
    {
        FactorialUIPlaySound s = ConfirmButton.gameObject.GetComponent<FactorialUIPlaySound>();
        s.m_audioID = soundID;
    }

    void Update()
    {
        // -1 means no countdown was requested.
        if (m_remainTime == -1f)
            return;

        if(m_remainTime > 0f)
        {
            m_remainTime -= Engine.Instance.UnscaledDeltaTime;
        }
        else
        {
            // Reset before invoking OnConfirm so the auto-confirm fires once; clearing OnConfirm
            // afterwards keeps a later click from running it again.
            m_remainTime = -1f;

            if (OnConfirm != null)
                OnConfirm();

            OnConfirm = null;
            this.Close();
        }
    }

    public void onButtonClick(GameObject _target)
    {
        if (_target == ConfirmButton.gameObject)
        {       
            this.CloseDialog();

            // Each callback is cleared after running, so a repeated click does not invoke it a
            // second time.
            if (OnConfirm != null)
                OnConfirm();

            OnConfirm = null;
        }
        else if (_target == CancelButton.gameObject)
        {
            this.CloseDialog();

            if (OnCancel != null)
                OnCancel();

            OnCancel = null;
        }

        // Reached for any target, so a click on another object routed here also fades the dialog
        // out.
        fadeOutEffect();
    }

    public void IgnoreButtonIdentifier()
    {
        // Sets the identifier to -1 on each button that is assigned; a null button is skipped.
        if (ConfirmButton != null)
            ConfirmButton.gameObject.GetComponent<UIButtonIdentifier>().m_identifier = -1;

        if (CancelButton != null)
            CancelButton.gameObject.GetComponent<UIButtonIdentifier>().m_identifier = -1;
    }

    public override void DisposeDialog()
    {
        // With the inherited IgnoreESCEvent flag set, the dialog is neither cancelled nor disposed
        // here.
        if (IgnoreESCEvent)
            return;

        // OnCancel runs here without being cleared, unlike on the cancel-button path.
        if (OnCancel != null)
            OnCancel();

        Dispose();
    }

    public void Close()
    {
        fadeOutEffect();
    }
}
