/*
 * Takes one server update notice and writes each reported change into the engine's managers in a
 * fixed order: money, bag items, stack items, map clears, treasure boxes, mail, exp and level,
 * mode tickets, kingdom stones, then dispatches. A section is skipped whenever its array is null,
 * so a packet only touches what it carries. Where the packet lists running totals (gold, gems,
 * exp, level), only the last entry is kept because it is the newest value. Lists of changes
 * (items, stacks, boxes, dispatches) are applied entry by entry, with deletions before additions
 * and updates.
 */
using System.Collections.Generic;
using Assets.Script.Engine;
using ServerLibrary.Packets;
using Assets.Script.Common;

using Assets.Script.Common;

/// <summary>
/// Applies what a ClientUpdater packet reports to the client's own records: gold, gems and other
/// money, items and stacks in the bag, map clears, treasure boxes, mail, the player's exp and
/// level, mode tickets, kingdom stones and dispatches. Each array may be empty or absent.
/// </summary>
public static class ClientDataUpdater
{
    public static void ClientDataUpdate(ClientUpdaterNotifyPacket packet)
    {
        if (packet == null)
        {
            return;
        }

        IEngine engine = Engine.Instance;
        InventoryManager inventory = engine.InventoryManager;

        if (packet._Golds != null && packet._Golds.Length > 0)
        {
            // Only the last total counts: totals 100, 150, 120 leave the gold at 120.
            inventory.CurrentGold = packet._Golds[packet._Golds.Length - 1]._TotalGold;
        }
        if (packet._Gems != null && packet._Gems.Length > 0)
        {
            inventory.CurrentGem = packet._Gems[packet._Gems.Length - 1]._TotalGem;
        }
        // Moneys is applied after Golds and Gems, so a gold or gem entry here overwrites the
        // totals set just above.
        if (packet._Moneys != null)
        {
            for (int i = 0; i < packet._Moneys.Length; i++)
            {
                UpdateMoney(inventory, packet._Moneys[i]);
            }
        }

        if (packet._Items != null)
        {
            for (int i = 0; i < packet._Items.Length; i++)
            {
                ClientUpdaterItem item = packet._Items[i];
                // Within one entry the order is delete, then add, then update, so an entry that
                // deletes and re-adds the same id ends with the item present.
                if (item._DeleteItem != null)
                {
                    for (int j = 0; j < item._DeleteItem.Length; j++)
                    {
                        inventory.RemoveItem(item._DeleteItem[j].ID);
                    }
                }
                if (item._AddItem != null)
                {
                    inventory.AddOrAppendItem(item._AddItem, true);
                }
                if (item._UpdateItem != null)
                {
                    inventory.AddOrAppendItem(item._UpdateItem);
                }
            }
        }

        if (packet._StackItems != null)
        {
            for (int i = 0; i < packet._StackItems.Length; i++)
            {
                ClientUpdaterStackItem stack = packet._StackItems[i];
                if (stack._DeleteItem != null)
                {
                    for (int j = 0; j < stack._DeleteItem.Length; j++)
                    {
                        // A deleted stack is not removed by a separate call; it is refreshed with
                        // both trailing values at 0.
                        inventory.RefreshStackItem(stack._DeleteItem[j].StackItemTableID, 0, 0);
                    }
                }
                if (stack._AddItem != null)
                {
                    inventory.RefreshStackItem(stack._AddItem);
                }
                if (stack._UpdateItem != null)
                {
                    inventory.RefreshStackItem(stack._UpdateItem);
                }
            }
        }

        if (packet._Maps != null)
        {
            for (int i = 0; i < packet._Maps.Length; i++)
            {
                // Each reported map becomes its own MapClearInfo carrying the map id and its clear
                // level.
                var clearInfo = new MapClearInfo();
                clearInfo.MapID = packet._Maps[i]._MapID;
                clearInfo.Level = packet._Maps[i]._MapClearLevel;
                engine.AppendMapClearInfo(clearInfo);
            }
        }

        if (packet._TreasureBoxs != null)
        {
            for (int i = 0; i < packet._TreasureBoxs.Length; i++)
            {
                ClientUpdaterTreasureBox box = packet._TreasureBoxs[i];
                if (box._DeleteItem != null)
                {
                    for (int j = 0; j < box._DeleteItem.Length; j++)
                    {
                        // Boxes are removed by their sort number, not by an item id.
                        engine.TreasureChestManager.RemoveChest(box._DeleteItem[j]._SortNum);
                    }
                }
                // Added and updated boxes both go through AddTreasureChest; a null array is
                // skipped inside AddTreasureBoxes.
                AddTreasureBoxes(engine.TreasureChestManager, box._AddItem);
                AddTreasureBoxes(engine.TreasureChestManager, box._UpdateItem);
            }
        }

        // An empty mail array is skipped, so Refresh only ever receives mail that was actually
        // reported.
        if (packet._Mails != null && packet._Mails.Length > 0)
        {
            engine.MailBoxManager.Refresh(packet._Mails);
        }

        // Without PlayerInfo the exp and level entries are dropped, not kept for later.
        if (engine.PlayerInfo != null)
        {
            if (packet._Exps != null && packet._Exps.Length > 0)
            {
                engine.PlayerInfo.Exp = packet._Exps[packet._Exps.Length - 1];
            }
            if (packet._Levels != null && packet._Levels.Length > 0)
            {
                // Level is written after Exp, and the stat call below reads both back from
                // PlayerInfo, so both must be set before it runs.
                engine.PlayerInfo.Level = packet._Levels[packet._Levels.Length - 1];
            }
            // The player's stat row follows (the top bar reads its NextLevelExp), as each level-up path sets it.
            if (engine.Player != null && (packet._Exps != null && packet._Exps.Length > 0 || packet._Levels != null && packet._Levels.Length > 0))
            {
                engine.Player.Stat.DecideLevelAndExp(engine.PlayerInfo.Level, engine.PlayerInfo.Exp);
            }
        }

        if (packet._CombatInfos != null)
        {
            for (int i = 0; i < packet._CombatInfos.Length; i++)
            {
                // Tickets are keyed by their type, so when two entries share a type the later one
                // is what stays set.
                TicketInfo ticketInfo = packet._CombatInfos[i]._TicketInfo;
                engine.TicketManager.Set(ticketInfo.TicketType, ticketInfo);
            }
        }

        if (packet._KingdomStoneInfos != null && packet._KingdomStoneInfos.Length > 0)
        {
            // The held stones are replaced by a merged copy rather than edited in place.
            engine.PlayerHaveKingdomStone = MergeKingdomStones(engine.PlayerHaveKingdomStone, packet._KingdomStoneInfos);
        }

        if (packet._DispatchMapInfos != null)
        {
            for (int i = 0; i < packet._DispatchMapInfos.Length; i++)
            {
                ClientDispatchInfo dispatch = packet._DispatchMapInfos[i];
                // Within one entry the delete runs before the upsert.
                if (dispatch._DeleteItem != null)
                {
                    engine.DispatchManager.DeleteDispatchInfo(dispatch._DeleteItem);
                }
                if (dispatch._UpsertItem != null)
                {
                    engine.DispatchManager.UpdateDispatchInfo(dispatch._UpsertItem);
                }
            }
        }
    }

    /// <summary>
    /// Money types other than Akkad, gem and gold are ignored; gem and gold are wrapped in new Gem
    /// and Gold values built from the same total field.
    /// </summary>
    private static void UpdateMoney(InventoryManager inventory, ClientUpdaterMoney money)
    {
        switch (money._MType)
        {
            case MONEY_TYPE.MONEY_TYPE_AKKAD:
                inventory.CurrentAkkad = (int)money._TotalMoney;
                break;
            case MONEY_TYPE.MONEY_TYPE_GEM:
                inventory.CurrentGem = new Gem(money._TotalMoney);
                break;
            case MONEY_TYPE.MONEY_TYPE_GOLD:
                inventory.CurrentGold = new Gold(money._TotalMoney);
                break;
        }
    }

    /// <summary>
    /// Null is allowed and means there is nothing to add.
    /// </summary>
    private static void AddTreasureBoxes(TreasureChestManager manager, TreasureBoxItem[] items)
    {
        if (items == null)
        {
            return;
        }
        for (int i = 0; i < items.Length; i++)
        {
            manager.AddTreasureChest(items[i]);
        }
    }

    /// <summary>
    /// The stones the player holds, each reported stone replacing the one of its id or joining
    /// the list.
    /// </summary>
    private static KingdomStoneInfo[] MergeKingdomStones(KingdomStoneInfo[] held, KingdomStoneInfo[] reported)
    {
        // The merge works on a new list, so the held array itself is never changed; existing order
        // is kept and new ids are appended at the end.
        var stones = held != null ? new List<KingdomStoneInfo>(held) : new List<KingdomStoneInfo>();
        // reported must not be null; the only caller checks that it is non-empty first.
        for (int i = 0; i < reported.Length; i++)
        {
            // Example: held A1, B1 and reported B2, C1 give A1, B2, C1. If one id is reported
            // twice, the later entry wins.
            int index = stones.FindIndex(stone => stone.KingdomStoneID == reported[i].KingdomStoneID);
            if (index >= 0)
            {
                stones[index] = reported[i];
            }
            else
            {
                stones.Add(reported[i]);
            }
        }
        return stones.ToArray();
    }
}
