/*
 * Loads option rows from CSV streams into one static lookup keyed by a category-and-number ID, and
 * lets each creature's OptionManager attach those rows to option groups that it starts and ends.
 * OptionManager.Add resolves an ID through OptionTable.GetInfo and drops rows that do not apply to
 * the current combat and scene. It then swaps in the row's override group if it has one, and hands
 * the row to a per-group OptionGroupInstance, which starts it at once when that group is active.
 * Start and End switch the active group, and each call reaches both the numbered group and its
 * matching General group. The loaders must fill the shared table before Add can find anything, and
 * Clear empties it for every category at once. OptionTableInfo keeps one parsed row, with safe
 * fallbacks for missing slots, and assembles its display text from OptionValue descriptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Script.Engine.Option
{
    /// <summary>
    /// Keeps one OptionGroupInstance per option group used by the creature, and tracks which group
    /// is active so that options added later can start in step with it.
    /// </summary>
    public class OptionManager : IOptionManager
    {
        /// <summary>
        /// Passed to every OptionGroupInstance this manager creates.
        /// </summary>
        private readonly CreatureScript m_creature;
        /// <summary>
        /// Entries are added only in the constructor and in Add, and are never removed here. A
        /// group that never received an option has no entry, so the start and end helpers skip it.
        /// </summary>
        private readonly Dictionary<OptionGroup, OptionGroupInstance> m_optionInstanceGroups;
        /// <summary>
        /// Set by Start and put back to None by End. StartWhenCreate reads it to decide whether a
        /// new option starts immediately.
        /// </summary>
        private OptionGroup m_startedOptionGroup;

        public OptionManager(CreatureScript creature)
        {
            m_creature = creature;
            m_optionInstanceGroups = new Dictionary<OptionGroup, OptionGroupInstance>();
            // Creating the None group up front means its masks are started and ended on every
            // Start and End call, even before any option has been added to it.
            m_optionInstanceGroups.Add(OptionGroup.None, new OptionGroupInstance(m_creature));
        }

        /// <summary>
        /// Reaches every group instance, including the ones that are not started, so hidden state
        /// holds when they start later.
        /// </summary>
        public void HideEffect(bool hide)
        {
            foreach (var instanceGroup in m_optionInstanceGroups.Values)
            {
                instanceGroup.HideEffect(hide);
            }
        }

        /// <summary>
        /// Returns a NullOptionHandle when the ID is Invalid, when the table has no row for it
        /// (GetInfo also logs an error), or when the row does not apply to the engine's current
        /// CombatType and SceneLogicType. Otherwise the option goes into its group's instance,
        /// which is created here on first use.
        /// </summary>
        public IOptionHandle Add(OptionGroup optionGroup, Assets.Script.Engine.Option.OptionTableID optionTableID)
        {
            if (optionTableID == Assets.Script.Engine.Option.OptionTableID.Invalid)
            {
                return new NullOptionHandle();
            }

            var optionTableInfo = Assets.Script.Engine.Option.OptionTable.GetInfo(optionTableID);
            if (optionTableInfo == null)
            {
                return new NullOptionHandle();
            }
            if (!optionTableInfo.IsApplyGameType(Engine.Instance.CombatType, Engine.Instance.SceneLogicType))
            {
                return new NullOptionHandle();
            }

            // The row's override replaces the caller's group before the active check. A row that
            // overrides into the running group therefore starts at once, even if the caller passed
            // some other group.
            if (optionTableInfo.OptionGroupOverride != OptionGroup.None)
            {
                optionGroup = optionTableInfo.OptionGroupOverride;
            }
            var startWhenCreate = StartWhenCreate(optionGroup);
            OptionGroupInstance instanceGroup;
            // First use of a group creates its instance. A group started before it had any options
            // gains them here, and they start at once through startWhenCreate.
            if (!m_optionInstanceGroups.TryGetValue(optionGroup, out instanceGroup))
            {
                instanceGroup = new OptionGroupInstance(m_creature);
                m_optionInstanceGroups.Add(optionGroup, instanceGroup);
            }
            return instanceGroup.Add(optionTableInfo, startWhenCreate);
        }

        /// <summary>
        /// True for None or for an exact match with the group given to Start. A General group
        /// counts as started here only if it was itself passed to Start, even though Start(Skill3)
        /// also starts SkillGeneral.
        /// </summary>
        bool StartWhenCreate(OptionGroup optionGroup)
        {
            return optionGroup == m_startedOptionGroup || optionGroup == OptionGroup.None;
        }

        /// <summary>
        /// Ends the current group first, so the previous group's masks and options are stopped
        /// before the switch. For example, Start(Skill3) ends the old group, starts masks for None,
        /// Skill3 and SkillGeneral, and then starts the Skill3 and SkillGeneral instances.
        /// </summary>
        public void Start(OptionGroup optionGroup)
        {
            End();
            m_startedOptionGroup = optionGroup;

            // The None masks are restarted here because the End call above always ends them. The
            // None group's options are not started by Start, since they start when they are
            // created.
            StartHitAndDealMasks(OptionGroup.None);
            if (m_startedOptionGroup != OptionGroup.None)
            {
                StartHitAndDealMasks(m_startedOptionGroup);
                StartOptionGroup(m_startedOptionGroup);
            }
        }

        /// <summary>
        /// Always ends the None masks. When no group is active, it stops there, so a second End in
        /// a row only ends the None masks again.
        /// </summary>
        public void End()
        {
            EndHitAndDealMasks(OptionGroup.None);
            if (m_startedOptionGroup == OptionGroup.None)
            {
                return;
            }
            EndHitAndDealMasks(m_startedOptionGroup);

            // This must run before the reset below, because EndOptionGroup reads
            // m_startedOptionGroup to find which group and which General group to end.
            EndOptionGroup();
            m_startedOptionGroup = OptionGroup.None;
        }

        /// <summary>
        /// Starts the given group and then its General group, if it has one. Groups with no
        /// instance are skipped silently.
        /// </summary>
        void StartOptionGroup(OptionGroup optionGroup)
        {
            StartOptionGroupOnce(optionGroup);

            var generalOptionGroup = GetGeneralOptionGroup(optionGroup);
            if (generalOptionGroup != null)
                StartOptionGroupOnce(generalOptionGroup.Value);
        }

        /// <summary>
        /// A group that never received an option has no entry, so starting it is a no-op.
        /// </summary>
        void StartOptionGroupOnce(OptionGroup optionGroup)
        {
            OptionGroupInstance instanceGroup;
            if (m_optionInstanceGroups.TryGetValue(optionGroup, out instanceGroup))
                instanceGroup.Start();
        }

        /// <summary>
        /// Mirrors StartOptionGroup for the group that is currently stored as started.
        /// </summary>
        void EndOptionGroup()
        {
            EndOptionGroupOnce(m_startedOptionGroup);

            var generalOptionGroup = GetGeneralOptionGroup(m_startedOptionGroup);
            if (generalOptionGroup != null)
                EndOptionGroupOnce(generalOptionGroup.Value);
        }

        void EndOptionGroupOnce(OptionGroup optionGroup)
        {
            OptionGroupInstance instanceGroup;
            if (m_optionInstanceGroups.TryGetValue(optionGroup, out instanceGroup))
                instanceGroup.End();
        }

        /// <summary>
        /// Runs the same group-then-General order as StartOptionGroup, but only for hit and deal
        /// masks.
        /// </summary>
        void StartHitAndDealMasks(OptionGroup optionGroup)
        {
            StartHitAndDealMasksOnce(optionGroup);

            var generalOptionGroup = GetGeneralOptionGroup(optionGroup);
            if (generalOptionGroup != null)
                StartHitAndDealMasksOnce(generalOptionGroup.Value);
        }

        void StartHitAndDealMasksOnce(OptionGroup optionGroup)
        {
            OptionGroupInstance instanceGroup;
            if (m_optionInstanceGroups.TryGetValue(optionGroup, out instanceGroup))
                instanceGroup.StartHitAndDealMasks();
        }

        /// <summary>
        /// Undoes StartHitAndDealMasks for the same group and its General group.
        /// </summary>
        void EndHitAndDealMasks(OptionGroup optionGroup)
        {
            EndHitAndDealMasksOnce(optionGroup);

            var generalOptionGroup = GetGeneralOptionGroup(optionGroup);
            if (generalOptionGroup != null)
                EndHitAndDealMasksOnce(generalOptionGroup.Value);
        }

        void EndHitAndDealMasksOnce(OptionGroup optionGroup)
        {
            OptionGroupInstance instanceGroup;
            if (m_optionInstanceGroups.TryGetValue(optionGroup, out instanceGroup))
                instanceGroup.EndHitAndDealMasks();
        }

        /// <summary>
        /// Maps each numbered group to its family's General group, for example Guard4 to
        /// GuardGeneral or Etc10 to EtcGeneral. None, the General groups themselves and any
        /// unlisted group map to null, so a General group never chains on to another.
        /// </summary>
        OptionGroup? GetGeneralOptionGroup(OptionGroup optionGroup)
        {
            switch (optionGroup)
            {
                case OptionGroup.Skill1:
                case OptionGroup.Skill2:
                case OptionGroup.Skill3:
                case OptionGroup.Skill4:
                case OptionGroup.Skill5:
                case OptionGroup.Skill6:
                case OptionGroup.Skill7:
                case OptionGroup.Skill8:
                case OptionGroup.Skill9:
                case OptionGroup.Skill10:
                    return OptionGroup.SkillGeneral;
                case OptionGroup.Groggy1:
                case OptionGroup.Groggy2:
                case OptionGroup.Groggy3:
                case OptionGroup.Groggy4:
                case OptionGroup.Groggy5:
                    return OptionGroup.GroggyGeneral;
                case OptionGroup.Guard1:
                case OptionGroup.Guard2:
                case OptionGroup.Guard3:
                case OptionGroup.Guard4:
                case OptionGroup.Guard5:
                    return OptionGroup.GuardGeneral;
                case OptionGroup.Normal1:
                case OptionGroup.Normal2:
                case OptionGroup.Normal3:
                case OptionGroup.Normal4:
                case OptionGroup.Normal5:
                    return OptionGroup.NormalGeneral;
                case OptionGroup.Counter1:
                case OptionGroup.Counter2:
                case OptionGroup.Counter3:
                case OptionGroup.Counter4:
                case OptionGroup.Counter5:
                    return OptionGroup.CounterGeneral;
                case OptionGroup.Avoid1:
                case OptionGroup.Avoid2:
                case OptionGroup.Avoid3:
                case OptionGroup.Avoid4:
                case OptionGroup.Avoid5:
                    return OptionGroup.AvoidGeneral;
                case OptionGroup.Etc1:
                case OptionGroup.Etc2:
                case OptionGroup.Etc3:
                case OptionGroup.Etc4:
                case OptionGroup.Etc5:
                case OptionGroup.Etc6:
                case OptionGroup.Etc7:
                case OptionGroup.Etc8:
                case OptionGroup.Etc9:
                case OptionGroup.Etc10:
                    return OptionGroup.EtcGeneral;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Fixed at true for this IOptionManager implementation.
        /// </summary>
        public bool IsGenuine
        {
            get { return true; }
        }
    }

    /// <summary>
    /// Parses the option CSV tables and keeps every category's rows in one shared static
    /// dictionary. The loaders must run before any OptionManager.Add, and Clear must run before the
    /// same tables are loaded again.
    /// </summary>
    public static class OptionTable
    {
        /// <summary>
        /// Column headers. The numbered ones are built by concatenation, so _Type_ID + 2 gives
        /// "Type_ID2" and _Value + 2 gives "Value2".
        /// </summary>
        private const string _Option_ID = "Option_ID";
        private const string _Type_ID = "Type_ID";
        private const string _Value = "Value";
        private const string _EffectID = "EffectID";
        private const string _Eff_Class0 = "Eff_Class0";
        private const string _Eff_Class0_1 = "Eff_Class0_1";
        private const string _Eff_Class1 = "Eff_Class1";
        private const string _Eff_Class1_1 = "Eff_Class1_1";
        private const string _Eff_Class2 = "Eff_Class2";
        private const string _Eff_Class2_1 = "Eff_Class2_1";
        private const string _Eff_Class3 = "Eff_Class3";
        private const string _Eff_Class3_1 = "Eff_Class3_1";
        private const string _Eff_Class4 = "Eff_Class4";
        private const string _Eff_Class4_1 = "Eff_Class4_1";
        private const string _Eff_Class5 = "Eff_Class5";
        private const string _Eff_Class5_1 = "Eff_Class5_1";
        private const string _HitMasks = "HitMasks";
        private const string _DealMasks = "DealMasks";
        private const string _OptionGroupOverride = "OptionGroupOverride";
        private const string _Grade = "Grade";
        private const string _ApplyGame = "ApplyGame";
        private const string _ExtraDesc = "ExtraDesc";

        /// <summary>
        /// Holds rows of all four categories together. The category is part of the key, so Item 5
        /// and Skill 5 can sit side by side.
        /// </summary>
        private static readonly Dictionary<OptionTableID, OptionTableInfo> m_options =
            new Dictionary<OptionTableID, OptionTableInfo>();

        /// <summary>
        /// Returns null for Invalid without logging. For an ID not in the table, it logs an error
        /// and returns null, and callers such as OptionManager.Add treat both cases as no option.
        /// </summary>
        public static OptionTableInfo GetInfo(Assets.Script.Engine.Option.OptionTableID id)
        {
            if (id == OptionTableID.Invalid)
            {
                return null;
            }

            Assets.Script.Engine.Option.OptionTableInfo optionInfo;
            if (!m_options.TryGetValue(id, out optionInfo))
            {
                UnityEngine.Debug.LogError("Can not Find Option Info. OptionTableID: " + id);
                return null;
            }
            return optionInfo;
        }

        /// <summary>
        /// Lists the columns the item loader reads, except ApplyGame. It differs from
        /// SkillAndStageColumnNames by the Grade column and the fourth type and value pair. Each
        /// call builds a new array.
        /// </summary>
        public static string[] ItemColumnNames
        {
            get
            {
                return new[]
                {
                    _Option_ID,
                    _Grade,
                    _Type_ID + 1,
                    _Value + 1,
                    _Type_ID + 2,
                    _Value + 2,
                    _Type_ID + 3,
                    _Value + 3,
                    _Type_ID + 4,
                    _Value + 4,
                    _EffectID,
                    _Eff_Class0,
                    _Eff_Class0_1,
                    _Eff_Class1,
                    _Eff_Class1_1,
                    _Eff_Class2,
                    _Eff_Class2_1,
                    _Eff_Class3,
                    _Eff_Class3_1,
                    _Eff_Class4,
                    _Eff_Class4_1,
                    _Eff_Class5,
                    _Eff_Class5_1,
                    _HitMasks,
                    _DealMasks,
                    _OptionGroupOverride,
                    _ExtraDesc
                };
            }
        }

        /// <summary>
        /// The columns shared by the skill, skill mastery and stage tables, which have three type
        /// and value pairs and no Grade.
        /// </summary>
        public static string[] SkillAndStageColumnNames
        {
            get
            {
                return new[]
                {
                    _Option_ID,
                    _Type_ID + 1,
                    _Value + 1,
                    _Type_ID + 2,
                    _Value + 2,
                    _Type_ID + 3,
                    _Value + 3,
                    _EffectID,
                    _Eff_Class0,
                    _Eff_Class0_1,
                    _Eff_Class1,
                    _Eff_Class1_1,
                    _Eff_Class2,
                    _Eff_Class2_1,
                    _Eff_Class3,
                    _Eff_Class3_1,
                    _Eff_Class4,
                    _Eff_Class4_1,
                    _Eff_Class5,
                    _Eff_Class5_1,
                    _HitMasks,
                    _DealMasks,
                    _OptionGroupOverride,
                    _ExtraDesc
                };
            }
        }

        /// <summary>
        /// Builds one OptionTableInfo per CSV row in the Item category, with up to four value slots
        /// and the row's own Grade. ApplyGame falls back to ApplyAllGame when the cell is not read.
        /// Option_ID goes through int.Parse, so a non-numeric ID throws.
        /// </summary>
        public static void LoadItemOptionTable(System.IO.Stream stream)
        {
            var csv = CSVLoader.Load(stream);
            for (int i = 0; i < csv.RowCount; i++)
            {
                var row = csv.GetRow(i);
                var optionTableInfo = new OptionTableInfo(
                    OptionTableID.ParseItemOption(row.GetString(_Option_ID)),
                    LoadOptionValues(row, true),
                    LoadEffectID(row, _EffectID),
                    LoadClassEffectIDs(row),
                    ParseMasks(row.SafeGetString(_HitMasks)),
                    ParseMasks(row.SafeGetString(_DealMasks)),
                    row.SafeGetEnum(_OptionGroupOverride, OptionGroup.None),
                    row.GetEnum<GradeType>(_Grade),
                    row.SafeGetUInt(_ApplyGame, Assets.Script.Engine.Option.OptionTableInfo.ApplyAllGame),
                    row.SafeGetString(_ExtraDesc)
                    );
                // Dictionary.Add throws on a key that is already present, so IDs must be unique
                // within the table and across earlier loads since the last Clear.
                TableUtil.KeyCheck("ItemOptionTable", i, m_options, optionTableInfo.ID);
                m_options.Add(optionTableInfo.ID, optionTableInfo);
            }
        }

        /// <summary>
        /// Keeps only the slots whose Type is not None, in column order, and packs them together.
        /// If slot 1 is None and slot 2 holds a type, the result has one element, and OptionValue1
        /// later returns what came from column 2. The fourth pair is read only when loadValue4 is
        /// set, which only the item loader does.
        /// </summary>
        static OptionValue[] LoadOptionValues(CSVRow row, bool loadValue4 = false)
        {
            var optionValue = LoadOptionValue(row, 1);
            var optionValue1 = LoadOptionValue(row, 2);
            var optionValue2 = LoadOptionValue(row, 3);
            var valueList = new List<OptionValue>();
            if (optionValue.Type != OptionType.None)
                valueList.Add(optionValue);
            if (optionValue1.Type != OptionType.None)
                valueList.Add(optionValue1);
            if (optionValue2.Type != OptionType.None)
                valueList.Add(optionValue2);
            if (loadValue4)
            {
                var optionValue3 = LoadOptionValue(row, 4);
                if (optionValue3.Type != OptionType.None)
                    valueList.Add(optionValue3);
            }
            return valueList.ToArray();
        }

        /// <summary>
        /// Returns null when none of the six primary class columns yields an ID different from
        /// EffectTableID.Invalid; the "_1" columns are not looked at in that case. Otherwise it
        /// returns twelve IDs: the primary classes 0 to 5 at indices 0 to 5, then the "_1" columns
        /// at indices 6 to 11, matching the EffectID_Class properties.
        /// </summary>
        static Effect.EffectTableID[] LoadClassEffectIDs(CSVRow row)
        {
            var class0 = LoadEffectID(row, _Eff_Class0);
            var class1 = LoadEffectID(row, _Eff_Class1);
            var class2 = LoadEffectID(row, _Eff_Class2);
            var class3 = LoadEffectID(row, _Eff_Class3);
            var class4 = LoadEffectID(row, _Eff_Class4);
            var class5 = LoadEffectID(row, _Eff_Class5);
            if (class0 != Effect.EffectTableID.Invalid ||
                class1 != Effect.EffectTableID.Invalid ||
                class2 != Effect.EffectTableID.Invalid ||
                class3 != Effect.EffectTableID.Invalid ||
                class4 != Effect.EffectTableID.Invalid ||
                class5 != Effect.EffectTableID.Invalid)
            {
                return new[]
                {
                    class0,
                    class1,
                    class2,
                    class3,
                    class4,
                    class5,
                    LoadEffectID(row, _Eff_Class0_1),
                    LoadEffectID(row, _Eff_Class1_1),
                    LoadEffectID(row, _Eff_Class2_1),
                    LoadEffectID(row, _Eff_Class3_1),
                    LoadEffectID(row, _Eff_Class4_1),
                    LoadEffectID(row, _Eff_Class5_1)
                };
            }
            return null;
        }

        /// <summary>
        /// Same as the item loader, but in the Skill category, with three value slots and the grade
        /// fixed at D.
        /// </summary>
        public static void LoadSkillOptionTable(System.IO.Stream stream)
        {
            var csv = CSVLoader.Load(stream);
            for (int i = 0; i < csv.RowCount; i++)
            {
                var row = csv.GetRow(i);
                var optionTableInfo = new OptionTableInfo(
                    OptionTableID.ParseSkillOption(row.GetString(_Option_ID)),
                    LoadOptionValues(row),
                    LoadEffectID(row, _EffectID),
                    LoadClassEffectIDs(row),
                    ParseMasks(row.SafeGetString(_HitMasks)),
                    ParseMasks(row.SafeGetString(_DealMasks)),
                    row.SafeGetEnum(_OptionGroupOverride, OptionGroup.None),
                    GradeType.D,
                    row.SafeGetUInt(_ApplyGame, Assets.Script.Engine.Option.OptionTableInfo.ApplyAllGame),
                    row.SafeGetString(_ExtraDesc)
                    );
                TableUtil.KeyCheck("SkillOptionTable", i, m_options, optionTableInfo.ID);
                m_options.Add(optionTableInfo.ID, optionTableInfo);
            }
        }

        /// <summary>
        /// Same as the skill loader, but IDs go into the SkillMastery category, so they cannot
        /// clash with skill IDs of the same number.
        /// </summary>
        public static void LoadSkillMasteryOptionTable(System.IO.Stream stream)
        {
            var csv = CSVLoader.Load(stream);
            for (int i = 0; i < csv.RowCount; i++)
            {
                var row = csv.GetRow(i);
                var optionTableInfo = new OptionTableInfo(
                    OptionTableID.ParseSkillMasteryOption(row.GetString(_Option_ID)),
                    LoadOptionValues(row),
                    LoadEffectID(row, _EffectID),
                    LoadClassEffectIDs(row),
                    ParseMasks(row.SafeGetString(_HitMasks)),
                    ParseMasks(row.SafeGetString(_DealMasks)),
                    row.SafeGetEnum(_OptionGroupOverride, OptionGroup.None),
                    GradeType.D,
                    row.SafeGetUInt(_ApplyGame, Assets.Script.Engine.Option.OptionTableInfo.ApplyAllGame),
                    row.SafeGetString(_ExtraDesc)
                    );
                TableUtil.KeyCheck("SkillMasteryOptionTable", i, m_options, optionTableInfo.ID);
                m_options.Add(optionTableInfo.ID, optionTableInfo);
            }
        }

        /// <summary>
        /// Same as the skill loader, but IDs go into the Stage category.
        /// </summary>
        public static void LoadStageOptionTable(System.IO.Stream stream)
        {
            var csv = CSVLoader.Load(stream);
            for (int i = 0; i < csv.RowCount; i++)
            {
                var row = csv.GetRow(i);
                var optionTableInfo = new OptionTableInfo(
                    OptionTableID.ParseStageOption(row.GetString(_Option_ID)),
                    LoadOptionValues(row),
                    LoadEffectID(row, _EffectID),
                    LoadClassEffectIDs(row),
                    ParseMasks(row.SafeGetString(_HitMasks)),
                    ParseMasks(row.SafeGetString(_DealMasks)),
                    row.SafeGetEnum(_OptionGroupOverride, OptionGroup.None),
                    GradeType.D,
                    row.SafeGetUInt(_ApplyGame, Assets.Script.Engine.Option.OptionTableInfo.ApplyAllGame),
                    row.SafeGetString(_ExtraDesc)
                    );
                TableUtil.KeyCheck("StageOptionTable", i, m_options, optionTableInfo.ID);
                m_options.Add(optionTableInfo.ID, optionTableInfo);
            }
        }

        /// <summary>
        /// The index is appended to the column names, so index 3 reads "Type_ID3" and "Value3". The
        /// type is read with GetEnum and the value with SafeGetDouble.
        /// </summary>
        static OptionValue LoadOptionValue(CSVRow row, int index)
        {
            return new OptionValue(
                row.GetEnum<OptionType>(_Type_ID + index),
                row.SafeGetDouble(_Value + index));
        }

        /// <summary>
        /// Passes -1 as SafeGetInt's default for the effect ID.
        /// </summary>
        static Effect.EffectTableID LoadEffectID(CSVRow row, string name)
        {
            return new Effect.EffectTableID(row.SafeGetInt(name, -1));
        }

        /// <summary>
        /// An empty or null cell gives an empty array rather than null, so every loaded row has
        /// non-null HitMasks and DealMasks. The pieces are split on commas and passed on untrimmed,
        /// so "a, b" hands " b" to Mask.Parse.
        /// </summary>
        static AttackTable.Mask[] ParseMasks(string masksString)
        {
            var masks = new List<AttackTable.Mask>();
            if (string.IsNullOrEmpty(masksString))
                return masks.ToArray();

            var maskStrings = masksString.Split(',');
            for (int i = 0; i < maskStrings.Length; ++i)
            {
                masks.Add(AttackTable.Mask.Parse(maskStrings[i]));
            }
            return masks.ToArray();
        }

        /// <summary>
        /// Empties all four categories at once, which a reload needs to avoid duplicate-key
        /// exceptions in the loaders.
        /// </summary>
        public static void Clear()
        {
            m_options.Clear();
        }
    }

    /// <summary>
    /// A value key made of a category and a number. Equality, hashing and ordering all use both
    /// parts, so the same number in two categories gives two separate keys.
    /// </summary>
    public struct OptionTableID
    {
        public enum OptionCat : byte
        {
            Invalid,
            Item,
            Skill,
            Stage,
            SkillMastery
        }

        private readonly OptionCat m_optionCat;
        private readonly int m_id;

        /// <summary>
        /// An id of -1 forces the Invalid category, so any -1 ID equals OptionTableID.Invalid
        /// whatever category was asked for. For example, ParseItemOption("-1") == Invalid.
        /// </summary>
        public OptionTableID(OptionCat optionCat, int id)
        {
            m_id = id;
            if (id == -1)
                m_optionCat = OptionCat.Invalid;
            else
                m_optionCat = optionCat;
        }

        public static OptionTableID Invalid = new OptionTableID(OptionCat.Invalid, -1);

        /// <summary>
        /// Equal IDs hash alike because both fields feed the hash. Skill 5 gives 5 ^ (2 * 397) = 5
        /// ^ 794 = 799, and Invalid gives -1 ^ 0 = -1.
        /// </summary>
        public override int GetHashCode()
        {
            return m_id.GetHashCode() ^ (m_optionCat.GetHashCode() * 397);
        }

        /// <summary>
        /// Matches operator ==. The struct declares no IEquatable, so the Dictionary key lookups in
        /// OptionTable go through this override together with GetHashCode.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is OptionTableID))
                return false;
            var rhs = (OptionTableID)obj;
            if (m_optionCat != rhs.m_optionCat)
                return false;
            if (m_id != rhs.m_id)
                return false;
            return true;
        }

        /// <summary>
        /// Prints the category name and number, for example "Skill:5", as seen in GetInfo's error
        /// log.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}:{1}", m_optionCat, m_id);
        }

        /// <summary>
        /// Orders by category in enum order (Invalid, Item, Skill, Stage, SkillMastery) and then by
        /// number, so Item:900 sorts before Skill:1.
        /// </summary>
        public int CompareTo(OptionTableID other)
        {
            var result = m_optionCat.CompareTo(other.m_optionCat);
            if (result != 0)
                return result;
            return m_id.CompareTo(other.m_id);
        }

        /// <summary>
        /// int.Parse throws on empty or non-numeric text and on values outside the int range. "-1"
        /// yields Invalid.
        /// </summary>
        public static OptionTableID ParseSkillOption(string s)
        {
            return new OptionTableID(OptionCat.Skill, int.Parse(s));
        }

        public static OptionTableID ParseSkillMasteryOption(string s)
        {
            return new OptionTableID(OptionCat.SkillMastery, int.Parse(s));
        }

        public static OptionTableID ParseItemOption(string s)
        {
            return new OptionTableID(OptionCat.Item, int.Parse(s));
        }

        public static OptionTableID ParseStageOption(string s)
        {
            return new OptionTableID(OptionCat.Stage, int.Parse(s));
        }

        /// <summary>
        /// Compares both fields, just as Equals does.
        /// </summary>
        public static bool operator ==(OptionTableID lhs, OptionTableID rhs)
        {
            return lhs.m_optionCat == rhs.m_optionCat && lhs.m_id == rhs.m_id;
        }

        public static bool operator !=(OptionTableID lhs, OptionTableID rhs)
        {
            return lhs.m_optionCat != rhs.m_optionCat || lhs.m_id != rhs.m_id;
        }
    }

    /// <summary>
    /// Holds one parsed table row. Its fields are readonly, but the arrays are kept as the
    /// references passed in.
    /// </summary>
    public class OptionTableInfo
    {
        /// <summary>
        /// All bits set. IsApplyGameType accepts it in battle scenes without testing any bit.
        /// </summary>
        public const uint ApplyAllGame = 0xffffffff;

        public readonly OptionTableID ID;
        public readonly OptionValue[] OptionValues;
        public readonly Effect.EffectTableID EffectID;
        /// <summary>
        /// Either null or, when loaded by OptionTable, twelve entries laid out as
        /// LoadClassEffectIDs builds them.
        /// </summary>
        readonly Effect.EffectTableID[] m_effectID_Class;
        public readonly AttackTable.Mask[] HitMasks;
        public readonly AttackTable.Mask[] DealMasks;
        public readonly OptionGroup OptionGroupOverride;
        public readonly GradeType Grade;
        public readonly uint ApplyGame;
        public readonly string ExtraDesc;

        public OptionTableInfo(
            OptionTableID id,
            OptionValue[] optionValues,
            Effect.EffectTableID effectID,
            Effect.EffectTableID[] effectID_class,
            AttackTable.Mask[] hitMasks,
            AttackTable.Mask[] dealMasks,
            OptionGroup optionGroupOverride,
            GradeType grade,
            uint applyGame,
            string extraDesc)
        {
            HitMasks = hitMasks;
            DealMasks = dealMasks;
            OptionGroupOverride = optionGroupOverride;
            ID = id;
            OptionValues = optionValues;
            EffectID = effectID;
            m_effectID_Class = effectID_class;
            Grade = grade;
            ApplyGame = applyGame;
            ExtraDesc = extraDesc;
        }

        /// <summary>
        /// Shared fallback with type None and value 0, returned for slots past the end of
        /// OptionValues.
        /// </summary>
        static readonly OptionValue Invalid = new OptionValue(OptionType.None, 0f);
        /// <summary>
        /// Falls back to Invalid when OptionValues is null or when the index is at or past its end.
        /// Only those out-of-range indices fall back.
        /// </summary>
        public OptionValue OptionValue(int index)
        {
            if (OptionValues == null || OptionValues.Length <= index)
                return Invalid;
            return OptionValues[index];
        }

        /// <summary>
        /// The names count from 1 but map to indices 0 to 3. Because the loader packs the non-None
        /// slots together, OptionValue2 is the second filled slot, not necessarily column 2.
        /// </summary>
        public OptionValue OptionValue1 { get { return OptionValue(0); } }
        public OptionValue OptionValue2 { get { return OptionValue(1);} }
        public OptionValue OptionValue3 { get { return OptionValue(2);} }
        public OptionValue OptionValue4 { get { return OptionValue(3);} }

        /// <summary>
        /// Returns Invalid when the row had no class IDs. Otherwise it indexes directly: indices 0
        /// to 5 are the primary class IDs and 6 to 11 the "_1" ones.
        /// </summary>
        public Effect.EffectTableID EffectID_Class(int index)
        {
            if (m_effectID_Class == null)
                return Effect.EffectTableID.Invalid;
            return m_effectID_Class[index];
        }

        public Effect.EffectTableID EffectID_Class0 { get { return EffectID_Class(0);} }
        public Effect.EffectTableID EffectID_Class1 { get { return EffectID_Class(1);} }
        public Effect.EffectTableID EffectID_Class2 { get { return EffectID_Class(2);} }
        public Effect.EffectTableID EffectID_Class3 { get { return EffectID_Class(3);} }
        public Effect.EffectTableID EffectID_Class4 { get { return EffectID_Class(4);} }
        public Effect.EffectTableID EffectID_Class5 { get { return EffectID_Class(5);} }
        public Effect.EffectTableID EffectID_Class0_1 { get { return EffectID_Class(6);} }
        public Effect.EffectTableID EffectID_Class1_1 { get { return EffectID_Class(7);} }
        public Effect.EffectTableID EffectID_Class2_1 { get { return EffectID_Class(8);} }
        public Effect.EffectTableID EffectID_Class3_1 { get { return EffectID_Class(9);} }
        public Effect.EffectTableID EffectID_Class4_1 { get { return EffectID_Class(10); } }
        public Effect.EffectTableID EffectID_Class5_1 { get { return EffectID_Class(11); } }

        /// <summary>
        /// Joins ExtraDesc and each non-None slot's description, built with lingChange true.
        /// AddLine inserts a break only right after ExtraDesc, so with ExtraDesc "X" and slots A
        /// and B the result is "X\nAB". If the slot right after ExtraDesc is the fourth one, it is
        /// passed as last and gets no break.
        /// </summary>
        public string GetDesc()
        {
            var builder = new System.Text.StringBuilder();
            bool nextLine = false;
            if(!string.IsNullOrEmpty(ExtraDesc))
                AddLine(builder, ExtraDesc, ref nextLine);
            if(OptionValue1.Type != OptionType.None)
                AddLine(builder, OptionValue1.GetDesc(true, ApplyGame), ref nextLine);
            if(OptionValue2.Type != OptionType.None)
                AddLine(builder, OptionValue2.GetDesc(true, ApplyGame), ref nextLine);
            if(OptionValue3.Type != OptionType.None)
                AddLine(builder, OptionValue3.GetDesc(true, ApplyGame), ref nextLine);
            if (OptionValue4.Type != OptionType.None)
                AddLine(builder, OptionValue4.GetDesc(true, ApplyGame), ref nextLine, true);
            return builder.ToString();
        }

        /// <summary>
        /// Index 0 returns ExtraDesc, which may be null, and indices 1 to 4 describe the value
        /// slots. A slot past the stored values describes the None fallback, and any other index
        /// gives an empty string.
        /// </summary>
        public string GetDesc(int index, bool lingChange = true)
        {
            switch (index)
            {
                case 0:
                    return ExtraDesc;
                case 1:
                    return OptionValue1.GetDesc(lingChange, ApplyGame);
                case 2:
                    return OptionValue2.GetDesc(lingChange, ApplyGame);
                case 3:
                    return OptionValue3.GetDesc(lingChange, ApplyGame);
                case 4:
                    return OptionValue4.GetDesc(lingChange, ApplyGame);
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Uses the same layout as GetDesc(), but with each slot's value text in place of its
        /// description.
        /// </summary>
        public string GetValue()
        {
            var builder = new System.Text.StringBuilder();
            bool nextLine = false;
            if (!string.IsNullOrEmpty(ExtraDesc))
                AddLine(builder, ExtraDesc, ref nextLine);
            if (OptionValue1.Type != OptionType.None)
                AddLine(builder, OptionValue1.GetValue(), ref nextLine);
            if (OptionValue2.Type != OptionType.None)
                AddLine(builder, OptionValue2.GetValue(), ref nextLine);
            if (OptionValue3.Type != OptionType.None)
                AddLine(builder, OptionValue3.GetValue(), ref nextLine);
            if (OptionValue4.Type != OptionType.None)
                AddLine(builder, OptionValue4.GetValue(), ref nextLine, true);
            return builder.ToString();
        }

        /// <summary>
        /// Writes each slot's description with lingChange false, followed by its value. With
        /// ExtraDesc "X", the first slot's description d1 and value v1, it yields "X\nd1v1". The
        /// values of slots 2 to 4 are passed as last, so no break goes in front of them.
        /// isNotToolTip reaches only the value text of slots 3 and 4.
        /// </summary>
        public string GetDescAppendValue(bool isNotToolTip = true)
        {
            var builder = new System.Text.StringBuilder();
            bool nextLine = false;
            if (!string.IsNullOrEmpty(ExtraDesc))
                AddLine(builder, ExtraDesc, ref nextLine);
            if (OptionValue1.Type != OptionType.None)
            {
                AddLine(builder, OptionValue1.GetDesc(false, ApplyGame), ref nextLine);
                AddLine(builder, OptionValue1.GetValue(), ref nextLine);
            }
            if (OptionValue2.Type != OptionType.None)
            {
                AddLine(builder, OptionValue2.GetDesc(false, ApplyGame), ref nextLine);
                AddLine(builder, OptionValue2.GetValue(), ref nextLine, true);
            }
            if (OptionValue3.Type != OptionType.None)
            {
                AddLine(builder, OptionValue3.GetDesc(false, ApplyGame), ref nextLine);
                AddLine(builder, OptionValue3.GetValue(isNotToolTip), ref nextLine, true);
            }
            if (OptionValue4.Type != OptionType.None)
            {
                AddLine(builder, OptionValue4.GetDesc(false, ApplyGame), ref nextLine);
                AddLine(builder, OptionValue4.GetValue(isNotToolTip), ref nextLine, true);
            }
            return builder.ToString();
        }

        /// <summary>
        /// Index 0 returns ExtraDesc, indices 1 to 4 return the slot's value text with lingChange
        /// passed through as lineChange, and any other index gives an empty string.
        /// </summary>
        public string GetValue(int index, bool lingChange = true)
        {
            switch (index)
            {
                case 0:
                    return ExtraDesc;
                case 1:
                    return OptionValue1.GetValue(lingChange);
                case 2:
                    return OptionValue2.GetValue(lingChange);
                case 3:
                    return OptionValue3.GetValue(lingChange);
                case 4:
                    return OptionValue4.GetValue(lingChange);
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Writes a newline only when the previous piece was ExtraDesc and this piece is not
        /// flagged as last. The nextLine flag carries that state from one call to the next.
        /// </summary>
        void AddLine(System.Text.StringBuilder builder, string desc, ref bool nextLine, bool isLast = false)
        {
            if (nextLine && !isLast)
                builder.Append("\n");
            builder.Append(desc);
            // A slot's text ends its own line, or runs on into its value; only the extra
            // description needs a break after it.
            nextLine = desc == ExtraDesc;
        }

        /// <summary>
        /// Village, Camp and PartyCamp accept every row, and Credit and any unlisted scene accept
        /// none. VillageBattle tests the FreeForAll bit, and Combat tests the bit for the given
        /// combatType, which is ignored in every other scene. In either battle scene, ApplyAllGame
        /// passes without asking Util.
        /// </summary>
        public bool IsApplyGameType(CombatType combatType, SceneLogicType sceneLogicType)
        {
            switch (sceneLogicType)
            {
                case SceneLogicType.Village:
                case SceneLogicType.Camp:
                case SceneLogicType.PartyCamp:
                    return true;
                case SceneLogicType.Credit:
                    return false;
                case SceneLogicType.VillageBattle:
                    if (ApplyGame == ApplyAllGame) return true;
                    return Util.CombatTypeIsOn(ApplyGame, CombatType.FreeForAll);
                case SceneLogicType.Combat:
                    if (ApplyGame == ApplyAllGame) return true;
                    return Util.CombatTypeIsOn(ApplyGame, combatType);
                default:
                    return false;
            }
        }
    }

    /// <summary>
    /// An immutable pair of an option type and its number. A row keeps one of these for each filled
    /// slot.
    /// </summary>
    public class OptionValue
    {
        public readonly OptionType Type;
        public readonly double Value;

        public OptionValue(OptionType type, double value)
        {
            Type = type;
            Value = value;
        }

        public float FloatValue
        {
            get { return (float) Value; }
        }

        /// <summary>
        /// The cast truncates toward zero, so 2.9 becomes 2 and -2.9 becomes -2. GetDesc passes
        /// only this integer, so the description text never shows the fraction.
        /// </summary>
        public int IntValue
        {
            get { return (int) Value; }
        }

        /// <summary>
        /// Hands the type, the truncated number, the line-change flag and the row's ApplyGame to
        /// OptionTypeHelper.GetDesc.
        /// </summary>
        public string GetDesc(bool lingChange = true, uint applyGame = Assets.Script.Engine.Option.OptionTableInfo.ApplyAllGame)
        {
            string desc = OptionTypeHelper.GetDesc(Type, IntValue, lingChange, applyGame);
            return desc;
        }

        /// <summary>
        /// Passes both the float and the truncated int to OptionTypeHelper.GetValue, so that helper
        /// chooses which one to show.
        /// </summary>
        public string GetValue(bool lineChange = true)
        {
            string desc = OptionTypeHelper.GetValue(Type, FloatValue, IntValue, lineChange);
            return desc;
        }

        string GetGradeColorStr(int grade)
        {
            return string.Empty;
        }
    }
}
