/*
 * Turns inventory window actions into game-server requests and applies each confirmed reply to the
 * shared inventory manager and the window. The constructor wires the window's callbacks to the
 * private handlers. Each handler records the item or items it acts on in the lock fields and
 * starts a request coroutine on the HUD scene. The matching confirm handler reads those same
 * fields to know what to change, then releases the lock. Update polls the manager's dirty and
 * socket flags once per frame so the bag view redraws after any change.
 */
using System.Linq;
using Assets.Script.Common;
using ServerLibrary;
using ServerLibrary.Packets;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Script
{
    public class InventoryAction
    {
        /// <summary>
        /// Window found on the dialog; it may be null, in which case no callbacks are wired and
        /// RefreshBagUI does nothing.
        /// </summary>
        readonly InventoryWindow m_uiInventoryWindow;

        /// <summary>
        /// Item a single-item request acts on; the confirm handlers read it back because the reply
        /// packets here do not name the item. Invalid means no single item is locked.
        /// </summary>
        private ItemID m_lockedItemID = ItemID.Invalid;
        /// <summary>
        /// Stack item table ID locked by a stack-item request, read back by its confirm handler;
        /// Invalid means unlocked.
        /// </summary>
        private StackItemTableID m_lockedStackItem = StackItemTableID.Invalid;
        /// <summary>
        /// IDs of a batch sell or disassemble; non-null marks a batch in flight. UnlockInventory
        /// does not clear it, so each batch confirm handler sets it to null itself.
        /// </summary>
        private ItemID[] m_lockedItemIDs;
        /// <summary>
        /// Socket position chosen for removal, kept from the confirmation dialog until the remove
        /// request is sent, then set to -1 once the reply arrives.
        /// </summary>
        private int m_itemSocketIndex;

        readonly HUDScene m_hudScene;
        readonly InventoryManager m_inventoryManager;
        readonly BaseLogicScript m_loginScript;
        /// <summary>
        /// Stack items gained from the last disassemble, shown one reward dialog at a time.
        /// </summary>
        private Queue<StackInventoryItem> m_disassembleStackItem;

        /// <summary>
        /// Takes the HUD scene and inventory manager from the engine singleton once, so later scene
        /// changes are not picked up by this instance.
        /// </summary>
        public InventoryAction(InventoryDialog inventoryDialog, BaseLogicScript loginScript)
        {
            m_hudScene = Engine.Engine.Instance.UIContainer.HudScene;
            m_inventoryManager = Engine.Engine.Instance.InventoryManager;
            m_loginScript = loginScript;

            m_uiInventoryWindow = inventoryDialog.GetComponent<InventoryWindow>();
            if (m_uiInventoryWindow != null)
            {
                m_uiInventoryWindow.OnSellRequest = OnSellRequest;
                m_uiInventoryWindow.OnDisassembleRequest = OnDisassembleRequest;
                m_uiInventoryWindow.OnSellItemsRequest = OnSellItemsRequest;
                m_uiInventoryWindow.OnDisassembleItemsRequest = OnDisassembleItemsRequest;
                m_uiInventoryWindow.OnSellStackItemRequest = OnSellStackItemRequest;
                m_uiInventoryWindow.OnEquipStackItem = OnEquipStackItem;
                m_uiInventoryWindow.OnUnEquipStackItem = OnUnEquipStackItem;
                m_uiInventoryWindow.OnUseStackItem = OnUseStackItem;
                m_uiInventoryWindow.OnEquip = OnEquip;
                m_uiInventoryWindow.OnUnEquip = OnUnEquip;
                m_uiInventoryWindow.OnFilterItem = RefreshBagUI;
                m_uiInventoryWindow.OnInstallSocket = OnInstallSocket;
                m_uiInventoryWindow.OnUnInstallSocket = OnUnInstallSocket;
                m_uiInventoryWindow.OnInventoryExtends = OnInventoryExtends;
                m_uiInventoryWindow.OnPlayLevelupSuccess = OnItemLevelupSuccess;
            }
        }

        /// <summary>
        /// A request is treated as pending while a single item, a stack item or a batch is
        /// locked. Each request handler returns early here, so only one such request is in flight
        /// at a time.
        /// </summary>
        bool InventoryIsLocked()
        {
            return ( m_lockedItemID != ItemID.Invalid || m_lockedStackItem != StackItemTableID.Invalid || m_lockedItemIDs != null );
        }

        /// <summary>
        /// Marks a single item as in flight; InventoryIsLocked reports true until UnlockInventory
        /// runs.
        /// </summary>
        void LockInventory(ItemID itemID)
        {
            m_lockedItemID = itemID;
        }

        /// <summary>
        /// Stores only the table ID, not the stack object, so confirm handlers look the item up
        /// again by ID.
        /// </summary>
        void LockInventory(StackInventoryItem stackItem)
        {
            m_lockedStackItem = stackItem.StackItemTableID;
        }

        /// <summary>
        /// Keeps the caller's array itself as the batch lock, so the confirm handler walks the same
        /// IDs that were sent.
        /// </summary>
        void LockInventories(ItemID[] itemID)
        {
            m_lockedItemIDs = new ItemID[itemID.Length];
            m_lockedItemIDs = itemID;
        }
        /// <summary>
        /// Resets only the single-item and stack locks; handlers that may hold a batch also set
        /// m_lockedItemIDs to null.
        /// </summary>
        void UnlockInventory()
        {
            m_lockedItemID = ItemID.Invalid;
            m_lockedStackItem = StackItemTableID.Invalid;
        }

        /// <summary>
        /// Redraws the bag: updates the count label, then fills the list from the equip or stack
        /// filter depending on the selected tab, then redraws the equipped slots.
        /// </summary>
        public void RefreshBagUI()
        {
            if (m_uiInventoryWindow == null) return;

            SetInventorySize(m_inventoryManager.ItemCountInBag, m_inventoryManager.TotalInventoryCount);
            if( m_uiInventoryWindow.IsEquipTab )
            {
                var list = m_uiInventoryWindow.GetFilteredEquipItems();
                m_uiInventoryWindow.setInventoryData(list);
            }
            else
            {
                var list = m_uiInventoryWindow.GetFilteredStackItems();
                m_uiInventoryWindow.setInventoryData(list);
            }
            m_uiInventoryWindow.SetEquipItems();
        }

        /// <summary>
        /// Assumes the window exists; callers reach it only after it has been found.
        /// </summary>
        public void SetInventorySize(int nowCount, int maxCount)
        {
            m_uiInventoryWindow.setInventorySize(nowCount, maxCount);
        }

        /// <summary>
        /// Each flag is cleared after the refresh, so one change causes one redraw; if both flags
        /// are set in the same frame, the bag is redrawn twice.
        /// </summary>
        public void Update()
        {
            if (m_inventoryManager.DirtyFlag)
            {
                RefreshBagUI();
                m_inventoryManager.ClearDirty();
            }

            if (m_inventoryManager.SocketDataChange)
            {
                RefreshBagUI();
                m_inventoryManager.SocketDataChange = false;
            }
        }

        /// <summary>
        /// Sends a one-element array because the sell packet always carries an array, but locks the
        /// single ID so the confirm handler takes its single-item branch.
        /// </summary>
        private void OnSellRequest(ItemID itemID)
        {
            if (InventoryIsLocked()) return;

            var items = new ItemID[] { itemID };
            var request = new ItemSellRequestPacket() { ItemID = items };
            LockInventory(itemID);
            var packet = new PacketBoomerangForGameServer<ItemSellRequestPacket, ItemSellConfirmPacket>(request);
            m_hudScene.StartCoroutine(packet.Go(m_hudScene, OnItemSellConfirmReceived));
        }

        /// <summary>
        /// Batch form of selling; the whole array becomes the lock and stays in place until the
        /// confirm reply arrives.
        /// </summary>
        private void OnSellItemsRequest(ItemID[] itemID)
        {
            if (InventoryIsLocked()) return;

            var request = new ItemSellRequestPacket();
            request.ItemID = itemID;
            LockInventories(itemID);
            var packet = new PacketBoomerangForGameServer<ItemSellRequestPacket, ItemSellConfirmPacket>(request);
            m_hudScene.StartCoroutine(packet.Go(m_hudScene, OnItemSellConfirmReceived));
        }

        /// <summary>
        /// On success, removes each sold item from the bag and from the better-equipment list and
        /// sets gold to the server's total. Either way, all locks are released.
        /// </summary>
        void OnItemSellConfirmReceived(ItemSellConfirmPacket packet)
        {
            if (packet.Result == ItemSellConfirmPacket.ResultType.Success)
            {
                // A null batch array means a single sale, so the single locked ID is used.
                if (m_lockedItemIDs == null)
                {
                    m_inventoryManager.RemoveBetterEquipedItem(m_lockedItemID);
                    m_inventoryManager.RemoveItem(m_lockedItemID);
                }
                else
                {
                    for (int i = 0; i < m_lockedItemIDs.Length; i++)
                    {
                        m_inventoryManager.RemoveBetterEquipedItem(m_lockedItemIDs[i]);
                        m_inventoryManager.RemoveItem(m_lockedItemIDs[i]);
                    }
                    m_lockedItemIDs = null;
                }
                m_inventoryManager.CurrentGold = packet.Gold;
            }

            // Cleared again here so a failed batch reply also frees the inventory.
            m_lockedItemIDs = null;
            UnlockInventory();
        }

        /// <summary>
        /// Single disassemble: unlike the other requests, it passes a failure callback, so a failed
        /// exchange still releases the lock through IsDisassembleFailed.
        /// </summary>
        void OnDisassembleRequest(ItemID itemID)
        {
            if (InventoryIsLocked()) return;

            var items = new ItemID[] { itemID };
            var request = new DisassembleRequestPacket() { ItemID = items };
            LockInventory(itemID);
            var packet = new PacketBoomerangForGameServer<DisassembleRequestPacket, DisassembleConfirmPacket>(request);
            m_hudScene.StartCoroutine(packet.Go(m_hudScene, OnDisassembleConfirmReceived, true, IsDisassembleFailed));
        }

        /// <summary>
        /// Batch disassemble; the array lock is cleared only in OnDisassembleConfirmReceived.
        /// </summary>
        void OnDisassembleItemsRequest(ItemID[] itemID)
        {
            if (InventoryIsLocked()) return;

            var request = new DisassembleRequestPacket(){ ItemID = itemID};
            LockInventories(itemID);
            var packet = new PacketBoomerangForGameServer<DisassembleRequestPacket, DisassembleConfirmPacket>(request);
            m_hudScene.StartCoroutine(packet.Go(m_hudScene, OnDisassembleConfirmReceived));
        }

        /// <summary>
        /// Called by the packet coroutine when the exchange fails. It releases the single-item and
        /// stack locks and ignores the failure kind.
        /// </summary>
        void IsDisassembleFailed(PacketBoomerangResult type)
        {
            UnlockInventory();
        }

        /// <summary>
        /// On success, removes the consumed equipment, turns the server's new stack totals into
        /// per-item gains, stores them sorted, and starts showing reward dialogs. The locks are
        /// released afterwards either way.
        /// </summary>
        void OnDisassembleConfirmReceived(DisassembleConfirmPacket packet)
        {
            if (packet.Result == DisassembleConfirmPacket.ResultType.Success)
            {
                if (m_lockedItemIDs == null)
                {
                    m_inventoryManager.RemoveBetterEquipedItem(m_lockedItemID);
                    m_inventoryManager.RemoveItem(m_lockedItemID);
                }
                else
                {
                    for (int i = 0; i < m_lockedItemIDs.Length; i++)
                    {
                        m_inventoryManager.RemoveBetterEquipedItem(m_lockedItemIDs[i]);
                        m_inventoryManager.RemoveItem(m_lockedItemIDs[i]);
                    }
                    m_lockedItemIDs = null;
                }

                // The packet gives new totals, not gains, so each gain is computed against the
                // count held before the update.
                Queue<StackInventoryItem> collection = new Queue<StackInventoryItem>();
                for( int i = 0; i < packet.TotalStackItems.Length; i++)
                {
                    StackInventoryItem item = packet.TotalStackItems[i];
                    // Must run before RefreshStackItem below, or the held count would already
                    // equal the new total and the gain would be zero.
                    var preItem = Engine.Engine.Instance.InventoryManager.GetStackInventoryItem(packet.TotalStackItems[i].StackItemTableID);
                    // Example: 3 held and a new total of 8 gives a gain of 5; an item not held
                    // before shows its full total.
                    var count = (preItem == null) ? packet.TotalStackItems[i].Count : packet.TotalStackItems[i].Count - preItem.Count;
                    var sortItem = new StackInventoryItem(item.StackItemTableID, count);
                    collection.Enqueue(sortItem);
                    m_inventoryManager.RefreshStackItem(item.StackItemTableID, item.Count);
                }
                // Highest category first, then lowest grade first within a category; the ordered
                // result is copied into a fresh queue.
                m_disassembleStackItem = new Queue<StackInventoryItem>(collection.OrderByDescending<StackInventoryItem, StackItemCategory>((StackInventoryItem item) => { return item.Info.StackItemCategory; })
                                                                                    .ThenBy<StackInventoryItem, ItemGrade>((StackInventoryItem item) => { return item.Info.Grade; }));
                DequeueDisassembleItems();
                m_uiInventoryWindow.SetTabNewBadges();
            }

            m_lockedItemIDs = null;
            UnlockInventory();
        }

        /// <summary>
        /// Shows one reward dialog and subscribes itself to that dialog's dispose event, so each
        /// close shows the next gain until the queue is empty. Expects the queue to have been set.
        /// </summary>
        private void DequeueDisassembleItems()
        {
            if ( m_disassembleStackItem.Count > 0)
            {
                var item = m_disassembleStackItem.Dequeue();
                GachaResult result;
                result = new GachaResult();
                result.GachaType = GachaType.Stack_Item;
                // The reward dialog takes the raw table ID as its value and the gained amount as
                // its stack count.
                result.Value = item.StackItemTableID.RawValue;
                result.StackCount = item.Count;
                ItemRewardCompleteDialog dlg = Engine.Engine.Instance.UIContainer.CreateItemRewardCompleteDialog(GetItemCause.Dissassemble, result, null);
                AudioController.Play("UI_Itemdisassemble_Button");
                dlg.OnDispose += DequeueDisassembleItems;
            }
        }

        /// <summary>
        /// Sells count units of one stack item; the request always names a single ID with the
        /// SINGLE sell type.
        /// </summary>
        void OnSellStackItemRequest(StackInventoryItem item, int count)
        {
            if (InventoryIsLocked()) return;

            var request = new StackItemSellRequestPacket();
            StackItemTableID[] buffer = new StackItemTableID[1];
            buffer[0] = item.StackItemTableID;
            request.StackItemTableIDs = buffer;
            request.StackItemSellType = StackItemSellType.SINGLE;
            request.StackCount = count;
            LockInventory(item);
            var packet = new PacketBoomerangForGameServer<StackItemSellRequestPacket, StackItemSellConfirmPacket>(request);
            m_hudScene.StartCoroutine(packet.Go(m_hudScene, OnStackItemSellConfirmReceived));
        }

        /// <summary>
        /// On success, sets the locked stack item to the count in the reply and sets gold to the
        /// server's total.
        /// </summary>
        void OnStackItemSellConfirmReceived(StackItemSellConfirmPacket packet)
        {
            if (packet.Result == StackItemSellConfirmPacket.ResultType.SUCCESS)
            {
                // The stack lock can be Invalid if the stack lock was released before this reply
                // arrived; the count update is skipped then but gold is still applied.
                if( m_lockedStackItem != StackItemTableID.Invalid)
                {
                    m_inventoryManager.RefreshStackItem(m_lockedStackItem, packet.StackCount);
                }
                m_inventoryManager.CurrentGold = packet.Gold;
            }
            // Here the lock is released whether the sale succeeded or failed.
            UnlockInventory();
        }

        /// <summary>
        /// Potions target the HP slot; every other stack type targets the special slot.
        /// </summary>
        public void OnEquipStackItem(StackInventoryItem item)
        {
            Util.DevLog("스택아이템 장착 : " + item.StackItemTableID);
            if (InventoryIsLocked()) return;

            StackItemType type = StackItemTable.GetInfo(item.StackItemTableID).StackItemType;
            var request = new StackItemEquipRequestPacket() { TargetSlotIndex = type == StackItemType.Potion ? StackItemEquipSlotIndex.STACK_ITEM_EQUIP_SLOT_INDEX_HP : StackItemEquipSlotIndex.STACK_ITEM_EQUIP_SLOT_INDEX_SPECIAL, StackItemTableID = item.StackItemTableID };
            LockInventory(item);
            var packet = new PacketBoomerangForGameServer<StackItemEquipRequestPacket, StackItemEquipConfirmPacket>(request);
            m_hudScene.StartCoroutine(packet.Go(m_hudScene, OnStackItemEquipConfirmReceived));
        }

        /// <summary>
        /// Reads the locked table ID before unlocking, because UnlockInventory resets it to
        /// Invalid.
        /// </summary>
        void OnStackItemEquipConfirmReceived(StackItemEquipConfirmPacket packet)
        {
            if (packet.Result == StackItemEquipConfirmPacket.ResultType.SUCCESS)
            {
                StackItemInfo info = StackItemTable.GetInfo(m_lockedStackItem);
                // Chooses the manager field by the same type test used to pick the slot in the
                // request.
                if (info.StackItemType == StackItemType.Potion)
                {
                    m_inventoryManager.EquipPotionItem = m_lockedStackItem;
                }
                else
                {
                    m_inventoryManager.EquipSpecialPotionItem = m_lockedStackItem;
                }

                UnlockInventory();
                if ((m_uiInventoryWindow != null))
                {
                    m_uiInventoryWindow.SetEquipItems();
                    RefreshBagUI();
                }
            }
            else
            {
                UnlockInventory();
            }
        }

        /// <summary>
        /// Builds the same equip request packet as equipping; only the confirm handler differs,
        /// clearing the slot on success.
        /// </summary>
        public void OnUnEquipStackItem(StackInventoryItem item)
        {
            if (InventoryIsLocked()) return;

            StackItemType type = StackItemTable.GetInfo(item.StackItemTableID).StackItemType;
            var request = new StackItemEquipRequestPacket() { TargetSlotIndex = type == StackItemType.Potion ? StackItemEquipSlotIndex.STACK_ITEM_EQUIP_SLOT_INDEX_HP : StackItemEquipSlotIndex.STACK_ITEM_EQUIP_SLOT_INDEX_SPECIAL, StackItemTableID = item.StackItemTableID };
            LockInventory(item);
            var packet = new PacketBoomerangForGameServer<StackItemEquipRequestPacket, StackItemEquipConfirmPacket>(request);
            m_hudScene.StartCoroutine(packet.Go(m_hudScene, OnStackItemUnEquipConfirmReceived));
        }

        /// <summary>
        /// Clears the potion or special slot matching the locked item's type, again before the lock
        /// is released.
        /// </summary>
        void OnStackItemUnEquipConfirmReceived(StackItemEquipConfirmPacket packet)
        {
            if (packet.Result == StackItemEquipConfirmPacket.ResultType.SUCCESS)
            {
                StackItemInfo info = StackItemTable.GetInfo(m_lockedStackItem);
                if (info.StackItemType == StackItemType.Potion)
                {
                    m_inventoryManager.EquipPotionItem = StackItemTableID.Invalid;
                }
                else
                {
                    m_inventoryManager.EquipSpecialPotionItem = StackItemTableID.Invalid;
                }
                UnlockInventory();
                if ((m_uiInventoryWindow != null))
                {
                    m_uiInventoryWindow.SetEquipItems();
                    RefreshBagUI();
                }
            }
            else
            {
                UnlockInventory();
            }
        }

        /// <summary>
        /// Consumes one buff or potion item; the lock keeps a second use from being sent before
        /// this one is confirmed.
        /// </summary>
        void OnUseStackItem(StackInventoryItem item)
        {
            if (InventoryIsLocked()) return;

            var request = new UseBuffItemRequestPacket() { StackItemTableID = item.StackItemTableID };
            LockInventory(item);
            var packet = new PacketBoomerangForGameServer<UseBuffItemRequestPacket, UseBuffItemConfirmPacket>(request);
            m_hudScene.StartCoroutine(packet.Go(m_hudScene, OnUseBuffItemConfirmReceived));
        }

        /// <summary>
        /// On success, builds the notice text and lowers the held count by one, both before
        /// unlocking, since both need the locked ID.
        /// </summary>
        void OnUseBuffItemConfirmReceived(UseBuffItemConfirmPacket packet)
        {
            if (packet.Result == UseBuffItemConfirmPacket.ResultType.SUCCESS)
            {
                AudioController.Play("UI_HP_Potion_Button");
                StackItemInfo info = StackItemTable.GetInfo(m_lockedStackItem);
                string message = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.UsePotionNotice), info.Name);

                StackInventoryItem stackItem = m_inventoryManager.GetStackInventoryItem(m_lockedStackItem);
                // The count is lowered locally by one rather than taken from the reply.
                m_inventoryManager.RefreshStackItem(m_lockedStackItem, stackItem.Count - 1);
                UnlockInventory();

                // Replaces all timed effects with the server's list and reapplies them to the
                // player, so the new buff takes effect at once.
                m_loginScript.TimeOptionManagerWrap.ReplaceAll(packet.TimeOptionInfos);
                m_loginScript.TimeOptionManagerWrap.ApplyAll(Engine.Engine.Instance.Player);

                // Shows a timed notice that closes after 1.5 seconds.
                Engine.Engine.Instance.UIContainer.CreateNotice(false, message, null, string.Empty, NoticeWindow.CloseType.Timer, 1.5f);
            }
            else
            {
                UnlockInventory();
            }
        }

        /// <summary>
        /// The request coroutine is started before the lock is taken.
        /// </summary>
        void OnEquip(ItemID itemID)
        {
            if (InventoryIsLocked()) return;

            var request = new ItemEquipRequestPacket(itemID);

            var packet = new PacketBoomerangForGameServer<ItemEquipRequestPacket, ItemEquipConfirmPacket>(request);
            m_hudScene.StartCoroutine(packet.Go(m_hudScene, OnItemEquipConfirmReceived));
            LockInventory(itemID);
        }

        /// <summary>
        /// On success, equips the locked item, drops it from the better-equipment list, refills HP
        /// to the new maximum, then redraws stats, slots and tab badges.
        /// </summary>
        void OnItemEquipConfirmReceived(ItemEquipConfirmPacket packet)
        {
            if (packet.Success == true)
            {
                m_inventoryManager.EquipItem(m_lockedItemID);
                m_inventoryManager.RemoveBetterEquipedItem(m_lockedItemID);

                Engine.Engine.Instance.Player.FillHpToMax();

                UnlockInventory();
                if ((m_uiInventoryWindow != null))
                {
                    m_uiInventoryWindow.SetCreatureStat(Engine.Engine.Instance.Player.Stat, null);
                    m_uiInventoryWindow.SetEquipItems();
                    m_uiInventoryWindow.SetTabNewBadges();
                }
            }
            else
            {
                // The failure branch shows a dialog and releases the lock without changing the
                // inventory.
                Engine.Engine.Instance.UIContainer.CreateNoticeDialog(
                    0,
                    UIStringDatas.GetStringData(UIStringDatas.StringData.Notice),
                    UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                    UIStringDatas.GetStringData(UIStringDatas.StringData.EquipFailed),
                    null,
                    -1.0f,
                    string.Empty,
                    true);

                UnlockInventory();
            }
        }

        /// <summary>
        /// Unequips one item; the confirm handler reads the item back from the single-item lock.
        /// </summary>
        void OnUnEquip(ItemID itemID)
        {
            if (InventoryIsLocked()) return;

            var request = new ItemUnEquipRequestPacket() { ItemID = itemID};
            LockInventory(itemID);
            var packet = new PacketBoomerangForGameServer<ItemUnEquipRequestPacket, ItemUnEquipConfirmPacket>(request);
            m_hudScene.StartCoroutine(packet.Go(m_hudScene, OnItemUnEquipConfirmReceived));
        }

        /// <summary>
        /// On success, moves the item off the player and redraws stats and slots. The lock is
        /// released either way.
        /// </summary>
        void OnItemUnEquipConfirmReceived(ItemUnEquipConfirmPacket packet)
        {
            if (packet.IsSuccess == true)
            {
                m_inventoryManager.UnEquipItem(m_lockedItemID);
                if ((m_uiInventoryWindow != null))
                {
                    m_uiInventoryWindow.SetCreatureStat(Engine.Engine.Instance.Player.Stat, null);
                    m_uiInventoryWindow.SetEquipItems();
                }
            }

            UnlockInventory();
        }

        /// <summary>
        /// Puts a rune into socket pos of an item. The lock is taken, but this handler sends the
        /// request without checking it first.
        /// </summary>
        void OnInstallSocket(byte pos, ItemID item, StackItemTableID rune)
        {
            var request = new SocketItemAppendRequestPacket() { AppendPos = pos, ItemID = item, StackItemTableID = rune };
            LockInventory(item);
            var packet = new PacketBoomerangForGameServer<SocketItemAppendRequestPacket, SocketItemAppendConfirmPacket>(request);
            m_hudScene.StartCoroutine(packet.Go(m_hudScene, OnSocketItemAppendConfirmPacket));
        }

        /// <summary>
        /// On success, stores the updated item, sets the rune stack to the reply's count, flags the
        /// socket change for the next Update redraw, and refreshes equipment and stats.
        /// </summary>
        void OnSocketItemAppendConfirmPacket(SocketItemAppendConfirmPacket packet)
        {
            Util.EditorDebugModeLog("packet State : " + packet.Result);
            if (packet.IsSuccess)
            {
                var invenMgr = Engine.Engine.Instance.InventoryManager;
                invenMgr.AddOrAppendItem(packet.InventoryItem);
                invenMgr.RefreshStackItem(packet.StackInventoryItem.StackItemTableID, packet.StackInventoryItem.Count);
                invenMgr.SocketDataChange = true;
                // Called before the null check below, so it needs the window to exist.
                m_uiInventoryWindow.SocketDataChanged(packet.InventoryItem);
                // Applies the new socket data to the equipped set too, in case the item is worn.
                invenMgr.RefreshEquip(packet.InventoryItem);
                
                if( m_uiInventoryWindow != null )
                {
                    m_uiInventoryWindow.SetCreatureStat(Engine.Engine.Instance.Player.Stat, null);
                    m_uiInventoryWindow.SetEquipItems();
                }
            }
            else
            {
                // A failure shows a generic dialog; the result code is logged only in editor debug
                // mode.
                Engine.Engine.Instance.UIContainer.CreateNoticeDialog(
                    0,
                    UIStringDatas.GetStringData(UIStringDatas.StringData.Failed),
                    UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                    UIStringDatas.GetStringData(UIStringDatas.StringData.Failed),
                    null,
                    -1.0f,
                    string.Empty,
                    true);

                Util.EditorDebugModeLog("Socket Install Failed : " + packet.Result);
            }

            UnlockInventory();
        }

        /// <summary>
        /// Takes the lock and stores the socket index before asking the player to confirm the cost.
        /// The request is sent only from the dialog's confirm callback, which reads both fields
        /// back; cancelling the dialog releases the lock.
        /// </summary>
        void OnUnInstallSocket(byte value, ItemID item)
        {
            LockInventory(item);

            m_itemSocketIndex = value;

            // Reads the rune in the chosen socket to get its base removal cost; the item must be
            // in the bag and the index within its sockets.
            InventoryItem invenItem = Engine.Engine.Instance.InventoryManager.GetBagItem(item);
            int removeCost = StackItemTable.GetInfo(invenItem.SocketInfos[value]).RemoveGold;

            // Only the first active rune-removal event is used.
            EventInfoManager.Element[] runeRemoveCostDiscounts = Engine.Engine.Instance.EventInfoManager.GetElementByServerEventType(ServerEventType.Rune_Remove);
            if (runeRemoveCostDiscounts.Length > 0)
            {
                int discount = runeRemoveCostDiscounts[0].m_eventInfo.Value;
                // The value is in hundredths of a percent, so 10000 would be a full discount;
                // values of 10000 or more leave the cost unchanged.
                if (discount < 10000)
                {
                    int removeRuneGold = removeCost;
                    float removeRuneGoldDivide = discount / 10000f;
                    float removeRuneGoldMpflyOrigin = removeRuneGold * removeRuneGoldDivide;
                    // Example: a cost of 5000 and a value of 2000 give 5000 × 0.2 = 1000 off, so
                    // the cost is 4000. The truncating cast rounds the discount down, which rounds
                    // the cost up.
                    removeCost = removeRuneGold - (int)removeRuneGoldMpflyOrigin;
                }
            }

            // Confirming sends the request; cancelling only unlocks, so the inventory is never
            // left locked by this dialog.
            Engine.Engine.Instance.UIContainer.CreateGoodsDialog(
                0, 
                UIStringDatas.GetStringData(UIStringDatas.StringData.RemoveRune),
                UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                UIStringDatas.GetStringData(UIStringDatas.StringData.SocketItemRemoveCostGold),
                Util.GetCurrencyFormat(removeCost),
                PurchaseType.BySystem,
                SendUninstallSocketPacket,
                UnlockInventory);
        }

        /// <summary>
        /// Runs only as the dialog's confirm callback. It takes the item from the single-item lock
        /// and the position from m_itemSocketIndex.
        /// </summary>
        void SendUninstallSocketPacket()
        {
            var request = new SocketItemRemoveRequestPacket() { ItemID = m_lockedItemID, RemovePos = (byte)m_itemSocketIndex };
            var packet = new PacketBoomerangForGameServer<SocketItemRemoveRequestPacket, SocketItemRemoveConfirmPacket>(request);
            m_hudScene.StartCoroutine(packet.Go(m_hudScene, OnSocketItemRemoveConfirmReceived));
        }

        /// <summary>
        /// On success, stores the updated item, sets gold to the reply's total, and restores the
        /// removed rune's stack count. It then flags the socket change so Update redraws the bag.
        /// </summary>
        void OnSocketItemRemoveConfirmReceived(SocketItemRemoveConfirmPacket packet)
        {
            if (packet.IsSuccess)
            {
                var invenMgr = Engine.Engine.Instance.InventoryManager;
                invenMgr.AddOrAppendItem(packet.InventoryItem);
                invenMgr.CurrentGold = packet.Gold;
                invenMgr.SocketDataChange = true;

                m_uiInventoryWindow.SocketDataChanged(packet.InventoryItem);
                invenMgr.RefreshStackItem(packet.StackInventoryItem.StackItemTableID, packet.StackInventoryItem.Count);
                invenMgr.RefreshEquip(packet.InventoryItem);
                m_uiInventoryWindow.SocketDataChanged(packet.InventoryItem);
            }
            else
            {
                Engine.Engine.Instance.UIContainer.CreateNoticeDialog(
                    0,
                    UIStringDatas.GetStringData(UIStringDatas.StringData.Failed),
                    UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                    UIStringDatas.GetStringData(UIStringDatas.StringData.Failed),
                    null,
                    -1.0f,
                    string.Empty,
                    true);

                Util.EditorDebugModeLog("Socket UnInstall Failed : " + packet.Result);
            }
            // Reset so a stale position is not reused by a later removal.
            m_itemSocketIndex = -1;

            UnlockInventory();
        }

        /// <summary>
        /// Sends no lock and no check, so repeated taps can send several expansion requests.
        /// </summary>
        void OnInventoryExtends()
        {
            var request = new InventoryExpansionRequestPacket();
            var packet = new PacketBoomerangForGameServer<InventoryExpansionRequestPacket, InventoryExpansionConfirmPacket>(request);
            m_hudScene.StartCoroutine(packet.Go(m_hudScene, OnRecieveInventoryExtendsConfirmPacket));
        }

        /// <summary>
        /// Stores the new expansion count and gem total, then redraws only the size label; a
        /// failure changes nothing.
        /// </summary>
        void OnRecieveInventoryExtendsConfirmPacket(InventoryExpansionConfirmPacket packet)
        {
            if( packet.IsSuccess == true )
            {
                Engine.Engine.Instance.InventoryManager.InventoryExpansionCount = packet.ExpansionCount;
                Engine.Engine.Instance.InventoryManager.CurrentGem = packet.Gem;
                SetInventorySize(m_inventoryManager.ItemCountInBag, m_inventoryManager.TotalInventoryCount);
            }
        }

        /// <summary>
        /// Plays the item level-up scene using sockets and timings from the village or camp-fire
        /// logic script, chosen by the HUD scene type.
        /// </summary>
        void OnItemLevelupSuccess(Action onComplete)
        {
            // These stay at their defaults when the HUD is neither scene type or its logic script
            // is missing.
            EventReceiveSocket[] itemLevelupEventSockets = null;
            EventReceiveSocket[] itemLevelupAbortEventSockets = null;
            float itemLevelupPlaySec = 0.0f;
            float itemLevelupCancelBlockSec = 0.0f;

            if (m_hudScene as VillageHUDScene != null)
            {
                VillageLogicScript logical = m_loginScript.GetComponentInChildren<VillageLogicScript>();
                if (logical != null)
                {
                    itemLevelupEventSockets = logical.m_itemLevelupEventSockets;
                    itemLevelupAbortEventSockets = logical.m_itemLevelupAbortEventSockets;
                    itemLevelupPlaySec = logical.m_itemLevelupPlaySec;
                    itemLevelupCancelBlockSec = logical.m_itemLevelupCancelBlockSec;
                }
            }
            else if (m_hudScene as CampFireHUDScene != null)
            {
                CampFireLogicScript logical = m_loginScript.GetComponentInChildren<CampFireLogicScript>();
                if (logical != null)
                {
                    itemLevelupEventSockets = logical.m_itemLevelupEventSockets;
                    itemLevelupAbortEventSockets = logical.m_itemLevelupAbortEventSockets;
                    itemLevelupPlaySec = logical.m_itemLevelupPlaySec;
                    itemLevelupCancelBlockSec = logical.m_itemLevelupCancelBlockSec;
                }
            }

            // With no sockets to activate, the method returns here, so onComplete is not called in
            // that case.
            if (itemLevelupEventSockets == null || itemLevelupEventSockets.Length == 0)
            {
                return;
            }

            foreach (EventReceiveSocket socket in itemLevelupEventSockets)
            {
                socket.Activate(Engine.Engine.Instance.Player, m_loginScript.gameObject);
            }

            // Hands play time, cancel-block time, the completion callback and the abort sockets to
            // the scene-play coroutine, which runs on the HUD scene.
            m_hudScene.StartCoroutine(m_loginScript.StartScenePlay(itemLevelupPlaySec, itemLevelupCancelBlockSec, onComplete, itemLevelupAbortEventSockets));
        }
    }
}
