/*
 * Splits one CSV line into cells at construction and reads them by position, or by column name
 * through the shared CSVColumnNameIndexer. The strict getters trim, parse with the invariant
 * culture and throw on bad text. The SafeGet methods go through TryGet, which treats an unknown
 * column or a blank cell as missing and returns the default.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

/// <summary>
/// CSVの1行を保持するクラス。列は列名か列番号で引く
/// </summary>
public class CSVRow
{
	private readonly CSVColumnNameIndexer m_columnNameIndexer;
	private readonly List<string> m_cells = new List<string> ();

	internal CSVRow (string row, CSVColumnNameIndexer columnNameIndexer, char seperator, Encoding encoding)
	{
		m_columnNameIndexer = columnNameIndexer;
		// A field in double quotes may hold the separator; "" inside it stands for one quote.
		var cell = new StringBuilder ();
		bool quoted = false;
		// A quote toggles quoting anywhere in a field, not only at its ends. With a comma
		// separator, a,"b,c","""" gives the cells a, b,c and a single quote, and x"y"z gives xyz.
		for (int i = 0; i < row.Length; i++) {
			char c = row [i];
			if (quoted) {
				if (c == '"' && i + 1 < row.Length && row [i + 1] == '"') {
					cell.Append ('"');
					i++;
				} else if (c == '"') {
					quoted = false;
				} else {
					cell.Append (c);
				}
			} else if (c == '"') {
				quoted = true;
			} else if (c == seperator) {
				m_cells.Add (cell.ToString ());
				cell.Length = 0;
			} else {
				cell.Append (c);
			}
		}
		// The last cell is always added, so an empty row holds one empty cell and a trailing
		// separator gives an empty last cell.
		m_cells.Add (cell.ToString ());
	}

	public string this [int index] {
		get {
			// An index past the last cell reads as an empty string rather than throwing.
			return index < m_cells.Count ? m_cells [index] : string.Empty;
		}
	}

	public string this [string columnName] {
		get {
			return this [m_columnNameIndexer.GetColumnIndex (columnName)];
		}
	}

	public string GetString (string columnName)
	{
		return this [columnName].Trim ();
	}

	public int GetInt (string columnName)
	{
		// int.Parse throws FormatException on blank or non-numeric text and OverflowException when
		// out of range; "40000" fails GetShort the same way.
		return int.Parse (GetString (columnName), CultureInfo.InvariantCulture);
	}

	public short GetShort (string columnName)
	{
		return short.Parse (GetString (columnName), CultureInfo.InvariantCulture);
	}

	public long GetLong (string columnName)
	{
		return long.Parse (GetString (columnName), CultureInfo.InvariantCulture);
	}

	public float GetFloat (string columnName)
	{
		return float.Parse (GetString (columnName), CultureInfo.InvariantCulture);
	}

	public double GetDouble (string columnName)
	{
		return double.Parse (GetString (columnName), CultureInfo.InvariantCulture);
	}

	public bool GetBool (string columnName)
	{
		return ParseBool (GetString (columnName));
	}

	public T GetEnum<T> (string columnName) where T : struct
	{
		// Matching ignores case; an unknown name throws ArgumentException.
		return (T)Enum.Parse (typeof(T), GetString (columnName), true);
	}

	/// <summary>
	/// 列が無いか値が読めない場合はdefaultValueを返す
	/// </summary>
	public string SafeGetString (string columnName, string defaultValue = "")
	{
		string value;
		return TryGet (columnName, out value) ? value : defaultValue;
	}

	public int SafeGetInt (string columnName, int defaultValue = 0)
	{
		string value;
		int result;
		// TryGet trims whitespace first, so " 12 " gives 12; "1.5" is not an Integer and gives the
		// default.
		return TryGet (columnName, out value) && int.TryParse (value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
	}

	public uint SafeGetUInt (string columnName, uint defaultValue = 0)
	{
		string value;
		uint result;
		return TryGet (columnName, out value) && uint.TryParse (value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
	}

	public float SafeGetFloat (string columnName, float defaultValue = 0f)
	{
		string value;
		float result;
		return TryGet (columnName, out value) && float.TryParse (value, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
	}

	public double SafeGetDouble (string columnName, double defaultValue = 0.0)
	{
		string value;
		double result;
		return TryGet (columnName, out value) && double.TryParse (value, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
	}

	public T SafeGetEnum<T> (string columnName, T defaultValue) where T : struct
	{
		bool isExist;
		return SafeGetEnum (columnName, defaultValue, out isExist);
	}

	/// <summary>
	/// isExistは値がTとして読めた時だけtrue
	/// </summary>
	public T SafeGetEnum<T> (string columnName, T defaultValue, out bool isExist) where T : struct
	{
		string value;
		T result = defaultValue;
		// Enum.TryParse also accepts numeric text, so "3" reads as 3 even when T defines no such
		// value.
		isExist = TryGet (columnName, out value) && Enum.TryParse (value, true, out result);
		return isExist ? result : defaultValue;
	}

	/// <summary>
	/// True when the column exists and this row has a non-blank value in it.
	/// </summary>
	public bool Exist (string columnName)
	{
		string value;
		return TryGet (columnName, out value);
	}

	private bool TryGet (string columnName, out string value)
	{
		value = null;
		int index;
		if (!m_columnNameIndexer.TryGetColumnIndex (columnName, out index)) {
			return false;
		}
		value = this [index].Trim ();
		// A cell of only spaces counts as missing, so Exist and every SafeGet treat it like an
		// absent column.
		return value.Length > 0;
	}

	private static bool ParseBool (string value)
	{
		// Case is ignored; anything not listed, such as "0", "N" or an empty cell, is false.
		switch (value.ToUpperInvariant ()) {
		case "1":
		case "Y":
		case "YES":
		case "TRUE":
		case "T":
			return true;
		default:
			return false;
		}
	}
}
