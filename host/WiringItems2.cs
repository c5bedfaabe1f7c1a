// The wiring of the kingdom stone, sealed book, elemental, pet and costume dialogs (see Wiring.cs): what their prefabs hold
// beside the general rules.
using UnityEngine;

namespace GameHost
{
    public static partial class Wiring
    {
        // The diary's kingdom stone list: a stone is touched as a whole (OnButtonClick opens its dialog).
        static readonly bool s_kingdomStoneRow = For("KingdomStoneRenderer", row =>
            SceneKit.OnClick(row.GetComponent<UIButton>() ?? row.gameObject.AddComponent<UIButton>(), row, "OnButtonClick"));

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
            var owned = (MaterialItemRenderer)SceneKit.Prefab("MaterialItemRenderer", "KingdomStoneOwnedMaterial");
            if (!owned.IsUseSliderBar)
                EventDelegate.Add(owned.m_sliderBar.onChange, new EventDelegate(owned, "OnSliderValueChange"));
            owned.IsUseSliderBar = true;
            SceneKit.Set(dialog, "m_ownedMaterialItemRendererPrefab", owned);
        });

        // Its confirmation: the five items in their places; both buttons call OnClickButton.
        static readonly bool s_kingdomStonePopup = For("KingdomStoneCreatePopupDialog", dialog =>
        {
            Elements(dialog, "m_equipSlotPos", 5);
            Click(dialog, "m_confirmButton", "OnClickButton");
            Click(dialog, "m_closeButton", "OnClickButton");
        });
    }
}
