// The wiring of the inventory's equipped-item information and its rows' slot tags (see Wiring.cs; the rest of the item
// dialogs: WiringItems.cs).
using UnityEngine;

namespace GameHost
{
    public static partial class Wiring
    {
        // The equipped item's information is a layout of its own without the sell and disassemble buttons (SetData places
        // its item renderer by m_sellButton == null, and InventoryWindow gives only the bag's information the sell and
        // disassemble callbacks): with them, Sell on an equipped item threw (CreateItemSellDialog unset).
        static readonly bool s_equipItemInformation = For("InventoryWindow", window =>
        {
            Empty(window, "m_equipItemInformationDialog");
            var equipped = SceneKit.Prefab("ItemInformationDialog", "EquipItemInformationDialog");
            Empty(equipped, "m_sellButton");
            Empty(equipped, "m_disassembleButton");
            SceneKit.Set(window, "m_equipItemInformationDialog", equipped);
        });

        // A bag row's slot tags: each label inside the object the renderer shows and hides (SetTag), so a worn item taken
        // off loses its tag.
        static readonly bool s_slotTags = For("InventoryRenderer", renderer =>
        {
            SceneKit.Group(renderer, "m_setTagObject", "m_setTagLabel");
            SceneKit.Group(renderer, "m_setTagAllObject", "m_setTagAllLabel");
        });
    }
}
