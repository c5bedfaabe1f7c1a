/*
 * Opens a requested dialog by first opening every dialog it depends on, outermost first.
 * MakeDialogSequence follows the dependency map to build that order, and the Open coroutine hands
 * each step to openDialogDelegate, waiting for its coroutine before the next step and running the
 * completion action at the end. The actual opening is done by whoever assigns the delegate; this
 * component only orders and paces the steps.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

using ButtonType = EnumDefinition.MainButton;

public class DialogOpener : MonoBehaviour
{
    public enum DialogOpenerType
    {
        None,
        Inventory,
        Shop,
        GameModeSelection,
        InfinityTowerSelection,
        InfinityTowerRoom,
        League,
        RaidSelection,
        AbyssSelection,
        AbyssRoom,
        DayDungeon,
        WeekdayGoldDungeon,
        WeekendDungeonRoom,
        FreeForAll,
        WorldMap,
        EliteWorldMap,
        ResultSecneToSkill,
        ResultSecneToInventory,
        ResultSecneToShop,
        GuildInfoDialog,
        EliteRaid,
        ResultSecneToSkillElite,
        ResultSecneToInventoryElite,
        ResultSecneToShopElite,
        GuildMapDialog,
        GuildVersusDialog,
        GuildWarFareDialog,
        RecommendationGuildInfoDialog,
        GuildMainDialog,
    };

    /// <summary>
    /// Holds a target dialog and its arguments together so they can be handed to OpenAll later; the
    /// same parameters array is given to every dialog in the chain.
    /// </summary>
    public struct DialogOpenerReserveInfo
    {
        public readonly DialogOpenerType        targetDialog;
        public readonly object                    []parameters;

        public DialogOpenerReserveInfo(DialogOpenerType targetDialog_, params object []params_)
        {
            targetDialog = targetDialog_;
            parameters = params_;
        }
    }

    public delegate IEnumerator OpenDialogDelegate(DialogOpenerType targetDialog, object[] params_);
    /// <summary>
    /// Assigned by the owner to open one dialog; when null, Open still walks the chain and
    /// completes, but nothing opens.
    /// </summary>
    public OpenDialogDelegate openDialogDelegate;

    /// <summary>
    /// Maps each dialog to the one that must already be open beneath it; None ends the chain. A
    /// type missing here throws KeyNotFoundException in MakeDialogSequence.
    /// </summary>
    readonly Dictionary<DialogOpenerType, DialogOpenerType> dialogDependency = new Dictionary<DialogOpenerType, DialogOpenerType>
    {
        { DialogOpenerType.Inventory,                    DialogOpenerType.None },
        { DialogOpenerType.Shop,                         DialogOpenerType.None },
        { DialogOpenerType.GameModeSelection,            DialogOpenerType.None },
        { DialogOpenerType.InfinityTowerSelection,       DialogOpenerType.GameModeSelection },
        { DialogOpenerType.InfinityTowerRoom,            DialogOpenerType.InfinityTowerSelection },
        { DialogOpenerType.League,                       DialogOpenerType.GameModeSelection },
        { DialogOpenerType.RaidSelection,                DialogOpenerType.GameModeSelection },
        { DialogOpenerType.AbyssSelection,               DialogOpenerType.GameModeSelection },
        { DialogOpenerType.AbyssRoom,                    DialogOpenerType.AbyssSelection },
        { DialogOpenerType.DayDungeon,                   DialogOpenerType.GameModeSelection },
        { DialogOpenerType.WeekdayGoldDungeon,           DialogOpenerType.DayDungeon },
        { DialogOpenerType.WeekendDungeonRoom,           DialogOpenerType.DayDungeon },
        { DialogOpenerType.FreeForAll,                   DialogOpenerType.GameModeSelection },
        { DialogOpenerType.WorldMap,                     DialogOpenerType.None },
        { DialogOpenerType.EliteWorldMap,                DialogOpenerType.None },
        { DialogOpenerType.ResultSecneToSkill,           DialogOpenerType.WorldMap },
        { DialogOpenerType.ResultSecneToInventory,       DialogOpenerType.WorldMap },
        { DialogOpenerType.ResultSecneToShop,            DialogOpenerType.WorldMap },
        { DialogOpenerType.GuildInfoDialog,              DialogOpenerType.GuildMainDialog},
        { DialogOpenerType.EliteRaid,                    DialogOpenerType.None},
        { DialogOpenerType.ResultSecneToSkillElite,      DialogOpenerType.EliteWorldMap},
        { DialogOpenerType.ResultSecneToInventoryElite,  DialogOpenerType.EliteWorldMap},
        { DialogOpenerType.ResultSecneToShopElite,       DialogOpenerType.EliteWorldMap},
        { DialogOpenerType.GuildMapDialog,               DialogOpenerType.None},
        { DialogOpenerType.GuildVersusDialog,            DialogOpenerType.GuildMainDialog},
        { DialogOpenerType.RecommendationGuildInfoDialog,DialogOpenerType.None},
        { DialogOpenerType.GuildMainDialog,              DialogOpenerType.None},
        { DialogOpenerType.GuildWarFareDialog,           DialogOpenerType.GuildMainDialog},
    };

    /// <summary>
    /// Builds the chain root first by inserting each dialog at the front while following its
    /// parent. For InfinityTowerRoom the walk visits InfinityTowerRoom, InfinityTowerSelection,
    /// GameModeSelection, then stops at None, giving GameModeSelection, InfinityTowerSelection,
    /// InfinityTowerRoom. None as input gives an empty list. The map must stay free of cycles, or
    /// this loop never ends.
    /// </summary>
    IEnumerable<DialogOpenerType> MakeDialogSequence(DialogOpenerType targetDialog)
    {
        var sequence = new List<DialogOpenerType>();

        while (targetDialog != DialogOpenerType.None)
        {
            sequence.Insert(0, targetDialog);
            targetDialog = dialogDependency[targetDialog];
        }

        return sequence;
    }

    public bool OpenAll(DialogOpenerReserveInfo reserveInfo, Action onCompelte)
    {
        StartCoroutine(Open(reserveInfo.targetDialog, reserveInfo.parameters, onCompelte));
        // The return value only reports whether a dialog was requested; the coroutine starts
        // either way, and for None it runs onCompelte at once with nothing opened.
        return reserveInfo.targetDialog != DialogOpenerType.None;
    }

    IEnumerator Open(DialogOpenerType targetDialog_, object []params_, Action onCompelte)
    {
        var dialogSeq = MakeDialogSequence(targetDialog_);
        foreach(var targetDialog in dialogSeq)
        {
            // One frame passes before each dialog, even when the delegate is null, so a chain of
            // three takes at least three frames.
            yield return null;

            if(openDialogDelegate != null)
            {
                // Waiting on the nested coroutine keeps the next dependent dialog from opening
                // until this one's opener has finished.
                yield return StartCoroutine(openDialogDelegate(targetDialog, params_));
            }
        }
        if(onCompelte != null)
        {
            onCompelte();
        }
    }
}
