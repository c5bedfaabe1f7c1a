/*
 * Declares skill growth. A single grown node can be mastered, checked against level and skill
 * points, and applied as an option. A group indexes its nodes, sorts them by tab and force-masters
 * them.
 */
using System;
using System.Collections.Generic;
using Assets.Script.Cripto;
using Assets.Script.Engine.Option;
using ServerLibrary.Packets;
using UnityEngine;

namespace Assets.Script.Engine
{
    /// <summary>
    /// The bits 1, 2, 4 and 8 combine, so Locked | NotEnoughSp is 6. No member is named for 0.
    /// </summary>
    [Flags]
    public enum GrownQueryFlag
    {
        Mastered = 1 << 0,
        Locked = 1 << 1,
        NotEnoughSp = 1 << 2,
        RequirePreMastered = 1 << 3,
    }

    public interface IGrown
    {
        bool Mastered { get; }
        SkillGrownTable.Info Info { get; }
        OptionTableID OptionID { get; }
        void SetMastered(bool mastered);
        GrownQueryFlag MasterQuery(Level currentLevel, int currentSp);
        bool IsMasteredRequireGrown { get; }
        void ApplyOption();
        void Clear();
    }

    public interface IGrownGroup
    {
        int GrownCount { get; }
        IGrown GetGrown(int index);
        bool Mastered { get; }
        OptionGroup OptionGroup { get; }
        void ApplyOptionToPlayer();
        void ResetMastered();
        /// <summary>
        /// The level defaults to Int32.MaxValue, so a call with no argument passes the largest int.
        /// The overload below takes explicit skill IDs in a HashSet, which holds no duplicates.
        /// </summary>
        void ForceMaster(int level = Int32.MaxValue);
        void ForceMaster(HashSet<int> masterSkillIDs);
        void ExtractGrownByTab(Dictionary<int, List<IGrown>> grownsByTabList);
        List<IGrown> GetGrownByTab(int tabIndex);
        void ForceMasterNext();
    }
}
