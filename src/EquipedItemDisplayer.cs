/*
 * Shows equipped items in a fixed row of inventory slots and marks slots that belong to item sets.
 * The slots are built on first access to equipedSlots from the instantiators; items are placed by
 * their own equip index, and SetEquipItemPrefixData arranges the items by that index before asking
 * ItemPrefixOptionCombiner which slots share a prefix or elite set.
 */
using ServerLibrary.Packets;
using Assets.Script.Engine.Option;
using UnityEngine;
using EnumDefinition;
using System;
using Assets.Script.Common;

using Assets.Script.Common;

public class EquipedItemDisplayer : MonoBehaviour
{
    [SerializeField] ObjectInstantiator[] _equipedSlotInstantiators;
    InventoryEquipSlot[] _equipedSlots;
    InventoryItem[] m_equipItemArray;
    
    [SerializeField] int _identifierStartNumber = 300001;

    public Action<InventoryItem> OnClickEquipedSlotDelegate;
    
    /// <summary>
    /// Each slot gets its array position as equip index and an identifier counting up from
    /// _identifierStartNumber, e.g. 300001, 300002 with the default; a null instantiator leaves a
    /// null slot.
    /// </summary>
    InventoryEquipSlot[] equipedSlots
    {
        get
        {
            if (_equipedSlots == null)
            {
                if (_equipedSlotInstantiators == null)
                {
                    Debug.LogWarning("equipedSlotInstantiators is null.");
                }

                _equipedSlots = new InventoryEquipSlot[_equipedSlotInstantiators.Length];
                for (int i = 0; i < _equipedSlotInstantiators.Length; i++)
                {
                    if(_equipedSlotInstantiators[i] == null)
                    {
                        continue;
                    }
                    _equipedSlots[i] = _equipedSlotInstantiators[i].InstantiateNow().GetComponent<InventoryEquipSlot>();
                    _equipedSlots[i].InventoryEquipedIndex = i;
                    _equipedSlots[i].m_identifier.m_identifier = _identifierStartNumber + i;
                    _equipedSlots[i].EmptyData();
                }
                _equipedSlotInstantiators = null;
            }
            return _equipedSlots;
        }
    }

    void Start()
    {
        // Reading the property here forces the slots to be built at start.
        if(equipedSlots.Length == 0)
        {
            return;
        }
    }

    public void SetEquipedItems(InventoryItem[] equipedItems_)
    {
        // A non-null item goes to the slot its EquipTargetIndex names, not slot i; a null entry
        // empties slot i.
        for(int i = 0; i < equipedItems_.Length; i++)
        {
            if(equipedItems_[i] != null)
            {
                SetEquipedItem(equipedItems_[i]);
            }
            else
            {
                if( i < equipedSlots.Length && equipedSlots[i] != null)
                {
                    equipedSlots[i].EmptyData();
                }
            }
        }
    }

    void SetEquipedItem(InventoryItem equipedItem_)
    {
        var targetIndex = (sbyte)equipedItem_.EquipTargetIndex;

        if(targetIndex < equipedSlots.Length)
        {
            equipedSlots[targetIndex].SetData(equipedItem_, OnClickEquipedSlotDelegate);
        }
    }

    public void SetEquipItemPrefixData(InventoryItem[] equipItems)
    {
        // The array is indexed by each item's equip index, leaving room for indexes 0 to 18.
        m_equipItemArray = new InventoryItem[19];

        for (int i = 0; i < equipItems.Length; i++)
        {
            if(equipItems[i] != null)
            {
                m_equipItemArray[(sbyte)equipItems[i].EquipTargetIndex] = equipItems[i];
            }
        }

        GetEquipItemPrefixData(m_equipItemArray);
    }

    private void GetEquipItemPrefixData(InventoryItem[] equipItems)
    {
        PrefixSet[] sets = ItemPrefixOptionCombiner.GetPrefixSets(equipItems);

        int temp = 0;

        for(int i = 0; i < sets.Length; i++)
        {
            // Only sets with more than one equipped piece are marked, numbered 0, 1 and onward in
            // the order they come back.
            if(sets[i].Count > 1)
            {
                SetEquipSlotPartsSetting(sets[i].SameParts, temp);
                temp++;
            }
        }

        PrefixSet[] eliteSets = ItemPrefixOptionCombiner.GetElitePrefixSets(equipItems);

        for (int i = 0; i < eliteSets.Length; i++)
        {
            // Elite sets whose index equals the formula-table group value are skipped; the others
            // get a colour pair from their prefix index.
            if(eliteSets[i].Count > 1 && eliteSets[i].PrefixIndex != LocalFormulaTable.Get(LocalFormulaDataTitle.ElementalEquip_Group).Value)
            {
                Color topColor = new Color();
                Color buttonColor = new Color();

                UIUnitConverter.GetEliteSetColorCode(eliteSets[i].PrefixIndex, out topColor, out buttonColor);

                SetEquipSlotElitePartsSetting(eliteSets[i].SameParts, topColor, buttonColor);
            }
        }
    }

    private void SetEquipSlotPartsSetting(int[] patsIndexs, int partsNumber)
    {
        for (int i = 0; i < patsIndexs.Length; i++)
        {
            // Uses the backing field directly, so the slots must already be built, which Start
            // does through equipedSlots.
            _equipedSlots[patsIndexs[i]].ItsSetParts(partsNumber);
        }
    }

    private void SetEquipSlotElitePartsSetting(int[] patsIndexs, Color topColor, Color buttonColor)
    {
        for (int i = 0; i < patsIndexs.Length; i++)
        {
            _equipedSlots[patsIndexs[i]].ItsEliteSetParts(topColor, buttonColor);
        }
    }
}
