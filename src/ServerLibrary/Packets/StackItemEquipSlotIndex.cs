/*
 * Sbyte stack item equip slots: HP 0 and SPECIAL 1.
 */
namespace ServerLibrary.Packets
{
    public enum StackItemEquipSlotIndex : sbyte
    {
        STACK_ITEM_EQUIP_SLOT_INDEX_HP = 0,
        STACK_ITEM_EQUIP_SLOT_INDEX_SPECIAL = 1,
    }
}
