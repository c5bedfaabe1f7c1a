/*
 * Static table of exploration dialog text by ID, loaded from the CSV columns ID and C_Text. Rows
 * that repeat an ID are skipped, so the first one wins. ExploreConditionTable reads this table
 * while it loads, so this one has to be filled first.
 */
using System.IO;
using System.Collections.Generic;

/// <summary>
/// 탐헙 대사
/// </summary>
public class ExploreDialogTable
{
	public int ID;
	public string Text;

	private static readonly Dictionary<int, ExploreDialogTable> m_elements = new Dictionary<int, ExploreDialogTable>();

	private const string _ID = "ID";
	private const string _TEXT = "C_Text";

	public static void Load(Stream stream)
	{
		CSVData data = CSVLoader.Load(stream, ',');
		for (int i = 0; i < data.RowCount; ++i)
		{
			CSVRow row = data.GetRow(i);
			int tempID = row.GetInt(_ID);
			if (m_elements.ContainsKey(tempID))
			{
				continue;
			}
			ExploreDialogTable element = new ExploreDialogTable();
			element.ID = tempID;
			string text = row.GetString(_TEXT);
			element.Text = text;
			m_elements.Add(element.ID, element);
		}
	}

	public static void Clear()
	{
		m_elements.Clear();
	}

	/// <summary>
	/// True once at least one row has been stored; a CSV with no rows still reads as not loaded.
	/// </summary>
	public static bool IsLoaded()
	{
		return (m_elements.Count != 0);
	}

	public static ExploreDialogTable Get(int id)
	{
		return Util.TryGetValue(m_elements, id);
	}
}
