using System.Collections.Generic;
using UnityEngine;
using Assets.Script.Engine;
using Assets.Script.Engine.Effect;

/// <summary>
/// Shows the level effects of the local player's equipped items. An item row names up to two
/// effects for each of four level sections; the section an item is in goes up every
/// LevelsPerSection levels (0-4, 5-9, 10-14, 15 and above). The effects are kept per equip slot
/// and follow the body when it is hidden.
/// </summary>
public class ItemEffectManager : IItemEffectManager
{
    private const int LevelsPerSection = 5;
    private const int SectionCount = 4;
    private const int EffectsPerSection = 2;

    private class SlotEffect
    {
        public ItemTableID ItemID;
        public int Section;
        public readonly List<IEffectHandle> Handles = new List<IEffectHandle>();
    }

    private readonly CreatureScript m_creature;
    private readonly Dictionary<EquipIndex, SlotEffect> m_slotEffects = new Dictionary<EquipIndex, SlotEffect>();
    private bool m_hidden;

    public ItemEffectManager(CreatureScript creature)
    {
        m_creature = creature;
    }

    /// <summary>
    /// The same item in the same section keeps the effects it already shows.
    /// </summary>
    public void EquipEffect(ItemInfo itemInfo, byte level, EquipIndex equipIndex)
    {
        if (itemInfo == null)
        {
            UnEquipEffect(equipIndex);
            return;
        }

        int section = Mathf.Min(level / LevelsPerSection, SectionCount - 1);

        SlotEffect current;
        if (m_slotEffects.TryGetValue(equipIndex, out current) && current.ItemID.Equals(itemInfo.ID) && current.Section == section)
        {
            return;
        }

        UnEquipEffect(equipIndex);

        EffectPrefabTableScript table = Engine.Instance.DataManager.m_effectPrefabTable;
        if (table == null)
        {
            return;
        }

        SlotEffect slotEffect = new SlotEffect { ItemID = itemInfo.ID, Section = section };
        for (int slot = 0; slot < EffectsPerSection; ++slot)
        {
            EffectAttachInfo attachInfo = table.GetAttachInfo(itemInfo.GetLevelSectionEffectID(section, slot));
            if (attachInfo == null)
            {
                continue;
            }

            IEffectHandle handle = m_creature.AttachEffect(attachInfo);
            if (handle == null)
            {
                continue;
            }

            if (m_hidden)
            {
                handle.Hide(true);
            }
            slotEffect.Handles.Add(handle);
        }
        m_slotEffects[equipIndex] = slotEffect;
    }

    public void UnEquipEffect(EquipIndex equipIndex)
    {
        SlotEffect slotEffect;
        if (!m_slotEffects.TryGetValue(equipIndex, out slotEffect))
        {
            return;
        }

        foreach (IEffectHandle handle in slotEffect.Handles)
        {
            handle.Destroy();
        }
        m_slotEffects.Remove(equipIndex);
    }

    public void Hide(bool hideBody)
    {
        m_hidden = hideBody;
        foreach (SlotEffect slotEffect in m_slotEffects.Values)
        {
            foreach (IEffectHandle handle in slotEffect.Handles)
            {
                handle.Hide(hideBody);
            }
        }
    }
}
