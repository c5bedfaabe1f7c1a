/*
 * Loads rune rows from CSV into a static dictionary keyed by SelectedRuneID, each with a
 * variable-length array of stack item table IDs. Get looks them up and returns null for unknown
 * IDs.
 */
using System.Collections.Generic;
using System.IO;

public class SelectedRuneInfo
{
	#region properties
	public int 		m_selectedRuneID;
	public string 	m_desc;
	public string 	m_iconID;
	public int 		m_count;
	public int[] 	m_stackItemTableIDs;
	#endregion

	public SelectedRuneInfo(int selectedRuneID, string desc, string iconID, int count, int[] stackItemTableIDs)
	{
		this.m_selectedRuneID   = selectedRuneID;
		this.m_desc             = desc;
		this.m_iconID           = iconID;
		this.m_count            = count;
		this.m_stackItemTableIDs= stackItemTableIDs;
	}
}

public class SelectedRuneTable
{
	#region properties
	private static readonly Dictionary<int, SelectedRuneInfo> m_elements   = new Dictionary<int, SelectedRuneInfo>();

	const string _SelectedRuneID    = "SelectedRuneID";
	const string _Desc              = "Desc";
	const string _Icon_ID           = "Icon_ID";
	const string _Count             = "Count";
	const string _StackItemTableID  = "StackItemTableID_";
	#endregion

	static public void Load(Stream stream)
	{
		CSVData csvData = CSVLoader.Load(stream);

		for (int rowIndex = 0; rowIndex < csvData.RowCount; ++rowIndex)
		{
			CSVRow row = csvData.GetRow(rowIndex);

			int selectedRuneID  = row.GetInt(_SelectedRuneID);
			int count           = row.GetInt(_Count);
			// Count sets how many numbered columns are read. With Count 3, columns
			// StackItemTableID_0, StackItemTableID_1 and StackItemTableID_2 fill the array. Count
			// 0 gives an empty array, and a negative Count makes the allocation throw
			// OverflowException.
			int[] stackTableIDs = new int[count];

			for (int i = 0; i < count; ++i)
			{
				stackTableIDs[i] = row.GetInt(_StackItemTableID + i);
			}

			SelectedRuneInfo newInfo = new SelectedRuneInfo(
				selectedRuneID
				, row.GetString(_Desc)
				, row.GetString(_Icon_ID)
				, count
				, stackTableIDs
			);
			// Dictionary.Add throws on a repeated ID, so reloading needs Clear first.
			m_elements.Add(selectedRuneID, newInfo);
		}
	}

	static public SelectedRuneInfo Get(int selectedRuneID)
	{
		if (m_elements.ContainsKey(selectedRuneID))
			return m_elements[selectedRuneID];
		return null;
	}

	static public void Clear()
	{
		m_elements.Clear();
	}
}
