// The wiring of the kingdom stone, sealed book, elemental, pet and costume dialogs (see Wiring.cs): what their prefabs hold
// beside the general rules.
using System;
using System.Reflection;
using UnityEngine;

namespace GameHost
{
    public static partial class Wiring
    {
        // The diary's kingdom stone list: a stone is touched as a whole (OnButtonClick opens its dialog).
        static readonly bool s_kingdomStoneRow = For("KingdomStoneRenderer", row =>
            SceneKit.OnClick(SceneKit.ButtonOf(row.gameObject), row, "OnButtonClick"));

        // The stone's dialog: five gear slots (helmet, armour, glove, boots, weapon: a place and a minus mark each) and the
        // set's items held, touched as the bag's are (item0, item1, ...).
        static readonly bool s_kingdomStone = For("KingdomStoneCreateDialog", dialog =>
        {
            var slots = new KingdomStoneCreateDialog.EquipSlot[5];
            for (int i = 0; i < slots.Length; i++)
            {
                slots[i].pos = new GameObject("m_createEquipSlotPos" + i);
                slots[i].minus = new GameObject("m_createEquipSlotMinus" + i);
                slots[i].pos.transform.SetParent(dialog.transform, false);
                slots[i].minus.transform.SetParent(dialog.transform, false);
            }
            SceneKit.Set(dialog, "m_createEquipSlots", slots);
            ItemCells(SceneKit.Get<UIWrapContentEx>(dialog, "m_uiWrapContentExForCreate"), 5);
            // The kingdom materials held: a row of its own with a count slider, whose change calls OnSliderValueChange.
            SceneKit.Set(dialog, "m_ownedMaterialItemRendererPrefab", SliderRow("KingdomStoneOwnedMaterial"));
        });

        // Its confirmation: the five items in their places; both buttons call OnClickButton.
        static readonly bool s_kingdomStonePopup = For("KingdomStoneCreatePopupDialog", dialog =>
        {
            Elements(dialog, "m_equipSlotPos", 5);
            Click(dialog, "m_confirmButton", "OnClickButton");
            Click(dialog, "m_closeButton", "OnClickButton");
        });
    
        // The elemental dialog (the inventory's elemental button): a toggle an element (fire, water, wood), each calling
        // OnToggle with its object when it changes, with its active mark; six outer sockets; the activate button; its
        // material list's rows with a count slider (OnSliderValueChange), a prefab of its own.
        static readonly bool s_elemental = For("ElementalUpgradeDialog", dialog =>
        {
            Elements(dialog, "m_toggleList", 3);
            Elements(dialog, "m_selectElementalObject", 3);
            Elements(dialog, "m_outerElementalInfo", 6);
            foreach (UIToggle toggle in SceneKit.Get<UIToggle[]>(dialog, "m_toggleList"))
            {
                var call = new EventDelegate((MonoBehaviour)dialog, "OnToggle");
                call.parameters[0].obj = toggle.gameObject;
                EventDelegate.Add(toggle.onChange, call);
            }
            Click(dialog, "m_activateElementalButton", "OnElementActivate");
            var list = SceneKit.Get<MaterialScrollView>(dialog, "m_materialList");
            Empty(list, "_materialRenderer");
            list._materialRenderer = SliderRow("ElementalMaterial");
        });

        // The pet inventory (the inventory's pet button): its pets touched as the bag's items are (item0, item1, ...).
        static readonly bool s_petInventoryPets = For("PetInventoryDialog", dialog =>
            ItemCells(SceneKit.Get<UIWrapContentEx>(dialog, "m_wrappedContentsEx"), 5));

        // The exp-up result of an upgrade (a pet's level-up): its confirm button's On Click closes it (back to the upgrade).
        static readonly bool s_itemExpUp = For("ItemExpUpDialog", dialog => Click(dialog, "m_confirmButton", "CloseDialog"));

        // The pet evolution's list of material pets, touched as the bag's items are.
        static readonly bool s_petEvolvePets = For("PetEvolveDialog", dialog =>
            ItemCells(SceneKit.Get<UIWrapContentEx>(dialog, "m_wrappedContentsEx"), 5));

        // A pet's information: four rune slots (a struct each: its labels, sprites and icon, as InitSocket writes them).
        static readonly bool s_petInformation = For("PetInformationDialog", dialog =>
        {
            var slots = new PetInformationDialog.RuneSlot[4];
            for (int i = 0; i < slots.Length; i++)
            {
                object slot = slots[i];
                foreach (var field in typeof(PetInformationDialog.RuneSlot).GetFields())
                {
                    var go = new GameObject("m_runeSlot" + i + field.Name);
                    go.transform.SetParent(dialog.transform, false);
                    field.SetValue(slot, UnityEngine.Host.AddFilled(go, field.FieldType));
                }
                slots[i] = (PetInformationDialog.RuneSlot)slot;
            }
            SceneKit.Set(dialog, "m_runeSlots", slots);
        });

        // The pet evolution's result: two option rows (a struct each: a label and its new badge; the first shows the sockets).
        static readonly bool s_petEvolveResult = For("PetEvolveResultDialog", dialog =>
        {
            Type row = dialog.GetType().GetNestedType("OptionInfo", BindingFlags.NonPublic);
            Array rows = Array.CreateInstance(row, 2);
            for (int i = 0; i < rows.Length; i++)
            {
                object info = Activator.CreateInstance(row);
                var label = new GameObject("m_optionInfos" + i);
                label.transform.SetParent(dialog.transform, false);
                row.GetField("optionLabel").SetValue(info, UnityEngine.Host.AddFilled(label, typeof(UILabel)));
                row.GetField("newBadge").SetValue(info, new GameObject("newBadge") { transform = { parent = label.transform } });
                rows.SetValue(info, i);
            }
            SceneKit.Set(dialog, "m_optionInfos", rows);
        });

        // The two-choice dialog (a costume's value or look slot): each button calls OnClickButton with its object.
        static readonly bool s_twoButtons = For("NormalTwoButtonDialog", dialog =>
        {
            foreach (string button in new[] { "button1", "button2", "cancelButton" })
                Click(dialog, button, "OnClickButton");
        });

        // The sealed book list's row: a book is touched as a whole (OnClickRenderer: its lock notice, its reward, its sockets).
        static readonly bool s_sealedBookRow = For("SealedBookRenderer", row =>
            SceneKit.OnClick(SceneKit.ButtonOf(row.gameObject), row, "OnClickRenderer"));

        // A book's socket: its stone place and its remove-or-change button call OnClickButton with their object.
        static readonly bool s_sealedBookSocket = For("SealedBookSocketRenderer", socket =>
        {
            Click(socket, "m_equipButton", "OnClickButton");
            Click(socket, "m_removeOfChnageButton", "OnClickButton");
        });

        // The socket dialog's close, help and remove-all buttons call OnClickButton with their object.
        static readonly bool s_sealedBookSockets = For("SealedBookSocketDialog", dialog =>
        {
            foreach (string button in new[] { "m_closeButton", "m_helpButton", "m_removeAllButton" })
                Click(dialog, button, "OnClickButton");
        });

        /// <summary>
        /// A material row of its own prefab (name) whose count slider calls OnSliderValueChange.
        /// </summary>
        static MaterialItemRenderer SliderRow(string name)
        {
            var row = (MaterialItemRenderer)SceneKit.Prefab("MaterialItemRenderer", name);
            if (!row.IsUseSliderBar)
                EventDelegate.Add(row.m_sliderBar.onChange, new EventDelegate(row, "OnSliderValueChange"));
            row.IsUseSliderBar = true;
            return row;
        }
    }
}
