/*
 * Static lookup from StringData enum values to UI text, filled from a comma-separated CSV stream.
 * Load reads the Id and Text columns row by row. It logs and skips rows whose id isn't a valid
 * enum value or repeats one already loaded.
 */
using System.Collections.Generic;
using System.IO;

public class UIStringTable
{
	public static Dictionary<UIStringDatas.StringData, string> m_elements = new Dictionary<UIStringDatas.StringData, string>();

	private const string ID 	= "Id";
	private const string Data 	= "Text";
	

    /// <summary>
    /// CSV読み込み
    /// </summary>
    /// <param name="stream"></param>
	public static void Load(Stream stream)
	{
		// Every Load replaces all earlier entries.
		m_elements.Clear();

		CSVData csv = CSVLoader.Load(stream, ',');

        //列を読み込む
		for (var lineIndex = 0; lineIndex < csv.RowCount; lineIndex++)
		{
			var row = csv.GetRow(lineIndex);

			bool isExist;
            var id	= row.SafeGetEnum<UIStringDatas.StringData>(ID, UIStringDatas.StringData.EOF, out isExist); 

			if (!isExist){
				// The reported line is the 1-based index among the rows the CSV loader returns.
				string err = string.Format("UIstringTable {0} Is not exist. Line {1}", row.GetString(ID), lineIndex + 1);
				UnityEngine.Debug.LogError(err);
				continue;
			}

			if (m_elements.ContainsKey(id)) {
				// The first row for an id wins, and later duplicates are logged and dropped.
				string err = string.Format("UIstringTable {0} Is exist. Line {1}", row.GetString(ID), lineIndex + 1);
				UnityEngine.Debug.LogError(err);
				continue;
			}

			m_elements.Add(id, row.GetString(Data));
		}
	}
	public static string Get(UIStringDatas.StringData id)
	{
		string result = string.Empty;
		// On a miss, TryGetValue writes the default into result, so the method returns null rather
		// than the empty string set above.
		m_elements.TryGetValue(id, out result);
		return result;
	}

	public static void Clear(){
		m_elements.Clear();
	}
}
