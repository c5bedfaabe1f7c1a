// The wiring of the compose dialog (see Wiring.cs): what its prefab holds beside the general rules.
namespace GameHost
{
    public static partial class Wiring
    {
        // SyntheticDialog: five material places (a slot and a minus mark each), the materials held touched as the bag's
        // items are (item0, item1, ...), its compose button (OnClickSyntheic) and a close button (OnClickClose: no field
        // names it, its name a guess).
        static readonly bool s_synthetic = For("SyntheticDialog", dialog =>
        {
            Elements(dialog, "m_materialSlots", 5);
            Elements(dialog, "m_minusButtonGOs", 5);
            ItemCells(SceneKit.Get<UIWrapContentEx>(dialog, "m_uiWrapContentExForCreate"), 5);
            Click(dialog, "m_syntheticButton", "OnClickSyntheic");
            NewButton(dialog, null, "m_closeButton", "OnClickClose");
        });
        // An equip slot's own button calls its OnClickEvent, which calls the callback its SetData was given (the compose's
        // material slot: a touch takes the item out; a recipe's material slot: the material's "where to get it" dialog).
        static readonly bool s_equipSlotClick = For("InventoryEquipSlot", slot =>
            SceneKit.OnClick(SceneKit.ButtonOf(slot.gameObject), slot, "OnClickEvent"));
    }
}
