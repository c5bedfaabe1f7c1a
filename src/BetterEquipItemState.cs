/*
 * Offers the player, one at a time, items the inventory reports as better than those equipped, and
 * equips each accepted one through a game-server request. Start takes the list from
 * InventoryManager. GetBetterEquipedItem shows the head of the list and replaces the field with
 * the rest, and every dialog outcome (change dialog confirmed, cancel, equip failure) calls it
 * again to show the next item. The state finishes only when the list runs empty, and End clears
 * the inventory's list. Stats captured before the equip let the follow-up dialog show before and
 * after values.
 */
using System;
using System.Collections.Generic;
using Assets.Script.Common;
using Assets.Script.Engine;
using ServerLibrary.Packets;
using UnityEngine;

public class BetterEquipItemState : InnerState
{
    private InventoryItem[] m_betterEquipedItem;
    private ItemID m_lockedItemID;

    VillageHUDScene m_owner;

    int m_curHp;
    int m_curOffence;
    int m_curDefense;

    private bool m_isDone;

    public void Start(VillageHUDScene owner)
    {
        m_owner = owner;
        var engine = Assets.Script.Engine.Engine.Instance;

        // While the village tutorial can still play and its index is 200 or below, no item is
        // offered and the state ends at once.
        if (engine.TutorialGuideManager.CanPlayNext(TutorialGuideInfo.GuideForType.Village) &&
           engine.TutorialGuideManager.TutorialIndex <= 200)
        {
            m_isDone = true;
            return;
        }


        m_betterEquipedItem = engine.InventoryManager.GetBetterEquipedItem();
        GetBetterEquipedItem();
    }

    private void GetBetterEquipedItem()
    {
        if (m_betterEquipedItem == null || m_betterEquipedItem.Length == 0)
        {
            m_isDone = true;
            return;
        }

        // The first entry is the one shown now, and the rest are kept for later calls.
        var firstItem = m_betterEquipedItem[0];
        if (firstItem == null)
        {
            UnityEngine.Debug.LogError("m_betterEquipedItem[0] is null");
            m_isDone = true;
            return;
        }

        if (1 <= m_betterEquipedItem.Length)
        {
            List<InventoryItem> buffer = new List<InventoryItem>();
            // Entries after the first are filtered by level. With player level 10, an item
            // requiring 12 is dropped and one requiring 10 is kept. The first item is shown
            // without this check.
            for (int i = 1; i < m_betterEquipedItem.Length; i++)
            {
                if (m_betterEquipedItem[i].Info.RequireLv <= Assets.Script.Engine.Engine.Instance.Player.Stat.Level.RawValue)
                {
                    buffer.Add(m_betterEquipedItem[i]);
                }
            }
            m_betterEquipedItem = buffer.ToArray();
        }
        else
        {
            m_betterEquipedItem = null;
        }
        Assets.Script.Engine.Engine.Instance.UIContainer.CreateBetterEquipedItemDialog(firstItem, OnConfirm, OnCancel);
    }

    private void OnConfirm(ItemID item)
    {
        // Totals are read before the request so the change dialog can compare them with the totals
        // after EquipItem.
        m_curHp = Assets.Script.Engine.Engine.Instance.Player.Stat.TotalMaxHp.Int;
        m_curOffence = Assets.Script.Engine.Engine.Instance.Player.Stat.TotalOffence.Int;
        m_curDefense = Assets.Script.Engine.Engine.Instance.Player.Stat.TotalDefence.Int;

        m_lockedItemID = item;
        InventoryItem lockedItem = Assets.Script.Engine.Engine.Instance.InventoryManager.GetBagItem(item);

        ItemEquipRequestPacket itemEquipRequestPacket = new ItemEquipRequestPacket(item);
        // Only the first equip index for the item's type is used, so an item that fits several
        // slots always goes to the first one.
        itemEquipRequestPacket.EquipIndex = ItemTypeHelper.ToEquipIndex(lockedItem.Info.Type)[0];
        PacketBoomerangForGameServer<ItemEquipRequestPacket, ItemEquipConfirmPacket> packetEquipBoom = new PacketBoomerangForGameServer<ItemEquipRequestPacket, ItemEquipConfirmPacket>(itemEquipRequestPacket);
        m_owner.StartCoroutine(packetEquipBoom.Go(m_owner, OnItemEquipConfirmReceived, true, OnItemEquipFail));
    }

    private void OnItemEquipConfirmReceived(ItemEquipConfirmPacket packet)
    {
        // Only a success reaches here; a failure goes to OnItemEquipFail.
        if (packet.Success)
        {
            var lockedItem = Assets.Script.Engine.Engine.Instance.InventoryManager.GetBagItem(m_lockedItemID);
            Assets.Script.Engine.Engine.Instance.InventoryManager.EquipItem(
                m_lockedItemID, ItemTypeHelper.ToEquipIndex(lockedItem.Info.Type)[0]);

            Assets.Script.Engine.Engine.Instance.InventoryManager.RemoveNewArrivalItem(m_lockedItemID);
            // Reset after the local equip. OnConfirm sets it again for the next accepted item.
            m_lockedItemID = ItemID.Invalid;

            BetterEquipedItemChangeValueListDialog win = Assets.Script.Engine.Engine.Instance.UIContainer.CreateBetterEquipedItemChangeValueListDialog();
            win.OnConfirmation += OnConfirmation;
            win.SetData(m_curHp, m_curOffence, m_curDefense, Assets.Script.Engine.Engine.Instance.Player.Stat.TotalMaxHp.Int, Assets.Script.Engine.Engine.Instance.Player.Stat.TotalOffence.Int, Assets.Script.Engine.Engine.Instance.Player.Stat.TotalDefence.Int);
        }
    }

    /// <summary>
    /// A refused or unanswered equip opens no change dialog, so the next queued item is offered
    /// instead.
    /// </summary>
    private void OnItemEquipFail(PacketBoomerangResult result)
    {
        GetBetterEquipedItem();
    }

    private void OnConfirmation()
    {
        GetBetterEquipedItem();
    }

    private void OnCancel()
    {
        GetBetterEquipedItem();
    }

    public void End(VillageHUDScene owner)
    {
        Assets.Script.Engine.Engine.Instance.InventoryManager.BetterEquipedItemClear();
    }

    public bool Update(VillageHUDScene owner)
    {
        return !m_isDone;
    }

    public InnerState GetNextState()
    {
        return new GuestLoginNoticeState();
    }
}
