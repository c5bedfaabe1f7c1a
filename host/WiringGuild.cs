// The wiring of the guild's dialogs for its rewards and management (see Wiring.cs).
using Assets.Script;
using Assets.Script.Engine;
using UnityEngine;
using UnityEngine.Events;

namespace GameHost
{
    public static partial class Wiring
    {
        // The guild info's flag hangs under TabGuildInfo/GuildFlagObject at its Anchor (the code finds them by name; without
        // them the info threw before the member tab and its attend reward button were drawn).
        static readonly bool s_guildInfo = For("GuildInfoDialog", dialog =>
        {
            var tab = new GameObject("TabGuildInfo");
            tab.transform.SetParent(dialog.transform, false);
            var flag = new GameObject("GuildFlagObject");
            flag.transform.SetParent(tab.transform, false);
            new GameObject("Anchor").transform.SetParent(flag.transform, false);
        });

        // The admin tab's join method toggles (0 by hand, 1 all at once): a radio pair on the proxies' own objects, whose
        // change calls OnToggleSelected with the toggle's object (the code compares the proxy's object and reads its toggle).
        static readonly bool s_guildAdmin = For("GuildInfoAdminDialog", dialog =>
        {
            var toggles = new UIContainerProxy[2];
            for (int i = 0; i < toggles.Length; i++)
            {
                var go = new GameObject("m_JoiningMethodToggles" + i);
                go.transform.SetParent(dialog.transform, false);
                toggles[i] = (UIContainerProxy)UnityEngine.Host.AddFilled(go, typeof(UIContainerProxy));
                toggles[i].toggle = go.AddComponent<UIToggle>();
                toggles[i].toggle.group = 1;
                toggles[i].button = go.AddComponent<UIButton>();
                SceneKit.OnChange(toggles[i].toggle, dialog, "OnToggleSelected");
            }
            SceneKit.Set(dialog, "m_JoiningMethodToggles", toggles);
            // Its member list: a row each (kick: `tap m_MemberList1/button2`).
            ListItems(dialog, "m_MemberList", "GuildMemberItemRenderer", 5);
        });

        // The emblem change: the cost label's CostIcon, the preview's GuildFlagObject (Anchor, ClipSprite), the zoom
        // button's Background, a row each for the flag and mark lists (tap `m_wrapContentFlag0`) and the confirm
        // (`tap m_flagChangeButton`, the prefab's name for it guessed) that calls OnButtonClick.
        static readonly bool s_guildFlag = For("GuildFlagDialog", dialog =>
        {
            var cost = SceneKit.Get<UILabel>(dialog, "m_costLabel").transform.parent.gameObject;
            new GameObject("CostIcon").AddComponent<UISprite>().transform.SetParent(cost.transform, false);
            var flag = new GameObject("GuildFlagObject");
            flag.transform.SetParent(dialog.transform, false);
            new GameObject("Anchor").transform.SetParent(flag.transform, false);
            new GameObject("ClipSprite").AddComponent<UIWidget>().transform.SetParent(flag.transform, false);
            var plus = SceneKit.Get<UIButton>(dialog, "m_viewPlusButton");
            new GameObject("Background").AddComponent<UISprite>().transform.SetParent(plus.transform, false);
            Click(dialog, "m_viewPlusButton", "OnViewPlusButton");
            ListItems(dialog, "m_wrapContentFlag", "GuildFlagSelectRenderer", 3);
            ListItems(dialog, "m_wrapContentMark", "GuildFlagSelectRenderer", 3);
            NewButton(dialog, null, "m_flagChangeButton", "OnButtonClick");
        });

        // Its colour picker: a palette per colour slot (FLAG_INSIDE..SUB_MARK) with three colours each (`tap
        // m_colorSettingType10/Color1`, a colour calls OnSelectBasicColor), the RGB bars, labels and buttons (R, G, B,
        // alpha), the two colour slot buttons and the basic/detail switch.
        static readonly bool s_flagColor = For("FlagColorSetting", setting =>
        {
            Elements(setting, "m_colorSettingType1", 4);
            Color[] colors = { Color.red, Color.green, Color.blue };
            foreach (GameObject palette in SceneKit.Get<GameObject[]>(setting, "m_colorSettingType1"))
                for (int i = 0; i < colors.Length; i++)
                {
                    var go = new GameObject("Color" + i);
                    go.transform.SetParent(palette.transform, false);
                    go.AddComponent<UISprite>().color = colors[i];
                    SceneKit.OnClick(go.AddComponent<UIButton>(), setting, "OnSelectBasicColor");
                }
            foreach (string field in new[] { "m_RGBbar", "m_RGBlabel", "m_RGBPlusButton", "m_RGBMinusButton" })
                Elements(setting, field, 4);
            Elements(setting, "m_leftRGB", 3);
            Elements(setting, "m_rightRGB", 3);
            Click(setting, "m_subTitleButton1", "OnButtonClick");
            Click(setting, "m_subTitleButton2", "OnButtonClick");
            Click(setting, "m_basicColorButton", "OnColorSettingButton");
            Click(setting, "m_detailColorButton", "OnColorSettingButton");
        });

        // The agit's map creatures (T03_GuildAgit_001): its shop manager and tax manager, village NPCs whose
        // CreatureActionScript the map sets to call the logic's OnShopNPC / OnTaxRewardNPC when touched (`touch
        // ShopManager`, `touch TaxManager`). Their places are guesses: a few steps ahead of the respawn, either side.
        static readonly bool s_agitNpcs = For("GuildAgitLogicScript", c =>
        {
            var logic = (GuildAgitLogicScript)c;
            logic.m_shopManagerNpc = AgitNpc("ShopManager", new Vector3(2f, 0f, -4f), logic.OnShopNPC);
            logic.m_taxManagerNpc = AgitNpc("TaxManager", new Vector3(-2f, 0f, -4f), logic.OnTaxRewardNPC);
        });

        static CreatureScript AgitNpc(string name, Vector3 place, UnityAction<CreatureScript> onClick)
        {
            var prefab = (CreatureScript)SceneKit.Prefab("Assets.Script.Engine.CreatureScript", name);
            prefab.m_creatureType = CreatureType.VillageNPC;
            var npc = Object.Instantiate(prefab.gameObject, place, Quaternion.identity);
            npc.name = name;
            ((CreatureActionScript)UnityEngine.Host.AddFilled(npc, typeof(CreatureActionScript))).onClick.AddListener(onClick);
            return npc.GetComponent<CreatureScript>();
        }

        // The agit shop's list: a row each of its products (tap `m_scrollViewWrap0/buyButton`).
        static readonly bool s_agitShop = For("GuildAgitShopDialog", dialog => ListItems(dialog, "m_scrollViewWrap", "GuildAgitShopRenderer", 4));

        // The object loading spinner (the flag preview's) places its parts by name.
        static readonly bool s_loadingWaiting = For("LoadingWaitingDialog", dialog =>
        {
            foreach (string part in new[] { "Modal", "LoadingCircle", "LoadingCircleType2", "TitleLabel", "sprite_back" })
                new GameObject(part).transform.SetParent(dialog.transform, false);
        });
    }
}
