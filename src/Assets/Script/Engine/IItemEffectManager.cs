/*
 * Declares per-slot item effects added by item and level, removed by slot, and hideable.
 */
using ServerLibrary;

namespace Assets.Script.Engine
{
    public interface IItemEffectManager
    {
        void EquipEffect(ItemInfo itemInfo, byte level, EquipIndex equipIndex);
        void UnEquipEffect(EquipIndex equipIndex);
        void Hide(bool hideBody);
    }
}
