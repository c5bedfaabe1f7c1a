/*
 * Reads sequential shop product rows from CSV into a static dictionary keyed by their table ID.
 * Each row holds a count, ten shop table ID columns and a deleted flag. GetInfo looks a row up and
 * returns null when it is absent. ColumnNames lists the columns Load reads. Load uses
 * Dictionary.Add and throws on a repeated ID, so Clear must empty the table before a reload.
 */
using System.Collections.Generic;
using System.IO;

public static class SequentialShopProductTable
{
	private const string _SequentialShopProductTableID = "SequentialShopProductTableID";
	private const string _Count = "Count";
	private const string _ShopTableID_0 = "ShopTableID_0";
	private const string _ShopTableID_1 = "ShopTableID_1";
	private const string _ShopTableID_2 = "ShopTableID_2";
	private const string _ShopTableID_3 = "ShopTableID_3";
	private const string _ShopTableID_4 = "ShopTableID_4";
	private const string _ShopTableID_5 = "ShopTableID_5";
	private const string _ShopTableID_6 = "ShopTableID_6";
	private const string _ShopTableID_7 = "ShopTableID_7";
	private const string _ShopTableID_8 = "ShopTableID_8";
	private const string _ShopTableID_9 = "ShopTableID_9";
	private const string _Deleted = "Deleted";

	private static readonly Dictionary<int, SequentialShopProductInfo> m_infos = new Dictionary<int, SequentialShopProductInfo>();

	/// <summary>
	/// Builds a new array on each call, so callers cannot alter a shared column list.
	/// </summary>
	public static string[] ColumnNames
	{
		get
		{
			return new string[]
			{
				_SequentialShopProductTableID,
				_Count,
				_ShopTableID_0,
				_ShopTableID_1,
				_ShopTableID_2,
				_ShopTableID_3,
				_ShopTableID_4,
				_ShopTableID_5,
				_ShopTableID_6,
				_ShopTableID_7,
				_ShopTableID_8,
				_ShopTableID_9,
                _Deleted,
			};
		}
	}

	public static void Load(Stream stream)
	{
		CSVData csvData = CSVLoader.Load(stream);

		for (int rowIndex = 0; rowIndex < csvData.RowCount; ++rowIndex)
		{
			CSVRow row = csvData.GetRow(rowIndex);
			int info_id = row.GetInt(_SequentialShopProductTableID);
			// All ten ShopTableID columns are read on every row, regardless of the value in Count.
			SequentialShopProductInfo info = new SequentialShopProductInfo(
				row.GetInt(_SequentialShopProductTableID)
				, row.GetInt(_Count)
				, row.GetInt(_ShopTableID_0)
				, row.GetInt(_ShopTableID_1)
				, row.GetInt(_ShopTableID_2)
				, row.GetInt(_ShopTableID_3)
				, row.GetInt(_ShopTableID_4)
				, row.GetInt(_ShopTableID_5)
				, row.GetInt(_ShopTableID_6)
				, row.GetInt(_ShopTableID_7)
				, row.GetInt(_ShopTableID_8)
				, row.GetInt(_ShopTableID_9)
				, row.GetString(_Deleted)
			);

			m_infos.Add(info_id, info);
		}
	}

	/// <summary>
	/// TryGetValue avoids a second lookup and turns a missing ID into null instead of an exception.
	/// </summary>
	public static SequentialShopProductInfo GetInfo(int id)
	{
		SequentialShopProductInfo shopProductInfo;
		if (!m_infos.TryGetValue(id, out shopProductInfo))
			return null;

		return shopProductInfo;
	}

	public static void Clear()
	{
		m_infos.Clear();
	}


	/// <summary>
	/// Immutable snapshot of one row; every field is set once in the constructor.
	/// </summary>
	public class SequentialShopProductInfo
	{
		public readonly int SequentialShopProductTableID;
		public readonly int Count;
		public readonly int ShopTableID_0;
		public readonly int ShopTableID_1;
		public readonly int ShopTableID_2;
		public readonly int ShopTableID_3;
		public readonly int ShopTableID_4;
		public readonly int ShopTableID_5;
		public readonly int ShopTableID_6;
		public readonly int ShopTableID_7;
		public readonly int ShopTableID_8;
		public readonly int ShopTableID_9;
		public readonly bool Deleted;

		public SequentialShopProductInfo(int id, int count, int shopID0, int shopID1, int shopID2, int shopID3, int shopID4, int shopID5, int shopID6, int shopID7, int shopID8, int shopID9, string deleted)
		{
			SequentialShopProductTableID = id;
			Count = count;
			ShopTableID_0 = shopID0;
			ShopTableID_1 = shopID1;
			ShopTableID_2 = shopID2;
			ShopTableID_3 = shopID3;
			ShopTableID_4 = shopID4;
			ShopTableID_5 = shopID5;
			ShopTableID_6 = shopID6;
			ShopTableID_7 = shopID7;
			ShopTableID_8 = shopID8;
			ShopTableID_9 = shopID9;
            // Only the exact string "N" yields false; "n", "Y", an empty cell or any other text
            // marks the product as deleted.
            Deleted = deleted == "N" ? false : true;
		}
	}
}
