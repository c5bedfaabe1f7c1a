/*
 * Reads gacha rows from a CSV stream into a static map from GachaID to a list of item-pool ID and
 * rate pairs, which Get hands out as a copied array. Load only adds, so Clear must empty the map
 * before a reload.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class GachaTable
{
    const string _ID = "GachaID";
    const string _Count = "Count";
    const string _ItemPoolIDFormat = "ItemPool_ID_{0}";
    const string _RateFormat = "Rate_{0}";

	static Dictionary< long, List<Data> > m_dicRepository = new Dictionary<long, List<Data>>();

    public static void Clear()
    {
        m_dicRepository.Clear();
    }

	public static void Load(System.IO.Stream stream)
	{
        var table = CSVLoader.Load(stream);
		
		for(int i = 0, iend = table.RowCount; i < iend; ++i)
		{
			var row = table.GetRow(i);
			
			var id = row.GetLong(_ID);
			var count = row.GetInt(_Count);
			
			var dataList = new List<Data>();
			
			// Count sets how many numbered column pairs the row holds. Count 3 reads
			// ItemPool_ID_0/Rate_0 through ItemPool_ID_2/Rate_2, and Count 0 leaves the list
			// empty.
			for(int itemCountIndex = 0 ; itemCountIndex < count ; ++itemCountIndex)
            {
                var itemIDName = string.Format(_ItemPoolIDFormat, itemCountIndex);
                var rateName = string.Format(_RateFormat, itemCountIndex);

                var itemID = row.GetLong(itemIDName);
                var rate = row.GetInt(rateName);

                var data = new Data(itemID, rate);
				
				dataList.Add(data);
			}
			
			// A repeated GachaID throws ArgumentException and stops the load.
			m_dicRepository.Add(id, dataList);
		}
	}
	
	/// <summary>
	/// Returns null for an unknown id. Otherwise it returns a new array, so changing that array
	/// leaves the stored list as it was.
	/// </summary>
	public static Data[] Get(long id)
	{
        if (m_dicRepository.ContainsKey(id))
        {
            return m_dicRepository[id].ToArray();
        }
		return null;
	}
	
	public struct Data
	{
        public long ID;
        public int Rate;
		
		public Data(long id, int rate)
		{
            ID = id;
			Rate = rate;
		}
	}
}
