// The wiring of the HUD screens and the dialogs every screen opens (see Wiring.cs).
using System;
using System.Reflection;
using UnityEngine;

namespace GameHost
{
    public static partial class Wiring
    {
        static readonly bool s_hud = For("HUDScene", hud =>
        {
            OwnPrefab(hud, "_SystemDialog");
            OwnPrefab(hud, "_systemSettingDialog");
        });

        static readonly bool s_villageHud = For("VillageHUDScene", hud =>
        {
            Click(hud, "m_guardianMissionButton", "OnGuardianMissionButton");
            // Saved empty: CreateWorldMapDialog makes them from the container's world-map prefab.
            Empty(hud, "m_worldMapDialog");
            Empty(hud, "m_eliteWorldMapDialog");
            // A prefab (the goods bar copies its own): a live TooltipRenderer, a dialog, would halt user control for good.
            OwnPrefab(hud, "m_tooltipRanderer");
            // A menu entry no code reads (the menu bar makes its own): saved hidden (a guess).
            SceneKit.Hide(hud, "m_menuRenderer");
            // The monthly pass's days left: saved hidden, shown while a pass runs (a guess).
            SceneKit.Hide(hud, "m_flatRateButtonDayLabel");
            // The chat event button is a ChatEventButton (as the combat HUD's chatEventButton): its touch opens and closes the
            // chat window, its notice label sits in its notice window.
            var chat = SceneKit.Get<UIButton>(hud, "m_chatEventButton");
            if (chat != null)
            {
                var chatScript = UnityEngine.Host.AddFilled(chat.gameObject, SceneKit.Script("ChatEventButton"));
                SceneKit.OnClick(chat, chatScript, "OnButtonClick");
                var notice = SceneKit.Get<UISprite>(chatScript, "m_noticeWindow");
                if (notice != null)
                    SceneKit.Get<UILabel>(chatScript, "m_noticeLabel")?.transform.SetParent(notice.transform, false);
            }
        });

        static readonly bool s_goodsBar = For("VillageTypeTopGoodsBar", bar =>
        {
            Click(bar, "m_guildAgitExitButton", "OnExtiButton");
            // Saved hidden: only the guild agit shows them (SetData shows the four once it finds the title hidden).
            SceneKit.Hide(bar, "m_guildAgitExitButton");
            SceneKit.Hide(bar, "m_guildAgitTitleLabel");
            SceneKit.Hide(bar, "m_guildPoint");
            SceneKit.Hide(bar, "m_guildGold");
            // The buff tooltip's prefab, copied on a buff icon's touch.
            OwnPrefab(bar, "m_tooltipRanderer");
            NewButton(bar, null, "m_settingButton", "OnClickSettingButton");
            // The level label's "Lv" label under it, which SetCharacterIcon colours by name.
            var level = SceneKit.Get<UILabel>(bar, "m_creatureLevel");
            if (level != null)
                SceneKit.Child<UILabel>(level.gameObject, "LvLabel");
        });

        // The goods' icons show their tooltip while pressed: On Press calls OnButtonPress with the icon.
        static readonly bool s_topGoods = For("TopGoodsBar", bar =>
        {
            foreach (string field in new[] { "m_ticketButton", "m_goldButton", "m_gemButton" })
            {
                var button = SceneKit.Get<UIButton>(bar, field);
                if (button == null)
                    continue;
                var press = new EventDelegate((MonoBehaviour)bar, "OnButtonPress");
                press.parameters[0].obj = button.gameObject;
                EventDelegate.Add(button.gameObject.AddComponent<UIEventTrigger>().onPress, press);
            }
        });

        // The menu bar fades out while a dialog covers the HUD and back in after (Show): its root's alpha tween, shown at
        // the start (a guess: a quarter second).
        static readonly bool s_menuBar = For("CommonMenuBar", bar =>
        {
            bar.gameObject.AddComponent<UIWidget>();
            var fade = bar.gameObject.AddComponent<TweenAlpha>();
            fade.from = 0f;
            fade.to = 1f;
            fade.duration = 0.25f;
            fade.enabled = false;
        });

        static readonly bool s_systemDialog = For("SystemDialog", dialog =>
        {
            foreach (string button in new[] { "_Button0", "_Button1", "_Button2", "_Button3" })
                Click(dialog, button, "onMouseClick");
        });

        static readonly bool s_normalDialog = For("NormalDialog", dialog =>
        {
            Click(dialog, "ConfirmButton", "onButtonClick");
            Click(dialog, "CancelButton", "onButtonClick");
            SceneKit.Label(SceneKit.Get<UIButton>(dialog, "ConfirmButton"), SceneKit.Get<UILabel>(dialog, "ConfirmLabel"));
        });

        static readonly bool s_chatDialog = For("ChatDialog", dialog =>
        {
            var input = SceneKit.Get<UIInput>(dialog, "m_chatInputField");
            if (input != null)
                EventDelegate.Add(input.onSubmit, new EventDelegate((MonoBehaviour)dialog, "OnSubmitChatInput"));
        });

        // Bundle dialogs' buttons that no field names or whose handler is not OnButtonClick(GameObject).
        // The attendance dialog steps on a touch anywhere on it (`tap AttendDialog`).
        static readonly bool s_attend = For("AttendDialog", dialog =>
            SceneKit.OnClick(SceneKit.ButtonOf(dialog.gameObject), dialog, "OnClickStep"));

        // The new-user event's attendance closes on a touch anywhere on it (`tap AttendNewUserEventDialog`).
        static readonly bool s_newUserAttend = For("AttendNewUserEventDialog", dialog =>
            SceneKit.OnClick(SceneKit.ButtonOf(dialog.gameObject), dialog, "OnButtonClick"));

        static readonly bool s_trade = For("TradeDialog", dialog =>
        {
            NewButton(dialog, null, "m_closeButton", "OnClickClose");
            NewButton(dialog, null, "m_shopButton", "OnClickShop");
            NewButton(dialog, null, "m_questionButton", "OnClickQuestion");
        });

        static readonly bool s_shop = For("ShopDialog", dialog =>
        {
            Click(dialog, "m_mileageRewardButton", "OnMileageRewardButton");
            Click(dialog, "m_helpButton", "OnQuestionButton");
            Click(dialog, "m_extendGuildTabButton", "OnExtendGuildTabButtonClick");
        });

        // A challenge mode entry is a button itself (`tap m_challengeModeRenderers3`).
        static readonly bool s_challengeMode = For("ChallengeModeRenderer", entry =>
            SceneKit.OnClick(SceneKit.ButtonOf(entry.gameObject), entry, "OnButtonClick"));

        // The menu bar's entry: its name under its button, so `look` and `tap m_button@name` see it.
        // Its identifier stands on its button, its count label in the count icon that hides it at 0.
        static readonly bool s_menuEntry = For("VillageMenuRenderer", entry =>
        {
            var button = SceneKit.Get<UIButton>(entry, "m_button");
            SceneKit.Label(button, SceneKit.Get<UILabel>(entry, "m_nameLabel"));
            Empty(entry, "m_identifier");
            if (button != null)
                SceneKit.Set(entry, "m_identifier", button.gameObject.AddComponent<UIButtonIdentifier>());
            var count = SceneKit.Get<UILabel>(entry, "m_countLabel");
            var icon = SceneKit.Get<GameObject>(entry, "m_countIcon");
            if (count != null && icon != null)
                count.transform.SetParent(icon.transform, false);
        });

        // Arrays the code indexes with a fixed count: the prefab has that many parts.
        static readonly bool s_chests = For("TreasureChestDialog", dialog =>
        {
            Elements(dialog, "m_ChestInvenSlots", 5);
            Elements(dialog, "m_ReleaseSlots", 3);
        });

        // One renderer for each of its ten mode titles (m_modeTitle).
        static readonly bool s_challenge = For("ChallengeDialog", dialog => Elements(dialog, "m_challengeModeRenderers", 10));

        static readonly bool s_inventory = For("InventoryWindow", window => Elements(window, "m_equipmentSlotGroup", 2));

        static readonly bool s_petInventory = For("PetInventoryDialog", dialog => Elements(dialog, "m_eventBadges", 3));

        // A block for each LeftBlockType but None, in its order (the guild battle and the warfare have their own; the other
        // versus modes the multi-battle block, a guess).
        static readonly bool s_combatHud = For("CombatHUDScene", hud => Parts(hud, "_CombatHudLeftBlocks", "CombatHUDLeftBlockMission",
            "CombatHUDLeftBlockRaid", "CombatHUDLeftBlockMultiBattle", "CombatHUDLeftBlockGuildBattle", "CombatHUDLeftBlockExploration",
            "CombatHUDLeftBlockGuildWarFare"));

        // The kill notice fades in and out by the alpha tween on its label (where SetDeadInfo looks for it), over half a
        // second as the HUD's notice labels fade; saved off (Start makes the label clear).
        static readonly bool s_multiBattleBlock = For("CombatHUDLeftBlockMultiBattle", block =>
        {
            var label = SceneKit.Get<UILabel>(block, "stageInfoLabel");
            if (label == null)
                return;
            Empty(block, "KillInfoUITween");
            var fade = label.gameObject.AddComponent<TweenAlpha>();
            fade.from = 0f;
            fade.to = 1f;
            fade.duration = 0.5f;
            fade.enabled = false;
            SceneKit.Set(block, "KillInfoUITween", fade);
        });

        // The multi-kill banner (DataManager's m_multiKillEffect): an effect for each of its levels, one to six kills in a row.
        static readonly bool s_multiKill = For("MultiKillComponent", banner =>
        {
            FieldInfo datas = banner.GetType().GetField("effectDatas", BindingFlags.Instance | BindingFlags.NonPublic);
            Array levels = Array.CreateInstance(datas.FieldType.GetElementType(), MultiKillComponent.MULTI_KILL_MAX);
            for (int i = 0; i < levels.Length; i++)
            {
                object level = Activator.CreateInstance(levels.GetType().GetElementType());
                level.GetType().GetField("effect").SetValue(level, new GameObject("effect" + (i + 1)) { transform = { parent = banner.transform } });
                levels.SetValue(level, i);
            }
            datas.SetValue(banner, levels);
        });
    }
}
