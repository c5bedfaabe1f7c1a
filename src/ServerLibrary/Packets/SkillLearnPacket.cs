/*
 * Loads the skill growth table from CSV into static lookups, and defines the typed growth ID and
 * the request and confirm messages for growing a skill. Load turns each row into an Info, keys it
 * by SkillGrownID and files it through GroupFinder under class, then option group, then tab index,
 * so the same Info object can be reached by ID or by group. Names and icon paths are deduplicated
 * through StringIndexer while rows are read and published as static arrays only after the last
 * row. Reloading needs Clear first, since repeated IDs throw.
 */
using Assets.Script.Engine.Option;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Script.Common;

namespace ServerLibrary.Packets
{
    /// <summary>
    /// Typed growth-table ID; equality, hashing, ordering and ToString all go through the single
    /// integer, which makes it usable as the m_infos dictionary key.
    /// </summary>
    public struct SkillGrownID
    {
        public SkillGrownID(int id)
        {
            m_value = id;
        }

        public override int GetHashCode()
        {
            return m_value.GetHashCode();
        }

        /// <summary>
        /// Any other type compares unequal, including a boxed SkillGrownLockID holding the same
        /// number.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is SkillGrownID))
            {
                return false;
            }

            SkillGrownID other = (SkillGrownID)obj;
            return m_value == other.m_value;
        }

        public override string ToString()
        {
            return string.Format("{0}", m_value);
        }

        /// <summary>
        /// Orders by raw value, so 3 sorts before 10.
        /// </summary>
        public int CompareTo(SkillGrownID other)
        {
            return m_value.CompareTo(other.m_value);
        }

        public int RawValue
        {
            get { return m_value; }
        }

        /// <summary>
        /// int.Parse throws FormatException or OverflowException when the text is not an Int32,
        /// e.g. "12a".
        /// </summary>
        public static SkillGrownID Parse(string s)
        {
            return new SkillGrownID(int.Parse(s));
        }

        public static bool operator ==(SkillGrownID lhs, SkillGrownID rhs)
        {
            return lhs.m_value == rhs.m_value;
        }

        public static bool operator !=(SkillGrownID lhs, SkillGrownID rhs)
        {
            return lhs.m_value != rhs.m_value;
        }

        /// <summary>
        /// Sentinel holding -1.
        /// </summary>
        public static SkillGrownID Invalid = new SkillGrownID(-1);

        public int m_value;
    }

    public class SkillGrownRequestPacket : AbstractRequestPacket, IPacket
    {
        public PacketID ID { get { return PacketID.SkillGrownRequest; } }

        /// <summary>
        /// Identifies the SkillGrownTable row the request targets.
        /// </summary>
        public SkillGrownID SkillGrownTableID;
    }

    public class SkillGrownConfirmPacket : IPacket, ISuccessCheckPacket
    {
        public PacketID ID { get { return PacketID.SkillGrownConfirm; } }
        /// <summary>
        /// Only SkillGrownResult.Success counts as success; MessageIndex exposes the same result as
        /// its integer value.
        /// </summary>
        public bool IsSuccess { get { return Result == SkillGrownResult.Success; } }
        public int MessageIndex { get { return (int)Result; } }

        public SkillGrownResult Result;
        public SkillGrownID SkillGrownTableID;
        public int RemainSP;
    }

    public static class SkillGrownTable
    {
        private const string _ID = "ID";
        private const string _ClassID = "ClassID";
        private const string _LockID = "LockID";
        private const string _RequireIDs = "RequireIDs";
        private const string _UseSP = "UseSP";
        private const string _OptionGroup = "OptionGroup";
        private const string _Icon = "Icon";
        private const string _OptionID = "OptionID";
        private const string _Name = "Name";
        private const string _Desc = "Desc";
        private const string _PositionX = "PositionX";
        private const string _PositionY = "PositionY";
        private const string _TabIndex = "TabIndex";
        private const string _TabName = "TabName";
        private const string _Lv_Desc = "Lv_Desc";
        private const string _PassiveType = "Icon_Type";
        private const string _Icon_Rune = "Icon_Rune";


        /// <summary>
        /// Builds a new array on every read, so changing the returned array leaves the column names
        /// untouched; note that the column backing PassiveType is named Icon_Type.
        /// </summary>
        public static string[] ColumnNames
        {
            get { return new string[] { _ID, _ClassID, _LockID, _RequireIDs, _UseSP, _OptionGroup, _Icon, _OptionID, _Name, _Desc, _PositionX, _PositionY, _TabIndex, _TabName, _Lv_Desc, _PassiveType , _Icon_Rune}; }
        }

        /// <summary>
        /// 최대한 메모리를 적게 사용하는 방식으로 로드하도록 함.
        /// </summary>
        public static void Load(Stream stream)
        {
            CSVData csv = CSVLoader.Load(stream);
            // Two separate indexers: a name and an icon path with the same text still get
            // independent indices, each into its own array.
            StringIndexer nameStrings = new StringIndexer();
            StringIndexer imageStrings = new StringIndexer();
            for (int rowIndex = 0; rowIndex < csv.RowCount; rowIndex++)
            {
                CSVRow row = csv.GetRow(rowIndex);
                // OptionGroup.Null is passed as the default for this column, and rows that get it
                // are grouped under it like any other group.
                OptionGroup optionGroup = row.SafeGetEnum<OptionGroup>(_OptionGroup, OptionGroup.Null);

                // Each Info stores only interned indices for icon and name; PassiveType is true
                // only when Icon_Type is exactly "Passive" (case-sensitive), and a null cell gives
                // false.
                Info info = new Info
                (
                    new SkillGrownID(row.SafeGetInt(_ID)),
                    new ClassID(row.SafeGetInt(_ClassID)),
                    new SkillGrownLockID(row.SafeGetInt(_LockID)),
                    ParseRequireIDs(row.SafeGetString(_RequireIDs)),
                    row.GetInt(_UseSP),
                    optionGroup,
                    imageStrings.Add(row.GetString(_Icon)),
                    OptionTableID.ParseSkillOption(row.SafeGetString(_OptionID)),
                    nameStrings.Add(row.SafeGetString(_Name)),
                    row.SafeGetString(_Desc),
                    row.GetShort(_PositionX),
                    row.GetShort(_PositionY),
                    row.GetString(_Lv_Desc),
                    "Passive".Equals(row.SafeGetString(_PassiveType)),
                    row.GetInt(_Icon_Rune)
                );
                // Tab index and name are not stored in Info; the tab index only decides which
                // TabGroup the row joins.
                int tabIndex = row.SafeGetInt(_TabIndex);
                string tabName = row.SafeGetString(_TabName);
                // Dictionary.Add throws ArgumentException on a repeated ID, which also happens
                // when Load runs a second time without Clear.
                m_infos.Add(info.ID, info);
                // Appending in row order keeps every group's and tab's list in CSV order.
                m_groupFinder.Add(info, tabIndex, tabName);
            }

            // Until this point the arrays are null, both before the first Load and after Clear, so
            // Info.Name and Info.IconURL fail if read earlier.
            m_nameStrings = nameStrings.ToArray();
            m_iconStrings = imageStrings.ToArray();
        }

        /// <summary>
        /// Splits a comma list such as "101,205" into [101, 205]. Null or empty text yields an
        /// empty array, never null. int.Parse accepts surrounding spaces, so "101, 205" also works,
        /// but an empty entry as in "101,,205" throws FormatException.
        /// </summary>
        private static SkillGrownID[] ParseRequireIDs(string requireIDsString)
        {
            List<SkillGrownID> ids = new List<SkillGrownID>();
            if (string.IsNullOrEmpty(requireIDsString))
            {
                return ids.ToArray();
            }

            string[] grownIDs = requireIDsString.Split(',');
            foreach (string grownIDString in grownIDs)
            {
                ids.Add(SkillGrownID.Parse(grownIDString));
            }

            return ids.ToArray();
        }

        /// <summary>
        /// Logs the ID to the console and returns null when the ID was not loaded, so callers must
        /// check for null.
        /// </summary>
        public static Info GetInfo(SkillGrownID id)
        {
            Info info;
            if (!m_infos.TryGetValue(id, out info))
            {
                System.Console.WriteLine("Can not Find SkilGrown Info. SkillGrownID: " + id);
                return null;
            }
            return info;
        }

        /// <summary>
        /// Never returns null: an unknown class yields a fresh empty InfoGroupsInClass that is not
        /// stored.
        /// </summary>
        public static InfoGroupsInClass FindGroups(ClassID classID)
        {
            return m_groupFinder.Find(classID);
        }

        /// <summary>
        /// Never returns null: an unknown class, or an option group the class lacks, logs a message
        /// and yields a fresh empty InfoGroup.
        /// </summary>
        public static InfoGroup FindGroup(ClassID classID, OptionGroup group)
        {
            return m_groupFinder.Find(classID, group);
        }

        /// <summary>
        /// Scans every loaded Info instead of using GroupFinder. The result follows the
        /// dictionary's enumeration order rather than tabs, and it is an empty array when the class
        /// has no rows.
        /// </summary>
        public static Info[] TotalGrownInfoForClass(ClassID classID)
        {
            List<Info> totalInfoInClass = new List<Info>();
            Info[] totalInfo = m_infos.Values.ToArray();

            for (int i = 0; i < totalInfo.Length; i++)
            {
                if (totalInfo[i].ClassID == classID)
                {
                    totalInfoInClass.Add(totalInfo[i]);
                }
            }
            return totalInfoInClass.ToArray();

        }

        /// <summary>
        /// Empties every static lookup. Info objects held elsewhere keep their fields, but Name and
        /// IconURL throw NullReferenceException until Load runs again; after that, their indices
        /// point into the new arrays.
        /// </summary>
        public static void Clear()
        {
            m_infos.Clear();
            m_groupFinder.Clear();
            m_nameStrings = null;
            m_iconStrings = null;
        }

        /// <summary>
        /// One growth-table row. ID, class, lock, required IDs, SP cost, option group and option ID
        /// are copied from the CSV, while name and icon are kept as indices into the shared static
        /// arrays.
        /// </summary>
        public class Info
        {
            public SkillGrownID ID;
            public ClassID ClassID;
            public SkillGrownLockID LockID;
            public SkillGrownID[] RequireGrownIDs;
            public int UseSP;
            public OptionGroup OptionGroup;
            private readonly int m_iconUrlIndex;
            public OptionTableID OptionID;
            private readonly int m_nameIndex;
            public string Desc;
            public readonly short X;
            public readonly short Y;
            public string Lv_Desc;
            public bool PassiveType;
            public int affectedBySeal;
            public Info(SkillGrownID id, ClassID classID, SkillGrownLockID lockID, SkillGrownID[] requireGrownIDs, int useSp, OptionGroup optionGroup, int iconUrlIndex, OptionTableID optionID, int nameIndex, string desc, short x, short y,string Lv_Desc_,bool PassiveType_,int affectedBySeal_)
            {
                ID = id;
                ClassID = classID;
                LockID = lockID;
                RequireGrownIDs = requireGrownIDs;
                UseSP = useSp;
                OptionGroup = optionGroup;
                m_iconUrlIndex = iconUrlIndex;
                OptionID = optionID;
                m_nameIndex = nameIndex;
                Desc = desc;
                X = x;
                Y = y;
                Lv_Desc = Lv_Desc_;
                PassiveType = PassiveType_;
                affectedBySeal = affectedBySeal_;
            }

            /// <summary>
            /// Reads SkillGrownTable.m_iconStrings on each call, so the result comes from whatever
            /// array Load last published.
            /// </summary>
            public string IconURL
            {
                get { return SkillGrownTable.m_iconStrings[m_iconUrlIndex]; }
            }

            public string Name
            {
                get { return SkillGrownTable.m_nameStrings[m_nameIndex]; }
            }
        }

        /// <summary>
        /// All of one class's rows, keyed by OptionGroup. The indexer throws KeyNotFoundException
        /// for a missing group, while TryGetValue reports it instead.
        /// </summary>
        public class InfoGroupsInClass : IEnumerable<KeyValuePair<OptionGroup, InfoGroup>>
        {
            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }

            /// <summary>
            /// Creates the option group's InfoGroup the first time the group appears, then forwards
            /// the row with its tab data.
            /// </summary>
            public void Add(Info info, int tabIndex, string tabName)
            {
                InfoGroup group;
                if (!m_groups.TryGetValue(info.OptionGroup, out group))
                {
                    group = new InfoGroup();
                    m_groups.Add(info.OptionGroup, group);
                }
                group.Add(info, tabIndex, tabName);
            }

            public int Count
            {
                get { return m_groups.Count; }
            }

            public InfoGroup this[OptionGroup key]
            {
                get { return m_groups[key]; }
            }

            public bool TryGetValue(OptionGroup key, out InfoGroup infos)
            {
                return m_groups.TryGetValue(key, out infos);
            }

            /// <summary>
            /// Yields the live dictionary pairs, so adding groups while enumerating throws
            /// InvalidOperationException.
            /// </summary>
            public IEnumerator<KeyValuePair<OptionGroup, InfoGroup>> GetEnumerator()
            {
                foreach (var group in m_groups)
                {
                    yield return group;
                }
            }

            private readonly Dictionary<OptionGroup, InfoGroup> m_groups = new Dictionary<OptionGroup, InfoGroup>();
        }

        /// <summary>
        /// Rows of one class and option group, held twice: in per-tab TabGroup lists, and in one
        /// flat list that Count and the integer indexer use.
        /// </summary>
        public class InfoGroup
        {
            /// <summary>
            /// The same Info goes both into its tab's list and into the flat list, so the tab
            /// lists' sizes add up to Count.
            /// </summary>
            public void Add(Info info, int tabIndex, string tabName)
            {
                TabGroup tabGroup;
                if (!m_tabGroups.TryGetValue(tabIndex, out tabGroup))
                {
                    tabGroup = new TabGroup(tabIndex);
                    m_tabGroups.Add(tabIndex, tabGroup);
                }
                tabGroup.Add(info);
                m_totalInfos.Add(info);
            }

            private readonly Dictionary<int, TabGroup> m_tabGroups = new Dictionary<int, TabGroup>();
            private readonly List<Info> m_totalInfos = new List<Info>();

            /// <summary>
            /// Yields each tab's live List rather than a copy, so changing a yielded list changes
            /// the group.
            /// </summary>
            public IEnumerable<KeyValuePair<int, List<Info>>> TabInfos
            {
                get
                {
                    foreach (var pair in m_tabGroups)
                    {
                        int tabIndex = pair.Key;
                        TabGroup tabGroup = pair.Value;
                        yield return new KeyValuePair<int, List<Info>>(tabIndex, tabGroup.Elements);
                    }
                }
            }

            public int Count
            {
                get { return m_totalInfos.Count; }
            }

            /// <summary>
            /// The index runs from 0 to Count-1 over rows in load order; out of range throws
            /// ArgumentOutOfRangeException.
            /// </summary>
            public Info this[int index]
            {
                get { return m_totalInfos[index]; }
            }
        }

        /// <summary>
        /// Rows within one InfoGroup that share a tab index.
        /// </summary>
        private class TabGroup
        {
            public TabGroup(int tabIndex)
            {
                TabIndex = tabIndex;
            }

            public void Add(Info info)
            {
                m_infos.Add(info);
            }

            public List<Info> Elements
            {
                get
                {
                    return m_infos;
                }
            }

            public readonly int TabIndex;
            readonly List<Info> m_infos = new List<Info>();
        }

        /// <summary>
        /// Maps each ClassID to its InfoGroupsInClass; Load, FindGroups and FindGroup all reach it
        /// through the static m_groupFinder.
        /// </summary>
        private class GroupFinder
        {
            public GroupFinder()
            {
            }

            /// <summary>
            /// Creates the class entry the first time a row of that class arrives.
            /// </summary>
            public void Add(Info info, int tabIndex, string tabName)
            {
                InfoGroupsInClass group;
                if (!m_orderByClass.TryGetValue(info.ClassID, out group))
                {
                    group = new InfoGroupsInClass();
                    m_orderByClass.Add(info.ClassID, group);
                }
                group.Add(info, tabIndex, tabName);
            }
            public InfoGroupsInClass Find(ClassID classID)
            {
                InfoGroupsInClass group;
                if (!m_orderByClass.TryGetValue(classID, out group))
                {
                    System.Console.WriteLine("Can not Find ClassID. ClassID: " + classID);
                    return new InfoGroupsInClass();
                }
                return group;
            }
            public InfoGroup Find(ClassID classID, OptionGroup optionGroup)
            {
                InfoGroupsInClass findedGroup;
                if (!m_orderByClass.TryGetValue(classID, out findedGroup))
                {
                    System.Console.WriteLine("Can not Find ClassID. ClassID: {0} SkillGroup:{1}", classID, optionGroup);
                    return new InfoGroup();
                }
                InfoGroup infos;
                if (!findedGroup.TryGetValue(optionGroup, out infos))
                {
                    System.Console.WriteLine("Can not Find OptionGroup. ClassID: {0} SkillGroup:{1}", classID, optionGroup);
                    return new InfoGroup();
                }
                return infos;
            }

            public void Clear()
            {
                m_orderByClass.Clear();
            }

            private readonly Dictionary<ClassID, InfoGroupsInClass> m_orderByClass = new Dictionary<ClassID, InfoGroupsInClass>();
        }

        /// <summary>
        /// Filled by Load and set to null by Clear; Info.Name and Info.IconURL index into these
        /// arrays.
        /// </summary>
        private static string[] m_nameStrings;
        private static string[] m_iconStrings;
        /// <summary>
        /// Keyed by SkillGrownID, relying on its value-based Equals and GetHashCode.
        /// </summary>
        private static readonly Dictionary<SkillGrownID, Info> m_infos = new Dictionary<SkillGrownID, Info>();
        private static readonly GroupFinder m_groupFinder = new GroupFinder();
    }
}
