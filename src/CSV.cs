/*
 * Reads delimited text from a stream into a CSVData object. CSVLoader skips leading lines that
 * start with two backticks and takes the first other line as the header. It then adds every later
 * non-backtick line as a CSVRow. The header becomes one CSVColumnNameIndexer that all rows share,
 * mapping each name to its zero-based position so rows can be read by name or by number. CSVData
 * keeps the rows in file order and can be enumerated with foreach.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using System.Text;

//使用方法
//读取 CSVData csvData = CSVLoader.Load (文件stream);
//取得行数 csvData.RowCount
//取得列数 csvData.ColumnCount
//通过行取得数据 (index用0开始指定) 
//数据是以string类型取得，并非Trim
//  csvData.GetRow(index)["列名"].Trim();
//  csvData.GetRow(index)[数字].Trim();

//遍历全部行检索数据的情况
//  foreach(CSVRow row in csvData){
//      row["列名"]
//  }

public static class CSVLoader
{
	public const char Comma = ',';

	/// <summary>
	/// 读取CSV文件后返回CSVData。默认utf-8编码
	/// </summary>
	public static CSVData Load (Stream stream, char seperator = ',')
	{
		return Load (stream, Encoding.UTF8, seperator);
	}
	
	/// <summary>
	/// 读取CSV文件后返回CSVData
	/// </summary>
	public static CSVData Load (Stream stream, Encoding encoding, char seperator = ',')
	{
		CSVData csvData;
		StreamReader input = new StreamReader (stream, encoding);
		
		string str;
		
		// Every line starting with two backticks before the header is skipped, so the first other
		// line always becomes the column names; for example, the lines "``note" then "id,name"
		// give the header id,name.
		do{
			str = input.ReadLine ();
		}while(str.StartsWith("``"));
		
		csvData = new CSVData (str, seperator);		
		// Backtick lines after the header are skipped too. Every other line becomes a row,
		// including an empty line, because an empty string does not start with two backticks.
		while(!input.EndOfStream){
			var inputStr = input.ReadLine();
			
			//"``"より前綴くは皆コメント文としてスキップする
			if(inputStr.StartsWith("``")){
				continue;
			}
			
			csvData.Add (inputStr, seperator, encoding);
		}
		// Closing the StreamReader also closes the stream passed in, so the caller cannot read
		// that stream again after Load.
		input.Close ();
		
		return csvData;
	}
}

/// <summary>
/// CSVデーダを保持したクラス
/// </summary>
public class CSVData:IEnumerable<CSVRow>
{
	private readonly CSVColumnNameIndexer m_columnNameIndexer;
	private readonly List<CSVRow> m_datas = new List<CSVRow> ();
	IEnumerator IEnumerable.GetEnumerator ()
	{
		return GetEnumerator ();
	}
	
	/// <summary>
	/// 行数を取得
	/// </summary>
	public int RowCount {
		get {
			return m_datas.Count;
		}
	}
	
	internal CSVData (string columnNames, char seperator)
	{
		// The indexer is built once from the header and handed to every row in Add, so all rows
		// resolve column names through the same mapping.
		this.m_columnNameIndexer = new CSVColumnNameIndexer (columnNames, seperator);
	}
	
	public void Add (string row, char seperator, Encoding encoding)
	{
		var csvRow = new CSVRow (row, m_columnNameIndexer, seperator, encoding);
		m_datas.Add (csvRow);
	}
	
	/// <summary>
	/// CSVRowを取得
	/// </summary>
	public CSVRow GetRow (int i)
	{
		// The index is zero-based over kept rows only, so skipped backtick lines do not count; an
		// out-of-range index throws from List.
		return m_datas [i];
	}
	
	public IEnumerator<CSVRow> GetEnumerator ()
	{
		return m_datas.GetEnumerator ();
	}
	
	/// <summary>
	/// 列数を取得
	/// </summary>
	public int ColumnCount{
		get{
			return m_columnNameIndexer.ColumnCount;
		}
	}
}

/// <summary>
/// CSVの列名から列番号を引くクラス
/// </summary>
public class CSVColumnNameIndexer
{
	readonly Dictionary<string, int> m_columnDic = new Dictionary<string, int> ();
	
	internal CSVColumnNameIndexer (string columnNames, char seperator)
	{
		// Names are split exactly as written with no trimming, so " name" and "name" are different
		// keys.
		var names = columnNames.Split (seperator);
		for (int i = 0; i < names.Length; i++) {
			var columnName = names [i];
			// A repeated header name makes Dictionary.Add throw; for example, the header a,b,a
			// fails when i is 2.
			m_columnDic.Add (columnName, i);
		}
	}
	
	internal int GetColumnIndex (string columnName)
	{
		// Unlike TryGetColumnIndex, an unknown name throws here instead of returning false.
		if (!m_columnDic.ContainsKey (columnName)) {
			throw new Exception ("Cannot find column : " + columnName);
		}
		return m_columnDic [columnName];
	}

	internal bool TryGetColumnIndex (string columnName, out int index)
	{
		return m_columnDic.TryGetValue (columnName, out index);
	}
	
	/// <summary>
	/// 列数を取得
	/// </summary>
	internal int ColumnCount{
		get{
			// This equals the number of header fields, since a duplicate name would already have
			// thrown in the constructor.
			return m_columnDic.Count;
		}
	}
}
