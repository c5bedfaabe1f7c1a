/*
 * Client-side mirror of the player's inventory. It holds regular bag items, pet items, stack
 * items, an equipped-slot array indexed by EquipIndex, the equipped potion ids and currency
 * balances, all updated from server notify and confirm packets. Most Req methods send a packet
 * through Send and first lock the inventory by storing an item id, which the response callback
 * reads back before unlocking. Mutations set m_dirtyFlag, and UpdateFlag later raises
 * OnRefreshInventory once and clears it. AddToEquip, SwapEquipFlag and RemoveEquip keep the slot
 * array, each item's EquipIndex and EquipmentSlotGroup, the Player's visuals and
 * PlayerInfo.EquipItems in step. New-arrival lists record only items that show up after the
 * initial full load, as gated by m_firstAddedItemFlag.
 */
using UnityEngine;
using ServerLibrary.Packets;
using ServerLibrary.Packets.Guild;
using ServerLibrary.Packets.SharedStorage;
using System.Collections.Generic;
using ServerLibrary;
using Assets.Script.Engine;
using Assets.Script.Engine.Option;
using System.Linq;
using System.Collections;
using Assets.Script;
using Assets.Script.Common;
using ResourceProcessScript;
using Object = System.Object;

using Assets.Script.Common;
using ResourceProcessScript;

/// <summary>
/// Holds no locking of its own across threads; every list is read and written from packet callbacks
/// and UI calls, and most request methods lean on the single-id lock fields to keep one request of
/// a kind in flight at a time.
/// </summary>
public class InventoryManager
{
    /// <summary>
    /// Socket index of the seal stone on the item in the HeirCloak slot; TryGetSealInfo only reads
    /// it when SocketInfos.Length is greater than this value, so an item needs at least four socket
    /// entries.
    /// </summary>
    public const int SEAL_SLOT_INDEX = 3;

    /// <summary>
    /// Bit flags for the three full-refresh packets: inventory, stack items and gem. All is 7,
    /// which equals 1 | 2 | 4, so SetAuctionItemType sees completion once every bit has been OR-ed
    /// in.
    /// </summary>
    public enum AuctionItemType
    {
        None = 0,
        Inventory = 1 << 0,
        StackItem = 1 << 1,
        Gem = 1 << 2,
        /// <summary>
        /// Must stay equal to the OR of the other members; if a member is added without updating
        /// it, the finish callback in SetAuctionItemType would never fire.
        /// </summary>
        All = 7,
    }

    /// <summary>
    /// Non-pet items only; AddOrAppendItem routes items whose Info.Type is Pet into m_petItemInBag
    /// instead, so counts and searches over this list never see pets.
    /// </summary>
    readonly List<InventoryItem> m_itemsInBag;
    readonly List<StackInventoryItem> m_stackItemsInBag;

    /// <summary>
    /// One entry per EquipIndex up to __MAX, null for an empty slot. Entries are references to
    /// items that also remain in the bag lists, so removing an item from a bag must also clear its
    /// slot, which RemoveItem does through UnEquipItem.
    /// </summary>
    readonly InventoryItem[] m_equipedItems;
    /// <summary>
    /// New arrivals that beat what is equipped in the same EquipTargetIndex.
    /// CompareBetterEquipedItems keeps at most one entry per target index, and GetBetterEquipedItem
    /// drains the list.
    /// </summary>
    List<InventoryItem> m_betterEquipedItem = new List<InventoryItem>();

    /// <summary>
    /// A potion gained while no HP potion is equipped, set by RefreshStackItem; the EarnedPotion
    /// property hides and clears it as soon as an HP potion is equipped.
    /// </summary>
    StackItemTableID m_earnedPotion = StackItemTableID.Invalid;
    StackItemTableID m_earnedSpecialPotion = StackItemTableID.Invalid;
    /// <summary>
    /// Reward deltas from a disassembly, shown one dialog at a time by DequeueDisassembleItems
    /// until empty.
    /// </summary>
    Queue<StackInventoryItem> m_disassembleStackItem = new Queue<StackInventoryItem>();
    Assets.Script.BaseLogicScript m_baseLogicScript;
    /// <summary>
    /// Reading has a side effect: while an HP potion is equipped the getter wipes the stored value
    /// and returns Invalid. Writes are dropped in that state, so the hint only ever names a potion
    /// while the HP slot is empty.
    /// </summary>
    public StackItemTableID EarnedPotion { get { if (m_equipPotion != StackItemTableID.Invalid) m_earnedPotion = StackItemTableID.Invalid; return m_earnedPotion;} set { if (m_equipPotion != StackItemTableID.Invalid) return;  m_earnedPotion = value; } }
    /// <summary>
    /// Same rule as EarnedPotion, tied to the special potion slot instead of the HP slot.
    /// </summary>
    public StackItemTableID EarnedSpecialPotion { get { if (m_equipSpecialPotion != StackItemTableID.Invalid) m_earnedSpecialPotion = StackItemTableID.Invalid; return m_earnedSpecialPotion;} set { if (m_equipSpecialPotion != StackItemTableID.Invalid) return;  m_earnedSpecialPotion = value; } }

    /// <summary>
    /// Raised by the setters of gold, gem, SP, honor and Akkad only; item list changes are reported
    /// through the dirty flag and OnRefreshInventory instead.
    /// </summary>
    public event UIEventListenerProxy.OnEvent InventoryChanged;

    public event System.Action OnExpentSize;
    public event System.Action OnEquipItem;
    public event System.Action OnUnEquipItem;
    public event System.Action<InventoryItem> OnInstallSocket;
    public event System.Action<InventoryItem> OnUnInstallSocket;
    public event System.Action OnRefreshInventory;
    public event System.Action<ExpansionType> OnRefreshInventorySize;
    public event System.Action OnEquipStackItem;
    public event System.Action OnUnEquipStackItem;
    public event System.Action OnDisassembleItems;
    public event System.Action<SharedStorageType> OnSharedItemToStorage;
    public event System.Action<SharedStorageType> OnSharedStackItemToStorage;
    public event System.Action OnUpdateLockState;

    #region Propertyies
    /// <summary>
    /// Any assignment, including setting Invalid, drops the earned-potion hint for the HP slot, so
    /// the UI stops suggesting a potion once the slot changes.
    /// </summary>
    public StackItemTableID  EquipPotionItem
    {
        get { return m_equipPotion; }
        set
        {
            m_earnedPotion = StackItemTableID.Invalid;
            m_equipPotion = value;
        }
    }
    /// <summary>
    /// Mirror of EquipPotionItem for the special potion slot; it resets m_earnedSpecialPotion on
    /// every assignment.
    /// </summary>
    public StackItemTableID EquipSpecialPotionItem
    {
        get { return m_equipSpecialPotion; }
        set
        {
            m_earnedSpecialPotion = StackItemTableID.Invalid;
            m_equipSpecialPotion = value;
        }
    }
    /// <summary>
    /// The setter raises InventoryChanged on every assignment, even when the value is unchanged;
    /// CurrentGem, CurrentSP, CurrentHonor and CurrentAkkad follow the same pattern.
    /// </summary>
    public Gold CurrentGold
    {
        set
        {
            _CurrentGold = value;

            if (InventoryChanged != null)
            {
                InventoryChanged();
            }
        }

        get
        {
            return _CurrentGold;
        }
    }

    public Gem CurrentGem
    {
        set
        {
            _CurrentGem = value;

            if (InventoryChanged != null)
            {
                InventoryChanged();
            }
        }
        get
        {
            return _CurrentGem;
        }
    }
    public int CurrentSP
    {
        set
        {
            _CurrentSP = value;

            if (InventoryChanged != null)
            {
                InventoryChanged();
            }
        }
        get
        {
            return _CurrentSP;
        }
    }

    public int CurrentHonor
    {
        set
        {
            _CurrentHonor = value;

            if (InventoryChanged != null)
            {
                InventoryChanged();
            }
        }
        get
        {
            return _CurrentHonor;
        }
    }

    public int CurrentAkkad
    {
        set
        {
            _currentAkkad = value;

            if (InventoryChanged != null)
            {
                InventoryChanged();
            }
        }
        get
        {
            return _currentAkkad;
        }
    }

    /// <summary>
    /// Derived from the stack list on every read: the count of the stack item whose table id comes
    /// from the Trade_Possession_Stack_Table_ID formula, or 0 when the player holds none.
    /// </summary>
    public int MamonCoin
    {
        get
        {
            // The formula table is queried on each access, so a changed formula value takes effect
            // without any caching here.
            StackInventoryItem stackItem = GetStackInventoryItem(new StackItemTableID(FormulaTable.Get(FormulaDataTitle.Trade_Possession_Stack_Table_ID).Value));
            if (stackItem == null) return 0;
            return stackItem.Count;
        }
    }

    public int PurchaseSP { get; set; }
    public int InventoryCount { get; set; }
    public int InventoryExpansionCount { get; set; }
    /// <summary>
    /// Base slots plus expansions times the per-expansion amount. For example, InventoryCount 40
    /// with 2 expansions and an add count of 10 gives 40 + 2 * 10 = 60.
    /// </summary>
    public int TotalInventoryCount { get { return InventoryCount + (InventoryExpansionCount * FormulaTable.Get(FormulaDataTitle.Inventory_Add_Count).Value); } }
    /// <summary>
    /// Counts only m_itemsInBag, so pets and stack items do not consume this capacity. Nothing
    /// clamps the result, so it goes negative if the bag holds more items than the total.
    /// </summary>
    public int RemainInventoryCount { get { return TotalInventoryCount - ItemCountInBag; } }

    AuctionItemType m_refreshedAuctionItemType = AuctionItemType.None;

    public AuctionItemType RefreshAuctionItemType
    {
        get { return m_refreshedAuctionItemType; }
    }

    public int ItemCountInBag
    {
        get { return m_itemsInBag.Count; }
    }

    public int StackItemCountInBag
    {
        get { return m_stackItemsInBag.Count; }
    }

    /// <summary>
    /// Set by nearly every mutation in this class and consumed by UpdateFlag, which clears it after
    /// notifying listeners.
    /// </summary>
    public bool DirtyFlag
    {
        get
        {
            return m_dirtyFlag;
        }
    }

    /// <summary>
    /// Set after a stack item sale or after a sell or disassembly of exactly one item; UpdateFlag
    /// clears it together with the dirty flag, so it lasts for a single refresh.
    /// </summary>
    public bool LockPosition
    {
        get
        {
            return m_isLockPosition;
        }
    }

    private Gold _CurrentGold;
    private Gem _CurrentGem;
    private int _CurrentSP;
    private int _CurrentHonor;
    private int _currentAkkad;

    bool m_dirtyFlag;
    bool m_isLockPosition;
    #endregion Propertyies

    StackItemTableID m_equipPotion = StackItemTableID.Invalid;
    StackItemTableID m_equipSpecialPotion = StackItemTableID.Invalid;

    /// <summary>
    /// Serves both as a busy marker for InventoryIsLocked and as the carrier of the target id into
    /// response callbacks, which read m_lockedItemID instead of capturing the argument.
    /// </summary>
    ItemID m_lockedItemID;
    StackItemTableID m_lockedStackItem;
    /// <summary>
    /// Item set for multi-item sell or disassembly. The callbacks use it when it is not null and
    /// then reset it to null themselves, since UnlockInventory does not touch it.
    /// </summary>
    ItemID[] m_lockedItemIDs;

    /// <summary>
    /// Every collection is created here, and m_firstAddedItemFlag starts true, so items added
    /// before the first full refresh are not recorded as new arrivals.
    /// </summary>
    public InventoryManager()
    {
        m_lockedItemID = ItemID.Invalid;
        m_lockedStackItem = StackItemTableID.Invalid;
        m_firstAddedItemFlag = true;
        newArrivalItems = new List<ItemID>();
        m_newArrivalPets = new List<ItemID>();
        newArrivalStackItems = new List<StackItemTableID>();
        m_petItemInBag = new List<InventoryItem>();


        m_itemsInBag = new List<InventoryItem>();
        m_stackItemsInBag = new List<StackInventoryItem>();
        // Sized __MAX, so every EquipIndex below __MAX, including Pet and ChangeRecipeUI, has a
        // cell even where the equip code skips it.
        m_equipedItems = new InventoryItem[(int)EquipIndex.__MAX];
        m_betterEquipedItem = new List<InventoryItem>();

        m_earnedPotion = StackItemTableID.Invalid;
        m_earnedSpecialPotion = StackItemTableID.Invalid;
        m_disassembleStackItem = new Queue<StackInventoryItem>();

        m_equipPotion = StackItemTableID.Invalid;
        m_equipSpecialPotion = StackItemTableID.Invalid;
    }

    public void ClearDirty()
    {
        m_dirtyFlag = false;
    }

    public void ClearLockPosition()
    {
        m_isLockPosition = false;
    }

    /// <summary>
    /// Empties all three bag lists and every equip slot but leaves currencies, equipped potion ids
    /// and the better-equip list untouched. ClearNewArrivalItem also sets the first-added flag back
    /// to true, so the next load is not reported as new.
    /// </summary>
    public void Clear()
    {
        m_itemsInBag.Clear();
        m_stackItemsInBag.Clear();
        m_petItemInBag.Clear();
        for (int i = 0; i < (int)EquipIndex.__MAX; i++)
        {
            m_equipedItems[i] = null;
        }
        m_dirtyFlag = true;

        ClearNewArrivalItem();
    }

    /// <summary>
    /// Only marks the inventory dirty; listeners hear about it on the next UpdateFlag call.
    /// </summary>
    public void Refresh()
    {
        m_dirtyFlag = true;
    }

    public void SetLogicScript(Assets.Script.BaseLogicScript logicScript)
    {
        m_baseLogicScript = logicScript;
    }

    #region Method::AddItem

    /// <summary>
    /// Forwards each element to the single-item overload, which takes newArrival as its last
    /// parameter rather than its second.
    /// </summary>
    public void AddOrAppendItem(InventoryItem[] inventoryItems, bool newArrival = false, bool addToEquip = true, bool ignoreEquipToPlayer = false)
    {
        for (int i = 0; i < inventoryItems.Length; i++)
        {
            AddOrAppendItem(inventoryItems[i], addToEquip, ignoreEquipToPlayer, newArrival);
        }
    }

    /// <summary>
    /// Upserts by ID: an item whose ID is already present in its list replaces that entry in place,
    /// and otherwise it is appended. Only appends are recorded as new arrivals, and only after the
    /// initial load. It then slots the item if it is equipped and optionally checks it as a
    /// better-equipment candidate.
    /// </summary>
    public void AddOrAppendItem(InventoryItem inventoryItem, bool addToEquip = true, bool ignoreEquipToPlayer = false, bool newArrival = false)
    {
        // Items with an Invalid ID are ignored completely, and the dirty flag stays as it was.
        if (inventoryItem.ID == ItemID.Invalid)
            return;

        // The target list is chosen by item type; pets and regular items are never searched
        // together here.
        var itemList = inventoryItem.Info.Type == ItemType.Pet ? m_petItemInBag : m_itemsInBag;
        int index = FindItemIndexInBag(inventoryItem.ID, itemList);
        if (index != -1)
        {
            // In-place replacement keeps the item's position in the list and is not recorded as a
            // new arrival.
            itemList[index] = inventoryItem;
        }
        else
        {
            itemList.Add(inventoryItem);

            // While the first-added flag is true, such as during the full reload in
            // RefreshIAuctiontems, appended items are not marked new.
            if (m_firstAddedItemFlag == false)
            {
                if (inventoryItem.Info.Type == ItemType.Pet)
                    m_newArrivalPets.Add(inventoryItem.ID);
                else
                    newArrivalItems.Add(inventoryItem.ID);
            }
        }

        // Slots below Costume belong to an equipment slot group. An item equipped in the inactive
        // group keeps IsEquip but is not put into m_equipedItems; only the current group or ALL is
        // slotted. Costume and higher slots are always slotted.
        if (addToEquip && inventoryItem.IsEquip)
        {
            if (inventoryItem.EquipIndex < EquipIndex.Costume)
            {
                // This comparison depends on the ordering of EquipIndex values, with every split
                // slot declared before Costume.
                if (Engine.Instance.CurrentEquipmentSlotGroup == inventoryItem.EquipmentSlotGroup 
                    || inventoryItem.EquipmentSlotGroup == EquipmentSlotGroup.EQUIPMENT_SLOT_ALL)
                {
                    AddToEquip(inventoryItem, ignoreEquipToPlayer);
                }
            }
            else
            {
                AddToEquip(inventoryItem, ignoreEquipToPlayer);
            }
        }

        // The candidate check runs for both appended and replaced items whenever newArrival is
        // true.
        if ( newArrival == true)
            NewArrivalItemBetterEquipedItem(inventoryItem);

        m_dirtyFlag = true;
    }

    /// <summary>
    /// Filters a new item before comparing it: costumes are skipped. If the item's class does not
    /// match the player's, cloaks and anything outside Accessory are skipped, so only accessories
    /// pass for other classes. It must also be in the Equip category, and its RequireLv must not
    /// exceed the player's level. For example, an off-class accessory with RequireLv 30 is dropped
    /// for a level-25 player.
    /// </summary>
    void NewArrivalItemBetterEquipedItem(InventoryItem newItem)
    {
        // 코스츔은 체크 안함
        if (newItem.Info.Category == ItemCategory.Costume) return;
        // 타클 착용 가능한 놈은 다른 장비능력치 상관없이 UI 띄우기
        bool tagCloakUseable = newItem.Info.ClassID.RawValue == Engine.Instance.PlayerInfo.ClassID;
        // 클로크 착용 불가능 시 넘어가기        
        if (!tagCloakUseable && newItem.Info.Type == ItemType.Cloak) return;
        // 대표장비 착용가능 아닌경우 넘어가기
        if (!tagCloakUseable && newItem.Info.Category != ItemCategory.Accessory) return;
        // 장비 아니면 그냥 넘어가기
        if (!ItemTypeHelper.IsInCategory(newItem.Info.Category, ItemCategory.Equip)) return;
        // 유저 레벨보다 높은 렙 요구하면 그냥 넘어가라
        if (newItem.Info.RequireLv > Engine.Instance.PlayerInfo.Level.RawValue) return;

        // The slot compared against is the item's EquipTargetIndex, read through the engine's
        // inventory manager instance.
        InventoryItem equipedItem = Engine.Instance.InventoryManager.GetEquippedItem(newItem.EquipTargetIndex);
        if (equipedItem == null)
        {
            // 이미 담겨있으면
            if (CompareBetterEquipedItems(newItem)) return;
            // An empty target slot makes any item that passed the filters a candidate, unless one
            // is already held for that slot.
            m_betterEquipedItem.Add(newItem);
        }
        // 더 높을때만 처리
        else if (equipedItem.TotalValue < newItem.TotalValue)
        {
            // 이미 담겨있으면
            if (CompareBetterEquipedItems(newItem)) return;
            m_betterEquipedItem.Add(newItem);
        }
    }
    /// <summary>
    /// Returns true when a candidate for the same EquipTargetIndex already exists, which tells the
    /// caller not to add. If the new item's TotalValue is higher, the old entry is removed and the
    /// new one appended. For example, with a held value of 100, a new item at 120 swaps in, while
    /// one at 90 leaves the list unchanged; both return true.
    /// </summary>
    bool CompareBetterEquipedItems(InventoryItem newItem)
    {
        for (int i = 0; i < m_betterEquipedItem.Count; i++)
        {
            if (m_betterEquipedItem[i].EquipTargetIndex == newItem.EquipTargetIndex)
            {
                if (m_betterEquipedItem[i].TotalValue < newItem.TotalValue)
                {
                    m_betterEquipedItem.RemoveAt(i);
                    // The replacement goes to the end of the list, so order reflects when a
                    // candidate was last replaced, not slot order.
                    m_betterEquipedItem.Add(newItem);
                    return true;
                }
                else
                {
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Hands each candidate out once: it returns null for an empty list, otherwise a snapshot
    /// array, and then clears the list.
    /// </summary>
    public InventoryItem[] GetBetterEquipedItem()
    {
        if (m_betterEquipedItem == null || m_betterEquipedItem.Count == 0) return null;

        InventoryItem[] returnData = m_betterEquipedItem.ToArray();
        // Clearing after the copy means a second call returns null until new arrivals add more
        // candidates.
        m_betterEquipedItem.Clear();

        return returnData;
    }
    /// <summary>
    /// Empties the list and then swaps in a fresh instance, so references to the old list obtained
    /// elsewhere stay empty.
    /// </summary>
    public void BetterEquipedItemClear()
    {
        m_betterEquipedItem.Clear();
        m_betterEquipedItem = new List<InventoryItem>();
    }
    /// <summary>
    /// Removes only the first entry with the given ID. It is called after equipping, selling or
    /// disassembling so that an item that was used up or equipped is not offered again.
    /// </summary>
    public void RemoveBetterEquipedItem(ItemID itemID)
    {
        for (int i = 0; i < m_betterEquipedItem.Count; i++)
        {
            if (m_betterEquipedItem[i].ID == itemID)
            {
                m_betterEquipedItem.RemoveAt(i);
                return;
            }
        }
    }

    /// <summary>
    /// Adds each entry without merging; meant for a cleared list such as the StackItemInfoNotify
    /// reload.
    /// </summary>
    public void AddStackItem(StackInventoryItem[] stackInventoryItems)
    {
        for (int i = 0; i < stackInventoryItems.Length; i++)
        {
            AddStackItem(stackInventoryItems[i]);
        }
    }

    /// <summary>
    /// Appends without looking for an existing entry with the same table id, so duplicates are
    /// possible if called twice for one id; RefreshStackItem is the path that merges counts.
    /// </summary>
    public void AddStackItem(StackInventoryItem stackInventoryItem)
    {
        m_stackItemsInBag.Add(stackInventoryItem);
        m_dirtyFlag = true;
    }

    #endregion Method::AddItem

    #region Method::RemoveItem

    public void RemoveItem(ItemID[] itemIDs)
    {
        foreach (ItemID itemID in itemIDs)
        {
            RemoveItem(itemID);
        }
    }

    /// <summary>
    /// Searches regular items first and then pets, and removes the first match only. An equipped
    /// item is unequipped first so the slot array, player visuals and PlayerInfo.EquipItems do not
    /// keep a removed item. An unknown ID changes nothing, not even the dirty flag.
    /// </summary>
    public void RemoveItem(ItemID itemID)
    {
        for (int i = 0; i < m_itemsInBag.Count; i++)
        {
            if (m_itemsInBag[i].ID == itemID)
            {
                // UnEquipItem resolves the item again by ID and clears the slot named by its
                // current EquipIndex.
                if (m_itemsInBag[i].IsEquip)
                    UnEquipItem(m_itemsInBag[i]);

                m_dirtyFlag = true;
                m_itemsInBag.RemoveAt(i);
                return;
            }
        }

        // Reached only when the ID was not in the regular bag.
        for (int i = 0; i < m_petItemInBag.Count; i++)
        {
            if (m_petItemInBag[i].ID == itemID)
            {
                if (m_petItemInBag[i].IsEquip)
                    UnEquipItem(m_petItemInBag[i]);

                m_dirtyFlag = true;
                m_petItemInBag.RemoveAt(i);

                return;
            }
        }
    }

    #endregion Method::RemoveItem

    #region Method::StackItem
    /// <summary>
    /// Sets an absolute count, not a delta. An existing entry is updated in place, or removed when
    /// count is 0. An unknown id with a positive count is appended, and after the initial load any
    /// increase is recorded as a new arrival. remainSec only matters when a new entry is created.
    /// </summary>
    public void RefreshStackItem(StackItemTableID tableId, int count, int remainSec, bool isStorageType = false)
    {
        // An Invalid table id returns before the dirty flag is set.
        if (tableId == StackItemTableID.Invalid)
            return;

        int prevCount = 0;
        bool newAdd = true;

        for (int i = 0; i < m_stackItemsInBag.Count; i++)
        {
            if (m_stackItemsInBag[i].StackItemTableID == tableId)
            {
                // The count before the update is kept for the decrease check below. The line that
                // follows marks an increase on an existing entry as a new arrival.
                prevCount = m_stackItemsInBag[i].Count;
                // 새로운 아이템 추가 판단
                if (m_stackItemsInBag[i].Count < count && m_firstAddedItemFlag == false)
                    newArrivalStackItems.Add(tableId);

                // Removing the entry also clears any equipped or earned potion slot naming it, so
                // those ids never point at a stack item that is no longer held.
                if (count == 0)
                {
                    // Assigning through the property also resets the earned hint for that slot, as
                    // the property setters do.
                    if (m_stackItemsInBag[i].StackItemTableID == EquipPotionItem)
                        EquipPotionItem = StackItemTableID.Invalid;
                    else if (m_stackItemsInBag[i].StackItemTableID == EquipSpecialPotionItem)
                        EquipSpecialPotionItem = StackItemTableID.Invalid;

                    if (m_stackItemsInBag[i].StackItemTableID == EarnedPotion)
                        EarnedPotion = StackItemTableID.Invalid;
                    else if (m_stackItemsInBag[i].StackItemTableID == EarnedSpecialPotion)
                        EarnedSpecialPotion = StackItemTableID.Invalid;

                    // The loop breaks right after this, so removing during the forward scan skips
                    // no element.
                    m_stackItemsInBag.RemoveAt(i);
                }
                else
                {
                    m_stackItemsInBag[i].Count = count;
                }
                newAdd = false;
                break;
            }
        }

        // Earned-potion hint: with a positive count outside storage moves, a Potion-type item in
        // the Potion category becomes the hint while no HP potion is equipped, and the
        // SpecialPotion type works the same way for the special slot. If the count went down, the
        // hint is reset to Invalid whichever id it held.
        if (count > 0 && !isStorageType)//장착해제시점 방어코드(간헐적으로 장착해제 꼬이는 문제)
        {
            StackItemInfo info = StackItemTable.GetInfo(tableId);
            if (EquipPotionItem == StackItemTableID.Invalid && info.StackItemType == StackItemType.Potion)
            {
                if (info.StackItemCategory == StackItemCategory.Potion)
                    EarnedPotion = tableId;

                // prevCount is 0 for a new entry, so only a true decrease clears the hint. For
                // example, going from 5 to 3 sets the hint and then resets it to Invalid within
                // this call.
                if (prevCount > count)
                    EarnedPotion = StackItemTableID.Invalid; //신규 획득물품이 아니라 감소되고있을때 방어코드
            }
            else if (EquipSpecialPotionItem == StackItemTableID.Invalid && info.StackItemType == StackItemType.SpecialPotion)
            {
                if (info.StackItemCategory == StackItemCategory.Potion)
                    EarnedSpecialPotion = tableId;
                if (prevCount > count) //신규 획득물품이 아니라 감소되고있을때 방어코드
                    EarnedSpecialPotion = StackItemTableID.Invalid;
            }
        }

        // newAdd is still true only when no entry matched; an unknown id with a count of 0
        // therefore adds nothing.
        if (newAdd == true && count > 0)
        {
            AddStackItem(new StackInventoryItem(tableId, count, remainSec));

            //새로운 아이템 추가 판단
            if (m_firstAddedItemFlag == false)
                newArrivalStackItems.Add(tableId);
        }

        // Marked dirty on every call with a valid id, even when nothing changed.
        m_dirtyFlag = true;
    }

    /// <summary>
    /// Each entry keeps its own count and RemainSec, and isStorageType stays false, so the
    /// earned-potion hint logic runs for every item.
    /// </summary>
    public void RefreshStackItem(StackInventoryItem[] items)
    {
        for (int i = 0; i < items.Length; i++)
        {
            RefreshStackItem(items[i].StackItemTableID, items[i].Count, items[i].RemainSec);
        }
    }

    #endregion Method::StackItem

    #region Method::Equip/UnEquip
    /// <summary>
    /// Swaps an item in place in the regular bag and throws ArgumentException if the old ID is
    /// missing; pets are not searched. When the old item was equipped, the new one inherits its
    /// EquipIndex, takes over the slot at its EquipTargetIndex and is re-equipped on the Player.
    /// </summary>
    public void ReplaceItem(ItemID oldItemID, InventoryItem newItem)
    {
        int index = FindItemIndexInBag(oldItemID, m_itemsInBag);
        // No list or slot is touched before this check, so a failed lookup leaves the state
        // unchanged.
        if (index == -1)
            throw new System.ArgumentException();

        var oldItem = m_itemsInBag[index];
        bool oldIsEquip = oldItem.IsEquip;
        m_itemsInBag[index] = newItem;

        if (oldIsEquip)
        {
            // The index is copied from the old item before oldItem.UnEquip() is called, the same
            // read-before-unequip order that SwapEquipFlag and RemoveEquip use.
            newItem.EquipIndex = oldItem.EquipIndex;
            oldItem.UnEquip();
        }

        // The slot written is the new item's EquipTargetIndex, not the inherited EquipIndex.
        EquipIndex targetIndex = newItem.EquipTargetIndex;
        bool invisible = Engine.Instance.IsInvisibleEquip(targetIndex);
        if (oldIsEquip)
        {
            m_equipedItems[(int)targetIndex] = newItem;
        }        

        {
            if (oldIsEquip && Engine.Instance.Player != null)
            {
                Engine.Instance.Player.EquipItem(newItem, LoadPolicy.AsyncAsset, invisible: invisible);
            }
        }

        // Rebuilt from the slot array after any slot change, so PlayerInfo always lists the
        // non-null slots in EquipIndex order.
        if (Engine.Instance.PlayerInfo != null)
        {
            Engine.Instance.PlayerInfo.EquipItems = ExtractValidEquipItems();
        }
        m_dirtyFlag = true;
    }

    /// <summary>
    /// Returns the internal slot array itself, with null cells for empty slots; assigning into it
    /// changes the equipped state directly.
    /// </summary>
    public InventoryItem[] EquipedItems()
    {
        return m_equipedItems;
    }

    /// <summary>
    /// Indexes the slot array directly; the result is null for an empty slot.
    /// </summary>
    public InventoryItem GetEquippedItem(EquipIndex equipType)
    {
        return m_equipedItems[(int)equipType];
    }

    /// <summary>
    /// Resolves the buff of the seal stone on the HeirCloak: the socket's stack item, then its
    /// UniqueOption, then the first of OptionValue1 through OptionValue4 whose type is Buff, and
    /// finally that option buff's TypeID in the buff table. Any missing step falls through to the
    /// false return with both outputs null.
    /// </summary>
    public bool TryGetSealInfo(out StackItemInfo stackItemInfo, out BuffData buffData)
    {
        InventoryItem equippedItem = m_equipedItems[(int)EquipIndex.HeirCloak];

        if(equippedItem != null)
        {
            // The length check guards the fixed index, since items may carry fewer socket entries
            // than the seal slot needs.
            if(equippedItem.SocketInfos != null && equippedItem.SocketInfos.Length > SEAL_SLOT_INDEX)
            {
                stackItemInfo = StackItemTable.GetInfo(equippedItem.SocketInfos[SEAL_SLOT_INDEX]);
                if(stackItemInfo != null)
                {
                    OptionTableInfo optionTableInfo = stackItemInfo.UniqueOption;
                    if(optionTableInfo != null)
                    {
                        OptionBuffTableID buffId = OptionBuffTableID.Invalid;
                        // Only the first Buff-typed option value is used; later ones are ignored
                        // even if they are also buffs.
                        if(optionTableInfo.OptionValue1 != null && optionTableInfo.OptionValue1.Type == OptionType.Buff)
                        {
                            buffId = new OptionBuffTableID(optionTableInfo.OptionValue1.IntValue);
                        }
                        else if(optionTableInfo.OptionValue2 != null && optionTableInfo.OptionValue2.Type == OptionType.Buff)
                        {
                            buffId = new OptionBuffTableID(optionTableInfo.OptionValue2.IntValue);
                        }
                        else if(optionTableInfo.OptionValue3 != null && optionTableInfo.OptionValue3.Type == OptionType.Buff)
                        {
                            buffId = new OptionBuffTableID(optionTableInfo.OptionValue3.IntValue);
                        }
                        else if(optionTableInfo.OptionValue4 != null && optionTableInfo.OptionValue4.Type == OptionType.Buff)
                        {
                            buffId = new OptionBuffTableID(optionTableInfo.OptionValue4.IntValue);
                        }
                        // Both out parameters are assigned on every path, as the language
                        // requires, including the success path here.
                        if(buffId != OptionBuffTableID.Invalid)
                        {
                            OptionBuff optionBuff = OptionBuffTable.GetOptionBuff(buffId);
                            buffData = Engine.Instance.DataManager.m_buffTable.GetBuffData(optionBuff.TypeID);
                            return true;
                        }
                    }
                }
            }
        }
        
        stackItemInfo = null;
        buffData = null;
        return false;
    }

    /// <summary>
    /// Looks the item up in the pet list for the Pet slot and in the regular bag otherwise. The ID
    /// must already be present: a missing pet gives null, and a missing bag item gives index -1,
    /// which the list indexer rejects with an exception.
    /// </summary>
    public void EquipItem(ItemID itemID, EquipIndex equipIndex)
    {
        InventoryItem inventoryItem = null;
        if (equipIndex == EquipIndex.Pet)
        {
            inventoryItem = FindPetItem(itemID);
        } else
        {
            int idx = FindItemIndexInBag(itemID, m_itemsInBag);
            inventoryItem = GetBagItem(idx);
        }
        // EquipIndex must be set before AddToEquip, because SwapEquipFlag reads it to choose the
        // slot.
        inventoryItem.EquipIndex = equipIndex;
        AddToEquip(inventoryItem);
    }

    /// <summary>
    /// Checks pets first, then the regular bag, and clears whichever slot the item's current
    /// EquipIndex names. isAll is passed on so RemoveEquip can drop an ALL-group item from both
    /// groups.
    /// </summary>
    public void UnEquipItem(ItemID itemID, bool isAll = false)
    {
        InventoryItem inventoryItem = FindPetItem(itemID);
        if (inventoryItem == null)
        {
            int idx = FindItemIndexInBag(itemID, m_itemsInBag);
            inventoryItem = GetBagItem(idx);
        }
        EquipIndex itemEquipIndex = inventoryItem.EquipIndex;
        RemoveEquip(itemEquipIndex, isAll);
    }

    public void UnEquipItem(InventoryItem bagItem)
    {
        UnEquipItem(bagItem.ID);
    }

    /// <summary>
    /// Adds the equipped HP potion's unique option to the player's OptionManager under
    /// OptionGroup.None and returns the handle. An equipped id that is absent from the stack list
    /// makes the lookup return null.
    /// </summary>
    public IOptionHandle UseHpPotion()
    {
        StackInventoryItem hpPotion = GetStackInventoryItem(m_equipPotion);
        return Engine.Instance.Player.OptionManager.Add(OptionGroup.None, hpPotion.Info.UniqueOptionID);
    }

    /// <summary>
    /// Same as UseHpPotion, for the special potion slot.
    /// </summary>
    public IOptionHandle UseSpecialPotion()
    {
        StackInventoryItem specialPotion = GetStackInventoryItem(m_equipSpecialPotion);
        return Engine.Instance.Player.OptionManager.Add(OptionGroup.None, specialPotion.Info.UniqueOptionID);
    }

    #endregion Method::Equip/UnEquip

    #region Method::Get

    /// <summary>
    /// Positional access with no bounds check; valid indexes run from 0 to StackItemCountInBag - 1.
    /// </summary>
    public StackInventoryItem GetStackInventoryItem(int index)
    {
        return m_stackItemsInBag[index];
    }

    /// <summary>
    /// Linear search that returns the first entry with the table id, or null if none matches.
    /// </summary>
    public StackInventoryItem GetStackInventoryItem(StackItemTableID tableId)
    {
        for(int i = 0 ; i != m_stackItemsInBag.Count ; ++i)
        {
            if(m_stackItemsInBag[i].StackItemTableID == tableId)
            {
                return m_stackItemsInBag[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the first non-limited entry (LimitID == -1) of the given type in list order. Entries
    /// with no Info are skipped rather than dereferenced.
    /// </summary>
    public StackInventoryItem GetStackInventoryItem(StackItemType itemType)
    {
        for (int i = 0; i != m_stackItemsInBag.Count; ++i)
        {
            if (m_stackItemsInBag[i].Info == null)
                continue;

            if (m_stackItemsInBag[i].Info.StackItemType == itemType)
            {
                if(m_stackItemsInBag[i].Info.LimitID == -1)
                    return m_stackItemsInBag[i];
            }
        }
        return null;
    }

    public StackInventoryItem GetStackInventoryItem(StackItemType itemType, GradeType gradeType)
    {
        for (int i = 0; i != m_stackItemsInBag.Count; ++i)
        {
            if (m_stackItemsInBag[i].Info == null)
                continue;

            if (m_stackItemsInBag[i].Info.StackItemType == itemType)
            {
                if (m_stackItemsInBag[i].Info.LimitID == -1)
                {
                    if (m_stackItemsInBag[i].Info.Grade == gradeType)
                        return m_stackItemsInBag[i];
                }
            }
        }

        return null;
    }

    /// <summary>
    /// The counterpart of the lookup by type: only limited entries, those whose LimitID is not -1,
    /// qualify.
    /// </summary>
    public StackInventoryItem GetLimitStackInventoryItem(StackItemType itemType)
    {
        for (int i = 0; i != m_stackItemsInBag.Count; ++i)
        {
            if (m_stackItemsInBag[i].Info == null)
                continue;

            if (m_stackItemsInBag[i].Info.StackItemType == itemType)
            {
                if (m_stackItemsInBag[i].Info.LimitID != -1)
                    return m_stackItemsInBag[i];
            }
        }

        return null;
    }

    public StackInventoryItem GetLimitStackInventoryItem(StackItemType itemType, GradeType gradeType)
    {
        for (int i = 0; i != m_stackItemsInBag.Count; ++i)
        {
            if (m_stackItemsInBag[i].Info == null)
                continue;

            if (m_stackItemsInBag[i].Info.StackItemType == itemType)
            {
                if (m_stackItemsInBag[i].Info.LimitID != -1)
                {
                    if (m_stackItemsInBag[i].Info.Grade == gradeType)
                        return m_stackItemsInBag[i];
                }
            }
        }

        return null;
    }

    public InventoryItem GetBagItem(int index)
    {
        return m_itemsInBag[ index ];
    }

    /// <summary>
    /// Regular bag first, then pets; the result is null only when neither list holds the ID.
    /// </summary>
    public InventoryItem GetBagItem(ItemID itemID)
    {
        int idx = FindItemIndexInBag(itemID, m_itemsInBag);
        if (idx != -1)
        {
            return GetBagItem(idx);
        } else
        {
            return FindPetItem(itemID);
        }
    }

    /// <summary>
    /// Searches the regular bag only and returns the first item with the table id, even if several
    /// copies exist.
    /// </summary>
    public InventoryItem GetBagItem(ItemTableID itemTableID)
    {
        for (int i = 0; i != m_itemsInBag.Count; ++i)
        {
            if (m_itemsInBag[i].ItemTableID == itemTableID)
            {
                return m_itemsInBag[i];
            }
        }
        return null;
    }

    /// <summary>
    /// ItemType.All returns a copy of the whole regular bag. Items added through AddOrAppendItem
    /// with type Pet live in the pet list, so asking for Pet yields an empty array.
    /// </summary>
    public InventoryItem[] ExtractItems(ItemType itemType)
    {
        if (itemType == ItemType.All)
        {
            return m_itemsInBag.ToArray();
        }

        List<InventoryItem> vector = new List<InventoryItem>();
        for (int i = 0; i < m_itemsInBag.Count; ++i)
        {
            InventoryItem invenItem = m_itemsInBag[i];
            if( invenItem.Info.Type == itemType)
            {
                vector.Add(invenItem);
            }
        }

        return vector.ToArray();
    }

    /// <summary>
    /// The Pet category searches the pet list, and every other category searches the regular bag;
    /// membership is decided by ItemTypeHelper.IsInCategory.
    /// </summary>
    public List<InventoryItem> ExtractItems(ItemCategory itemCategory)
    {
        var itemList = itemCategory == ItemCategory.Pet ? m_petItemInBag : m_itemsInBag;

        List<InventoryItem> vector = new List<InventoryItem>();
        for (int i = 0; i < itemList.Count; ++i)
        {
            InventoryItem invenItem = itemList[i];
            if (ItemTypeHelper.IsInCategory(invenItem.Info.Category, itemCategory))
            {
                vector.Add(invenItem);
            }
        }

        return vector;
    }

    public List<InventoryItem> ExtractItemsByItemGrade(GradeType grade)
    {
        List<InventoryItem> vector = new List<InventoryItem>();
        for (int i = 0; i < m_itemsInBag.Count; ++i)
        {
            InventoryItem invenItem = m_itemsInBag[i];
            if (invenItem.Info.Grade == grade)
            {
                vector.Add(invenItem);
            }
        }

        return vector;
    }

    /// <summary>
    /// Compares the integer values of the grade enum, so it relies on higher grades having larger
    /// values.
    /// </summary>
    public List<InventoryItem> ExtractItemsBySelectedGradeOrHigher(GradeType grade)
    {
        List<InventoryItem> vector = new List<InventoryItem>();
        for (int i = 0; i < m_itemsInBag.Count; ++i)
        {
            InventoryItem invenItem = m_itemsInBag[i];
            if ((int)invenItem.Info.Grade >= (int)grade)
            {
                vector.Add(invenItem);
            }
        }

        return vector;
    }

    /// <summary>
    /// The selected grade and above but strictly below Grade_Top, so top-grade items are left out
    /// even when the selected grade is Grade_Top itself.
    /// </summary>
    public List<InventoryItem> ExtractItemsByMakingLegendSelectedGradeOrHigher(GradeType grade)
    {
        List<InventoryItem> vector = new List<InventoryItem>();
        for (int i = 0; i < m_itemsInBag.Count; ++i)
        {
            InventoryItem invenItem = m_itemsInBag[i];
            if ((int)invenItem.Info.Grade >= (int)grade && (int)invenItem.Info.Grade < (int)GradeType.Grade_Top)
            {
                vector.Add(invenItem);
            }
        }

        return vector;
    }

    /// <summary>
    /// Returns 0 for an empty category, and also when every item in it has a RequireLv of 0 or
    /// less.
    /// </summary>
    public int GetHighestRequireLevel(ItemCategory itemCategory)
    {
        var vector = ExtractItems(itemCategory);

        int highestLevel = 0;
        for(int i = 0 ; i < vector.Count; ++i)
        {
            if(vector[i].Info.RequireLv > highestLevel)
            {
                highestLevel = vector[i].Info.RequireLv;
            }
        }
        return highestLevel;
    }

    /// <summary>
    /// All returns a copy of everything, including limited items; a specific type returns only
    /// non-limited items of that type.
    /// </summary>
    public StackInventoryItem[] ExtractStackItems(StackItemType stackItemType)
    {
        if(stackItemType == StackItemType.All)
        {
            return m_stackItemsInBag.ToArray();
        }

        List<StackInventoryItem> vector = new List<StackInventoryItem>();
            
        for (int i = 0 ; i < m_stackItemsInBag.Count ; ++i)
        {
            StackInventoryItem stackItem = m_stackItemsInBag[i];
            if(stackItem.Info.StackItemType == stackItemType && stackItem.Info.LimitID == -1)
            {
                vector.Add(stackItem);
            }
        }
        return vector.ToArray();
    }

    /// <summary>
    /// For a specific category, limited items are excluded unless widthLimitItem is true.
    /// </summary>
    public List<StackInventoryItem> ExtractStackItems(StackItemCategory stackItemCategory, bool widthLimitItem = false)
    {
        if (stackItemCategory == StackItemCategory.All)
        {
            // The All path returns the live internal list, ignores widthLimitItem and includes
            // limited items; changing the returned list changes the inventory.
            return m_stackItemsInBag;
        }

        List<StackInventoryItem> stackItemList = new List<StackInventoryItem>();
        for (int i = 0; i < m_stackItemsInBag.Count; ++i)
        {
            StackInventoryItem stackItem = m_stackItemsInBag[i];
            if (!widthLimitItem && stackItem.Info.LimitID != -1)
                continue;

            if (stackItem.Info.StackItemCategory == stackItemCategory)
            {
                stackItemList.Add(stackItem);
            }
        }

        return stackItemList;
    }

    /// <summary>
    /// Filters by category, including limited items, then swaps the entry matching item's table id
    /// into position 0. For example, [A, B, C] with item C becomes [C, B, A]. The All path returns
    /// the internal list without reordering.
    /// </summary>
    public List<StackInventoryItem> ExtractStackItems(StackItemCategory stackItemCategory, StackInventoryItem item)
    {
        if (stackItemCategory == StackItemCategory.All)
        {
            return m_stackItemsInBag;
        }

        List<StackInventoryItem> vector = new List<StackInventoryItem>();
        for (int i = 0; i < m_stackItemsInBag.Count; ++i)
        {
            StackInventoryItem stackItem = m_stackItemsInBag[i];
            if (stackItem.Info.StackItemCategory == stackItemCategory)
            {
                vector.Add(stackItem);
            }
        }

        // Only the first match is swapped; if item is not in the category, the order is left
        // unchanged.
        for (int i = 0; i < vector.Count; i++)
        {
            if(vector[i].StackItemTableID == item.StackItemTableID)
            {
                var temp = vector[0];
                vector[0] = vector[i];
                vector[i] = temp;
                break;
            }
        }

        return vector;
    }

    /// <summary>
    /// Exact grade, matching type or any type for ItemType.All, and not equipped. Pets and item
    /// locks are not considered by this overload.
    /// </summary>
    public ItemID[] InventoryManagerGradeFillter(GradeType value, ItemType type)
    {
        List<ItemID> SelectedIds = new List<ItemID>();
        for (int i = 0; i < m_itemsInBag.Count; i++)
        {
            if (m_itemsInBag[i].Info.Grade == value)
            {
                if(m_itemsInBag[i].Info.Type == type || type == ItemType.All)
                {
                    if (m_itemsInBag[i].IsEquip == false)
                        SelectedIds.Add(m_itemsInBag[i].ID);
                }
            }
        }
        return SelectedIds.ToArray();
    }

    // tab에 넣을 아이템 전체가 SelectableItemIDsVector로 들어옴.// 빵판에서 사용하는 함수
    public ItemID[] InventoryManagerGradeFillter(GradeType value, ItemTab tab, bool canDisassembleFillter = false, int limitLevel = 0)
    {
        // Each check below rejects an item outright: equip capability must agree with the tab, the
        // grade must match exactly, the item must be unequipped and in the tab's category, and it
        // must be neither an HeirEquip nor a limited item.
        var itemList = (ItemCategory)tab.Category == ItemCategory.Pet ? m_petItemInBag : m_itemsInBag;

        List<ItemID> SelectedIds = new List<ItemID>();
        for (int i = 0; i < itemList.Count; i++)
        {
            // 조건이 ItemTab에서 거의 대부분을 찾아내지만, ItemCategory가 UserItem인 게 무조건 장비라는 보장이 없으니... 이런식으로 한번더 필터링.
            if (ItemTypeHelper.CanEquip(itemList[i].Info.Category) != tab.IsEquip)
                continue;

            if (value != itemList[i].Info.Grade)
                continue;

            if (itemList[i].IsEquip)
                continue;

            if (!ItemTypeHelper.IsInCategory(itemList[i].Info.Category, (ItemCategory)tab.Category))
                continue;

            // 개인상점에는 표시하지 않음.
            if (itemList[i].Info.NativeCategory == ItemCategory.HeirEquip)
                continue;

            if (itemList[i].Info.LimitID != -1)
                continue;

            // Locked items are never selected, which is how ReqLockItem keeps an item out of bulk
            // selection.
            if (itemList[i].ItemLock == false)
            {
                if (canDisassembleFillter)
                {
                    // The level bound is strict and defaults to 0, so with the default nothing is
                    // selected unless RequireLv is negative. For example, limitLevel 30 admits
                    // items with RequireLv up to 29. Disassembly mode also needs a DisassembleID
                    // other than -1.
                    if (itemList[i].Info.DisassembleID != -1 && limitLevel > itemList[i].Info.RequireLv)
                    {
                        SelectedIds.Add(itemList[i].ID);
                    }
                }
                else
                {
                    if (limitLevel > itemList[i].Info.RequireLv)
                    {
                        SelectedIds.Add(itemList[i].ID);
                    }
                }
            }
        }
        return SelectedIds.ToArray();
    }

    // 아이템 ID를 통해 리스트에서 위치 검사
    private int FindItemIndexInBag( ItemID itemID, List<InventoryItem> itemList )
    {
        for (int i = 0; i < itemList.Count; ++i)
        {
            InventoryItem invenItem = itemList[i];
            if (invenItem.ID == itemID)
            {
                return i;
            }
        }
        return -1;
    }
    #endregion Get

    #region Method::UpdateInventory

    /// <summary>
    /// Common path for placing an item in its slot. It records the slot, updates the Player's
    /// visual unless ignoreEquipToPlayer is set or no Player exists, and rebuilds
    /// PlayerInfo.EquipItems.
    /// </summary>
    void AddToEquip(InventoryItem bagItem, bool ignoreEquipToPlayer = false)
    {
        EquipIndex equipIndex = bagItem.EquipIndex;
        // The item's EquipIndex must already name the target slot; SwapEquipFlag reads it to
        // choose the slot.
        SwapEquipFlag(bagItem);

        // Visibility is decided from the slot index captured before the swap.
        bool isInvisibleItem = Engine.Instance.IsInvisibleEquip(equipIndex);
        if (Engine.Instance.Player != null && ignoreEquipToPlayer == false)
        {
            Engine.Instance.Player.EquipItem(bagItem, LoadPolicy.AsyncAsset, invisible: isInvisibleItem);
        }

        if (Engine.Instance.PlayerInfo != null)
        {
            Engine.Instance.PlayerInfo.EquipItems = ExtractValidEquipItems();
        }
    }

    /// <summary>
    /// Puts newEquipItem into the slot named by its EquipIndex and settles slot groups. The
    /// previous occupant is unequipped. If it was ALL, it moves to whichever of A and B is not
    /// current and keeps its EquipIndex, so it stays worn in the other set; otherwise its group
    /// becomes INVALID.
    /// </summary>
    void SwapEquipFlag(InventoryItem newEquipItem)
    {
        EquipIndex currentIndex = newEquipItem.EquipIndex;
        // __MAX and ChangeRecipeUI are not real slots, so nothing is written and the dirty flag is
        // left alone.
        if (currentIndex == EquipIndex.__MAX || currentIndex == EquipIndex.ChangeRecipeUI)
        {
            return;
        }

        InventoryItem oldEquipItem = m_equipedItems[(int)currentIndex];
        if (oldEquipItem != null)
        {
            oldEquipItem.UnEquip();

            EquipmentSlotGroup itemLastEquipGroup = oldEquipItem.EquipmentSlotGroup;
            // Example: the current group is A and the old occupant was ALL; it becomes B, still
            // holding this index, so switching to group B equips it again.
            if (itemLastEquipGroup == EquipmentSlotGroup.EQUIPMENT_SLOT_ALL)
            {
                if (Engine.Instance.CurrentEquipmentSlotGroup == EquipmentSlotGroup.EQUIPMENT_SLOT_A)
                {
                    oldEquipItem.EquipmentSlotGroup = EquipmentSlotGroup.EQUIPMENT_SLOT_B;
                    oldEquipItem.EquipIndex = currentIndex;
                }
                else
                {
                    oldEquipItem.EquipmentSlotGroup = EquipmentSlotGroup.EQUIPMENT_SLOT_A;
                    oldEquipItem.EquipIndex = currentIndex;
                }
            }
            else
            {
                oldEquipItem.EquipmentSlotGroup = EquipmentSlotGroup.INVALID_EQUIPMENT_SLOT_GROUP;
            }
        }

        // The slot now references the new item, so the old one stays only in the bag.
        m_equipedItems[(int)currentIndex] = newEquipItem;

        // Re-applied after the occupant was unequipped, so the index holds even if the new item is
        // the same object that was just unequipped.
        newEquipItem.EquipIndex = currentIndex;
        // 공격력 150~189, 장신구 170~172번, 주무기 150~189번 착용시 & 그이후 장비항목은 ALL
        if (newEquipItem.EquipIndex < EquipIndex.Costume)
        {
            // 현재 슬롯이 A이고, 장비 슬롯이 B로 착용시도하는 경우 EquipmentSlotGroup.ALL이 세팅됨
            // 이건 신규 장비 슬롯 컨셉이 나온 지금의 기준으로는 문제가 되지만 현재 사용하는 부분이 없고,
            // 처리하는 부분이 까다로와서 그대로 두려고 합니다.
            // 해당 부분을 처리하려면 아마 가지고 있는 세팅 정보를 받아와서 처리하는 코드가 필요할 것으로 판단됩니다.
            switch(newEquipItem.EquipmentSlotGroup)
            {
                // A first-time equip joins the currently active group.
                case EquipmentSlotGroup.INVALID_EQUIPMENT_SLOT_GROUP:
                    newEquipItem.EquipmentSlotGroup = Engine.Instance.CurrentEquipmentSlotGroup;
                    break;
                case EquipmentSlotGroup.EQUIPMENT_SLOT_A:
                case EquipmentSlotGroup.EQUIPMENT_SLOT_B:
                    // An item tagged with the active group keeps it, while one tagged with the
                    // other group becomes ALL, meaning it is worn in both sets from now on.
                    if (Engine.Instance.CurrentEquipmentSlotGroup == newEquipItem.EquipmentSlotGroup)
                    {
                        newEquipItem.EquipmentSlotGroup = Engine.Instance.CurrentEquipmentSlotGroup;
                    }
                    else
                    {
                        newEquipItem.EquipmentSlotGroup = EquipmentSlotGroup.EQUIPMENT_SLOT_ALL;
                    }
                    break;
                // An item already marked ALL, or any other value, reaches this branch, which only
                // logs and leaves the group unchanged.
                default:
                    UnityEngine.Debug.Log("SwapEquipFlag EquipmentSlotGroup Error");
                    break;
            }
        }
        else
        {
            // Costume and later slots are not split by group, so they always carry INVALID.
            newEquipItem.EquipmentSlotGroup = EquipmentSlotGroup.INVALID_EQUIPMENT_SLOT_GROUP;
        }

        m_dirtyFlag = true;
    }

    /// <summary>
    /// Clears one slot. ChangeRecipeUI and empty slots are ignored without setting the dirty flag.
    /// Otherwise the item is unequipped, its slot group is adjusted, and the slot, the Player's
    /// visual and PlayerInfo.EquipItems are cleared or rebuilt.
    /// </summary>
    void RemoveEquip(EquipIndex equipIndex, bool isAll = false)
    {
        if(equipIndex == EquipIndex.ChangeRecipeUI)
        {
            return;
        }

        InventoryItem targetItem = m_equipedItems[(int)equipIndex];
        if(targetItem == null)
        {
            return;
        }

        targetItem.UnEquip();

        // An ALL item removed from the active set moves to the other set and keeps its index. For
        // example, with group B current it becomes A and is still considered worn there.
        EquipmentSlotGroup itemLastEquipGroup = targetItem.EquipmentSlotGroup;
        if (itemLastEquipGroup == EquipmentSlotGroup.EQUIPMENT_SLOT_ALL)
        {
            if (Engine.Instance.CurrentEquipmentSlotGroup == EquipmentSlotGroup.EQUIPMENT_SLOT_A)
            {
                targetItem.EquipmentSlotGroup = EquipmentSlotGroup.EQUIPMENT_SLOT_B;
                targetItem.EquipIndex = equipIndex;
            }
            else
            {
                targetItem.EquipmentSlotGroup = EquipmentSlotGroup.EQUIPMENT_SLOT_A;
                targetItem.EquipIndex = equipIndex;
            }

            // isAll overrides the move above, so the item leaves both sets with EquipIndex None.
            if (isAll)
            {
                targetItem.EquipmentSlotGroup = EquipmentSlotGroup.INVALID_EQUIPMENT_SLOT_GROUP;
                targetItem.EquipIndex = EquipIndex.None;
            }
        }
        else
        {
            targetItem.EquipmentSlotGroup = EquipmentSlotGroup.INVALID_EQUIPMENT_SLOT_GROUP;

        }

        // The slot is cleared only after the item's own fields are settled, since the code above
        // reads the item through this slot.
        m_equipedItems[(int)equipIndex] = null;
        m_dirtyFlag = true;

        {
            if (Engine.Instance.Player != null)
                Engine.Instance.Player.UnEquipItem(equipIndex);
        }

        if (Engine.Instance.PlayerInfo != null)
        {
            Engine.Instance.PlayerInfo.EquipItems = ExtractValidEquipItems();
        }
    }

    /// <summary>
    /// Returns the non-null slots in EquipIndex order; an empty loadout yields an empty array,
    /// never null.
    /// </summary>
    InventoryItem[] ExtractValidEquipItems()
    {
        List<InventoryItem> itemVector = new List<InventoryItem>();

        for (int i = 0; i < m_equipedItems.Length; ++i)
        {
            InventoryItem foundItem = m_equipedItems[i];
            if (foundItem != null)
            {
                itemVector.Add(foundItem);
            }
        }

        return itemVector.ToArray();
    }

    /// <summary>
    /// Reloads the Player's visual for an equipped item, for example after a socket change, by
    /// unequipping and re-equipping its target slot. The slot array is not changed, and unequipped
    /// items are ignored.
    /// </summary>
    public void RefreshEquip(InventoryItem inventoryItem)
    {
        if (inventoryItem.IsEquip == false)
            return;

        EquipIndex targetIndex = inventoryItem.EquipTargetIndex;

        if (Engine.Instance.Player != null)
        {
            bool isInvisibleEquip = Engine.Instance.IsInvisibleEquip(targetIndex);
            Engine.Instance.Player.UnEquipItem(targetIndex);
            Engine.Instance.Player.EquipItem(inventoryItem, LoadPolicy.AsyncAsset, invisible: isInvisibleEquip);
        }
    }

    /// <summary>
    /// Rebuilds every slot below Costume for the given group from regular bag items tagged with
    /// that group or ALL, using each item's EquipIndex. Slots with no match are emptied and their
    /// visuals removed. Costume and later slots, and pets, are left untouched.
    /// </summary>
    public void SetChangeSlotEquipItems(EquipmentSlotGroup fillterSlotGroup)
    {
        InventoryItem[] newEquipedItems = new InventoryItem[(int)EquipIndex.Costume];

        for (int i = 0; i < m_itemsInBag.Count; ++i)
        {
            // If two bag items claim the same index, the one later in the bag wins.
            if (m_itemsInBag[i].EquipmentSlotGroup == fillterSlotGroup || m_itemsInBag[i].EquipmentSlotGroup == EquipmentSlotGroup.EQUIPMENT_SLOT_ALL)
            {
                EquipIndex equipIndex = m_itemsInBag[i].EquipIndex;
                if (equipIndex < EquipIndex.Costume)
                {
                    newEquipedItems[(int)equipIndex] = m_itemsInBag[i];
                }
            }
        }
        
        // Slot updates and player visuals are applied in a second pass, so the array never holds a
        // half-built mix of old and new sets.
        for (int i = 0; i < (int)(EquipIndex.Costume); i++)
        {
            if(newEquipedItems[i] != null)
            {
                bool isInvisibleEquip = Engine.Instance.IsInvisibleEquip(newEquipedItems[i].EquipIndex);
                m_equipedItems[i] = newEquipedItems[i];

                if (Engine.Instance.Player != null)
                {
                    Engine.Instance.Player.EquipItem(newEquipedItems[i], LoadPolicy.AsyncAsset, invisible: isInvisibleEquip);
                }
            }
            else
            {
                m_equipedItems[i] = null;

                if (Engine.Instance.Player != null)
                    Engine.Instance.Player.UnEquipItem((EquipIndex)i);
            }
        }

        if (Engine.Instance.PlayerInfo != null)
        {
            Engine.Instance.PlayerInfo.EquipItems = ExtractValidEquipItems();
        }
    }
    #endregion Method::UpdateInventory

    #region Method::Purchase
    /// <summary>
    /// Compares the price with the balance for the purchase type and returns true when it is
    /// affordable. For example, a price of 500 Gold against 300 Gold returns false. Types not
    /// listed always return true. On failure it can open the not-enough dialog, with OnClickCencel
    /// used for both of its callbacks.
    /// </summary>
    public bool CanBuy(int Price, PurchaseType type, bool withDialog = false, System.Action OnClickCencel = null)
    {
        switch(type)
        {
            case PurchaseType.Gem:
                if(Price <= CurrentGem.RawValue)
                    return true;
            break;
            case PurchaseType.Gold :
                if (Price <= CurrentGold.RawValue)
                    return true;
            break;
            case PurchaseType.HonorPoint:
                if (Price <= CurrentHonor)
                    return true;
                break;
            case PurchaseType.GuildPoint:
                var guildMemberinfo = Engine.Instance.GuildManager.GetMyGuildMemberInfo();
                if (Price <= guildMemberinfo.GuildPoint)
                    return true;
                break;
            case PurchaseType.GuildGold:
                GuildInfo info;
                Engine.Instance.GuildManager.GetMyGuildInfo(out info);
                if (Price <= info.GuildGold)
                    return true;
                break;
            case PurchaseType.Akkad:
                if (Price <= CurrentAkkad)
                    return true;
                break;
            default :
                // Returns directly, so unhandled purchase types never show the dialog.
                return true;
        }

        // Reached only when a listed currency falls short, because every affordable case has
        // already returned.
        if (withDialog)
        {
            Engine.Instance.UIContainer.CreateNotEnoughGoodsDialog(0, type, Price, OnClickCencel, OnClickCencel);
        }

        return false;
    }

    /// <summary>
    /// A null shop item returns false without any dialog.
    /// </summary>
    public bool CanBuy(ShopItemInfo shopItemInfo, bool withDialog = false, System.Action OnClickCencel = null)
    {
        if (shopItemInfo == null) return false;
        return CanBuy(shopItemInfo.Price, shopItemInfo.PurchaseType, withDialog, OnClickCencel);
    }
    #endregion Method::Purchase

    #region Method::InventoryListRefresh
    /// <summary>
    /// The callback for the refresh run started by InitRefreshAuctionItems; it is invoked at most
    /// once and then cleared.
    /// </summary>
    System.Action m_finishCallback;
    public void InitRefreshAuctionItems(AuctionItemType _itemType, System.Action _finishCallbak)
    {
        m_refreshedAuctionItemType = _itemType;
        m_finishCallback = _finishCallbak;
    }

    /// <summary>
    /// ORs in one packet's bit. Once the mask equals All, the finish callback runs and is cleared,
    /// and later calls return at once. For example, starting from None: Inventory gives 1,
    /// StackItem gives 3, Gem gives 7, and the callback fires. None leaves the mask unchanged.
    /// </summary>
    public void SetAuctionItemType(AuctionItemType _itemType)
    {
        if (m_refreshedAuctionItemType == AuctionItemType.All) return;

        m_refreshedAuctionItemType |= _itemType;

        // Starting from a mask that is already All skips the callback entirely, because the early
        // return above catches it.
        if (m_refreshedAuctionItemType == AuctionItemType.All && m_finishCallback != null)
        {
            m_finishCallback();
            m_finishCallback = null;
        }
    }

    /// <summary>
    /// Applies a full refresh from one notify packet and then reports its flag to
    /// SetAuctionItemType. Packet IDs not handled below report None.
    /// </summary>
    public void RefreshIAuctiontems(IPacket _packet)
    {
        AuctionItemType auctionItemType = AuctionItemType.None;
        switch (_packet.ID)
        {
            case PacketID.InventoryInfoNotify:
            {
                // The full reload clears the regular bag and every equip slot. The pet list is not
                // cleared here, so pets and the Pet slot must be refreshed elsewhere.
                m_itemsInBag.Clear();
                for(int i = 0 ; i < (int)EquipIndex.__MAX ; ++i)
                {
                    m_equipedItems[i] = null;
                }
                m_dirtyFlag = true;

                // The flag is raised around the reload so loaded items are not recorded as new
                // arrivals, then dropped so later additions are. Equipped items are slotted again
                // because AddOrAppendItem runs with addToEquip true.
                m_firstAddedItemFlag = true;
                newArrivalItems.Clear();
            
                var packet = _packet as InventoryInfoNotifyPacket;
                AddOrAppendItem(packet.InventoryItems);
                auctionItemType = AuctionItemType.Inventory;

                // From here on, AddOrAppendItem and RefreshStackItem start recording new arrivals.
                m_firstAddedItemFlag = false;
            }
            break;

            case PacketID.StackItemInfoNotify:
            {
                m_stackItemsInBag.Clear();
                m_dirtyFlag = true;

                m_firstAddedItemFlag = true;
                newArrivalStackItems.Clear();

                var packet = _packet as StackItemInfoNotifyPacket;
                AddStackItem(packet.StackInventoryItems);
                auctionItemType = AuctionItemType.StackItem;

                m_firstAddedItemFlag = false;
            }
            break;

            // Assigning through the property raises InventoryChanged as well.
            case PacketID.GemInfoNotify:
            {
                var packet = _packet as GemInfoNotifyPacket;
                this.CurrentGem = packet.Gem;
                auctionItemType = AuctionItemType.Gem;
            }
            break;
        }

        SetAuctionItemType(auctionItemType);
    }
    #endregion Method::InventoryListRefresh

    #region Method::Socket

    /// <summary>
    /// Shows the bag expansion offer. The cost grows with each expansion: the per-expansion gem
    /// cost times (expansions done + 1), so with a cost of 100 and 2 expansions done it is 300.
    /// ReqExntentInventorySize recomputes and checks the cost on confirm.
    /// </summary>
    public void OnExtentInventorySize()
    {
        int UsingGemToExpansion = FormulaTable.Get(FormulaDataTitle.Default_Inven_Expansion_Using_Gem).Value;
        int DefaultInventoryCount = FormulaTable.Get(FormulaDataTitle.Default_Inventory_Count).Value;
        int InventoryAddCount = FormulaTable.Get(FormulaDataTitle.Inventory_Add_Count).Value;
        int Max_Inventory_Expansion_Count = FormulaTable.Get(FormulaDataTitle.Max_Inventory_Expansion_Count).Value;
        // The message argument is the maximum capacity, the default count plus the add count times
        // the maximum number of expansions.
        int totalCost = (UsingGemToExpansion) * (InventoryExpansionCount + 1);
        // The dialog text shows the current total, the total after one more expansion, and the
        // gain.
        string message = UIStringDatas.GetStringData(UIStringDatas.StringData.BagExtendsCount, DefaultInventoryCount + InventoryAddCount * Max_Inventory_Expansion_Count);

        string title = UIStringDatas.GetStringData(UIStringDatas.StringData.Notice);
        string labelName = UIStringDatas.GetStringData(UIStringDatas.StringData.Extention);

        string inventoryCountChange = string.Format("{0}[e9eced] {1} >> {2} [-] [7aa420]( +{3} )[-]",
                                                     message, 
                                                     TotalInventoryCount,
                                                     TotalInventoryCount + InventoryAddCount,
                                                     InventoryAddCount);

        Engine.Instance.UIContainer.CreateGoodsDialog(0, title, labelName, inventoryCountChange, Util.GetCurrencyFormat(totalCost), PurchaseType.Gem, () =>
        {
            ReqExntentInventorySize(ExpansionType.EXPANSION_TYPE_ITEM);
        });
    }

    /// <summary>
    /// Runs after the ack has stored the new expansion count, so the totals shown already include
    /// this expansion.
    /// </summary>
    void OnExpansionResult(ExpansionType type)
    {
        string messageText = string.Empty;
        if (type == ExpansionType.EXPANSION_TYPE_ITEM)
        {
            messageText = UIStringDatas.GetStringData(UIStringDatas.StringData.BagExtendsConfirm, Engine.Instance.InventoryManager.TotalInventoryCount);
        }
        else
        {
            messageText = UIStringDatas.GetStringData(UIStringDatas.StringData.PetBagExtendsConfirm, Engine.Instance.InventoryManager.TotalPetInventoryCount);
        }

        Engine.Instance.UIContainer.CreateDialog(0, UIStringDatas.GetStringData(UIStringDatas.StringData.SystemDialogNotice), UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm), messageText);
    }
    

    /// <summary>
    /// Locks the item so that ReqUninstallSocket can read its ID from m_lockedItemID. The lock is
    /// cleared in that request's callback, or when the dialog is cancelled or the gold is short
    /// and no request is sent. The cost is the sum of RemoveGold for the chosen socket indexes,
    /// adjusted by event.
    /// </summary>
    public void UnInstallSocket( byte[] values, ItemID item )
    {
        // The lock is taken before the dialog appears; cancelling runs UnlockInventory, so every
        // exit path releases it.
        LockInventory(item);
        InventoryItem invItem = Engine.Instance.InventoryManager.GetBagItem( item );
        int DefaultCost = 0;
        for(int i = 0; i < values.Length; i++)
        {
            byte index = values[i];
            // Every byte in values must be a valid index into the item's SocketInfos. For example,
            // two sockets with RemoveGold of 100 and 150 give a DefaultCost of 250 before the
            // event adjustment.
            DefaultCost += StackItemTable.GetInfo(invItem.SocketInfos[index]).RemoveGold;
        }
        // The event-adjusted figure is both the amount shown in the dialog and the amount sent
        // with the request.
        int needCost = UIUnitConverter.GetCostWithCheckEvent(ServerEventType.Rune_Remove, DefaultCost);
        Engine.Instance.UIContainer.CreateGoodsDialog(0, UIStringDatas.GetStringData(UIStringDatas.StringData.RemoveRune), UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm), UIStringDatas.GetStringData(UIStringDatas.StringData.SocketItemRemoveCostGold), Util.GetCurrencyFormat(needCost), PurchaseType.Gold, () =>
        {
            // Gold is checked again when the player confirms, because the balance may have changed
            // while the dialog was open.
            if (needCost > Engine.Instance.InventoryManager.CurrentGold.RawValue)
            {
                Engine.Instance.UIContainer.CreateNotEnoughGoodsDialog(0, PurchaseType.Gold, needCost, null, null);
                UnlockInventory();
                return;
            }
            ReqUninstallSocket(needCost,values);
        }, UnlockInventory);
    }

    #endregion Method::Socket

    #region Method::Disassemble
    /// <summary>
    /// Pops one reward and opens its dialog, then subscribes itself to that dialog's OnDispose, so
    /// closing each dialog shows the next until the queue is empty.
    /// </summary>
    void DequeueDisassembleItems()
    {
        if (m_disassembleStackItem.Count > 0)
        {
            StackInventoryItem stackInvenItem = m_disassembleStackItem.Dequeue();
            GachaResult rewardGacha = new GachaResult();
 
            {
                rewardGacha.GachaType = GachaType.Stack_Item;
                rewardGacha.Value = stackInvenItem.StackItemTableID.RawValue;
                rewardGacha.StackCount = stackInvenItem.Count;
            }

            // Pet upgrade materials are reported with the pet evolution cause, and every other
            // stack type with the disassembly cause.
            ItemRewardCompleteDialog rewardComplete = Engine.Instance.UIContainer.CreateItemRewardCompleteDialog(stackInvenItem.Info.StackItemType != StackItemType.PetUpgradeMaterial ? GetItemCause.DISASSEMBLE : GetItemCause.PET_EVOLUTION, rewardGacha, null);
            
            AudioController.Play("UI_Itemdisassemble_Button");

            // The chain stops on its own: the next call finds the queue empty and opens nothing.
            rewardComplete.OnDispose += DequeueDisassembleItems;
        }
    }
    #endregion

    /// <summary>
    /// Plays the item level-up scene using the event sockets and timings of the current logic
    /// script, then passes onComplete to StartScenePlay.
    /// </summary>
    public void OnItemLevelupSuccess(System.Action onComplete)
    {
        EventReceiveSocket[] itemLevelupEventSockets = null;
        EventReceiveSocket[] itemLevelupAbortEventSockets = null;
        float itemLevelupPlaySec = 0;
        float itemLevelupCancelBlockSec = 0;

        var hudScene = Engine.Instance.UIContainer.HudScene;
        if (hudScene is VillageHUDScene)
        {
            var village = m_baseLogicScript as Assets.Script.VillageLogicScript;
            if (village != null)
            {
                itemLevelupEventSockets = village.m_itemLevelupEventSockets;
                itemLevelupAbortEventSockets = village.m_itemLevelupAbortEventSockets;
                itemLevelupPlaySec = village.m_itemLevelupPlaySec;
                itemLevelupCancelBlockSec = village.m_itemLevelupCancelBlockSec;
            }

            // In the village HUD, a campfire logic script replaces values taken from a village
            // script, because this check runs second.
            var campfire = m_baseLogicScript as Assets.Script.CampFireLogicScript;
            if (campfire != null)
            {
                itemLevelupEventSockets = campfire.m_itemLevelupEventSockets;
                itemLevelupAbortEventSockets = campfire.m_itemLevelupAbortEventSockets;
                itemLevelupPlaySec = campfire.m_itemLevelupPlaySec;
                itemLevelupCancelBlockSec = campfire.m_itemLevelupCancelBlockSec;
            }
        }
        else if (hudScene is CampFireHUDScene)
        {
            var campfire = m_baseLogicScript as Assets.Script.CampFireLogicScript;
            if (campfire != null)
            {
                itemLevelupEventSockets = campfire.m_itemLevelupEventSockets;
                itemLevelupAbortEventSockets = campfire.m_itemLevelupAbortEventSockets;
                itemLevelupPlaySec = campfire.m_itemLevelupPlaySec;
                itemLevelupCancelBlockSec = campfire.m_itemLevelupCancelBlockSec;
            }
        }

        // With no sockets configured, it returns without starting the scene, so onComplete is not
        // called in that case.
        if (itemLevelupEventSockets == null || itemLevelupEventSockets.Length == 0)
            return;

        foreach (EventReceiveSocket socket in itemLevelupEventSockets)
        {
            socket.Activate(Engine.Instance.Player, m_baseLogicScript.gameObject);
        }

        // The coroutine runs on the HUD scene, so it stops if that scene object is destroyed.
        hudScene.StartCoroutine(
            m_baseLogicScript.StartScenePlay(
                itemLevelupPlaySec, 
                itemLevelupCancelBlockSec, onComplete, itemLevelupAbortEventSockets
                )
            );
    }

    /// <summary>
    /// Polling point that collapses every change since the last call into one OnRefreshInventory
    /// event.
    /// </summary>
    public void UpdateFlag()
    {
        if (DirtyFlag)
        {
            if (OnRefreshInventory != null)
            {
                OnRefreshInventory();
            }

            // Both flags are cleared only when the inventory was dirty, so LockPosition can
            // outlive a refresh that did not happen.
            ClearDirty();
            ClearLockPosition();
        }
    }

    //장비 갱신
    public bool IsExistExpiredEquipItems()
    {
        //장비
        for (int i = 0; i < m_equipedItems.Length; i++)
        {
            // Scans every slot; empty slots and items without Info are skipped.
            InventoryItem item = m_equipedItems[i];
            if (item == null) continue;
            if (item.Info == null) continue;

            // The equipped HP and special potions are checked too, and a missing stack entry for
            // either counts as not expired.
            if (item.IsExpired())
                return true;
        }

        //소모품
        StackInventoryItem hpPotion = GetStackInventoryItem(m_equipPotion);
        if(hpPotion != null)
        {
            if (hpPotion.IsExpired())
                return true;
        }

        StackInventoryItem spPotion = GetStackInventoryItem(m_equipSpecialPotion);
        if (spPotion != null)
        {
            if (spPotion.IsExpired())
                return true;
        }
        return false;
    }

    /// <summary>
    /// Looks for a limited socket stone whose FinishDay has passed, on equipped items that are
    /// themselves not expired. Unknown and non-limited stones are skipped.
    /// </summary>
    public bool IsExistExpiredSocket()
    {
        for(int i=0;i<m_equipedItems.Length;i++)
        {
            InventoryItem item = m_equipedItems[i];
            if (item == null) continue;
            if (item.Info == null) continue;
            // Expired items are left to IsExistExpiredEquipItems, so their sockets are not checked
            // here.
            if (item.IsExpired()) continue;

            for(int j=0;j<item.SocketInfos.Length;j++)
            {
                var socket = StackItemTable.GetInfo(item.SocketInfos[j]);
                if (socket == null) continue;
                if (socket.LimitID == -1) continue;

                // A stone is expired once the game time is strictly past its FinishDay.
                if (Util.GetGameTimeSince() > socket.LimitInfo.FinishDay)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Applies the same expiry rule as IsExistExpiredSocket to stones in the player's sealed books,
    /// skipping null books, unknown stones and non-limited stones.
    /// </summary>
    public bool IsExistExpiredSealedBookSocket()
    {
        var sealedBooks = Assets.Script.Engine.Engine.Instance.PlayerInfo.SealedBookInfos;
        foreach(var sealedBook in sealedBooks)
        {
            if(sealedBook == null)
            {
                continue;
            }

            for(int j=0;j<sealedBook.SealedBookStones.Length;j++)
            {
                var stone = StackItemTable.GetInfo(sealedBook.SealedBookStones[j]);
                if (stone == null || stone.LimitID == -1)
                {
                    continue;
                }
                if (Util.GetGameTimeSince() > stone.LimitInfo.FinishDay)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Collects the IDs of expired equipped items and asks the server to unequip them all in one
    /// request.
    /// </summary>
    public void OnUnEquipExpriedItems()
    {
        List<ItemID> expiredList = new List<ItemID>();
        for (int i = 0; i < m_equipedItems.Length; i++)
        {
            InventoryItem item = m_equipedItems[i];
            if (item != null && item.IsExpired())
            {
                expiredList.Add(item.ID);
            }
        }

        // The request is sent even when the list is empty.
        ReqUnEquipManyItem(expiredList.ToArray());
    }

    #region Method::Pakcet

    #region Method::Inventory

    /// <summary>
    /// Only the single item id and the stack item id count; the array set by LockInventories does
    /// not make this return true.
    /// </summary>
    bool InventoryIsLocked()
    {
        return m_lockedItemID != ItemID.Invalid || m_lockedStackItem != StackItemTableID.Invalid;
    }

    void LockInventory(ItemID itemID)
    {
        m_lockedItemID = itemID;
    }

    /// <summary>
    /// Stores the table id, which the stack item callbacks read back instead of capturing item.
    /// </summary>
    void LockInventory(StackInventoryItem stackItem)
    {
        m_lockedStackItem = stackItem.StackItemTableID;
    }

    /// <summary>
    /// Keeps the caller's array as is, and the sell and disassembly callbacks iterate it later.
    /// </summary>
    void LockInventories(ItemID[] itemID)
    {
        m_lockedItemIDs = new ItemID[itemID.Length];
        m_lockedItemIDs = itemID;
    }

    /// <summary>
    /// Clears only the single locks; m_lockedItemIDs is reset to null by the sell and disassembly
    /// callbacks after a success.
    /// </summary>
    void UnlockInventory()
    {
        m_lockedItemID = ItemID.Invalid;
        m_lockedStackItem = StackItemTableID.Invalid;
    }

    /// <summary>
    /// Sends nothing while another locked request is pending. On success it slots the item, drops
    /// it from the better-equip list, refills HP and raises OnEquipItem. A refused equip shows a
    /// notice, and a transport failure only unlocks.
    /// </summary>
    public void ReqEquipItem(ItemID itemID, EquipIndex equipIndex)
    {
        if (InventoryIsLocked())
        {
            return;
        }

        ItemEquipRequestPacket packet = new ItemEquipRequestPacket(itemID);
        packet.EquipIndex = equipIndex;

        // The callback reads the ID from m_lockedItemID, so the lock must be set before Send.
        LockInventory(itemID);
        System.Action<PacketBoomerangResult> fail = (failedResult) =>
        {
            UnlockInventory();
        };

        // The true argument is the display mode, passed on to the packet boomerang.
        Send<ItemEquipRequestPacket, ItemEquipConfirmPacket>(packet, (ack) =>
        {
            if (ack.Success)
            {
                // equipIndex is captured from this call, while the item comes from the lock field.
                EquipItem(m_lockedItemID, equipIndex);
                RemoveBetterEquipedItem(m_lockedItemID);

                Engine.Instance.Player.FillHpToMax();

                if (OnEquipItem != null)
                {
                    OnEquipItem();
                }
            }
            else
            {
                Engine.Instance.UIContainer.CreateNoticeDialog(0, UIStringDatas.GetStringData(UIStringDatas.StringData.Notice), UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm), UIStringDatas.GetStringData(UIStringDatas.StringData.EquipFailed));
            }
            UnlockInventory();

        }, true, fail);
    }

    bool m_reqUnEquipItemAll = false;
    /// <summary>
    /// Sends nothing while locked; on success it clears the slot locally and raises OnUnEquipItem.
    /// </summary>
    public void ReqUnEquipItem(ItemID itemID, bool isAll = false)
    {
        if (InventoryIsLocked())
        {
            return;
        }

        LockInventory(itemID);
        // isAll is kept in a field so the callback passes the same choice to UnEquipItem.
        m_reqUnEquipItemAll = isAll;
        {
            ItemUnEquipRequestPacket packet = new ItemUnEquipRequestPacket
            {
                ItemID = itemID, IsAll = isAll
            };

            // No failure callback is given, so UnlockInventory runs only inside the ack handler.
            Send<ItemUnEquipRequestPacket, ItemUnEquipConfirmPacket>(packet, (ack) =>
            {
                if (ack.IsSuccess)
                {
                    UnEquipItem(m_lockedItemID, m_reqUnEquipItemAll);
                    m_reqUnEquipItemAll = false;
                    if (OnUnEquipItem != null)
                    {
                        OnUnEquipItem();
                    }
                }
                UnlockInventory();
            }
            );
        }
    }

    /// <summary>
    /// Not gated by the lock. On success every ID sent is unequipped locally, and OnUnEquipItem is
    /// raised once.
    /// </summary>
    public void ReqUnEquipManyItem(ItemID[] itemIDs)
    {
        ItemUnEquipManyRequestPacket packet = new ItemUnEquipManyRequestPacket
        {
            ItemIDs = itemIDs
        };

        Send<ItemUnEquipManyRequestPacket, ItemUnEquipManyConfirmPacket>(packet, (ack) =>
        {
            if (ack.IsSuccess)
            {
                for(int i=0;i<itemIDs.Length;i++)
                {
                    UnEquipItem(itemIDs[i]);
                }
                
                if (OnUnEquipItem != null)
                {
                    OnUnEquipItem();
                }
            }
        });
    }

    /// <summary>
    /// Locks the item, sends the rune placement and, on success, stores the updated item, sets the
    /// rune's remaining count from the ack, reloads the item's visual and raises OnInstallSocket.
    /// </summary>
    public void ReqInstallSocket(byte pos, ItemID item, StackItemTableID rune)
    {
        SocketItemAppendRequestPacket packet = new SocketItemAppendRequestPacket
        {
            AppendPos = pos,
            ItemID = item,
            StackItemTableID = rune,
        };

        LockInventory(item);
        Send<SocketItemAppendRequestPacket, SocketItemAppendConfirmPacket>(packet, (ack) =>
        {
            if (ack.IsSuccess)
            {
                // addToEquip true re-slots the updated item if it is equipped.
                AddOrAppendItem(ack.InventoryItem, true, false);
                // The ack carries the rune's new total, which RefreshStackItem applies as an
                // absolute count; a total of 0 removes the entry.
                RefreshStackItem(ack.StackInventoryItem.StackItemTableID, ack.StackInventoryItem.Count, ack.StackInventoryItem.RemainSec);
                m_dirtyFlag = true;

                RefreshEquip(ack.InventoryItem);
                if (OnInstallSocket != null)
                {
                    OnInstallSocket(ack.InventoryItem);
                }
            }
            else
            {
                Engine.Instance.UIContainer.CreateNoticeDialog(0, UIStringDatas.GetStringData(UIStringDatas.StringData.Failed), UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm), UIStringDatas.GetStringData(UIStringDatas.StringData.Failed));
            }

            UnlockInventory();
        });

    }

    /// <summary>
    /// Reads the item ID from m_lockedItemID, so it must follow a LockInventory call, as
    /// UnInstallSocket does. On success the item, gold and the returned stack items are updated and
    /// the visual is reloaded.
    /// </summary>
    public void ReqUninstallSocket(int needCost, byte[] socketIndexs)
    {
        // needCost is not sent; the request carries only the item and the socket positions.
        SocketItemRemoveRequestPacket packet = new SocketItemRemoveRequestPacket
        {
            ItemID = m_lockedItemID,
            RemovePoss = socketIndexs,
        };

        Send<SocketItemRemoveRequestPacket, SocketItemRemoveConfirmPacket>( packet, (ack) =>
                {
                    if (ack.IsSuccess)
                    {
                        AddOrAppendItem(ack.InventoryItem, true, false);
                        CurrentGold = ack.Gold;
                        m_dirtyFlag = true;
                        RefreshStackItem(ack.StackInventoryItems);
                        RefreshEquip(ack.InventoryItem);

                        if (OnUnInstallSocket != null)
                        {
                            OnUnInstallSocket(ack.InventoryItem);
                        }
                    }
                    else
                    {
                        Engine.Instance.UIContainer.CreateNoticeDialog(0, UIStringDatas.GetStringData(UIStringDatas.StringData.Failed), UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm), UIStringDatas.GetStringData(UIStringDatas.StringData.Failed));
                    }

                    UnlockInventory();
                });
    }

    /// <summary>
    /// Checks gems against the cost of the next expansion for the given bag type and shows the
    /// not-enough dialog instead of sending when short. On success the expansion count and gems
    /// come from the ack, OnRefreshInventorySize fires, and a confirmation dialog opens.
    /// </summary>
    public void ReqExntentInventorySize(ExpansionType expansionType)
    {
        int UsingGemToExpansion = 0;
        int expansionCount = 0;
        if (expansionType == ExpansionType.EXPANSION_TYPE_ITEM)
        {
            UsingGemToExpansion = FormulaTable.Get(FormulaDataTitle.Default_Inven_Expansion_Using_Gem).Value;
            expansionCount = InventoryExpansionCount + 1;
        }
        else
        {
            UsingGemToExpansion = FormulaTable.Get(FormulaDataTitle.Default_Pet_Inven_Expansion_Using_Gem).Value;
            expansionCount = PetExtentionCount + 1;
        }
        // For example, a pet bag with 1 expansion done and a per-expansion cost of 50 needs 50 * 2
        // = 100 gems.
        int totalCost = (UsingGemToExpansion) * (expansionCount);
        if (CurrentGem.RawValue < totalCost)
        {
            Engine.Instance.UIContainer.CreateNotEnoughGoodsDialog(0, PurchaseType.Gem, totalCost, null, null);
            return;
        }

        InventoryExpansionRequestPacket packet = new InventoryExpansionRequestPacket();
        packet.ExpansionType = expansionType;

        Send<InventoryExpansionRequestPacket, InventoryExpansionConfirmPacket>(packet, (ack) =>
        {
            if (ack.IsSuccess)
            {
                if (expansionType == ExpansionType.EXPANSION_TYPE_ITEM)
                {
                    // The count is taken as an absolute value from the server rather than
                    // incremented locally.
                    InventoryExpansionCount = ack.ExpansionCount;
                }
                else
                {
                    PetExtentionCount = ack.ExpansionCount;
                }

                CurrentGem = ack.Gem;

                if (OnRefreshInventorySize != null)
                {
                    OnRefreshInventorySize(expansionType);
                }
                OnExpansionResult(expansionType);
            }
        });
    }
    #endregion Method::Inventory

    #region Method::StackItem
    /// <summary>
    /// Sends nothing while locked. On success it lowers the local count by one, so using the last
    /// one removes the entry, then replaces and applies the timed options and shows a notice.
    /// </summary>
    public void ReqUseBuffStackItem(StackInventoryItem item)
    {
        if (InventoryIsLocked())
        {
            return;
        }

        UseBuffItemRequestPacket packet = new UseBuffItemRequestPacket
        {
            StackItemTableID = item.StackItemTableID
        };

        LockInventory(item);
        Send<UseBuffItemRequestPacket, UseBuffItemConfirmPacket>(packet, (ack) =>
        {
            if (ack.IsSuccess)
            {
                AudioController.Play("UI_HP_Potion_Button");

                // The name comes from the item table, so it is available even if the count update
                // below removes the entry.
                StackItemInfo stackItemInfo = StackItemTable.GetInfo(m_lockedStackItem);
                string message = UIStringDatas.GetStringData(UIStringDatas.StringData.UsePotionNotice, stackItemInfo.Name);                

                StackInventoryItem invenItem = GetStackInventoryItem(m_lockedStackItem);
                // Count minus one is applied as an absolute count; item.RemainSec matters only if
                // the entry had to be recreated.
                RefreshStackItem(m_lockedStackItem, invenItem.Count - 1, item.RemainSec);

                UnlockInventory();

                // Timed options are replaced wholesale from the ack and then applied to the
                // player, but only when a logic script is set.
                if (m_baseLogicScript != null)
                {
                    m_baseLogicScript.TimeOptionManagerWrap.ReplaceAll(ack.TimeOptionInfos);
                    m_baseLogicScript.TimeOptionManagerWrap.ApplyAll(Engine.Instance.Player);
                }
                Engine.Instance.UIContainer.CreateNotice(false, message);
            }
        });
    }

    /// <summary>
    /// Not gated by the lock, and the ack is processed without a success check. It saves the old
    /// level, exp and stats on Engine, applies the new level, exp, skill points and PVE ticket
    /// values, fades the inventory dialog, requests a mission update and shows the level-up notice.
    /// </summary>
    public void ReqUseLevelChangePotion( StackItemTableID itemId )
    {
        var packet = new UserLevelChangePotionRequestPacket();
        packet.StackItemTableID = itemId;

        Send<UserLevelChangePotionRequestPacket, UserLevelChangePotionConfirmPacket>(packet, (ack) =>
        {
            // The consumed potion's new count arrives as a one-element array and is applied as an
            // absolute count.
            RefreshStackItem(new StackInventoryItem[] { ack.StackInventoryItem });
            
            if(Engine.Instance.PlayerInfo != null)
            {
                // The old values are stored before being overwritten, so level-up UI can compare
                // before and after.
                Engine.Instance.PlayerOldLevel = Engine.Instance.PlayerInfo.Level;
                Engine.Instance.PlayerOldExp = Engine.Instance.PlayerInfo.Exp;
                Engine.Instance.PlayerOldFinalDefenceValue = Engine.Instance.Player.Stat.FinalDefenceValue;
                Engine.Instance.PlayerOldFinalOffenceValue = Engine.Instance.Player.Stat.FinalOffenceValue;
                Engine.Instance.PlayerOldTotalMaxHpValue = Engine.Instance.Player.Stat.TotalMaxHp.Int;
                Engine.Instance.PlayerInfo.Level = ack.Level;
                Engine.Instance.PlayerInfo.Exp = ack.Exp;
                if (Engine.Instance.Player != null)
                {
                    Engine.Instance.Player.Stat.Init(Engine.Instance.Player, ack.Level, ack.Exp);
                }
                Engine.Instance.Player.ApplyItemsAllTogether(LoadPolicy.AsyncAsset);
            }
            Engine.Instance.InventoryManager.CurrentSP = ack.SkillPoint;
            UserTicketInfo info = new UserTicketInfo();
            info.UserTicketType = UserTicketType.PVE;
            info.TicketCount = ack.NormalTicketCount;
            info.RemainSec = ack.NormalTicketRemainSec;
            Engine.Instance.TicketManager.Set(info.UserTicketType, info);

            InventoryDialog dialog = Engine.Instance.UIContainer.GetLoadedDialog<InventoryDialog>(UIBundleType.InventoryDialog);

            if (dialog != null)
            {
                dialog.fadeOutEffect();
            }

            // Uses the callback-based ReqMissionUpdate, which does not wait for the result.
            ReqMissionUpdate();

            Engine.Instance.UIContainer.CreateLevelupNoticeDialog(ack.Level.RawValue);
        });
    }

    /// <summary>
    /// Empties the stack slot that matches the item's type by sending Invalid as the id: Potion
    /// selects the HP slot and any other type the special slot.
    /// </summary>
    public void ReqUnEquipStackItem(StackInventoryItem item)
    {
        if (InventoryIsLocked())
        {
            return;
        }

        var type = StackItemTable.GetInfo(item.StackItemTableID).StackItemType;

        // Slot choice and the later property reset both come from the item type, so the slot
        // emptied on the server and locally is the same.
        StackItemEquipRequestPacket packet = new StackItemEquipRequestPacket
        {
            TargetSlotIndex = (type == StackItemType.Potion) ? StackItemEquipSlotIndex.STACK_ITEM_EQUIP_SLOT_INDEX_HP : StackItemEquipSlotIndex.STACK_ITEM_EQUIP_SLOT_INDEX_SPECIAL,
            StackItemTableID = StackItemTableID.Invalid,
        };

        LockInventory(item);

        Send<StackItemEquipRequestPacket, StackItemEquipConfirmPacket>(packet, (ack) =>
        {
            if (ack.IsSuccess)
            {
                // Clearing through the property setters also drops the earned hint for that slot.
                StackItemInfo stackItemInfo = StackItemTable.GetInfo(m_lockedStackItem);
                if (stackItemInfo.StackItemType == StackItemType.Potion)
                    EquipPotionItem = StackItemTableID.Invalid;
                else
                    EquipSpecialPotionItem = StackItemTableID.Invalid;
                UnlockInventory();
                if (OnUnEquipStackItem != null)
                {
                    OnUnEquipStackItem();
                }
            }
        });
    }

    /// <summary>
    /// Same request as ReqUnEquipStackItem, but it sends the item's own table id to equip it into
    /// the slot matching its type.
    /// </summary>
    public void ReqEquipStackItem(StackInventoryItem item)
    {
        if (InventoryIsLocked())
        {
            return;
        }

        var type = StackItemTable.GetInfo(item.StackItemTableID).StackItemType;

        StackItemEquipRequestPacket packet = new StackItemEquipRequestPacket
        {
            TargetSlotIndex = (type == StackItemType.Potion) ? StackItemEquipSlotIndex.STACK_ITEM_EQUIP_SLOT_INDEX_HP : StackItemEquipSlotIndex.STACK_ITEM_EQUIP_SLOT_INDEX_SPECIAL,
            StackItemTableID = item.StackItemTableID,
        };

        LockInventory(item);

        // On success the locked table id becomes the equipped potion for that slot, which also
        // clears that slot's earned hint.
        Send<StackItemEquipRequestPacket, StackItemEquipConfirmPacket>(packet, (ack) =>
        {
            if (ack.IsSuccess)
            {
                StackItemInfo stackItemInfo = StackItemTable.GetInfo(m_lockedStackItem);
                if (stackItemInfo.StackItemType == StackItemType.Potion)
                    EquipPotionItem = m_lockedStackItem;
                else
                    EquipSpecialPotionItem = m_lockedStackItem;
                UnlockInventory();
                if (OnEquipStackItem != null)
                {
                    OnEquipStackItem();
                }
            }
        });
    }

    /// <summary>
    /// Sells count units of one stack item. The ack's StackCount is the remaining amount, applied
    /// as an absolute count, and the balances come from the first gold and gem entries of the
    /// client updater when present.
    /// </summary>
    public void ReqSellStackItem(StackInventoryItem item, int count)
    {
        if (InventoryIsLocked())
        {
            return;
        }

        StackItemSellRequestPacket packet = new StackItemSellRequestPacket
        {
            StackItemTableIDs = new StackItemTableID[] { item.StackItemTableID },
            StackItemSellType = StackItemSellType.SINGLE,
            StackCount = count,
        };

        LockInventory(item);
        Send<StackItemSellRequestPacket, StackItemSellConfirmPacket>(packet, (ack) =>
        {
            if (ack.IsSuccess)
            {
                if (m_lockedStackItem != StackItemTableID.Invalid)
                {
                    // Setting LockPosition asks the next refresh to keep item positions.
                    RefreshStackItem(m_lockedStackItem, ack.StackCount, item.RemainSec);
                    m_isLockPosition = true;
                }

                // The LINQ Count(e => true) is the number of entries, so this only checks that at
                // least one gold entry exists.
                if (ack._ClientUpdater._Golds.Count(e => true) != 0)
                {
                    CurrentGold = ack._ClientUpdater._Golds[0]._TotalGold;
                }

                if (ack._ClientUpdater._Gems.Count(e => true) != 0)
                {
                    CurrentGem = ack._ClientUpdater._Gems[0]._TotalGem;
                }

                UnlockInventory();
            }
        });
    }

    /// <summary>
    /// Sends nothing while locked. If any selected item has a rune socketed, a confirmation notice
    /// comes first and the request goes out only on confirm.
    /// </summary>
    public void ReqDisassembleItems(ItemID[] itemID)
    {
        if (InventoryIsLocked())
        {
            return;
        }

        // ReqSellItems follows the same rune check, with false selecting the sell path.
        if (CheckItemHasRune(itemID))
        {
            RuneDisappearNoticeDialog(true, itemID);
        }
        else
        {
            DisassembleOrSellItemPacketSend(true, itemID);
        }
    }

    public void ReqSellItems(ItemID[] itemID)
    {
        if (InventoryIsLocked())
        {
            return;
        }

        if (CheckItemHasRune(itemID))
        {
            RuneDisappearNoticeDialog(false, itemID);
        }
        else
        {
            DisassembleOrSellItemPacketSend(false, itemID);
        }
    }

    /// <summary>
    /// Returns true on the first socket that holds a valid rune. Every ID must resolve through
    /// GetBagItem, which covers pets as well.
    /// </summary>
    bool CheckItemHasRune(ItemID[] itemIDs)
    {
        //분해하려는 아이템들 중에 룬 등록된 아이템이 있는지 확인.
        bool result = false;
        for (int i = 0; i < itemIDs.Length; i++)
        {
            InventoryItem item = GetBagItem(itemIDs[i]);
            for (int j = 0; j < item.SocketInfos.Length; j++)
            {
                if (item.SocketInfos[j] != StackItemTableID.Invalid)
                {
                    return true;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// The request is sent only from the confirm action; closing the dialog any other way sends
    /// nothing.
    /// </summary>
    void RuneDisappearNoticeDialog(bool isDisassembleType, ItemID[] itemID)
    {
        Engine.Instance.UIContainer.CreateNoticeDialog(0, UIStringDatas.GetString(UIStringDatas.StringData.Notice), UIStringDatas.GetString(UIStringDatas.StringData.Confirm), UIStringDatas.GetString(UIStringDatas.StringData.RuneSlotSetInventory), () =>
        {
            DisassembleOrSellItemPacketSend(isDisassembleType, itemID);
        });
    }

    /// <summary>
    /// Shared send path for selling and disassembly. Both lock the ID array, remove every sold item
    /// and its better-equip entry on success, and flag LockPosition when only one item went.
    /// Disassembly also queues reward dialogs, while selling updates balances.
    /// </summary>
    void DisassembleOrSellItemPacketSend(bool isDisassembleType, ItemID[] itemID)
    {
        if (isDisassembleType)
        {
            DisassembleRequestPacket packet = new DisassembleRequestPacket { ItemID = itemID };
            // The array lock is not checked by InventoryIsLocked, so it only supplies IDs to the
            // callback.
            LockInventories(itemID);

            System.Action<PacketBoomerangResult> fail = (result) =>
            {

                UnlockInventory();
            };

            Send<DisassembleRequestPacket, DisassembleConfirmPacket>(packet, (ack) =>
            {
                if (ack.IsSuccess)
                {
                    // A null array falls back to the single locked ID.
                    if (m_lockedItemIDs == null)
                    {
                        RemoveBetterEquipedItem(m_lockedItemID);
                        RemoveItem(m_lockedItemID);
                    }
                    else
                    {
                        for (int i = 0; i < m_lockedItemIDs.Length; i++)
                        {
                            RemoveBetterEquipedItem(m_lockedItemIDs[i]);
                            RemoveItem(m_lockedItemIDs[i]);
                        }
                        // Only a one-item batch sets LockPosition.
                        if (m_lockedItemIDs.Length == 1)
                        {
                            // 마지막 인벤토리는 ReOrder가 아니라 위치 다시 그리도록 코드 추가
                            m_isLockPosition = true;
                        }
                        m_lockedItemIDs = null;
                    }

                    // Rewards are shown as deltas. For example, holding 10 shards with an ack
                    // total of 25 gives a reward of 15, and the count is then set to 25. The delta
                    // is computed before RefreshStackItem overwrites the current count.
                    List<StackInventoryItem> modifytackpacket = new List<StackInventoryItem>();
                    for (int i = 0; i < ack.TotalStackItems.Length; i++)
                    {
                        StackInventoryItem totalStackItem = ack.TotalStackItems[i];
                        StackInventoryItem item = Engine.Instance.InventoryManager.GetStackInventoryItem(ack.TotalStackItems[i].StackItemTableID);
                        // A stack item not held before shows its full total as the reward.
                        int count = (item == null) ? ack.TotalStackItems[i].Count : ack.TotalStackItems[i].Count - item.Count;
                        StackInventoryItem tempStackItem = new StackInventoryItem(totalStackItem.StackItemTableID, count, totalStackItem.RemainSec);

                        modifytackpacket.Add(tempStackItem);
                        m_disassembleStackItem.Enqueue(tempStackItem);
                        RefreshStackItem(totalStackItem.StackItemTableID, totalStackItem.Count, totalStackItem.RemainSec);
                    }
                    // Sorted by category, then grade, ascending.
                    modifytackpacket.Sort((left, right) =>
                    {
                        if (left.Info.StackItemCategory > right.Info.StackItemCategory) return 1;
                        if (left.Info.StackItemCategory < right.Info.StackItemCategory) return -1;
                        if (left.Info.Grade > right.Info.Grade) return 1;
                        if (left.Info.Grade < right.Info.Grade) return -1;
                        return 0;
                    });
                    // The queue is rebuilt from the sorted list, so dialogs appear in
                    // category-then-grade order.
                    m_disassembleStackItem = new Queue<StackInventoryItem>(modifytackpacket);
                    // Only the first dialog opens here; each dialog's OnDispose opens the next.
                    DequeueDisassembleItems();
                    if (OnDisassembleItems != null)
                        OnDisassembleItems();
                }

                UnlockInventory();

            }, true, fail);

            // Started right after Send, so the mission update runs alongside the disassembly
            // request rather than after its ack.
            StaticMonoBehaviour.Instance.StartCoroutine(RequestMissionUpdate());
        }
        else
        {
            // The sell path passes no failure callback, so the lock is released only when an ack
            // arrives.
            ItemSellRequestPacket packet = new ItemSellRequestPacket { ItemID = itemID };
            LockInventories(itemID);

            Send<ItemSellRequestPacket, ItemSellConfirmPacket>(packet, (ack) =>
            {
                if (ack.IsSuccess)
                {
                    if (m_lockedItemIDs == null)
                    {
                        RemoveBetterEquipedItem(m_lockedItemID);
                        RemoveItem(m_lockedItemID);
                    }
                    else
                    {
                        for (int i = 0; i < m_lockedItemIDs.Length; i++)
                        {
                            RemoveBetterEquipedItem(m_lockedItemIDs[i]);
                            RemoveItem(m_lockedItemIDs[i]);
                        }
                        if (m_lockedItemIDs.Length == 1)
                        {
                            // 마지막 인벤토리는 ReOrder가 아니라 위치 다시 그리도록 코드 추가
                            m_isLockPosition = true;
                        }
                        m_lockedItemIDs = null;
                    }

                    // Balances are set from totals in the client updater, not adjusted by the sale
                    // price.
                    if (ack._ClientUpdater._Golds.Count(e => true) != 0)
                    {
                        CurrentGold = ack._ClientUpdater._Golds[0]._TotalGold;
                    }

                    if (ack._ClientUpdater._Gems.Count(e => true) != 0)
                    {
                        CurrentGem = ack._ClientUpdater._Gems[0]._TotalGem;
                    }
                }

                UnlockInventory();

            });
        }
    }

    #endregion Method::StackItem

    #region Method::Item

    /// <summary>
    /// Sends two pet IDs for evolution. On success it opens a result dialog for updater entries
    /// that added items, then applies the whole client updater and marks the inventory dirty.
    /// </summary>
    public void ReqPetEvolve(ItemID sour, ItemID dest)
    {
        PetEvolveRequestPacket req = new PetEvolveRequestPacket();
        req.PetID1 = sour;
        req.PetID2 = dest;

        Send<PetEvolveRequestPacket, PetEvolveConfirmPacket>(req, (ack) =>
        {
            if (ack.IsSuccess)
            {
                // The pet is looked up before ClientDataUpdate runs, while it is still in the pet
                // list.
                InventoryItem destItem = FindPetItem(sour);
                for (int i = 0; i < ack._ClientUpdater._Items.Length; ++i)
                {
                    ClientUpdaterItem item = ack._ClientUpdater._Items[i];
                    if (item._AddItem.Length > 0)
                    {
                        Engine.Instance.UIContainer.CreatePetEvolveResultDialog(destItem, item._AddItem[i]);
                    }
                }
                // The updater applies its own changes to client data here; this class only adds
                // the Refresh call afterwards.
                ClientDataUpdater.ClientDataUpdate(ack._ClientUpdater);
                Refresh();
            }
        });
    }

    /// <summary>
    /// Sends a lock or unlock for one item and changes ItemLock locally only after the server
    /// confirms.
    /// </summary>
    public void ReqLockItem(InventoryItem item, bool bLock)
    {
        ItemLockRequestPacket req = new ItemLockRequestPacket();
        req.ItemID = item.ID;
        req.ItemLock = bLock;

        Send<ItemLockRequestPacket, ItemLockConfirmPacket>(req, (ack) =>
        {
            if (ack.IsSuccess)
            {
                // The tab-based grade filter reads this flag, so a locked item drops out of bulk
                // selection right away.
                item.ItemLock = bLock;
                if(OnUpdateLockState != null)
                {
                    OnUpdateLockState();
                }
            }
        });
    }
    #endregion Method::Item

    #region Method::Shared
    #region Item
    /// <summary>
    /// PUT moves the item from the bag into storage. POP moves it back. Other types only
    /// refresh.
    /// </summary>
    public void ReqSharedStorageItem(ItemID id, SharedStorageType sharedType = SharedStorageType.PLAYER_BAG)
    {
        // Unlike most requests here, this one takes no lock, so it can overlap other requests.
        SharedStorageItemRequestPacket req = new SharedStorageItemRequestPacket();
        req.ItemID = id;
        req.SharedStorageType = sharedType;
        
        Send<SharedStorageItemRequestPacket, SharedStorageItemConfirmPacket>(req, (ack) =>
        {
            if (ack.IsSuccess)
            {
                if (sharedType == SharedStorageType.PUT)
                {
                    Engine.Instance.UIContainer.CreateNotice(false, UIStringDatas.GetStringData(UIStringDatas.StringData.StorageMoveSuccess));
                    // The item leaves the bag first and is then added to storage from the ack's
                    // copy.
                    RemoveItem(ack.ItemID);
                    Engine.Instance.StorageManager.AddOrAppendInventoryItem(ack.InventoryItem);
                }
                else if (sharedType == SharedStorageType.POP)
                {
                    Engine.Instance.UIContainer.CreateNotice(false, UIStringDatas.GetStringData(UIStringDatas.StringData.BagMoveSuccess));
                    Engine.Instance.StorageManager.RemoveItem(ack.ItemID);
                    AddOrAppendItem(ack.InventoryItem);
                }

                Refresh();
                if (OnSharedItemToStorage != null)
                    OnSharedItemToStorage(sharedType);
            }
            else
            {
                Engine.Instance.UIContainer.CreateNotice(false, UIStringDatas.GetStringData(UIStringDatas.StringData.StorageMoveFailed));
            }
        });
    }

    /// <summary>
    /// Moves a number of stack items between bag and storage. The ack gives absolute counts for
    /// both sides, and isStorageType true keeps RefreshStackItem from setting an earned-potion
    /// hint.
    /// </summary>
    public void ReqSharedStorageStackItem(StackItemTableID id, int count, int remainSec, SharedStorageType sharedType = SharedStorageType.PLAYER_BAG)
    {
        SharedStorageStackItemRequestPacket req = new SharedStorageStackItemRequestPacket();
        req.StackItemTableID = id;
        req.SharedStorageType = sharedType;
        req.StackCount = count;

        Send<SharedStorageStackItemRequestPacket, SharedStorageStackItemConfirmPacket>(req, (ack) =>
        {
            if (ack.IsSuccess)
            {
                if (sharedType == SharedStorageType.PUT)
                {
                    Engine.Instance.UIContainer.CreateNotice(false, UIStringDatas.GetStringData(UIStringDatas.StringData.StorageMoveSuccess));
                    // PUT updates the bag before storage, while the other direction updates
                    // storage first.
                    this.RefreshStackItem(ack.StackItemTableID, ack.StackCount, remainSec ,true);
                    Engine.Instance.StorageManager.RefreshStackItem(ack.StackItemTableID, ack.StorageStackCount, remainSec);
                }
                else
                {
                    Engine.Instance.UIContainer.CreateNotice(false, UIStringDatas.GetStringData(UIStringDatas.StringData.BagMoveSuccess));
                    Engine.Instance.StorageManager.RefreshStackItem(ack.StackItemTableID, ack.StorageStackCount, remainSec);
                    this.RefreshStackItem(ack.StackItemTableID, ack.StackCount, remainSec,true);
                }

                Refresh();
                if (OnSharedStackItemToStorage != null)
                    OnSharedStackItemToStorage(sharedType);
            }
            else
            {
                Engine.Instance.UIContainer.CreateNotice(false, UIStringDatas.GetStringData(UIStringDatas.StringData.StorageMoveFailed));
            }
        });
    }

    #endregion Item
    #endregion Method::Shared
    #endregion Method::Pakcet

    /// <summary>
    /// Fire-and-forget mission sync that merges the returned missions into MissionTable when the
    /// ack arrives.
    /// </summary>
    void ReqMissionUpdate()
    {
        MissionStatusUpdateRequestPacket Req = new MissionStatusUpdateRequestPacket();
        Send<MissionStatusUpdateRequestPacket, MissionStatusUpdateConfirmPacket>(Req, (ack) =>
        {
            MissionSyncData[] missionSyncData = ack.UpdatedMissions;
            MissionTable.AppendOrRefreshSyncData(missionSyncData);
        });
    }

    #region Method::Change
    /// <summary>
    /// 장비 슬롯 갯수 변경
    /// </summary>
    /// <param name="changeGroup"></param>
    public void ReqEquipmentSlotGroupChangePacket(EquipmentSlotGroup changeGroup)
    {
        // The screen is blocked first, and DisableDimmer is called in the ack handler whether or
        // not the switch succeeded.
        Engine.Instance.UIContainer.BlockScreen(false, 2f, null, null, null);
        ServerLibrary.Packets.Item.EquipmentSlotGroupChangeRequestPacket req = new ServerLibrary.Packets.Item.EquipmentSlotGroupChangeRequestPacket();
        req.TargetGroup = changeGroup;
        Send<ServerLibrary.Packets.Item.EquipmentSlotGroupChangeRequestPacket, EquipmentSlotGroupChangeConfirmPacket>(req, (ack) =>
        {
            if (ack.IsSuccess)
            {
                // The current group must be set before the slot rebuild, because later equips
                // compare item groups against it.
                Engine.Instance.CurrentEquipmentSlotGroup = changeGroup;
                SetChangeSlotEquipItems(Engine.Instance.CurrentEquipmentSlotGroup);
                Refresh();
            }
            else
            {
                //대분분 캐릭터 교환에 실패할 일이 없기에 검증해주지 않음
            }
            // EquipmentFail, the failure callback, has an empty body.
            Engine.Instance.UIContainer.DisableDimmer();
        }, true, EquipmentFail);
    }

    /// <summary>
    /// Empty handler passed as the failure callback for the slot group change.
    /// </summary>
    public void EquipmentFail(PacketBoomerangResult result)
    {
    }
    #endregion Method::Change

    #region Method::Tool

    /// <summary>
    /// Wraps a request in a game-server boomerang and runs it as a coroutine on
    /// StaticMonoBehaviour. receiveFunc gets the ack, failedFunc gets the failure result, and the
    /// call returns before any response arrives.
    /// </summary>
    void Send<TSend, TReceive>(TSend packet, System.Action<TReceive> receiveFunc, bool displayMode = true, System.Action<PacketBoomerangResult> failedFunc = null)
            where TSend : AbstractRequestPacket, IPacket
            where TReceive : IPacket
    {
        PacketBoomerangForGameServer<TSend, TReceive> boomerang = new PacketBoomerangForGameServer<TSend, TReceive>(packet);
        MonoBehaviour mono = StaticMonoBehaviour.Instance;
        // The final false argument is passed to Go unchanged for every request sent through this
        // helper.
        mono.StartCoroutine(boomerang.Go(mono, receiveFunc, displayMode, failedFunc, false));
    }
    #endregion Method::Tool



    #region Method::PVP

    /// <summary>
    /// Coroutine version of the mission sync; it yields until the boomerang finishes and shows a
    /// modal while waiting.
    /// </summary>
    System.Collections.IEnumerator RequestMissionUpdate()
    {
        MissionStatusUpdateRequestPacket packet = new MissionStatusUpdateRequestPacket
        {
        };
        PacketBoomerangForGameServer<MissionStatusUpdateRequestPacket, MissionStatusUpdateConfirmPacket> boomerang;
        boomerang = new PacketBoomerangForGameServer<MissionStatusUpdateRequestPacket, MissionStatusUpdateConfirmPacket>(packet);
        MonoBehaviour mono = StaticMonoBehaviour.Instance;
        //결과 처리가 끝난시점까지 기다림
        yield return mono.StartCoroutine(boomerang.Go(mono, OnMissionStatusUpdateConfirmPacket, isDisplayModal: true));

        // Nothing follows this check, so success and failure end the same way.
        if (boomerang.Result != PacketBoomerangResult.Success)
        {
            yield break;
        }
    }

    void OnMissionStatusUpdateConfirmPacket(MissionStatusUpdateConfirmPacket packet)
    {
        MissionSyncData[] missionSyncData = packet.UpdatedMissions;
        MissionTable.AppendOrRefreshSyncData(missionSyncData);

    }
    #endregion

    #region NewItemHandling

    bool m_firstAddedItemFlag = true; //최초로 인벤토리를 세팅할때 받아오기 때문에 신규 아이템이 아이템이 되지않도록 세팅
    /// <summary>
    /// Write-only switch for new-arrival recording: true suppresses it and false enables it.
    /// </summary>
    public bool FirstAddedItemFlag { set { m_firstAddedItemFlag = value; } }

    /// <summary>
    /// IDs of regular items appended after the initial load. The property exposes the live list,
    /// and its setter swaps in a new one.
    /// </summary>
    List<ItemID> newArrivalItems = new List<ItemID>();
    public List<ItemID> GetNewArrivalItems { get { return newArrivalItems; } set { newArrivalItems = value; } }

    /// <summary>
    /// Same role as newArrivalItems for pets, and created in the constructor.
    /// </summary>
    List<ItemID> m_newArrivalPets;

    /// <summary>
    /// Clears every new-arrival list and turns recording off until the flag is cleared again, by
    /// RefreshIAuctiontems or the FirstAddedItemFlag setter.
    /// </summary>
    public void ClearNewArrivalItem()
    {
        m_firstAddedItemFlag = true;
        newArrivalItems.Clear();
        newArrivalStackItems.Clear();

        m_newArrivalPets.Clear();
    }

    /// <summary>
    /// Prunes IDs whose item is gone or now equipped, then reports whether any remain.
    /// </summary>
    public bool HasNewArrivalItem()
    {
        for (int i = 0; i < newArrivalItems.Count; i++)
        {
            ItemID id = newArrivalItems[i];

            InventoryItem invenItem = GetBagItem(id);
            if (invenItem == null)
            {
                RemoveNewArrivalItem(id);
                // Stepping back by one revisits the element that shifted into the removed
                // position.
                --i;
                continue;
            }
            if (invenItem.IsEquip)
            {
                RemoveNewArrivalItem(id);
                --i;
                continue;
            }
        }

        return newArrivalItems.Count > 0;
    }
    /// <summary>
    /// Prunes table ids that are no longer held or that are equipped in either potion slot, then
    /// reports whether any remain.
    /// </summary>
    public bool HasNewArrivalStackItem()
    {
        for (int i = 0; i < newArrivalStackItems.Count; i++)
        {
            StackItemTableID id = newArrivalStackItems[i];

            StackInventoryItem invenItem = GetStackInventoryItem(id);
            if (invenItem == null || invenItem.StackItemTableID == EquipPotionItem || invenItem.StackItemTableID == EquipSpecialPotionItem)
            {
                RemoveNewArrivalStackItem(id);
                --i;
                continue;
            }
        }

        return newArrivalStackItems.Count > 0;
    }
    /// <summary>
    /// Pet counterpart of HasNewArrivalItem: pets that are gone or equipped are pruned.
    /// </summary>
    public bool HasNewArrivalPet()
    {
        for (int i = 0; i < m_newArrivalPets.Count; i++)
        {
            var id = m_newArrivalPets[i];

            var invenItem = FindPetItem(id);
            if (invenItem == null)
            {
                RemoveNewArrivalPet(id);
                --i;
                continue;
            }
            if (invenItem.IsEquip)
            {
                RemoveNewArrivalPet(id);
                --i;
                continue;
            }
        }

        return m_newArrivalPets.Count > 0;
    }

    /// <summary>
    /// Pets are not part of this check.
    /// </summary>
    public bool HasNewArrivalAllItems()
    {
        return HasNewArrivalItem() || HasNewArrivalStackItem();
    }

    /// <summary>
    /// Drops the ID if the item no longer exists. An equipped item still counts as new here, unlike
    /// in HasNewArrivalItem.
    /// </summary>
    public bool IsNewArrivalItem(ItemID itemId)
    {
        for (int i = 0; i < newArrivalItems.Count; i++)
        {
            if (newArrivalItems[i] == itemId)
            {
                InventoryItem invenItem = GetBagItem(newArrivalItems[i]);
                if (invenItem == null)
                {
                    RemoveNewArrivalItem(newArrivalItems[i]);
                    return false;
                }
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Pet counterpart of IsNewArrivalItem, searching only the pet list.
    /// </summary>
    public bool IsNewArrivalPet(ItemID itemId)
    {
        for (int i = 0; i < m_newArrivalPets.Count; i++)
        {
            if (m_newArrivalPets[i] == itemId)
            {
                InventoryItem invenItem = FindPetItem(m_newArrivalPets[i]);
                if (invenItem == null)
                {
                    RemoveNewArrivalPet(m_newArrivalPets[i]);
                    return false;
                }
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Same test for a stack item table id; a missing entry removes the id and returns false.
    /// </summary>
    public bool IsNewArrivalStackItem(StackItemTableID stackItemTableId)
    {
        for (int i = 0; i < newArrivalStackItems.Count; i++)
        {
            if (newArrivalStackItems[i] == stackItemTableId)
            {
                StackInventoryItem invenItem = GetStackInventoryItem(newArrivalStackItems[i]);
                if (invenItem == null)
                {
                    RemoveNewArrivalStackItem(newArrivalStackItems[i]);
                    return false;
                }
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Prunes missing entries while scanning and returns true at the first entry of the given type.
    /// Entries after that match are not pruned.
    /// </summary>
    public bool IsNewArrivalStackItem(StackItemType type)
    {
        for (int i = 0; i < newArrivalStackItems.Count; i++)
        {
            StackInventoryItem invenItem = GetStackInventoryItem(newArrivalStackItems[i]);
            if (invenItem == null)
            {
                RemoveNewArrivalStackItem(newArrivalStackItems[i]);
                --i;
                continue;
            }

            if (invenItem.Info.StackItemType == type)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Clears only the stack list, leaving items and pets as they are.
    /// </summary>
    public void ResetNewArrivalStackItem()
    {
        newArrivalStackItems.Clear();
    }

    public void ResetNewArrivalPetItem()
    {
        m_newArrivalPets.Clear();
    }

    /// <summary>
    /// Removes one occurrence; the stack list can hold the same id more than once because each
    /// count increase adds it again.
    /// </summary>
    public void RemoveNewArrivalItem(ItemID itemID)
    {
        for (int i = 0; i < newArrivalItems.Count; i++)
        {
            if (newArrivalItems[i] != itemID) continue;
            newArrivalItems.RemoveAt(i);
            return;
        }
    }

    void RemoveNewArrivalPet(ItemID itemID)
    {
        for (int i = 0; i < m_newArrivalPets.Count; i++)
        {
            if (m_newArrivalPets[i] != itemID) continue;
            m_newArrivalPets.RemoveAt(i);
            return;
        }
    }

    void RemoveNewArrivalStackItem(StackItemTableID id)
    {
        for (int i = 0; i < newArrivalStackItems.Count; i++)
        {
            if (newArrivalStackItems[i] != id) continue;
            newArrivalStackItems.RemoveAt(i);
            return;
        }
    }

    /// <summary>
    /// Removes every id of the given type, along with ids no longer held, stepping back after each
    /// removal so no element is skipped.
    /// </summary>
    public void ResetNewArrivalStackItem(StackItemType type)
    {
        for (int i = 0; i < newArrivalStackItems.Count; i++)
        {
            StackInventoryItem invenItem = GetStackInventoryItem(newArrivalStackItems[i]);
            if (invenItem == null || invenItem.Info.StackItemType == type)
            {
                newArrivalStackItems.RemoveAt(i);
                --i;
            }
        }
    }

    /// <summary>
    /// Unlike ClearNewArrivalItem, this leaves the first-added flag as it is, so recording
    /// continues.
    /// </summary>
    public void RemoveAllNewArrivalItems()
    {
        newArrivalItems.Clear();
        newArrivalStackItems.Clear();
        m_newArrivalPets.Clear();
    }

    /// <summary>
    /// Filled by RefreshStackItem on each count increase after the initial load, without
    /// de-duplication.
    /// </summary>
    readonly List<StackItemTableID> newArrivalStackItems = new List<StackItemTableID>();

    #endregion

    #region PetItemHandling

    /// <summary>
    /// Set from the expansion ack; it feeds the pet capacity and cost formulas.
    /// </summary>
    public int PetExtentionCount { get; set; }
    readonly List<InventoryItem> m_petItemInBag;
    /// <summary>
    /// Counts pets only; regular bag capacity is tracked separately.
    /// </summary>
    public int PetItemCountInBag => m_petItemInBag.Count;
    /// <summary>
    /// For example, a default of 10 pet slots plus an add count of 5 with 2 expansions gives 10 + 5
    /// * 2 = 20.
    /// </summary>
    public int TotalPetInventoryCount => FormulaTable.Get(FormulaDataTitle.Default_Pet_Inventory_Count).Value + (FormulaTable.Get(FormulaDataTitle.Pet_Inventory_Add_Count).Value * PetExtentionCount);
    public int RemainPetCount => TotalPetInventoryCount - PetItemCountInBag;

    /// <summary>
    /// Same as the pet half of RemoveItem: an equipped pet is unequipped first, and an unknown ID
    /// changes nothing.
    /// </summary>
    public void RemovePetItem(ItemID itemID)
    {
        for (int i = 0; i < m_petItemInBag.Count; i++)
        {
            if (m_petItemInBag[i].ID == itemID)
            {
                if (m_petItemInBag[i].IsEquip)
                    UnEquipItem(m_petItemInBag[i]);

                m_dirtyFlag = true;
                m_petItemInBag.RemoveAt(i);
                return;
            }
        }
    }

    public InventoryItem FindPetItem(ItemID itemID)
    {
        for (int i = 0; i < m_petItemInBag.Count; ++i)
        {
            if (m_petItemInBag[i].ID == itemID)
            {
                return m_petItemInBag[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Equips a known pet into the Pet slot, replacing any current pet through SwapEquipFlag;
    /// unknown IDs are ignored.
    /// </summary>
    public void OnEquipPet(ItemID itemID)
    {
        var petItem = this.FindPetItem(itemID);
        if (petItem != null)
        {
            petItem.EquipIndex = EquipIndex.Pet;
            AddToEquip(petItem);
        }
    }

    /// <summary>
    /// The ID must name a known pet, but the Pet slot is cleared whichever pet it holds.
    /// </summary>
    public void OnUnEquipPet(ItemID itemID)
    {
        var petItem = this.FindPetItem(itemID);
        if (petItem != null)
        {
            RemoveEquip(EquipIndex.Pet);
        }
    }

    /// <summary>
    /// True only for IDs present in the pet list.
    /// </summary>
    public bool IsPetItem(ItemID itemID)
    {
        return FindPetItem(itemID) == null ? false : true;
    }

    /// <summary>
    /// Decides from the item table alone, so it works for items the player does not hold; unknown
    /// table ids return false.
    /// </summary>
    public bool IsPetItem(ItemTableID itemTableID)
    {
        var itemInfo = ItemTable.GetItemInfo(itemTableID);
        if (itemInfo == null)
            return false;
        return itemInfo.Type == ItemType.Pet;
    }

    /// <summary>
    /// Returns the live pet list, not a copy.
    /// </summary>
    public List<InventoryItem> ExtractPetItems()
    {
        return m_petItemInBag;
    }

    /// <summary>
    /// Pet counterpart of OnExtentInventorySize, using the pet formulas and PetExtentionCount.
    /// </summary>
    public void OnExtentPetInventorySize()
    {
        int UsingGemToExpansion = FormulaTable.Get(FormulaDataTitle.Default_Pet_Inven_Expansion_Using_Gem).Value;
        int DefaultInventoryCount = FormulaTable.Get(FormulaDataTitle.Default_Pet_Inventory_Count).Value;
        int InventoryAddCount = FormulaTable.Get(FormulaDataTitle.Pet_Inventory_Add_Count).Value;
        int Max_Inventory_Expansion_Count = FormulaTable.Get(FormulaDataTitle.Max_Pet_Inventory_Expansion_Count).Value;
        // For example, with a per-expansion cost of 50 and 1 expansion done, the next one costs 50
        // * 2 = 100 gems.
        int totalCost = (UsingGemToExpansion) * (PetExtentionCount + 1);
        string message = UIStringDatas.GetStringData(UIStringDatas.StringData.PetBagExtendsCount, DefaultInventoryCount + InventoryAddCount * Max_Inventory_Expansion_Count);

        string title = UIStringDatas.GetStringData(UIStringDatas.StringData.Notice);
        string labelName = UIStringDatas.GetStringData(UIStringDatas.StringData.Extention);

        string inventoryCountChange = string.Format("{0}[e9eced] {1} >> {2} [-] [7aa420]( +{3} )[-]",
                                                     message,
                                                     TotalPetInventoryCount,
                                                     TotalPetInventoryCount + InventoryAddCount,
                                                     InventoryAddCount);

        Engine.Instance.UIContainer.CreateGoodsDialog(0, title, labelName, inventoryCountChange, Util.GetCurrencyFormat(totalCost), PurchaseType.Gem, () =>
        {
            ReqExntentInventorySize(ExpansionType.EXPANSION_TYPE_PET);
        });
    }
    #endregion
}
