/*
 * Loads skill mastery rows from a comma-separated stream and keeps each row twice: in a flat list
 * that most lookups scan in load order, and in a tree keyed by class, then tab, then required SP,
 * then mastery ID. GetTabIndices and GetSlots answer from the tree by dictionary lookups. Load
 * appends to both stores without emptying them, so a reload needs Clear first.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Script.Engine.Option;

public static class SkillMasteryTable
{
	/// <summary>
	/// One parsed row. Its fields are public and the list and the tree hold the same object, so a
	/// change made by any caller shows through both.
	/// </summary>
	public class SkillMasteryData
	{
        public int Mastery_ID;
        public string Mastery_Type_Name;
		public int ClassID;
		public int TabIndex;
		public int Require_SP;
        public OptionGroup OptionGroup;
        public OptionTableID OptionID;
		public string Mastery_Name;
		public string Mastery_Desc;
		public string InPattern_Icon;
		public string MasteryTypeDesc;
	}

    /// <summary>
    /// Holds the rows of one class, tab and required-SP combination, keyed by Mastery_ID. Two rows
    /// with the same ID in one slot make Add throw, because Dictionary.Add rejects duplicate keys.
    /// </summary>
    private class MasterySlotDatas
    {
        public readonly int Require_SP;
        public readonly Dictionary<int, SkillMasteryData> m_datas;

        public MasterySlotDatas(int require_sp)
        {
            Require_SP = require_sp;
            m_datas = new Dictionary<int, SkillMasteryData>();
        }

        public void Add(SkillMasteryData data)
        {
            m_datas.Add(data.Mastery_ID, data);
        }
    }

    private class MasteryTabDatas
    {
        private readonly int TabIndex;
        private readonly Dictionary<int, MasterySlotDatas> m_slots;

        public MasteryTabDatas(int tabIndex)
        {
            TabIndex = tabIndex;
            m_slots = new Dictionary<int, MasterySlotDatas>();
        }

        public void Add(SkillMasteryData data)
        {
            MasterySlotDatas datas;
            if(!m_slots.TryGetValue(data.Require_SP, out datas))
            {
                datas = new MasterySlotDatas(data.Require_SP);
                m_slots.Add(data.Require_SP, datas);
            }
            datas.Add(data);
        }

        /// <summary>
        /// Returns one pair per slot: the SP value and that slot's own dictionary, not a copy, so
        /// edits to a returned dictionary change the table. The list follows the dictionary's
        /// enumeration order and is not sorted by SP.
        /// </summary>
        public List<KeyValuePair<int, Dictionary<int, SkillMasteryData>>> GetSlots()
        {
            var ret = new List<KeyValuePair<int, Dictionary<int, SkillMasteryData>>>();
            foreach (var slot in m_slots)
            {
                var pair = new KeyValuePair<int, Dictionary<int, SkillMasteryData>>(
                    slot.Key, slot.Value.m_datas);
                ret.Add(pair);
            }
            return ret;
        }
    }

    private class MasteryClassDatas
    {
        private readonly int ClassId;
        private readonly Dictionary<int, MasteryTabDatas> m_tabs;

        public MasteryClassDatas(int classId)
        {
            ClassId = classId;
            m_tabs = new Dictionary<int, MasteryTabDatas>();
        }

        /// <summary>
        /// Creates the tab the first time its index appears, then passes the row down so the tab
        /// groups it by SP the same way.
        /// </summary>
        public void Add(SkillMasteryData data)
        {
            MasteryTabDatas tab;
            if(!m_tabs.TryGetValue(data.TabIndex, out tab))
            {
                tab = new MasteryTabDatas(data.TabIndex);
                m_tabs.Add(data.TabIndex, tab);
            }
            tab.Add(data);
        }

        /// <summary>
        /// Builds a fresh array of tab indices in dictionary enumeration order, not sorted.
        /// </summary>
        public int[] GetTabIndices()
        {
            return m_tabs.Keys.ToArray();
        }

        public List<KeyValuePair<int, Dictionary<int, SkillMasteryData>>> GetSlots(int tabIndex)
        {
            MasteryTabDatas datas;
            if (!m_tabs.TryGetValue(tabIndex, out datas))
                return new List<KeyValuePair<int, Dictionary<int, SkillMasteryData>>>();

            return datas.GetSlots();
        }
    }

    public static string[] ColumnNames
    {
        get
        {
            return new string[]
            {
                _Mastery_ID, 
                _ClassID, 
				_TabIndex,
				_Require_SP,
				_Skill_Group,
				_OptionID,
				_Mastery_Type,
				_Mastery_Name,
				_Text_Desc,
				_InPattern_ICON_Name,
				_MasteryTypeDesc
            };
        }
    }

    const string _Mastery_ID = "Mastery_ID";
	const string _ClassID = "ClassID";
	const string _TabIndex = "TabIndex";
	const string _Require_SP = "Require_SP";
	const string _Skill_Group = "Skill_Group";
	const string _OptionID = "Option_ID";
	const string _Mastery_Type = "Mastery_Type";
	const string _Mastery_Name = "Mastery_Name";
	const string _Text_Desc = "Text_Desc";
	const string _InPattern_ICON_Name = "InPattern_ICON_Name";
	const string _MasteryTypeDesc = "MasteryTypeDesc";

    private static readonly List<SkillMasteryData> m_skillMasteryDataList = new List<SkillMasteryData>();

    private static readonly Dictionary<int, MasteryClassDatas> m_datasInClass = new Dictionary<int, MasteryClassDatas>();
    /// <summary>
    /// Empties the flat list and the class tree, so a Clear then Load builds both anew.
    /// </summary>
    public static void Clear()
    {
        m_skillMasteryDataList.Clear();
        m_datasInClass.Clear();
    }

    public static void Load(System.IO.Stream stream)
    {
        CSVData data = CSVLoader.Load(stream, ',');

        for (int i = 0; i < data.RowCount; ++i)
        {
            CSVRow row = data.GetRow(i);
            var skillMasteryData = new SkillMasteryData();
			skillMasteryData.Mastery_ID = row.GetInt(_Mastery_ID);
			skillMasteryData.ClassID = row.GetInt(_ClassID);
			skillMasteryData.TabIndex = row.GetInt(_TabIndex);
			skillMasteryData.Require_SP = row.GetInt(_Require_SP);
			skillMasteryData.OptionGroup = row.SafeGetEnum<OptionGroup>(_Skill_Group, OptionGroup.None);
			// The Option_ID cell is read through SafeGetString with an empty-string default before
			// ParseSkillMasteryOption turns it into an OptionTableID.
			skillMasteryData.OptionID = OptionTableID.ParseSkillMasteryOption(row.SafeGetString(_OptionID, string.Empty));
			skillMasteryData.Mastery_Type_Name = row.GetString(_Mastery_Type);
			skillMasteryData.Mastery_Name = row.GetString(_Mastery_Name);
			skillMasteryData.Mastery_Desc = row.GetString(_Text_Desc);
			skillMasteryData.InPattern_Icon = row.GetString(_InPattern_ICON_Name);
			skillMasteryData.MasteryTypeDesc = row.GetString(_MasteryTypeDesc);
			m_skillMasteryDataList.Add(skillMasteryData);

            // The row is already in the list at this point. If a duplicate Mastery_ID in one slot
            // makes AddInClass throw, Load stops here, leaving this row in the list only and the
            // earlier rows in both stores.
            AddInClass(skillMasteryData);
        }
    }

    private static void AddInClass(SkillMasteryData skillMasteryData)
    {
        int classId = skillMasteryData.ClassID;

        MasteryClassDatas datas;
        if(!m_datasInClass.TryGetValue(classId, out datas))
        {
            datas = new MasteryClassDatas(classId);
            m_datasInClass.Add(classId, datas);
        }
        datas.Add(skillMasteryData);
    }

    /// <summary>
    /// Scans the whole list and returns a new list, which is empty when nothing matches.
    /// </summary>
    public static List<SkillMasteryData> GetSkillMasteryList(int classID, int tabIndex, int require_SP)
    {
        return m_skillMasteryDataList.FindAll(x => x.ClassID == classID && x.TabIndex == tabIndex && x.Require_SP == require_SP);
    }

    /// <summary>
    /// Nothing checks Mastery_ID across different slots, so when two rows share an ID this returns
    /// the first in load order. Returns null when none match.
    /// </summary>
    public static SkillMasteryData GetSkillMasteryData(int masteryID)
    {
        return m_skillMasteryDataList.Find(x => x.Mastery_ID == masteryID);
    }

    /// <summary>
    /// Looks up by the packet ClassID's RawValue, so it matches rows whose ClassID column holds
    /// that number. An unknown class gives an empty array.
    /// </summary>
    public static int[] GetTabIndices(ServerLibrary.Packets.ClassID classId)
    {
        MasteryClassDatas datas;
        if (!m_datasInClass.TryGetValue(classId.RawValue, out datas))
            return new int[0];
        return datas.GetTabIndices();
    }

    /// <summary>
    /// Uses the same lookup as GetTabIndices. An unknown class or tab gives an empty list.
    /// </summary>
    public static List<KeyValuePair<int, Dictionary<int, SkillMasteryData>>> GetSlots(ServerLibrary.Packets.ClassID classId, int tabIndex)
    {
        MasteryClassDatas datas;
        if (!m_datasInClass.TryGetValue(classId.RawValue, out datas))
            return new List<KeyValuePair<int,Dictionary<int,SkillMasteryData>>>();
        return datas.GetSlots(tabIndex);
    }

    /// <summary>
    /// Maps each required SP in the tab to a Mastery_Type_Name, keeping the first row for that SP
    /// in load order. For example, rows (SP 5, type A), (SP 5, type B), (SP 10, type C) give {5: A,
    /// 10: C}.
    /// </summary>
    public static Dictionary<int, string> GetMasterySlotNameList(int classId, int tabIndex)
    {
        Dictionary<int, string> dicMasteryData = new Dictionary<int, string>();
        List<SkillMasteryData> list = m_skillMasteryDataList.FindAll(x => x.ClassID == classId && x.TabIndex == tabIndex);
        for(int i = 0; i < list.Count; ++i)
        {
            if(dicMasteryData.ContainsKey(list[i].Require_SP))
                continue;
            dicMasteryData.Add(list[i].Require_SP, list[i].Mastery_Type_Name);
        }
        return dicMasteryData;
    }

    /// <summary>
    /// Returns the first row in load order for the slot, or null. Any other rows sharing the slot
    /// are ignored.
    /// </summary>
    public static SkillMasteryData GetSkillMasteryData(int pcClassId, int tabIdx, int requireSp)
    {
        return m_skillMasteryDataList.Find(x => x.ClassID == pcClassId && x.TabIndex == tabIdx && x.Require_SP == requireSp);
    }
}
