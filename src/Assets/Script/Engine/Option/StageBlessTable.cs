/*
 * Loads stage bless data from CSV and serves it by key. Each row is keyed by a combat type and a
 * condition number, and carries four purchasable elements, each with an option ID, a purchase
 * type, a price, two icons and two texts. LoadStageBlessTable reads every row through CSVLoader
 * and builds each element from column names with a numeric suffix from 1 to 4. It stores the
 * results in one static dictionary, which GetInfo reads and Clear empties. StageBlessKey overrides
 * Equals and GetHashCode, so separately built keys with the same combat type and condition find
 * the same entry.
 */
using System.IO;
using ServerLibrary.Packets;

namespace Assets.Script.Engine.Option
{
    public class StageBlessKey
    {
        public readonly CombatType CombatType;
        public readonly int Condition;
        public readonly WeekdayType WeekdayType;

        public StageBlessKey(CombatType _combatType, int _condition)
        {
            CombatType = _combatType;
            Condition = _condition;
        }

        public override int GetHashCode()
        {
            // The & operator binds tighter than |, so this computes (CombatType & 0xFFFF0000) |
            // Condition. For example, CombatType 3 with Condition 5 hashes to 5. Equal keys always
            // hash alike, because Equals compares both of these fields.
            return (int) CombatType & -65536 | Condition;
        }

        public override bool Equals(object obj)
        {
            // Null or any other type compares unequal. This check also guarantees that the cast
            // below cannot throw.
            if (!(obj is StageBlessKey))
                return false;
            StageBlessKey key = (StageBlessKey) obj;
            return CombatType == key.CombatType && Condition == key.Condition;
        }

        public override string ToString()
        {
            return string.Format("{0}:{1}", CombatType, Condition);
        }
    }

    public class StageBlessInfo
    {
        public readonly StageBlessKey Key;
        public readonly Element Element1;
        public readonly Element Element2;
        public readonly Element Element3;
        public readonly Element Element4;

        public StageBlessInfo(StageBlessKey key, Element element1, Element element2, Element element3, Element element4)
        {
            Key = key;
            Element1 = element1;
            Element2 = element2;
            Element3 = element3;
            Element4 = element4;
        }

        /// <summary>
        /// One purchasable slot of a bless row. The constructor takes desc before name, and
        /// LoadElement passes the Desc column before the UI_Desc column to match.
        /// </summary>
        public class Element
        {
            public readonly OptionTableID OptionID;
            public readonly PurchaseType PurchaseType;
            public readonly int Price;
            public readonly string Icon;
            public readonly string InGameIcon;
            public readonly string Name;
            public readonly string Desc;

            public Element(int optionID, PurchaseType purchaseType, int price, string icon, string ingameIcon, string desc, string name)
            {
                // The raw integer is placed in the Stage option category. LoadElement passes -1
                // when the row has no option ID column.
                OptionID = new OptionTableID(OptionTableID.OptionCat.Stage, optionID);
                PurchaseType = purchaseType;
                Price = price;
                Icon = icon;
                InGameIcon = ingameIcon;
                Desc = desc;
                Name = name;
            }
        }
    }

    public static class StageBlessTable
    {
        private const string _CombatType = "CombatType";
        private const string _Condition = "Condition";

        /// <summary>
        /// Shared process-wide. It is filled by LoadStageBlessTable and emptied only by Clear.
        /// </summary>
        private static readonly System.Collections.Generic.Dictionary<StageBlessKey, StageBlessInfo> m_infos = new System.Collections.Generic.Dictionary<StageBlessKey, StageBlessInfo>();

        /// <summary>
        /// A missing key is written to the console and returns null, so callers must check for null
        /// before use.
        /// </summary>
        public static StageBlessInfo GetInfo(StageBlessKey key)
        {
            StageBlessInfo result;
            if (!m_infos.TryGetValue(key, out result))
            {
                System.Console.WriteLine("Can't find StageBlessInfo. Key is " + key);
                return null;
            }
            return result;
        }

        private static string _Option_ID(int index)
        {
            return "Option_ID" + index;
        }

        private static string _Purchase_Type(int index)
        {
            return "Purchase_Type" + index;
        }

        private static string _Price(int index)
        {
            return "Price" + index;
        }

        private static string _Icon(int index)
        {
            return "Icon" + index;
        }

        private static string _InGameIcon(int index)
        {
            return "InGameIcon" + index;
        }

        private static string _Desc(int index)
        {
            return "Desc" + index;
        }

        /// <summary>
        /// Element names are read from the UI_Desc columns, not from a column called Name.
        /// </summary>
        private static string _Name(int index)
        {
            return "UI_Desc" + index;
        }

        /// <summary>
        /// Builds a new array on each read. It lists the two key columns, then seven columns for
        /// each element index from 1 to 4, in the same order LoadElement reads them: 2 + 4 × 7 = 30
        /// names.
        /// </summary>
        public static string[] ColumnNames
        {
            get
            {
                return new[]
                {
                    _CombatType,
                    _Condition,
                    _Option_ID(1),
                    _Purchase_Type(1),
                    _Price(1),
                    _Icon(1),
                    _InGameIcon(1),
                    _Desc(1),
                    _Name(1),
                    _Option_ID(2),
                    _Purchase_Type(2),
                    _Price(2),
                    _Icon(2),
                    _InGameIcon(2),
                    _Desc(2),
                    _Name(2),
                    _Option_ID(3),
                    _Purchase_Type(3),
                    _Price(3),
                    _Icon(3),
                    _InGameIcon(3),
                    _Desc(3),
                    _Name(3),
                    _Option_ID(4),
                    _Purchase_Type(4),
                    _Price(4),
                    _Icon(4),
                    _InGameIcon(4),
                    _Desc(4),
                    _Name(4)
                };
            }
        }

        public static void LoadStageBlessTable(Stream stream)
        {
            // Each row's fields are then read by these column names, not by position.
            var csvData = CSVLoader.Load(stream, ',');
            for (int i = 0; i < csvData.RowCount; i++)
            {
                var csvRow = csvData.GetRow(i);
                // CombatType is read with GetEnum, which has no default. Condition falls back to 0
                // when its value is absent.
                var stageBlessKey = new StageBlessKey(csvRow.GetEnum<CombatType>(_CombatType), csvRow.SafeGetInt(_Condition, 0));
                var element1 = LoadElement(csvRow, 1);
                var element2 = LoadElement(csvRow, 2);
                var element3 = LoadElement(csvRow, 3);
                var element4 = LoadElement(csvRow, 4);
                var stageBlessInfo = new StageBlessInfo(stageBlessKey, element1, element2, element3, element4);
                // Dictionary.Add throws on a duplicate key. Two rows with the same combat type and
                // condition stop the load, and loading again without Clear fails on the first key
                // already stored.
                m_infos.Add(stageBlessKey, stageBlessInfo);
            }
        }

        /// <summary>
        /// index chooses the column suffix. Absent values fall back to option ID -1,
        /// PurchaseType.None, price 0 and empty strings.
        /// </summary>
        private static StageBlessInfo.Element LoadElement(CSVRow row, int index)
        {
            return new StageBlessInfo.Element(
                row.SafeGetInt(_Option_ID(index), -1),
                row.SafeGetEnum<PurchaseType>(_Purchase_Type(index), PurchaseType.None),
                row.SafeGetInt(_Price(index), 0),
                row.SafeGetString(_Icon(index), string.Empty),
                row.SafeGetString(_InGameIcon(index), string.Empty),
                row.SafeGetString(_Desc(index), string.Empty),
                row.SafeGetString(_Name(index), string.Empty));
        }

        /// <summary>
        /// Must run before a reload, because LoadStageBlessTable adds entries and rejects duplicate
        /// keys.
        /// </summary>
        public static void Clear()
        {
            m_infos.Clear();
        }
    }
}
