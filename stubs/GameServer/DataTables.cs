// Stands in for the game's servers: reads the rows of data/'s tables (the CSVs of the table bundle) where an answer needs one.
using System;
using System.Collections.Generic;
using System.IO;

namespace GameServerStandIn
{
	/// <summary>
	/// The tables the client reads, as the stand-in reads them: each row a map from column name
	/// to text. data/ is looked for from the working folder upwards, as the program's port is.
	/// </summary>
	public static class DataTables
	{
		private static readonly Dictionary<string, List<Dictionary<string, string>>> m_tables = new Dictionary<string, List<Dictionary<string, string>>>();
		private static string m_folder;

		public static string DataFolder
		{
			get
			{
				if (m_folder == null)
				{
					for (DirectoryInfo folder = new DirectoryInfo(Directory.GetCurrentDirectory()); folder != null && m_folder == null; folder = folder.Parent)
					{
						if (File.Exists(Path.Combine(folder.FullName, "data", "Config.dat")))
						{
							m_folder = Path.Combine(folder.FullName, "data");
						}
					}
				}
				return m_folder;
			}
		}

		public static List<Dictionary<string, string>> Rows(string table)
		{
			lock (m_tables)
			{
				List<Dictionary<string, string>> rows;
				if (m_tables.TryGetValue(table, out rows))
				{
					return rows;
				}
				rows = new List<Dictionary<string, string>>();
				string path = Path.Combine(DataFolder ?? ".", "AssetBundles", "asset", "table.ab", table + ".csv");
				if (File.Exists(path))
				{
					string[] lines = File.ReadAllLines(path);
					string[] header = lines.Length > 0 ? lines[0].Split(',') : new string[0];
					for (int i = 1; i < lines.Length; ++i)
					{
						if (lines[i].Length == 0)
						{
							continue;
						}
						string[] cells = lines[i].Split(',');
						Dictionary<string, string> row = new Dictionary<string, string>();
						for (int c = 0; c < header.Length; ++c)
						{
							row[header[c]] = c < cells.Length ? cells[c] : string.Empty;
						}
						rows.Add(row);
					}
				}
				m_tables[table] = rows;
				return rows;
			}
		}

		/// <summary>
		/// The first row whose column holds the value, or null.
		/// </summary>
		public static Dictionary<string, string> Find(string table, string column, string value)
		{
			return Rows(table).Find(r => r.ContainsKey(column) && r[column] == value);
		}

		/// <summary>
		/// A row's whole number, or the value given for a missing row, column or number.
		/// </summary>
		public static int Int(Dictionary<string, string> row, string column, int otherwise = 0)
		{
			int value;
			return row != null && row.ContainsKey(column) && int.TryParse(row[column], out value) ? value : otherwise;
		}

		/// <summary>
		/// A FormulaTable value by its name; 0 when the table has no such row.
		/// </summary>
		public static int Formula(string name)
		{
			Dictionary<string, string> row = Find("FormulaTable", "Name", name);
			int value;
			return row != null && int.TryParse(row["Value"], out value) ? value : 0;
		}
	}
}
