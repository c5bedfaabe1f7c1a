// The wiring of the shop, mail box, friends, attendance and event dialogs (see Wiring.cs).
using UnityEngine;
using Object = UnityEngine.Object;

namespace GameHost
{
    public static partial class Wiring
    {
        /// <summary>
        /// The rows a wrap-content list of the owner's field shows at once: parts of the row's script under it.
        /// </summary>
        static void Rows(Component owner, string field, string script, int count)
        {
            var list = SceneKit.Get<UIWrapContentEx>(owner, field);
            if (list == null)
                return;
            // The rows are the list's children (it collects them when first used), none other.
            list.renderers.Clear();
            for (int i = list.transform.childCount - 1; i >= 0; i--)
                Object.DestroyImmediate(list.transform.GetChild(i).gameObject);
            for (int i = 0; i < count; i++)
                SceneKit.Part(list, script, script + i);
        }

        static readonly bool s_shopDialog = For("ShopDialog", dialog =>
        {
            Rows(dialog, "m_wrappedContentEx", "ShopRenderer", 6);
            // The mileage gauge: three point labels (SetMileageInfo fills three), a mark and a reward icon for
            // each step up to FormulaTable's Max_Mileage_RewardStep (5).
            Elements(dialog, "m_gaugeLabel", 3);
            Elements(dialog, "m_gaugeMark", 5);
            Elements(dialog, "m_gaugeRewardIcon", 5);
            Click(dialog, "m_mileageRewardButton", "OnMileageRewardButton");
        });

        // The offer pop-up's layouts, one for each product SequentialShopProductTable offers (the monthly
        // passes); its buy button is a proxy's button, the proxy's label (the price) on it.
        static readonly bool s_noticeShopDialog = For("NoticeShopDialog", dialog =>
        {
            var layouts = dialog.GetType().GetField("noticeShopDatas", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            var ids = new[] { 7000001, 7000002 };
            var array = System.Array.CreateInstance(layouts.FieldType.GetElementType(), ids.Length);
            for (int i = 0; i < ids.Length; i++)
            {
                object layout = array.GetValue(i);
                layout.GetType().GetField("shopTableId").SetValue(layout, ids[i]);
                array.SetValue(layout, i);
            }
            layouts.SetValue(dialog, array);
            var buy = SceneKit.Get<UIContainerProxy>(dialog, "m_buyButton");
            SceneKit.OnClick(buy.button, dialog, "OnButtonClick");
            Elements(buy, "labels", 1);
        });

        // The choice of a rune (a mail's): its buttons call onButtonClick; its item information is saved hidden.
        static readonly bool s_itemSelectDialog = For("ItemSelectDialog", dialog =>
        {
            SceneKit.Hide(dialog, "m_ItemInformationDialog");
            // Each choice is a copy of the item renderer, which a touch selects (`tap InventoryRenderer001`).
            var cell = SceneKit.Get<InventoryRenderer>(dialog, "m_InventoryRenderer");
            if (cell != null)
                SceneKit.OnClick(SceneKit.ButtonOf(cell.gameObject), cell, "OnClickEvent");
            Click(dialog, "m_ComfirmButton", "onButtonClick");
            Click(dialog, "m_CancelButton", "onButtonClick");
        });

        // A growth package row shows two rewards (PackageCommonTable's rows have two).
        static readonly bool s_growthPackageRow = For("GrowthPackageItemRenderer", row =>
        {
            Elements(row, "m_itemIconSprites", 2);
            Elements(row, "m_itemNameLabels", 2);
        });

        // The package event's pop-up: three products' buy buttons (each a button with its collider and its price label,
        // `tap m_buyButtons0`), stack labels and preview buttons, and the layout of MultipleCRMTable's key Three.
        static readonly bool s_multipleCrmDialog = For("MultipleCRMDialog", dialog =>
        {
            var datas = SceneKit.Get<MultipleCRMDatas>(dialog, "m_multipleCRMData");
            var placement = SceneKit.Get<MultipleCRMBtnPlacementData>(dialog, "MultipleCrmBtnPlacementData");
            if (datas == null || placement == null)
                return;
            Elements(datas, "m_buyButtons", 3);
            Elements(datas, "m_buyButtonLabels", 3);
            Elements(datas, "m_stackLabels", 3);
            Elements(datas, "m_prevButtons", 3);
            var layout = new MultipleCRMBtnPlacementData.MultipleDicInfo { m_keyName = "Three" };
            for (int i = 0; i < 3; i++)
            {
                datas.m_buyButtons[i].gameObject.AddComponent<BoxCollider>();
                SceneKit.Label(datas.m_buyButtons[i], datas.m_buyButtonLabels[i]);
                SceneKit.OnClick(datas.m_buyButtons[i], datas, "OnButtonClick");
                layout.m_placementInfos.Add(new MultipleCRMBtnPlacementData.BtnPlacementInfo());
            }
            placement.m_multipleBtnInfoList = new System.Collections.Generic.List<MultipleCRMBtnPlacementData.MultipleDicInfo> { layout };
        });

        // The marble board's buttons: the throw (OnDiceThrow) and the close (OnClose); its 16 blocks (the code indexes % 16).
        static readonly bool s_marbleDialog = For("MarbleEventDialog", dialog =>
        {
            Click(dialog, "m_throwButton", "OnDiceThrow");
            Click(dialog, "m_closeButton", "OnClose");
            Elements(dialog, "m_blockRenderers", 16);
        });

        // The accrue time dialog's exit: OnButtonClick closes it for any button but the reward and help ones.
        static readonly bool s_accrueDialog = For("AccrueTimeEventDialog", dialog => Click(dialog, "m_exitButton", "OnButtonClick"));

        // The coupon dialog's buttons call OnClickEvent (confirm sends, any other closes).
        static readonly bool s_couponDialog = For("CouponInputDialog", dialog =>
        {
            Click(dialog, "m_confirmButton", "OnClickEvent");
            Click(dialog, "m_cancelButton", "OnClickEvent");
        });

        // The dimmer that blocks the screen while a purchase or a mail is sent (AttachComponent.BlockScreen) plays its
        // tween (Dimmer.Awake takes it).
        static readonly bool s_dimmer = For("Dimmer", dimmer =>
        {
            if (dimmer.GetComponent<UITweener>() == null)
                dimmer.gameObject.AddComponent<TweenAlpha>();
        });

        // The goods bar's ticket, gold and gem shop buttons open the shop on ShopTable's tab of that name (Hot 0, Gold 1,
        // Ticket 2, Gem 3).
        static readonly bool s_goodsBarShop = For("TopGoodsBar", bar =>
        {
            SceneKit.Set(bar, "TicketTabNumber", 2);
            SceneKit.Set(bar, "GoldTabTabNumber", 1);
            SceneKit.Set(bar, "GemTabTabNumber", 3);
        });

        // The two banner pages the carousel swaps.
        static readonly bool s_shopBanner = For("ShopBanner", banner => Elements(banner, "m_bannerList", 2));

        // The normal, guild and black-market sections' buttons (ShopNavigation.m_types).
        static readonly bool s_shopNavigation = For("ShopNavigation", navigation =>
        {
            Elements(navigation, "m_buttons", 3);
            Elements(navigation, "m_buttonLabels", 3);
            // Each section's button opens it (`tap m_currentButton`, then `tap m_buttons2`: the black market); the
            // menu's animator and tween play as it opens and closes.
            foreach (UIButton button in SceneKit.Get<UIButton[]>(navigation, "m_buttons"))
                SceneKit.OnClick(button, navigation, "OnButtonClick");
            if (SceneKit.Get<Animator>(navigation, "m_animator") == null)
                SceneKit.Set(navigation, "m_animator", navigation.gameObject.AddComponent<Animator>());
            if (SceneKit.Get<UITweener>(navigation, "m_tweenAlpha") == null)
                SceneKit.Set(navigation, "m_tweenAlpha", navigation.gameObject.AddComponent<TweenAlpha>());
        });

        // The shop's tab (and the inventory's): a button with a toggle on its own object; a touch chooses it
        // (`tap _inventoryMenuTabButtonRenderer(Clone)@<tab name>`).
        static readonly bool s_inventoryTab = For("InventoryTabButton", tab =>
        {
            if (tab.GetComponent<UIToggle>() == null)
                tab.gameObject.AddComponent<UIToggle>();
            SceneKit.OnClick(SceneKit.ButtonOf(tab.gameObject), tab, "OnButtonClick");
        });

        static readonly bool s_shopRenderer = For("ShopRenderer", row =>
        {
            var buy = SceneKit.Get<CommonBuyButton>(row, "buyButton");
            if (buy == null || buy.button == null)
                return;
            SceneKit.OnClick(buy.button, row, "OnClickEvent");
            // The row's name shows on its buy button, so `tap button@<name>` buys it.
            SceneKit.Label(buy.button, SceneKit.Get<UILabel>(row, "m_itemNameLabel"));
        });

        static readonly bool s_mailBoxDialog = For("MailBoxDialog", dialog => Rows(dialog, "scrollViewWrap", "MailBoxListRenderer", 5));

        static readonly bool s_mailRow = For("MailBoxListRenderer", row =>
        {
            Click(row, "m_receiveButton", "OnButtonClick");
            // The mail's text shows on its receive button, so `tap m_receiveButton@<text>` takes it.
            SceneKit.Label(SceneKit.Get<UIButton>(row, "m_receiveButton"), SceneKit.Get<UILabel>(row, "m_mailInfoLabel"));
        });

        static readonly bool s_friendsDialog = For("FriendsListDialog", dialog =>
        {
            // A new badge for each of the four tabs (friends, requests, invited, recommended).
            Elements(dialog, "m_tabButtonNewBadges", 4);
            Rows(dialog, "scrollViewWrap", "FriendsListRenderer", 5);
        });

        // Each of a friend row's buttons shows its label (`tap FriendsListRenderer0/m_button1`, or `m_button1@<label>`).
        static readonly bool s_friendRow = For("FriendsListRenderer", row =>
        {
            for (int i = 0; i < 5; i++)
                SceneKit.Label(SceneKit.Get<UIButton>(row, "m_button" + i), SceneKit.Get<UILabel>(row, "m_buttonLebel" + i));
        });

        // A tab (mail box, friends): its toggle and button are on the tab's own object, where TabContainer's
        // OnToggleChanged looks for the toggle; a touch checks it (`tap <tab>@<name>`).
        static readonly bool s_tabButton = For("TabButton", tab =>
        {
            Empty(tab, "toggle");
            Empty(tab, "button");
            SceneKit.Set(tab, "toggle", tab.GetComponent<UIToggle>() ?? tab.gameObject.AddComponent<UIToggle>());
            SceneKit.Set(tab, "button", SceneKit.ButtonOf(tab.gameObject));
        });

        // The survey (the league dialog's, SurveyManager): confirm and exit; each choice's toggle shows its text
        // (`tap m_toggleButton@<choice>`).
        static readonly bool s_surveyDialog = For("SurveyDialog", dialog =>
        {
            Click(dialog, "m_confirmButton", "OnClickConfirm");
            Click(dialog, "m_exitButton", "OnClickExit");
        });

        static readonly bool s_surveyChoice = For("SurveyElemetalRenderer", choice =>
        {
            Click(choice, "m_toggleButton", "OnClickToggle");
            SceneKit.Label(SceneKit.Get<UIButton>(choice, "m_toggleButton"), SceneKit.Get<UILabel>(choice, "m_titleLabel"));
        });

        // The input dialog (the friends' search): its confirm buttons are proxies' buttons (`tap confirmButton/button`).
        static readonly bool s_inputDialog = For("NormalInputDialog", dialog =>
        {
            foreach (string proxy in new[] { "confirmButton", "confirmPurchaseButton" })
                SceneKit.OnClick(SceneKit.Get<UIContainerProxy>(dialog, proxy)?.button, dialog, "OnButtonClick");
        });
    }
}
