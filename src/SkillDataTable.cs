/*
 * Static lookup of skill display data per class, filled from a CSV stream. Each row becomes a
 * SkillDataInfo appended to the list for its ClassID, keeping row order, and GetClassSkillData
 * returns that list as a new array.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

public class SkillDataTable
{
	const string _ClassID = "ClassID";
	const string _TabID = "TabID";
	const string _IconURL = "IconURL";
	const string _SkillName = "SkillName";
	const string _SkillDesc = "SkillDesc";

	public class SkillDataInfo
	{
		public readonly int ClassID;
		public readonly int SkillIndex;
		public readonly string IconURL;
		public readonly string SkillName;
		public readonly string SkillDesc;

		public SkillDataInfo()
		{
		}

		public SkillDataInfo(int classID, int skillIndex, string iconURL, string skillName, string skillDesc)
		{
			this.ClassID = classID;
			this.SkillIndex = skillIndex;
			this.IconURL = iconURL;
			this.SkillName = skillName;
			this.SkillDesc = skillDesc;
		}
	}

	static readonly Dictionary<int, List<SkillDataInfo>> m_elements = new Dictionary<int, List<SkillDataInfo>>();

	public static string[] ColumnNames
	{
		get
		{
			// Returns a new array on each call, listing the columns that Load reads.
			return new string[]{ _ClassID, _TabID, _IconURL, _SkillName, _SkillDesc };
		}
	}
	
	/// <summary>
	/// Appends to whatever is already loaded; call Clear first to replace the table.
	/// </summary>
	public static void Load(System.IO.Stream stream)
	{
		var data = CSVLoader.Load(stream);		
		for (int i = 0; i < data.RowCount; ++i)
		{
			CSVRow row = data.GetRow(i);
			int classID = row.GetInt(_ClassID);
			// The TabID column is stored as SkillIndex.
			SkillDataInfo info = new SkillDataInfo(classID, row.GetInt(_TabID), row.GetString(_IconURL), row.GetString(_SkillName), row.GetString(_SkillDesc));
			AddOrAppendList(classID, info);
		}
	}

	static void AddOrAppendList(int classID, SkillDataInfo info)
	{
		List<SkillDataInfo> list = new List<SkillDataInfo>();
		var ret = m_elements.TryGetValue(classID, out list);
		if (ret == true)
		{
			list.Add(info);
		}
		else
		{
			list = new List<SkillDataInfo>();
			list.Add(info);
			m_elements.Add(classID, list);
		}
	}

	public static SkillDataInfo[] GetClassSkillData(int classID)
	{
		// Throws KeyNotFoundException for a class with no loaded rows. The returned array is a
		// copy, so callers cannot change the table's lists.
		return m_elements[classID].ToArray();
	}

	public static void Clear()
	{
		m_elements.Clear();
	}
}
