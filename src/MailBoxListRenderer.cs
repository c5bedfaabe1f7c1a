/*
 * Fills one mail row from a MailBoxInfo and reports a receive click back through a callback.
 * setData must run first: it stores the mail number, type and selection ID, fills the icon, reward
 * text, title, count and expiry labels through the helper lookups, and saves the callback that
 * OnButtonClick later invokes. The jewelry, selected-item and selected-rune IDs it records are
 * read again by iconImageConverter, GetPackageItemInfo and OnButtonClick, so they are stored
 * before those helpers run. After that, Update counts the expiry label down in whole seconds
 * unless the mail is permanent or its time has run out.
 */
using UnityEngine;
using System;
using ServerLibrary.Packets;
using Assets.Script.Common;

public class MailBoxListRenderer : MonoBehaviour {
    /// <summary>
    /// Used only for StackItem mail; every other type draws its icon through m_iconSprite, and
    /// setData activates exactly one of the two objects.
    /// </summary>
    public UITextureLoaderFromAssetBundle m_iconTexture;
    public UISprite m_senderImage;
    public UITextureLoaderFromAssetBundle m_iconSprite;

    public UILabel m_mailInfoLabel;
    public UILabel m_limitTimeLabel;
    public UILabel m_valueLabel;

    public UILabel m_receiveButtonLabel;
    public UIButton m_receiveButton;
    public UILabel m_rewardTypeInfo;

    /// <summary>
    /// The MailNO given to setData, reported by mailNo and handed to the callback.
    /// </summary>
    private long m_rendererIndex;
    private int m_stackITemID;

    public long mailNo {
        get {
            return this.m_rendererIndex;
        }
    }

    public int stackItemID {
        get {
            return this.m_stackITemID;
        }
    }

    // JewerlyId
    int jewerlyId = -1;
    /// <summary>
    /// Like jewerlyId, these start at -1, meaning no selection, and the icon and info helpers
    /// return an empty string while the matching one is negative. setData overwrites only the field
    /// that matches the mail's type, so a reused row keeps values from earlier mails in the others.
    /// </summary>
    int m_selectedItemId = -1;
    int m_selectedRuneID = -1;
    int m_selectedExp = -1;
    int m_selectedSkillPoint = -1;
    int m_selectedRoyalRankExp = -1;
    // Legend Item's labels
    string[] m_itemTitleLabels = {
        UIStringDatas.GetStringData(UIStringDatas.StringData.Normal), 
        UIStringDatas.GetStringData(UIStringDatas.StringData.Luxury),
        UIStringDatas.GetStringData(UIStringDatas.StringData.Unique),
        UIStringDatas.GetStringData(UIStringDatas.StringData.Hero), 
        UIStringDatas.GetStringData(UIStringDatas.StringData.Legend),
        UIStringDatas.GetStringData(UIStringDatas.StringData.Myth),
        UIStringDatas.GetStringData(UIStringDatas.StringData.Imortal),
    };

    public void setData(MailBoxInfo data, Action<long, MailType, int> receiveAction)
    {
        // Only these types treat MailTypeValue as a table ID; ItemPackage is Normal's value, so its
        // icon and info lookups receive its package ID.
        bool isItem = data.MailType == MailType.Normal || data.MailType == MailType.Level_ItemPackage
            || data.MailType == MailType.StackItem || data.MailType == MailType.NickNameChange
            || data.MailType == MailType.JewerlySelection || data.MailType == MailType.SelectedItem
            || data.MailType == MailType.SelectedRune;

        m_mailType = data.MailType;
        // The selection ID is stored before iconImageConverter and GetPackageItemInfo are called,
        // because for these three types those helpers read the field instead of their
        // packageItemID argument.
        if ( data.MailType == MailType.JewerlySelection ) {
            jewerlyId = data.MailTypeValue;
        } else if ( data.MailType == MailType.SelectedItem ) {
            this.m_selectedItemId = data.MailTypeValue;
        } else if ( data.MailType == MailType.SelectedRune ) {
            this.m_selectedRuneID = data.MailTypeValue;
        }
        // Non-item types pass 0, and the icon cases they reach use fixed sprite names that ignore
        // it. For example, Gold mail gives packageItemID 0 and the icon name shop_gold_1.
        int packageItemID = isItem == true ? data.MailTypeValue : 0;
        string imageString = this.iconImageConverter(data.MailType, packageItemID);
        string strTime = UIUnitConverter.SecondToDays(data.RemainSec);
        SetSenderImage(data.MailType);
        m_keepInfinite = PeriodTypeConverter(data.PeriodType);
        m_remainTime = data.RemainSec;

        // StackItem is the only type whose icon is loaded into m_iconTexture. The object that is
        // not used is deactivated just below, so exactly one icon shows.
        bool isItemTexture = (data.MailType == MailType.StackItem);
        if (!isItemTexture)
        {
            m_iconSprite.SetTextureName(imageString);
        }
        else
        {
            m_iconTexture.SetTextureName(imageString);
        }
        m_iconSprite.gameObject.SetActive(!isItemTexture);
        m_iconTexture.gameObject.SetActive(isItemTexture);
        this.m_rendererIndex = data.MailNO;
        // Item types get their name and grade text from GetPackageItemInfo, which uses
        // packageItemID and StackCount. All other types go through
        // UIUnitConverter.MailTypeToString with the raw MailTypeValue.
        m_rewardTypeInfo.text = isItem == true 
            ? GetPackageItemInfo(data.MailType, packageItemID, data.StackCount) : UIUnitConverter.MailTypeToString(data.MailType, data.MailTypeValue);
        var mailTitle = GetMailTitle(data);
        
        // The bracketed hex is an NGUI color tag that colors the whole title.
        m_mailInfoLabel.text = "[D1D3D2]" + mailTitle;
        // Permanent mail shows the KeepInfinite text instead of a remaining time. Update returns
        // early for such mail, so it never overwrites this label.
        m_limitTimeLabel.text = m_keepInfinite == true 
            ? UIStringDatas.GetStringData(UIStringDatas.StringData.KeepInfinite) : strTime;
        m_receiveButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Receive);
        SetItemCountLabel(data);

        // Stored last. OnButtonClick invokes this callback and does not check it for null, so
        // setData has to run before the button can be pressed.
        _onReceiveEvent = receiveAction;
    }

    void SetSenderImage(MailType mailType)
    {
        // The three auction types get the auction sender icon; every other type gets the mailbox
        // icon.
        if (mailType == MailType.Auction_Gem || mailType == MailType.Auction_Item || mailType == MailType.Auction_StackItem) {
            m_senderImage.spriteName = "AuctionIcon";
        } else {
            m_senderImage.spriteName = "MailBoxIcon";
        }
    }

    /// <summary>
    /// Stack-item mails show the mail's own StackCount, so a count of 3 shows as "x3". Every other
    /// type derives its count text from MailTypeValue through TypeToCount.
    /// </summary>
    void SetItemCountLabel(MailBoxInfo data)
    {
        if (data.MailType == MailType.Auction_StackItem || data.MailType == MailType.StackItem) {
            m_valueLabel.text = "x" + data.StackCount;
        } else {
            var valueString = TypeToCount(data.MailType, data.MailTypeValue);
            m_valueLabel.text = valueString;
        }
    }

    /// <summary>
    /// A StringIndex of -1 means the server's raw Msg is used as the title. Purchase mail builds
    /// "Desc(Name Bonus)" from dialog entry 3017 and the shop item found by StringIndex, and
    /// returns an empty title if either lookup fails. Other receive types fall through to the
    /// string-index lookup.
    /// </summary>
    string GetMailTitle(MailBoxInfo data)
    {
        if (data.StringIndex == -1) {
            return data.Msg;
        }
        switch (data.RecieveType) {
            case RecieveType.Purchase:
                var mailTitleInfo = Assets.Script.Engine.DialogTable.Get(3017);
                if (mailTitleInfo == null || string.IsNullOrEmpty(mailTitleInfo.Desc)) {
                    return string.Empty;
                }
                var shopItem = Assets.Script.Engine.Engine.Instance.ShopDataManager.GetShopItem(data.StringIndex);
                if (shopItem == null || string.IsNullOrEmpty(shopItem.Info.NameText)) {
                    return string.Empty;
                }
                // NGUI markup is stripped from the bonus text, and a leading space separates it
                // from the item name inside the parentheses.
                var shopItemStatString = string.IsNullOrEmpty(shopItem.Info.Bonus_Text) 
                    ? string.Empty : " " + NGUIText.StripSymbols(shopItem.Info.Bonus_Text);
                return string.Format("{0}({1})", mailTitleInfo.Desc, shopItem.Info.NameText + shopItemStatString);
        }

        // Selected item and rune titles are filled with MailTypeValue as text; all other titles
        // are filled with the sender's name.
        if (data.MailType == MailType.SelectedItem || data.MailType == MailType.SelectedRune) {
            return UIUnitConverter.StringIndexToString(data.StringIndex, data.MailTypeValue.ToString());
        } else {
            return UIUnitConverter.StringIndexToString(data.StringIndex, data.SenderName);
        }
    }

    /// <summary>
    /// Returns an "x"-prefixed count or an empty string. Package types read StackCount from the
    /// package table. The listed item-like types show no count. All remaining types format the
    /// value with "##,###", so 12500 gives "x12,500", and 0 or a negative value gives an empty
    /// string.
    /// </summary>
    private string TypeToCount(MailType type, int value)
    {
        string returnString = string.Empty;
        switch (type)
        {
            case MailType.ItemPackage:
                PackageItemInfo packageItem = PackageItemTable.Get(value);
                if (packageItem != null)
                    returnString = "x" + PackageItemTable.Get(value).StackCount;
                break;
            case MailType.Level_ItemPackage:
                LevelPackageItemInfo levelItemPackage = LevelPackageItemTable.Get(value);
                if (levelItemPackage == null) return string.Empty;
                // A level package maps to a different package for each player level. The count
                // comes from the package chosen for the player's current raw level.
                int packageItemID = levelItemPackage.GetCurrentPackageItemID(Assets.Script.Engine.Engine.Instance.PlayerInfo.Level.RawValue);
                return "x" + PackageItemTable.Get(packageItemID).StackCount;
            case MailType.StackItem:
            case MailType.NickNameChange:
            case MailType.JewerlySelection:
            case MailType.Auction_Item:
            case MailType.SelectedItem:
            case MailType.SelectedRune:
                returnString = string.Empty;
                break;
            case MailType.PVE_TICKET:
            case MailType.Auction_Gem:
                returnString = value > 0 ? ("x" + value.ToString("##,###")) : string.Empty;
                break;
            default:
                returnString = value > 0 ? ("x" + value.ToString("##,###")) : string.Empty;
                break;
        }
        return returnString;
    }

    // 남은 시간
    float m_flowTime = 0f;
    /// <summary>
    /// Set by setData from PeriodType and RemainSec. Update counts m_remainTime down only while
    /// m_keepInfinite is false.
    /// </summary>
    bool m_keepInfinite = false;
    int m_remainTime = 0;

	// Update is called once per frame
	void Update () {
        // Permanent mail never counts down and keeps the KeepInfinite text that setData wrote.
        if (m_keepInfinite) {
            return;
        }

        // Once the time is at zero or below, nothing more is subtracted and the label keeps its
        // last text.
        if (m_remainTime <= 0)
        {
            return;
        }

        // Frame time accumulates across frames, and only whole seconds are taken off the remaining
        // time.
        m_flowTime += Assets.Script.Engine.Engine.Instance.UnscaledDeltaTime;
        if (m_flowTime >= 1f)
        {
            // Example: with 1.7 accumulated, floor is 1, so 0.7 carries over and one second is
            // subtracted. A single 2.3-second frame subtracts 2 seconds at once. The label is
            // refreshed only on frames where at least one second is subtracted.
            int floor = (int)Math.Floor(m_flowTime);
            m_flowTime -= floor;
            m_remainTime -= floor;
            string strTime = UIUnitConverter.SecondToDays(m_remainTime);
            m_limitTimeLabel.text = strTime;
        }


	}

    /// <summary>
    /// Removes the row by destroying its GameObject.
    /// </summary>
    public void Dispose()
    {
        UnityEngine.Object.Destroy(gameObject);
    }

    /// <summary>
    /// Sends the mail number, the mail type and a selection ID. The ID is the selected item or rune
    /// ID for those two types; for every other type it is jewerlyId, which stays -1 until a
    /// JewerlySelection mail is loaded into this row.
    /// </summary>
    public void OnButtonClick()
    {
        int valueInfo = jewerlyId;
        if (m_mailType == MailType.SelectedItem) {
            valueInfo = m_selectedItemId;
        } else if (m_mailType == MailType.SelectedRune) {
            valueInfo = m_selectedRuneID;
        }

        _onReceiveEvent(m_rendererIndex, m_mailType, valueInfo);
    }

    /// <summary>
    /// Builds the reward line: the name in an NGUI gold color tag closed by "[-]", followed by a
    /// localized suffix. For StackItem the suffix is a format string filled with the count. Types
    /// not listed here return an empty string.
    /// </summary>
    string GetPackageItemInfo(MailType type, int packageItemID, int stackItemCount)
    {
        string returnText = string.Empty;
        switch (type)
        {
            case MailType.ItemPackage:
                if (PackageItemTable.Get(packageItemID) == null) return string.Empty;
                string itemGradeName = UIUnitConverter.ProductTypeToString(ProductType.PackageItem, packageItemID).MakeString(UIUnitConverter.PackageItemNameDiplayType.GradeNameCountLevel);
                returnText = "[FFB900]" + itemGradeName + "[-]" + UIStringDatas.GetStringData(UIStringDatas.StringData.MailRewardPackageItem);
                break;
            case MailType.Level_ItemPackage:
                string levelItemGradeName = UIUnitConverter.ProductTypeToString(ProductType.LevelPackageItem, packageItemID).MakeString(UIUnitConverter.PackageItemNameDiplayType.GradeNameCountLevel);
                returnText = "[FFB900]" + levelItemGradeName + "[-]" + UIStringDatas.GetStringData(UIStringDatas.StringData.MailRewardPackageItem);
                break;
            case MailType.StackItem:
                returnText = "[FFB900]" + StackItemTable.GetInfo(new StackItemTableID(packageItemID)).Name + "[-]" + string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.MailRewardStackItem), stackItemCount);
                break;
            case MailType.NickNameChange:
                returnText = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.NicknameMailInfo));
                break;
            case MailType.JewerlySelection:
                if ( jewerlyId < 0 ) return string.Empty;
                // Grade n uses label index n-1, so grade 1 maps to Normal. Grade 10 is mapped to
                // the last label, Imortal, rather than to index 9 of the seven-entry array.
                int grade = (int)AccessoriesSelectTable.Get(jewerlyId).Grade;
                string typeText = string.Empty;
                if ( grade != 10) {
                    typeText = m_itemTitleLabels[grade - 1] + " " + AccessoriesSelectTable.Get(jewerlyId).Type_Desc;
                } else {
                    typeText = m_itemTitleLabels[m_itemTitleLabels.Length-1] + " " + AccessoriesSelectTable.Get(jewerlyId).Type_Desc;
                }
                returnText = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.AccessoryChoiceInfo), typeText);
                break;
            case MailType.SelectedItem:
                if ( m_selectedItemId < 0 ) return string.Empty;
                string selectedItemDesc = SelectedItemTable.Get(m_selectedItemId).m_desc;
                returnText = "[FFB900]" + selectedItemDesc + "[-]" + UIStringDatas.GetStringData(UIStringDatas.StringData.MailRewardPackageItem);
                break;
            case MailType.SelectedRune:
                if ( m_selectedRuneID < 0 ) return string.Empty;
                string selectedRuneDesc = SelectedRuneTable.Get(m_selectedRuneID).m_desc;
                returnText = "[FFB900]" + selectedRuneDesc + "[-]" + UIStringDatas.GetStringData(UIStringDatas.StringData.MailRewardPackageItem);
                break;
        }
        return returnText;
    }

    /// <summary>
    /// Maps a mail type to a sprite name or to an icon ID from a table, and unlisted types get an
    /// empty string. For the three selection types the icon comes from the field that setData
    /// stored, not from packageItemID.
    /// </summary>
    string iconImageConverter(MailType type, int packageItemID)
    {
        string returnText = string.Empty;
        switch (type)
        {
            case MailType.Gem:
            case MailType.PurchaseGem:
            case MailType.Auction_Gem:
                returnText = "shop_gem_1";
                break;
            case MailType.Gold:
                returnText = "shop_gold_1";
                break;
            case MailType.ItemPackage:
                PackageItemInfo packageItem = PackageItemTable.Get(packageItemID);
                if (packageItem != null)
                    returnText = PackageItemTable.Get(packageItemID).IconURL;
                else
                    returnText = string.Empty;
                break;
            case MailType.PVE_TICKET:
                returnText = "shop_storyticket_1";
                break;
            case MailType.HonorPoint:
                returnText = "HonorIcon";
                break;
            // Like TypeToCount, this resolves the package for the player's current level and uses
            // that package's icon.
            case MailType.Level_ItemPackage:
                LevelPackageItemInfo levelItemPackage = LevelPackageItemTable.Get(packageItemID);
                if (levelItemPackage == null) return string.Empty;
                int currentPackageItemID = levelItemPackage.GetCurrentPackageItemID(Assets.Script.Engine.Engine.Instance.PlayerInfo.Level.RawValue);
                returnText = PackageItemTable.Get(currentPackageItemID).IconURL;
                break;
            case MailType.StackItem:
                returnText = StackItemTable.GetInfo(new StackItemTableID(packageItemID)).IconID;
                break;
            case MailType.NickNameChange:
                returnText = "item_ticket_changename";
                break;
            case MailType.JewerlySelection:
                if ( jewerlyId < 0 ) return string.Empty;
                returnText = AccessoriesSelectTable.Get(jewerlyId).Icon_ID;
                break;
            case MailType.SelectedItem:
                if ( m_selectedItemId < 0 ) return string.Empty;
                returnText = SelectedItemTable.Get(m_selectedItemId).m_iconID;
                break;
            case MailType.SelectedRune:
                if ( m_selectedRuneID < 0 ) return string.Empty;
                returnText = SelectedRuneTable.Get(m_selectedRuneID).m_iconID;
                break;
            case MailType.Auction_Item: // 경매에서 아이템
            case MailType.Auction_StackItem: // 경매에서 스택 아이템
                returnText = "shop_auctionBox";
                break;
            case MailType.Akkad: // 넥서스 조각
                returnText = "Akkad";
                break;
            case MailType.Exp: // 경험치
                returnText = "XpIcon";
                break;
            case MailType.SkillPoint:
                returnText = "SkillPointIcon";
                break;
            case MailType.RoyalRankExp: // 업적 및 칭호
                returnText = "AchievementIcon";
                break;
        }
        return returnText;
    }

    /// <summary>
    /// Only PeriodType.Permanent counts as non-expiring.
    /// </summary>
    bool PeriodTypeConverter(PeriodType type)
    {
        if (type == PeriodType.Permanent) {
            return true;
        } else {
            return false;
        }
    }

    Action<long, MailType, int> _onReceiveEvent;
    /// <summary>
    /// Stored by setData so that OnButtonClick knows which selection ID to send.
    /// </summary>
    private MailType m_mailType;
}
