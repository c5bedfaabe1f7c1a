/*
 * Holds a list of words loaded from CSV and replaces every case-insensitive occurrence of them in
 * a string with a substitute, longest words first.
 */
using System.Collections.Generic;

public class UnusableWorldTable
{
	private static readonly List<string> m_elements = new List<string>();

	const string _Word = "Word";

	public static string[] ColumnNames
	{
		get { return new string[] { _Word }; }
	}

	public static void Load(System.IO.Stream stream)
	{
		CSVData data = CSVLoader.Load(stream, ',');
		m_elements.Clear();
		for (int i = 0; i < data.RowCount; ++i)
		{
			m_elements.Add(data.GetRow(i).GetString(_Word));
		}
		//원본 문장에서 가장 큰 길이부터 판별시
		//민감한 단어에 딸려서 나가는 문제 해결
		m_elements.Sort(Comparison);
	}

	/// <summary>
	/// Longer strings first, equal lengths by CompareTo: "abc" comes before "ab", so a longer word
	/// is replaced before a shorter one inside it.
	/// </summary>
	private static int Comparison(string s, string s1)
	{
		return s.Length == s1.Length ? s.CompareTo(s1) : s1.Length - s.Length;
	}
	/// <summary>
	/// Rewrites targetTxt through ref; each word is searched in a lowered copy that is rebuilt
	/// after every replacement.
	/// </summary>
	public static void ReplaceText(ref string targetTxt, string substituteTxt)
	{
		foreach (string nonglishWord in m_elements)
		{
			string txt = targetTxt.ToLower();
			if (!txt.Contains(nonglishWord.ToLower()))
				continue;

			int index = txt.IndexOf(nonglishWord.ToLower(), 0);
			while (index != -1)
			{
				int findEndIndex = index + nonglishWord.Length;
				string firstTxt = targetTxt.Substring(0, index);
				string secondTxt = targetTxt.Length <= findEndIndex ? string.Empty : targetTxt.Substring(findEndIndex);

				targetTxt = firstTxt + substituteTxt + secondTxt;

				txt = targetTxt.ToLower();
				// Continues searching after the inserted substitute in the rewritten text.
				index = txt.IndexOf(nonglishWord.ToLower(), index + substituteTxt.Length);
			}
		}
	}

	public static void Clear()
	{
		m_elements.Clear();
	}
}
