/*
 * Loads item pools from a comma-separated table into a static dictionary keyed by pool ID and
 * returns them by ID. Only pools that contain at least one pet item are kept. Loading looks up
 * each item in ItemTable, so ItemTable must already hold those items.
 */
using System.Collections.Generic;
using System.IO;
using Assets.Script.Engine.Option;
using ServerLibrary.Packets;
using Assets.Script.Engine;

public static class ItemPoolTable
{
    public struct Data
    {
        public Data(long id, ItemTableID[] listItems)
        {
            ID = id;
            ItemList = listItems;
        }

        public long ID;
        public ItemTableID[] ItemList;
    }

    const string _ID = "ItemPool_ID";
    const string _ItemCount = "ItemCount";
    const string _ItemTableIDFormat = "ItemID_{0}";

    const string _StackItemCount = "StackItemCount";
    const string _StackItemTableIDForamt = "StackItemID_{0}";

    static Dictionary<long, Data> m_dicRepository = new Dictionary<long, Data>();

    public static void Clear()
    {
        m_dicRepository.Clear();
    }

    public static void Load(Stream stream)
    {
        var data = CSVLoader.Load(stream, ',');

        for (int rowIndex = 0; rowIndex < data.RowCount; ++rowIndex)
        {
            var row = data.GetRow(rowIndex);

            var currentID = row.GetLong(_ID);
            var itemCount = row.GetInt(_ItemCount);

            bool hasPet = false;
            List<ItemTableID> listItems = new List<ItemTableID>();
            // Item IDs come from the columns ItemID_0 up to ItemID_{ItemCount-1}; with ItemCount 3
            // these are ItemID_0, ItemID_1 and ItemID_2.
            for (int i = 0; i < itemCount; ++i)
            {
                string key = string.Format(_ItemTableIDFormat, i);
                var newItemID = new ItemTableID(row.GetInt(key));

                var newItemInfo = ItemTable.GetItemInfo(newItemID);

                hasPet |= (newItemInfo.Pet != null);

                listItems.Add(newItemID);
            }

            // A pool with no pet item is dropped entirely.
            if (!hasPet)
            {
                continue;
            }


            Data newData = new Data(currentID, listItems.ToArray());
            m_dicRepository.Add(currentID, newData);
        }
    }

    public static Data Get(long id)
    {
        if (m_dicRepository.ContainsKey(id))
        {
            return m_dicRepository[id];
        }

        // A missing ID yields a default Data with ID 0 and a null ItemList.
        return new Data();
    }
}
