/*
 * Static lookup from monster ID to exploration score, loaded from the CSV columns M_ID and Score.
 * Each row becomes one instance keyed by its ID. IsLoaded reports whether any row has been stored.
 * Get passes an unknown ID through to TableDictionary.TryGetValue.
 */
using System.IO;

/// <summary>
/// 탐사 몬스터
/// </summary>
public class ExplorationMonsterTable
{
	public int MID;
	public int Score;

	private static readonly TableDictionary<int, ExplorationMonsterTable> m_elements = new TableDictionary<int, ExplorationMonsterTable>();

	private const string _MID = "M_ID";
	private const string _SCORE = "Score";

	public static void Load(Stream stream)
	{
		CSVData data = CSVLoader.Load(stream, ',');
		for (int i = 0; i < data.RowCount; ++i)
		{
			CSVRow row = data.GetRow(i);
			int mid = row.GetInt(_MID);
			int score = row.GetInt(_SCORE);
			ExplorationMonsterTable element = new ExplorationMonsterTable();
			element.MID = mid;
			element.Score = score;
			// The ID is used both as the key and as the stored MID, so the two always agree.
			m_elements.Add(mid, element);
		}
	}

	public static bool IsLoaded()
	{
		return m_elements.Count != 0;
	}

	public static void Clear()
	{
		m_elements.Clear();
	}

	public static ExplorationMonsterTable Get(int MID)
	{
		return m_elements.TryGetValue(MID);
	}
}
