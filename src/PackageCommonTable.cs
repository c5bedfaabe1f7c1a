/*
 * Reads package rows into a static list of PackageCommonInfo. Each row has an id, an icon URL, a
 * reward count and 35 numbered product type/value column pairs. Load reads only the first Count
 * pairs of each row and builds the reward array in column order. GetInfo finds a package by id
 * with a linear scan. The numbered constants name every column for ColumnNames, while Load builds
 * the same names from the two prefix strings.
 */
using System.Collections.Generic;
using System.IO;
using Assets.Script.Common;

public class PackageCommonTable
{
    private const string _ID = "ID";
    private const string _IconURL = "IconURL";
    /// <summary>
    /// Number of product/value pairs read from each row; the column header is "Count".
    /// </summary>
    private const string _RewardCount = "Count";

    /// <summary>
    /// Slots 0 through 34, so each row has 35 product type columns.
    /// </summary>
    private const string _ProductType0 = "Product_Type_0";
    private const string _ProductType1 = "Product_Type_1";
    private const string _ProductType2 = "Product_Type_2";
    private const string _ProductType3 = "Product_Type_3";
    private const string _ProductType4 = "Product_Type_4";
    private const string _ProductType5 = "Product_Type_5";
    private const string _ProductType6 = "Product_Type_6";
    private const string _ProductType7 = "Product_Type_7";
    private const string _ProductType8 = "Product_Type_8";
    private const string _ProductType9 = "Product_Type_9";
    private const string _ProductType10 = "Product_Type_10";
    private const string _ProductType11 = "Product_Type_11";
    private const string _ProductType12 = "Product_Type_12";
    private const string _ProductType13 = "Product_Type_13";
    private const string _ProductType14 = "Product_Type_14";
    private const string _ProductType15 = "Product_Type_15";
    private const string _ProductType16 = "Product_Type_16";
    private const string _ProductType17 = "Product_Type_17";
    private const string _ProductType18 = "Product_Type_18";
    private const string _ProductType19 = "Product_Type_19";
    private const string _ProductType20 = "Product_Type_20";
    private const string _ProductType21 = "Product_Type_21";
    private const string _ProductType22 = "Product_Type_22";
    private const string _ProductType23 = "Product_Type_23";
    private const string _ProductType24 = "Product_Type_24";
    private const string _ProductType25 = "Product_Type_25";
    private const string _ProductType26 = "Product_Type_26";
    private const string _ProductType27 = "Product_Type_27";
    private const string _ProductType28 = "Product_Type_28";
    private const string _ProductType29 = "Product_Type_29";
    private const string _ProductType30 = "Product_Type_30";
    private const string _ProductType31 = "Product_Type_31";
    private const string _ProductType32 = "Product_Type_32";
    private const string _ProductType33 = "Product_Type_33";
    private const string _ProductType34 = "Product_Type_34";

    /// <summary>
    /// Each value goes with the product type of the same number.
    /// </summary>
    private const string _RewardValue0 = "Value_0";
    private const string _RewardValue1 = "Value_1";
    private const string _RewardValue2 = "Value_2";
    private const string _RewardValue3 = "Value_3";
    private const string _RewardValue4 = "Value_4";
    private const string _RewardValue5 = "Value_5";
    private const string _RewardValue6 = "Value_6";
    private const string _RewardValue7 = "Value_7";
    private const string _RewardValue8 = "Value_8";
    private const string _RewardValue9 = "Value_9";
    private const string _RewardValue10 = "Value_10";
    private const string _RewardValue11 = "Value_11";
    private const string _RewardValue12 = "Value_12";
    private const string _RewardValue13 = "Value_13";
    private const string _RewardValue14 = "Value_14";
    private const string _RewardValue15 = "Value_15";
    private const string _RewardValue16 = "Value_16";
    private const string _RewardValue17 = "Value_17";
    private const string _RewardValue18 = "Value_18";
    private const string _RewardValue19 = "Value_19";
    private const string _RewardValue20 = "Value_20";
    private const string _RewardValue21 = "Value_21";
    private const string _RewardValue22 = "Value_22";
    private const string _RewardValue23 = "Value_23";
    private const string _RewardValue24 = "Value_24";
    private const string _RewardValue25 = "Value_25";
    private const string _RewardValue26 = "Value_26";
    private const string _RewardValue27 = "Value_27";
    private const string _RewardValue28 = "Value_28";
    private const string _RewardValue29 = "Value_29";
    private const string _RewardValue30 = "Value_30";
    private const string _RewardValue31 = "Value_31";
    private const string _RewardValue32 = "Value_32";
    private const string _RewardValue33 = "Value_33";
    private const string _RewardValue34 = "Value_34";

    /// <summary>
    /// Load appends the slot index to these, so slot 3 becomes "Product_Type_3" and "Value_3",
    /// matching the constants above.
    /// </summary>
    private const string repeatRewardString = "Product_Type_";
    private const string repeatValueString = "Value_";

    /// <summary>
    /// Packages in file order; duplicate ids are kept, and GetInfo returns the earliest one.
    /// </summary>
    private static List<PackageCommonInfo> m_elements = new List<PackageCommonInfo>();

    public static string[] ColumnNames
    {
        get
        {
            // Three fixed columns first, then all 35 product types, then all 35 values.
            return new[] { _ID, _IconURL, _RewardCount,
                _ProductType0, _ProductType1, _ProductType2, _ProductType3, _ProductType4, _ProductType5, _ProductType6,
                _ProductType7, _ProductType8, _ProductType9, _ProductType10, _ProductType11, _ProductType12, _ProductType13, _ProductType14,
                _ProductType15, _ProductType16, _ProductType17, _ProductType18, _ProductType19, _ProductType20, _ProductType21, _ProductType22,
                _ProductType23, _ProductType24, _ProductType25, _ProductType26, _ProductType27, _ProductType28, _ProductType29, _ProductType30,
                _ProductType31, _ProductType32, _ProductType33, _ProductType34,
                _RewardValue0, _RewardValue1, _RewardValue2, _RewardValue3, _RewardValue4, _RewardValue5, _RewardValue6,
                _RewardValue7, _RewardValue8, _RewardValue9, _RewardValue10, _RewardValue11, _RewardValue12, _RewardValue13, _RewardValue14,
                _RewardValue15, _RewardValue16, _RewardValue17, _RewardValue18, _RewardValue19, _RewardValue20, _RewardValue21, _RewardValue22,
                _RewardValue23, _RewardValue24, _RewardValue25, _RewardValue26, _RewardValue27, _RewardValue28, _RewardValue29, _RewardValue30,
                _RewardValue31, _RewardValue32, _RewardValue33, _RewardValue34
            };
        }
    }

    public static void Load(Stream stream)
    {
        CSVData csvData = CSVLoader.Load(stream, ',');

        for (int index = 0; index < csvData.RowCount; ++index)
        {
            CSVRow row = csvData.GetRow(index);
            int id = row.GetInt(_ID);
            // This bounds the loop below. For example, a Count of 2 reads only
            // Product_Type_0/Value_0 and Product_Type_1/Value_1 and ignores the remaining pairs in
            // the row.
            int rewardcount = row.GetInt(_RewardCount);

            List<PackageCommonReward> tempDatas = new List<PackageCommonReward>();
            string url = row.GetString(_IconURL);
            // A Count of zero or below gives the package an empty reward array.
            for (int i =0; i < rewardcount; i ++)
            {
                PackageCommonReward tempReward = MakePackageReward(row.GetEnum<ProductType>(repeatRewardString + i), row.GetInt(repeatValueString + i));
                tempDatas.Add(tempReward);
            }

            PackageCommonInfo element = new PackageCommonInfo(id, url, tempDatas.ToArray());
            // Rows are appended, so loading again without Clear duplicates every package.
            m_elements.Add(element);
        }
    }

    /// <summary>
    /// The argument is compared with each package's ID, not used as a list position; returns null
    /// when none matches.
    /// </summary>
    public static PackageCommonInfo GetInfo(int index)
    {
        for (int i = 0; i < m_elements.Count; i++)
        {
            if (m_elements[i].ID == index)
                return m_elements[i];
        }
        return null;
    }

    /// <summary>
    /// Only wraps the constructor.
    /// </summary>
    private static PackageCommonReward MakePackageReward(ProductType type, int value)
    {
        PackageCommonReward temp = new PackageCommonReward(type, value);
        return temp;
    }

    public static void Clear()
    {
        m_elements.Clear();
    }
}
