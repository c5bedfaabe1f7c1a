/*
 * Static table of exploration event actions keyed by Event_ID, each holding a creature level, a
 * value and a rate read from CSV. When an ID repeats, the first row is kept. Load only adds, so
 * Clear is needed before loading fresh data.
 */
using System.IO;
using System.Collections.Generic;
using ServerLibrary.Packets;
/// <summary>
/// 탐사 이벤트 액션
/// </summary>
public class ExploreEventActionTable
{
	/// <summary>
	/// 생성자
	/// </summary>
	public ExploreEventActionTable()
	{
		// These defaults only remain on instances made outside Load, because Load overwrites the
		// ID and level from each row.
		EventID = 0;
		CreatureLevel = new Level(1);
	}

	public int EventID;
	public Level CreatureLevel;
	public int Value;
	public int Rate;

	private static readonly Dictionary<int, ExploreEventActionTable> m_elements = new Dictionary<int, ExploreEventActionTable>();

	private const string _Event_ID = "Event_ID";
	private const string _Creature_Level = "Creature_Lv";
	private const string _Value = "Value";
	private const string _Rate = "Rate";

	public static void Load(MemoryStream stream)
	{
		CSVData data = CSVLoader.Load(stream, ',');
		for (int i = 0; i < data.RowCount; ++i)
		{
			CSVRow row = data.GetRow(i);

			int tempID = row.GetInt(_Event_ID);
			if (m_elements.ContainsKey(tempID))
			{
				continue;
			}

			ExploreEventActionTable element = new ExploreEventActionTable();
			element.EventID = tempID;
			// The level is always taken from the row, replacing the constructor's level 1 even
			// when the column reads 0.
			element.CreatureLevel = new Level(row.GetInt(_Creature_Level));
			element.Value = row.GetInt(_Value);
			element.Rate = row.GetInt(_Rate);
			m_elements.Add(element.EventID, element);
		}
	}

	public static void Clear()
	{
		m_elements.Clear();
	}

	public static ExploreEventActionTable Get(int eventID)
	{
		return Util.TryGetValue(m_elements, eventID);
	}
}
