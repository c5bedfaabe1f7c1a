// The wiring of the item dialogs (see Wiring.cs): what their prefabs hold beside the general rules.
using UnityEngine;

namespace GameHost
{
    public static partial class Wiring
    {
        static readonly bool s_inventoryWindow = For("InventoryWindow", window =>
        {
            // Prefabs the window copies (the code instantiates each), not parts shown with it.
            foreach (string prefab in new[] { "m_inventoryEquipSlotPrefeb", "m_topGoodsBarPrefeb", "m_equipItemInformationDialog",
                "m_inventoryItemInformationDialog", "m_equipstackItemInformationDialog", "m_stackItemInformationDialog" })
                OwnPrefab(window, prefab);
            Click(window, "m_inventoryExtentionButton", "ExtendsInventorySize");
            Click(window, "m_itemGradeSellButton", "ItemGradeAllSell");
            Click(window, "m_itemGradeDissassemButton", "ItemGradeDisassembleDialog");
            Click(window, "m_petButton", "OnOpenPetInventoryDialog");
            Click(window, "m_elementalButton", "OnElementalDialog");
            // A new and an event badge on each of the five tabs (weapon, defence, accessory, material, costume).
            Elements(window, "m_tabNewBadges", 5);
            Elements(window, "m_tabEventBadges", 5);
            foreach (GameObject badge in SceneKit.Get<GameObject[]>(window, "m_tabEventBadges"))
                UnityEngine.Host.AddFilled(badge, typeof(EventBadge));
        });

        // The level-up dialog's before/after labels (as InvalidateTargetItem indexes them) and its three material slots
        // (level-up stone, second material, prevent stone), each made from the material renderer's prefab, and the item shown.
        static readonly bool s_itemLevelUp = For("ItemLevelUpDialog", dialog =>
        {
            Elements(dialog, "baHeaderLabels", 3);
            Elements(dialog, "baBeforeLabels", 4);
            Elements(dialog, "baAfterLabels", 3);
            Elements(dialog, "materialRendererInstantiators", 3);
            foreach (ObjectInstantiator slot in SceneKit.Get<ObjectInstantiator[]>(dialog, "materialRendererInstantiators"))
                slot.source = ((Component)Resources.Load("ItemLevelupMaterialRenderer", typeof(ItemLevelupMaterialRenderer))).gameObject;
            // Its chance's colours, one a band (GetPercentColors reads the sixth).
            var colors = dialog.GetType().GetField("levelupColors", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            colors.SetValue(dialog, System.Array.CreateInstance(colors.FieldType.GetElementType(), 6));
            SceneKit.Get<ObjectInstantiator>(dialog, "targetItemRendererInstantiator").source = ((Component)Resources.Load("InventoryRenderer", typeof(InventoryRenderer))).gameObject;
        });

        // The option change of gear (ExistingOptionChagneDialog): a new mark, title and value label for each of its four options.
        static readonly bool s_existingOptionChange = For("ExistingOptionChagneDialog", dialog =>
        {
            foreach (string field in new[] { "m_newLabelObject", "m_toggleTitleLabels", "m_toggleDataLabels" })
                Elements(dialog, field, 4);
        });

        // The prefix choice (a choice material's magic change): confirm and close call OnClickButton with their button.
        static readonly bool s_selectOption = For("SelectOptionDialog", dialog =>
        {
            foreach (string name in new[] { "m_confirmButton", "m_closeButton" })
                Click(dialog, name, "OnClickButton");
        });
        // A prefix row's select button is a toggle; its click calls OnClickSelectButton with the toggle before the toggle
        // turns (a value of false selects), its info button OnClickShowOptionInfoButton.
        static readonly bool s_selectOptionRow = For("SelectOptionRenderer", row =>
        {
            var select = SceneKit.Get<UIButton>(row, "m_selectButton");
            var call = new EventDelegate((MonoBehaviour)row, "OnClickSelectButton");
            call.parameters[0].obj = select.gameObject.AddComponent<UIToggle>();
            EventDelegate.Add(select.onClick, call);
            Click(row, "m_infoButton", "OnClickShowOptionInfoButton");
        });

        // The sale/disassembly dialog: DisassembleTable's four result slots (a struct each, its parts on one slot object).
        static readonly bool s_disassemble = For("ItemDisassembleDialog", dialog =>
        {
            var slots = new ItemDisassembleDialog.ResultSlotInfo[DisassembleTable.ResultCount];
            for (int i = 0; i < slots.Length; i++)
            {
                object slot = slots[i];
                var go = new GameObject("m_resultInfos" + i);
                go.transform.SetParent(dialog.transform, false);
                foreach (var field in typeof(ItemDisassembleDialog.ResultSlotInfo).GetFields())
                {
                    var part = new GameObject(field.Name);
                    part.transform.SetParent(go.transform, false);
                    field.SetValue(slot, field.FieldType == typeof(GameObject) ? go : (object)UnityEngine.Host.AddFilled(part, field.FieldType));
                }
                slots[i] = (ItemDisassembleDialog.ResultSlotInfo)slot;
            }
            SceneKit.Set(dialog, "m_resultInfos", slots);
        });

        static readonly bool s_inventoryScrollView = For("InventoryScrollView", view =>
        {
            ItemCells(SceneKit.Get<UIWrapContentEx>(view, "wrapContent"), 10);
            // The slot group toggles (their parts made with the window's, before its base class): toggle 0 is group A,
            // toggle 1 group B (SetEquipmentSlotButton); each calls OnEquipmentSlotGroupButton with its object.
            foreach (UIToggle toggle in SceneKit.Get<UIToggle[]>(view, "m_equipmentSlotGroup") ?? new UIToggle[0])
                SceneKit.OnClick(SceneKit.ButtonOf(toggle.gameObject), view, "OnEquipmentSlotGroupButton");
        });

        static readonly bool s_storage = For("StorageDialog", dialog =>
        {
            // Five tabs a side (weapon, defence, accessory, stack items, costume), each calling its side's tab handler.
            Elements(dialog, "m_mainSortButtons", 5);
            Elements(dialog, "m_storageSortButtons", 5);
            foreach (UIButton button in SceneKit.Get<UIButton[]>(dialog, "m_mainSortButtons"))
                SceneKit.OnClick(button, dialog, "inventoryMainTabButtonClick");
            foreach (UIButton button in SceneKit.Get<UIButton[]>(dialog, "m_storageSortButtons"))
                SceneKit.OnClick(button, dialog, "StorageTabButtonClick");
        });

        // Crafting's stack item panel: its count and making buttons call OnClickButtons with their object; a recipe row is
        // touched as a whole (Renderer0, Renderer1, ...).
        static readonly bool s_makingStack = For("MakingStackItemDialog", dialog =>
        {
            foreach (string button in new[] { "m_minusButton", "m_plusButton", "m_maxButton", "m_makingButton" })
                Click(dialog, button, "OnClickButtons");
        });
        // Its owned count sits in a box of its own, which the row hides for a reward not held (CheckOwndCount).
        static readonly bool s_makingStackRow = For("MakingStackItemRenderer", row =>
        {
            SceneKit.OnClick(SceneKit.ButtonOf(row.gameObject), row, "OnClickRenderer");
            var box = new GameObject("ownedCount");
            box.layer = row.gameObject.layer;
            box.transform.SetParent(row.transform, false);
            SceneKit.Get<UILabel>(row, "m_ownedCountLabel").transform.SetParent(box.transform, false);
        });

        // The count dialog (a stack item's sale or move): each of its buttons calls OnClickEvent with its object.
        static readonly bool s_count = For("CountEventDialog", dialog =>
        {
            foreach (string button in new[] { "m_allCountButton", "m_confirmButton", "m_cancelButton", "m_sellButton", "m_plusButton", "m_minusButton" })
                Click(dialog, button, "OnClickEvent");
        });

        /// <summary>
        /// The cells a wrap content of items recycles (its children): each an item renderer on a button that calls its
        /// OnClickEvent, named item0, item1, ...
        /// </summary>
        static void ItemCells(UIWrapContentEx wrap, int count)
        {
            if (wrap == null)
                return;
            for (int i = 0; i < count; i++)
            {
                var go = new GameObject("item" + i);
                go.layer = wrap.gameObject.layer;
                go.transform.SetParent(wrap.transform, false);
                var button = go.AddComponent<UIButton>();
                var renderer = UnityEngine.Host.AddFilled(go, typeof(InventoryRenderer));
                SceneKit.OnClick(button, renderer, "OnClickEvent");
            }
        }

        // Four sockets at most (InventoryEquipSlot writes the fourth): each part a socket of the item shown.
        static readonly bool s_equipSlot = For("InventoryEquipSlot", slot => Sockets(slot, "m_sockets", "m_socketChecks"));
        static readonly bool s_itemRenderer = For("InventoryRenderer", renderer => Sockets(renderer, "m_sockets", "m_runeSlot"));
        // Its exit button calls OnButtonClick, which closes the dialog for a button it does not name (the rune button leaves it
        // open under the rune dialog: unwired, its exit closed nothing after the rune dialog's).
        static readonly bool s_itemInformation = For("ItemInformationDialog", dialog =>
        {
            Sockets(dialog, "m_runeDescLabel", "m_runeValueLabel", "m_socketPlusSprites", "m_descSockets", "m_descRuneSockets");
            Click(dialog, "m_exitButton", "OnButtonClick");
        });
        // The rune dialog: four sockets, each with its labels, remove button (calls EquipedRuneDestroy) and toggle's place.
        static readonly bool s_itemSocket = For("ItemSocketDialog", dialog =>
        {
            Sockets(dialog, "m_runeDescLabel", "m_runeValueLabel", "m_removeButtons", "m_descSockets", "m_upperSprites", "m_underSprites", "m_equipSlotPosition");
            foreach (UIButton button in SceneKit.Get<UIButton[]>(dialog, "m_removeButtons"))
                SceneKit.OnClick(button, dialog, "EquipedRuneDestroy");
            OwnPrefab(dialog, "m_runeSocketTogglePrefeb");
        });
        // A material list's renderer prefab is the dialog's own, not a part shown (the rune, upgrade and rune change dialogs).
        static readonly bool s_materialList = For("MaterialScrollView", dialog => OwnPrefab(dialog, "_materialRenderer"));
        // The upgrade dialog: its upgrade button shows the cost on its label.
        static readonly bool s_itemUpgrade = For("ItemUpgradeDialog", dialog =>
        {
            // Its materials' renderer counts with its slider (ItemUpgradeDialog sets the slider's range; a guess: the prefab of
            // its own, IsUseSliderBar set, so each touch adds one through the slider as the code's own path does).
            var blank = SceneKit.Get<MaterialItemRenderer>(dialog, "_materialRenderer");
            if (blank != null && blank.transform.parent != null)
                Object.DestroyImmediate(blank.gameObject);
            var renderer = (MaterialItemRenderer)SceneKit.Prefab("MaterialItemRenderer", "UpgradeMaterialRenderer");
            renderer.IsUseSliderBar = true;
            SceneKit.Set(dialog, "_materialRenderer", renderer);
            // The proxy sits on its button's object (whose On Click the general rule gives OnButtonClick).
            var upgrade = SceneKit.Get<UIContainerProxy>(dialog, "m_upgradeButton");
            Elements(upgrade, "labels", 1);
            Object.DestroyImmediate(upgrade.button.gameObject);
            upgrade.button = upgrade.GetComponent<UIButton>();
        });
        // A rune socket's toggle calls its OnButtonClick (an empty socket: the dialog's RuneSocketClick).
        static readonly bool s_runeSocket = For("RuneSocketToggle", toggle => Click(toggle, "m_uiButton", "OnButtonClick"));
        // A material list's stack item (the rune dialog's runes) is touched as a whole: OnClickEvent; its stepper's plus and
        // minus call OnMaterialButtonClick, its slider OnSliderValueChange.
        static readonly bool s_materialItem = For("MaterialItemRenderer", row =>
        {
            SceneKit.OnClick(SceneKit.ButtonOf(row.gameObject), row, "OnClickEvent");
            Click(row, "m_plusButton", "OnMaterialButtonClick");
            Click(row, "m_minusButton", "OnMaterialButtonClick");
            var slider = SceneKit.Get<UIProgressBar>(row, "m_sliderBar");
            if (slider != null)
                EventDelegate.Add(slider.onChange, new EventDelegate((MonoBehaviour)row, "OnSliderValueChange"));
        });
        // The rune upgrade (StackItemChangeDialog): FormulaTable's five material places (a slot, its minus and grade line each),
        // an icon of each on the success effect, which the prefab keeps off until the reply turns it on.
        static readonly bool s_stackItemChange = For("StackItemChangeDialog", dialog =>
        {
            var places = new StackItemChangeDialog.MaterialGameObject[FormulaTable.Get(FormulaDataTitle.Rune_Upgrade_Material_Item_Count).Value];
            for (int i = 0; i < places.Length; i++)
            {
                var go = new GameObject("m_upgradeMaterialgs" + i);
                go.transform.SetParent(dialog.transform, false);
                places[i] = new StackItemChangeDialog.MaterialGameObject { pos = go.transform, minus = new GameObject("minus"), hightGradeLine = (UISprite)UnityEngine.Host.AddFilled(new GameObject("hightGradeLine"), typeof(UISprite)) };
                places[i].minus.transform.SetParent(go.transform, false);
                places[i].hightGradeLine.transform.SetParent(go.transform, false);
            }
            SceneKit.Set(dialog, "m_upgradeMaterialgs", places);
            Elements(dialog, "m_successEffectIcons", places.Length);
            SceneKit.Get<UIAnimationEventTrigger>(dialog, "m_upgradeSuccessEffect").gameObject.SetActive(false);
        });
        // The reward's confirm (the disassembly's and the rune upgrade's result) calls OnButtonClick, which closes it.
        static readonly bool s_itemReward = For("ItemRewardCompleteDialog", dialog => Click(dialog, "m_confirmButton", "OnButtonClick"));
        static readonly bool s_storageMove = For("StorageItemMoveDialog", dialog =>
            Sockets(dialog, "m_runeDescLabel", "m_runeValueLabel", "m_descSockets", "m_descRuneSockets"));

        // The loader sits on the texture it fills (GetTexture takes the UITexture of its own object).
        static readonly bool s_textureLoader = For("UITextureLoaderFromAssetBundle", loader =>
        {
            if (loader.GetComponent<UITexture>() == null)
                loader.gameObject.AddComponent<UITexture>();
        });

        static void Sockets(Component owner, params string[] fields)
        {
            foreach (string field in fields)
                Elements(owner, field, 4);
        }

        static readonly bool s_equipedItems = For("EquipedItemDisplayer", displayer =>
        {
            // One slot a place of the equipment (EquipIndex 0..18, as SetEquipItemPrefixData counts them), each made from
            // the equip slot prefab.
            Elements(displayer, "_equipedSlotInstantiators", 19);
            foreach (ObjectInstantiator slot in SceneKit.Get<ObjectInstantiator[]>(displayer, "_equipedSlotInstantiators"))
                slot.source = ((Component)Resources.Load("InventoryEquipSlot", typeof(InventoryEquipSlot))).gameObject;
        });
    }
}
