/*
 * Static two-level lookup of creature level, keyed by map ID and then creature ID, loaded from the
 * CSV columns MapID, CreatureID and Creature_LV. Load creates a map's inner dictionary the first
 * time that map ID appears. A repeated map/creature pair makes Dictionary.Add throw. Get returns
 * Level.Invalid when either the map or the creature is not listed.
 */
using System.IO;
using System.Collections.Generic;
using ServerLibrary.Packets;
/// <summary>
/// 탐사 몬스터 레벨 테이블
/// </summary>
public class ExploreCreatureLvTable
{
	private static readonly Dictionary<int, Dictionary<int, ExploreCreatureLvTable>> m_elements = new Dictionary<int, Dictionary<int, ExploreCreatureLvTable>>();

	private const string _MapID = "MapID";
	private const string _CreatureID = "CreatureID";
	private const string _CreatureLevel = "Creature_LV";

	/// <summary>
	/// The only data kept per row; the map and creature IDs exist only as dictionary keys.
	/// </summary>
	public Level m_creatureLevel;

	public static void Load(MemoryStream stream)
	{
		CSVData data = CSVLoader.Load(stream, ',');
		for (int i = 0; i < data.RowCount; ++i)
		{
			CSVRow row = data.GetRow(i);
			ExploreCreatureLvTable element = new ExploreCreatureLvTable();

			int mapID = row.GetInt(_MapID);
			int creatureID = row.GetInt(_CreatureID);
			element.m_creatureLevel = new Level(row.GetInt(_CreatureLevel));

			// Rows for the same map need not be adjacent; later rows find the dictionary created
			// earlier.
			Dictionary<int, ExploreCreatureLvTable> mapElements = Util.TryGetValue(m_elements, mapID);
			if (mapElements == null)
			{
				mapElements = new Dictionary<int, ExploreCreatureLvTable>();
				m_elements.Add(mapID, mapElements);
			}
			mapElements.Add(creatureID, element);
		}
	}

	public static void Clear()
	{
		m_elements.Clear();
	}

	public static Level Get(int mapID, int creatureID)
	{
		Dictionary<int, ExploreCreatureLvTable> mapElements = Util.TryGetValue(m_elements, mapID);
		if (mapElements == null)
		{
			return Level.Invalid;
		}
		ExploreCreatureLvTable element = Util.TryGetValue(mapElements, creatureID);
		if (element == null)
		{
			return Level.Invalid;
		}
		return element.m_creatureLevel;
	}
}
