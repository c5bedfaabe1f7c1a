/*
 * Tracks the stat modifiers that each equipped item applies to one creature, keeping one ItemStats
 * bundle per equip slot. AdjustCreatureStat first disposes the slot's old bundle. It then builds a
 * new one from attack speed, weapon stability, the value option, the dynamic options, the socket
 * options and the item's unique option, and stores it in the slot. RemoveFromCreateStat and
 * Dispose release bundles by disposing them.
 */
using Assets.Script.Engine;
using Assets.Script.Engine.Option;

using ServerLibrary.Packets;

using System;
using Assets.Script.Common;

public class ItemOptionManager
{
    readonly CreatureScript m_creature;

    CreatureStat Stat
    {
        get { return m_creature.Stat; }
    }

    /// <summary>
    /// Indexed by (int)EquipIndex, so every EquipIndex value cast to int must be below 19. A null
    /// entry means the slot currently adds nothing.
    /// </summary>
    readonly ItemStats[] m_equipedItemStats = new ItemStats[19];

    public ItemOptionManager(CreatureScript creature)
    {
        m_creature = creature;
    }

    public void AdjustCreatureStat(ItemInfo itemInfo, StackItemTableID[] socketInfos, OptionValue valueOption, OptionValue[] dynamicOptionValues, EquipIndex equipIndex)
    {
        // Clears the slot first so that re-equipping does not stack the old item's modifiers on
        // top of the new ones.
        RemoveFromCreateStat(equipIndex);            

        var itemStats = new ItemStats();

        if (ItemAttackSpeedHelper.IsAffectable(itemInfo.AttackSpeed))
        {
            itemStats.AddOptionValue(Stat.AttackSpeed.AddFloatPercent(ItemAttackSpeedHelper.GetPercentValue(itemInfo.AttackSpeed)));
        }

        // Attack stability is added only for weapons and costume weapons.
        if (itemInfo.Type == ItemType.Weapon || itemInfo.Type == ItemType.CostumeWeapon)
        {
            itemStats.AddOptionValue(Stat.AttackStabilityPercent.AddRawAppend(itemInfo.AttackStability));
        }
        
        ApplyValueOption(valueOption, itemStats);
        ApplyDynamicOptions(dynamicOptionValues, itemStats);
        ApplySocketOptions(socketInfos, itemStats);
        var uniqueOption = m_creature.OptionManager.Add(OptionGroup.None, itemInfo.UniqueOptionID);
        itemStats.AddOption(uniqueOption);




        m_equipedItemStats[(int)equipIndex] = itemStats;
    }

    void ApplySocketOptions(StackItemTableID[] socketInfos, ItemStats itemStats)
    {
        if (socketInfos == null || socketInfos.Length == 0)
        {
            return;
        }

        for (int i = 0; i < socketInfos.Length; ++i)
        {
            var id = socketInfos[i];
            // Invalid entries mark empty sockets and are skipped.
            if (id == StackItemTableID.Invalid)
            {
                continue;
            }

            var info = StackItemTable.GetInfo(id);
            // For socket items limited by days, the option is skipped once game time reaches
            // FinishDay.
            if (info.LimitID != -1)
            {
                if (info.LimitInfo.Type == ELimitItemType.LimitDays)
                {
                    if (Util.GetGameTimeSince() >= info.LimitInfo.FinishDay)
                    {
                        continue;
                    }
                }
            }

            var option = m_creature.OptionManager.Add(OptionGroup.None, info.UniqueOptionID);
            itemStats.AddOption(option);
        }
    }

    void ApplyValueOption(OptionValue valueOption, ItemStats itemStats)
    {
        var resultOption = OptionApply.ApplyOption(m_creature, valueOption);
        itemStats.AddOptionValue(resultOption);
    }

    void ApplyDynamicOptions(OptionValue[] dynamicOptionValues, ItemStats itemStats)
    {
        for (int i = 0; i < dynamicOptionValues.Length; ++i)
        {
            // Null results from ApplyOption are skipped rather than added.
            IAttachValueHandle valueOption = OptionApply.ApplyOption(m_creature, dynamicOptionValues[i]);
            if (valueOption != null)
            {
                itemStats.AddOptionValue(valueOption);
            }
        }
    }

    public void RemoveFromCreateStat(EquipIndex equipIndex)
    {
        var slotIndex = (int)equipIndex;
        // Removing from an empty slot does nothing.
        if (m_equipedItemStats[slotIndex] == null)
        {
            return;
        }

        m_equipedItemStats[slotIndex].Dispose();
        m_equipedItemStats[slotIndex] = null;
    }

    public void Dispose()
    {
        for (int i = 0; i < m_equipedItemStats.Length; ++i)
        {
            if (m_equipedItemStats[i] == null)
            {
                continue;
            }

            m_equipedItemStats[i].Dispose();
            m_equipedItemStats[i] = null;
        }
    }
}
