/*
 * Implements IItemEffectManager with methods that do nothing, for callers that need a manager but
 * should show no item effects.
 */
using UnityEngine;
using Assets.Script.Engine;

public class NullItemEffectManager : IItemEffectManager
{
    public void EquipEffect(ItemInfo itemInfo, byte level, EquipIndex equipIndex)
    {
    }

    public void UnEquipEffect(EquipIndex equipIndex)
    {
    }

    public void Hide(bool hideBody)
    {
    }
}
