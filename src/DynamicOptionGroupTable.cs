/*
 * Loads dynamic option group rows from CSV into a static dictionary keyed by the parsed group ID.
 * Each entry holds a name, a prefix index and a name effect ID. GetElement returns null for
 * unknown IDs, and entries persist until Clear.
 */
using System.Collections.Generic;
using System.IO;
using Assets.Script.Engine;

public class DynamicOptionGroupElement
{
	public readonly string Name;
	public readonly int PrefixIndex;
	public readonly int Name_Effect_ID;

	public DynamicOptionGroupElement(string name, int prefixIndex, int name_Effect_ID)
	{
		Name = name;
		PrefixIndex = prefixIndex;
		Name_Effect_ID = name_Effect_ID;
	}
}

public static class DynamicOptionGroupTable
{
	private const string _DynamicOption_Gorup_ID = "DynamicOption_Gorup_ID";
	private const string _Item_DynamicOption_Name = "Item_DynamicOption_Name";
	private const string _Prefix_Index = "Prefix_Index";
    private const string _Name_Effect_ID = "Name_Effect_ID";

	private static readonly Dictionary<int, DynamicOptionGroupElement> m_elements = new Dictionary<int, DynamicOptionGroupElement>();

	public static string[] ColumnNames
	{
		// Builds a new array on each access, so a caller changing it does not affect the table; it
		// lists the four columns Load reads.
		get { return new[] { _DynamicOption_Gorup_ID, _Item_DynamicOption_Name, _Prefix_Index, _Name_Effect_ID }; }
	}

	public static void Load(Stream stream)
	{
		CSVData data = CSVLoader.Load(stream);
		for (int i = 0; i < data.RowCount; ++i)
		{
			CSVRow row = data.GetRow(i);

			// int.Parse throws if the group ID cell is not an integer, and Add throws on a
			// repeated ID; either way loading stops at that row, keeping the rows already added.
			int dynamicOptionID = int.Parse(row.GetString(_DynamicOption_Gorup_ID));
			string dynamicOption = row.GetString(_Item_DynamicOption_Name);
			int prefixIndex = row.SafeGetInt(_Prefix_Index);
			int name_Effect_ID = row.SafeGetInt(_Name_Effect_ID);
			DynamicOptionGroupElement element = new DynamicOptionGroupElement(dynamicOption, prefixIndex, name_Effect_ID);
			m_elements.Add(dynamicOptionID, element);
		}
	}

	public static DynamicOptionGroupElement GetElement(int id)
	{
		DynamicOptionGroupElement element;

		if (!m_elements.TryGetValue(id, out element))
			return null;

		return element;
	}

	public static void Clear()
	{
		m_elements.Clear();
	}
}
