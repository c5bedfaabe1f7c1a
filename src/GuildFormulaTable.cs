/*
 * Holds formula rows read from CSV in a static dictionary keyed by the enum parsed from the Name
 * column, for lookup by that enum.
 */
using System.Collections.Generic;
using SystemObject = System.Object;

public class GuildFormulaTable
{
	private const string _Name = "Name";
	private const string _Value = "Value";
	private const string _Described = "Described";
	
	static readonly Dictionary<GuildFormulaName, GuildFormulaInfo> m_elements = new Dictionary<GuildFormulaName, GuildFormulaInfo>();
	
	public static string[] ColumnNames
	{
		get
		{
			return new string[] {
				_Name,
				_Value,
				_Described,
			};
		}
	}
	

	/// <summary>
	/// Adds to existing entries without clearing them. Dictionary.Add throws on a repeated key, so
	/// loading twice without Clear, or a file with a repeated Name, fails.
	/// </summary>
	public static void Load(System.IO.Stream stream)
	{
		CSVData csvData = CSVLoader.Load(stream);
		for (int i = 0; i < csvData.RowCount; i++)
		{
			CSVRow row = csvData.GetRow(i);
			GuildFormulaName key = row.GetEnum<GuildFormulaName>(_Name);
			
			GuildFormulaInfo element = new GuildFormulaInfo(
				name : row.GetString(_Name),
				value : row.GetInt(_Value),
				described : row.GetString(_Described)
			);
			m_elements.Add(key, element);
		}
	}
	
	/// <summary>
	/// Returns null for a key with no row.
	/// </summary>
	public static GuildFormulaInfo GetGuildFormulaInfo(GuildFormulaName key)
	{
		GuildFormulaInfo ret;
		if (!m_elements.TryGetValue(key, out ret))
			return null;
		
		return ret;
	}
	
	public static void Clear()
	{
		m_elements.Clear();
	}
	
	
	/// <summary>
	/// Name keeps the text as read, separate from the parsed enum key.
	/// </summary>
	public class GuildFormulaInfo
	{
			public string Name;
			public int Value;
			public string Described;

		public GuildFormulaInfo (string name, int value, string described)
		{
			Name = name;
			Value = value;
			Described = described;
		}
	}
}
