/*
 * Static lookup from an integer id to a name and a short prefix text, loaded from a
 * comma-separated table; lookups of unknown ids return an empty string.
 */
using System.Collections.Generic;
using System.IO;

namespace Assets.Script.Engine
{
	public static class NameTable
	{
		private static readonly Dictionary<int, string> m_elements = new Dictionary<int, string>();
		private static readonly Dictionary<int, string> m_elementsSimple = new Dictionary<int, string>();
		private const string _ID = "ID";
		private const string _Name_Text = "Name_Text";
		private const string _Simple_Text = "Simple_Text";
		
		public static string[] ColumnNames
		{
			get
			{
				return new string[] { _ID, _Name_Text, _Simple_Text };
			}
		}

		public static void Load(Stream stream)
		{
			// Reloading replaces the previous contents rather than merging with them.
			m_elements.Clear();
			m_elementsSimple.Clear();
			
			// 사용되지 않는 칼럼이 많습니다.
			CSVData data = CSVLoader.Load(stream, ',');
			for (int i = 0; i < data.RowCount; i++)
			{
				CSVRow row = data.GetRow(i);
				int id = row.GetInt(_ID);
			    string name = row.SafeGetString(_Name_Text, string.Empty);
			    string simple = row.SafeGetString(_Simple_Text, string.Empty);
			    
			    // For a repeated id the first row wins; both maps are filled together, so an id
			    // present in one is also present in the other.
			    if (m_elements.ContainsKey(id)) continue;

			    m_elements.Add(id, name);
			    m_elementsSimple.Add(id, simple);
			}
		}

		public static string Get(int id)
		{
			if (!m_elements.ContainsKey(id)) return string.Empty;

			return m_elements[id];
		}

		public static string GetNickName(int id)
		{
			if (!m_elementsSimple.ContainsKey(id)) return string.Empty;
			return m_elementsSimple[id];
		}

		public static string GetFullName(int id)
		{
			if (!m_elementsSimple.ContainsKey(id)) return string.Empty;

			// The prefix and the name are joined with one space, so short text "A" and name "B"
			// give "A B"; an empty short text gives just "B".
			string classGradeData = m_elementsSimple[id];
			// 스펠 분리
			string classGrade = ClassGrade(classGradeData);

			// full name
			return classGrade + m_elements[id];
		}

		private static string ClassGrade(string classGradeData)
		{
			string spell = (classGradeData != string.Empty) ? classGradeData + " " : string.Empty;
			return spell;
		}

		public static void Clear()
		{
			m_elements.Clear();
			m_elementsSimple.Clear();
		}
	}
}
